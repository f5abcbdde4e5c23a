/*
 * Turns off damage to playerHealth while this shield object is enabled, and turns it back on when
 * it is disabled.
 */
using UnityEngine;

public class PlayerShield : MonoBehaviour
{
	public PlayerHealth playerHealth;

	private void Start()
	{
	}

	private void OnDisable()
	{
		playerHealth.playerCanTakeDamage = true;
	}

	private void OnEnable()
	{
		playerHealth.playerCanTakeDamage = false;
	}
}
