/*
 * A singleton that drives the in-game HUD: item counts, gems, hearts, a hit flash and two draining
 * fill bars. It also holds static per-level scores (gems, skill and shield uses, power-ups
 * received, game state), which RestartScoreGame resets on Start. Counts are capped for display:
 * above 9 in game shows "9+", and above 99 in the store shows "99+". Each fill-bar method keeps
 * its own Sequence and kills it before building a new one, so calling again restarts the bar at
 * full instead of stacking tweens.
 */
using MoreMountains.Tools;
using ZenveZa;
using UnityEngine;
using PathologicalGames;
using DG.Tweening;
using Assets.Plugins.EntityToPlayerPrefs;
using System.Collections.Generic;


public class HudManager : Singleton<HudManager>
{
    public static string nameLevel;
    public static int level;

    [Header("For In Game")]
    public UnityEngine.UI.Text txtGems;
    public UnityEngine.UI.Text txtCurrentShield;//so luong shield 
    public UnityEngine.UI.Text txtCurrentSkill;
    public UnityEngine.UI.Text txtShieldInGame;//so luong shield trong game 
    public UnityEngine.UI.Text txtSkillInGame;

    public List<UnityEngine.UI.Image> heart;
    public DG.Tweening.DOTweenAnimation tweenRedHit;
    public UnityEngine.UI.Image fillbarCooldownShield;
    private string fullTextItemInGame = "9+";
    private string fullTextItemStore = "99+";

    public Sequence tweenFillBarMaxPowerUp;
    public Sequence tweenFillbarCooldownShield;
    private float valueMaxPowerUp = 1f;

    public static int GemsReceived;
    public static bool HasShootDown;
    public static bool HasUseSkills;
    public static int NumberHasUseSkills;
    public static int NumberHasUseShields;
    public static int NumberMaxPowerUpReceived;
    public List<ParticleSystem> praiseObject;
    /// <summary>
    /// -1 means no result yet; GameState.Victory is 2.
    /// </summary>
    public static int gameState = -1;
    public static class GameState
    {
        public const int Victory = 2;
    }

    private void Start()
    {
        RestartScoreGame();
    }

    public void RestartScoreGame()
    {
        HasUseSkills = HasShootDown = false;
        NumberMaxPowerUpReceived = NumberHasUseSkills = NumberHasUseShields = 0;
        GemsReceived = 0;
        gameState = -1;
    }

    public void ChangeShieldInGame(int n)
    {
        if (txtShieldInGame != null)
        {
            // For example, n = 12 shows "9+" and n = 9 shows "9".
            if (n <= 9)
            {
                txtShieldInGame.text = n.ToString();
            }
            else
            {
                txtShieldInGame.text = fullTextItemInGame;
            }
        }
    }

    public void ChangeSkillInGame(int n)
    {
        if (txtSkillInGame != null)
        {
            if (n <= 9)
            {
                txtSkillInGame.text = n.ToString();
            }
            else
            {
                txtSkillInGame.text = fullTextItemInGame;
            }
        }
    }

    public void ShowShield(int numberShield)
    {
        if (txtCurrentShield != null)
        {
            if (numberShield <= 99)
            {
                txtCurrentShield.text = numberShield.ToString();
            }
            else
            {
                txtCurrentShield.text = fullTextItemStore;
            }
        }
    }

    public void ShowSkill(int numberSkill)
    {
        if (txtCurrentSkill != null)
        {
            if (numberSkill <= 99)
            {
                txtCurrentSkill.text = numberSkill.ToString();
            }
            else
            {
                txtCurrentSkill.text = fullTextItemStore;
            }
        }
    }

    public void SubGemFromPlayer(PlayerHealth ph)
    {
        // Pair this with UnsubcribeGemFromPlayer on the same PlayerHealth; otherwise that player
        // keeps writing to txtGems.
        ph.ChangeGem += ShowGem;
    }

    public void UnsubcribeGemFromPlayer(PlayerHealth ph)
    {
        ph.ChangeGem -= ShowGem;
    }

    public void ShowGem(int gems)
    {
        txtGems.text = gems.ToString();
    }

    public void ShowLive(int numberHearth)
    {
        // Hides every heart, then shows the first numberHearth of them. With 5 hearts and
        // numberHearth 3, indexes 0 to 2 show; a value above the count shows all of them, and zero
        // or less shows none.
        if (heart != null && heart.Count > 0)
        {
            foreach (var h in heart)
            {
                h.enabled = false;
            }
            for (var i = 0; i < numberHearth && i < heart.Count; i++)
            {
                heart[i].enabled = true;
            }
        }
    }

    public void RunTweenRedHit()
    {
        tweenRedHit.DOPlay();
    }

    public void RunFillBarMaxPowerUp(float duration)
    {
        // The bar is enabled again here because the previous run's OnComplete disabled it.
        if (TimerBarMaxPowerUp.instance.barTimer.enabled == false)
        {
            TimerBarMaxPowerUp.instance.barTimer.enabled = true;
        }
        if (tweenFillBarMaxPowerUp != null)
        {
            // Kills any earlier drain, so only one tween writes fillAmount at a time.
            tweenFillBarMaxPowerUp.Kill();
        }
        tweenFillBarMaxPowerUp = DOTween.Sequence();
        valueMaxPowerUp = 1f;
        TimerBarMaxPowerUp.instance.barTimer.fillAmount = valueMaxPowerUp;
        tweenFillBarMaxPowerUp.Append(TimerBarMaxPowerUp.instance.barTimer.DOFillAmount(0, duration)).
        OnComplete(() =>
        {
            // Hides the bar once it empties. Killing the sequence before it ends skips this
            // callback, which is why the bar is re-enabled above.
            TimerBarMaxPowerUp.instance.barTimer.enabled = false;
        }
       );
    }

    public void RunFillBarCooldownShield(float duration)
    {
        if (tweenFillbarCooldownShield != null)
        {
            tweenFillbarCooldownShield.Kill();
        }
        // Reset to full before the tween is built, so the drain always runs from 1 to 0 over the
        // duration.
        fillbarCooldownShield.fillAmount = 1f;
        tweenFillbarCooldownShield = DOTween.Sequence();
        tweenFillbarCooldownShield.Append(fillbarCooldownShield.DOFillAmount(0, duration));
    }
}
