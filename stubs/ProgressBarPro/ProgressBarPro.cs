// Stand-in for ProgressBarPro (UI progress bar): keeps the value the code sets.
using UnityEngine;

public class ProgressBarPro : MonoBehaviour {
    public float Value { get; set; }
}
