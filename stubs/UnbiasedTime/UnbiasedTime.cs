// Stand-in for UnbiasedTime (a cheat-proof clock): the machine's clock at start plus the game's unscaled time, so waits move it.
using System;
using UnityEngine;

public class UnbiasedTime {
    public static readonly UnbiasedTime Instance = new UnbiasedTime();
    static DateTime start = DateTime.Now;
    static UnbiasedTime () { Engine.OnReset += () => start = DateTime.Now; }
    public DateTime Now () { return start.AddSeconds(Time.realtimeSinceStartup); }
}
