using UnityEngine;

public class RotationScript : MonoBehaviour {
	
	public bool randomRotationEnabled = false;
    public float rotationsPerMinuteMax;

    public bool rotationEnabled;
    public float rotationsPerMinute;

    Transform transformCached;
	
	// Use this for initialization
	void Start () {
	
		this.transformCached = this.gameObject.transform;
		
		// apply random rotation (instead of set) if both are set
		if(this.randomRotationEnabled) {
			// Rate is picked once, between the set value and the maximum.
			this.rotationsPerMinute = Random.Range(this.rotationsPerMinute, this.rotationsPerMinuteMax);
		}
	}
	
	// Update is called once per frame
	void Update () {
		// Rate is degrees per second despite the name, so 360 makes one turn per second.
		if (this.rotationEnabled) {
			// rotating in anti-clockwise is position (for clockwise rotation, use negative value)
            this.transformCached.Rotate(0, 0, this.rotationsPerMinute * Time.deltaTime);			
		}
	}
}
