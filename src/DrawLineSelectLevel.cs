/*
 * Singleton that holds an unlocked-line sprite, a locked-line sprite and a render object.
 */
using MoreMountains.Tools;
using UnityEngine;

public class DrawLineSelectLevel : Singleton<DrawLineSelectLevel>
{
    public Sprite lineUnlock;
    public Sprite lineLock; 

    public GameObject render;
}
