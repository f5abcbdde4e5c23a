/*
 * Shows an enemy's health as a tk2d clipped sprite whose clip width equals the health fraction.
 * Each frame it rotates the bar's parent to the enemy's local rotation with the z component
 * negated.
 */
using UnityEngine;

public class HearthBarEnemy : MonoBehaviour 
{
public tk2dClippedSprite clip;
public Transform baseEnemyTransIns;
public Transform parentHpTrans;
private Quaternion mirroredRotation = new Quaternion (0, 0, 0, 0);

 [SerializeField,Range(0f,1f)]
	private float m_value = 1f;
	Rect newRect = new Rect(0f, 0f, 1f, 1f);

	void Awake ()
    {
		if (clip == null)
			clip = GetComponent<tk2dClippedSprite>();
	}

    private void Update()
    {
        // For a rotation about z only, negating z while keeping w gives the same angle in the
        // opposite direction.
        mirroredRotation.x = baseEnemyTransIns.localRotation.x;
        mirroredRotation.y = baseEnemyTransIns.localRotation.y;
        mirroredRotation.z = -baseEnemyTransIns.localRotation.z;
        mirroredRotation.w = baseEnemyTransIns.localRotation.w;
        parentHpTrans.localRotation = mirroredRotation;
    }

    public void SetValue (float value, float maxValue) 
	{
		// A zero maxValue shows an empty bar instead of dividing by zero; 30 of 120 gives 0.25.
		if(maxValue != 0)
		{
		SetValue(value / maxValue);
		}else
		{
		SetValue(0);	
		}
	}

	public void SetValue (int value, int maxValue) 
	{
		if(maxValue != 0)
		{
		// The cast makes the division floating-point, so 30 of 120 gives 0.25 instead of integer
		// 0.
		SetValue((float)value / maxValue);
		}else
		{
		SetValue(0);	
		}
	}
    public void SetValue (float percentage) {
		// ClipRect is not reassigned when the value is unchanged; the width is clamped to the
		// range 0 to 1.
		if (Mathf.Approximately (m_value, percentage))
			return;
		m_value = Mathf.Clamp01 (percentage);
		newRect.width = m_value;
		clip.ClipRect = newRect;
	}
}
