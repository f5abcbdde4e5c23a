/*
 * Swaps the sprite on this object's Image between a gem and a candy icon; key 0 picks the gem, and
 * any other key picks the candy.
 */
using MoreMountains.Tools;
using TinyTeam.UI;
using UnityEngine;
using UnityEngine.UI;

public class ChangeIconItemGem : Singleton<ChangeIconItemGem>
{
    public Sprite iconGem;
    public Sprite iconCandy;

    private Image img;

    protected override void Awake()
    {
        base.Awake();
        img = GetComponent<Image>();
    }

    public void ChangeIcon(int key)
    {
        if (key == 0)
        {
            img.sprite = iconGem;
        }
        else
        {
            img.sprite = iconCandy;
        }
    }
}
