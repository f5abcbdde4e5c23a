/*
 * MonoBehaviour whose Start and Update are both empty, so it does nothing.
 */
using UnityEngine;

public class CheckPointDebug : MonoBehaviour {
    private void Start()
    {

    }

    void Update () {
		
	}
}
