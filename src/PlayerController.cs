/*
 * Extends SgkPlayerController with a choice of control mode. The saved ControlTypeTouch value
 * selects touch movement at speed 23 when it is 0, or relative movement at speed 35 otherwise.
 * SwitchControl flips that value and saves it, and the fly methods set LockMove.
 */
using DarkTonic.MasterAudio;
using MoreMountains.Tools;
using Rewired;
using ZenveZa;
using Com.LuisPedroFonseca.ProCamera2D;

using UnityEngine;

public class PlayerController : SgkPlayerController
{
	protected override void Start()
	{
		base.Start();
		SetSpeedControl();
	}

	public void SetupLimitCameraControl()
	{
		base.Start();
	}

	public void SetSpeedControl()
	{
		if (DataEntitySys.Instance.dataPlayer.ControlTypeTouch == 0)
		{
			moveMode = MoveMode.Touch;
			speed = 23f;
		}
		else
		{
			moveMode = MoveMode.Relative;
			speed = 35f;
		}
	}

	public void SwitchControl()
	{
		if (DataEntitySys.Instance.dataPlayer.ControlTypeTouch == 0)
		{
			DataEntitySys.Instance.dataPlayer.ControlTypeTouch = 1;
		}
		else
		{
			DataEntitySys.Instance.dataPlayer.ControlTypeTouch = 0;
		}
		// This only saves the new mode. It takes effect the next time SetSpeedControl runs, for
		// example from Start.
		DataEntitySys.Instance.SaveEntityPlayer();
	}

	public void TurnOffFly()
	{
		LockMove = true;
	}

	public void TurnOnFly()
	{
		LockMove = false;
	}
}
