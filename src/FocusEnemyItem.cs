/*
 * Starts a looping highlight tween on this object each time a pool spawns it, and kills that tween
 * when the pool despawns it. The highlight is either a punch-scale of the transform or a fade of a
 * sprite or UI image. punchScale takes priority over fadeSprite, and if neither is set the
 * sequence stays empty.
 */
using DG.Tweening;
using PathologicalGames;
using ZenveZa;
using UnityEngine;

public class FocusEnemyItem : MonoBehaviour
{
    public bool punchScale;
    public bool fadeSprite;
    Vector3 vtPunchScale = new Vector3(0.5f, 0.5f, 1);
    public SpriteRenderer spr;
    public UnityEngine.UI.Image img;

    Sequence seq;

    protected virtual void OnSpawned()                        // Pool Event
    {
        seq = DOTween.Sequence();
        if (punchScale)
        {
            seq.Append(transform.DOPunchScale(vtPunchScale, 0.5f, 4, 0.25f).SetLoops(100));
        }
        else if (fadeSprite)
        {
            if (spr != null)
            {
                // When both are assigned, spr is faded and img is left alone; with neither
                // assigned, fadeSprite has no effect.
                seq.Append(spr.DOFade(0f, 0.25f).SetLoops(100));
            }
            else if (img != null)
            {
                seq.Append(img.DOFade(0f, 0.25f).SetLoops(100));
            }
        }
    }

    protected virtual void OnDespawned()                      // Pool Event
    {
        if (seq != null)
        {
            seq.Kill();
        }
    }
}
