using UnityEngine;

/// <summary>
/// Empty component with no behaviour.
/// </summary>
public class TestPool : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
    }
}
