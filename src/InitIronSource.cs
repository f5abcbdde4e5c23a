using UnityEngine;
using MoreMountains.Tools;

public class InitIronSource : PersistentSingleton<InitIronSource>
{
	[SerializeField]
	string appKey = string.Empty;

	// Use this for initialization
	void Start()
	{
		// Rewarded video and interstitial units are initialised with the same app key.
		IronSource.Agent.init(appKey, IronSourceAdUnits.REWARDED_VIDEO);
		IronSource.Agent.init(appKey, IronSourceAdUnits.INTERSTITIAL);

		IronSource.Agent.validateIntegration();
	}

	// called when application pause state changes
	void OnApplicationPause(bool pause)
	{
		// The ad SDK is told about every pause and resume.
		IronSource.Agent.onApplicationPause(pause);
	}
}
