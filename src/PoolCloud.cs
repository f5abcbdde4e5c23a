/*
 * Inspector buttons switch the cloud scrolling: SetMaxSpeed speeds up every scroller in
 * cloudWaitList, while SetDefaultSpeed first starts each Cloud's delayed event and then restores
 * default speed on every scroller.
 */
using System.Collections.Generic;
using Sirenix.OdinInspector;
using ZenveZa;
using UnityEngine;

public class PoolCloud : SgkSingleton<PoolCloud>
{
    public List<OffsetScroller> cloudWaitList;
    public List<Cloud> cloudObject;

    [Button]
    public void SetMaxSpeed()
    {
        foreach (var c in cloudWaitList)
        {
            c.MaxSpeed();
        }
    }

    [Button]
    public void SetDefaultSpeed()
    {
        foreach (var c in cloudObject)
        {
            c.MoveToPosiion();
        }
        cloudWaitList.ForEach(x => x.DefaultSpeed());
    }
}
