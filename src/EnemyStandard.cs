using UnityEngine;

//--This does nothing, but inherit BaseEnemyAI class
public class EnemyStandard : BaseEnemyAI {

	/// <summary>
	/// Start is empty, so nothing runs here on the first frame.
	/// </summary>
	void Start () {
		
	}
}
