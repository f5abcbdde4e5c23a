/*
 * Singleton component holding one public Spine SkeletonGraphic reference and an animation method.
 */
using BulletEngine;
using DG.Tweening;
using MoreMountains.Tools;
using Spine.Unity;
using UnityEngine;

public class AnimTitleGame : Singleton<AnimTitleGame>
{
    public SkeletonGraphic ske;
    
    public void RunTitleAnimation()
    {
    }
}
