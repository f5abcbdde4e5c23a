/*
 * Drives the settings screen: it switches the saved control, sound and music flags in the player
 * data, then updates their icons and the audio mute state to match. Every switch saves the whole
 * player data through PlayerPrefsMapper and then redraws its own icon. RunFirstSettings applies
 * all three saved values to the UI and audio at once. It also fills the in-game level and
 * difficulty labels, and opens or closes the credits panel behind a Spine animation.
 */
using System;
using Assets.Plugins.EntityToPlayerPrefs;
using DarkTonic.MasterAudio;
using DG.Tweening;
using MoreMountains.Tools;
using Sgk;
using Spine.Unity;
using Spine.Unity.Examples;
using TinyTeam.UI;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

using DG.Tweening.Plugins.Options;
using Spine;
using AnimationState = Spine.AnimationState;
using Vector3 = UnityEngine.Vector3;

public class SettingsManager : Singleton<SettingsManager>
{
    public Image imgControlTouch;
    public Sprite sprControlTouch;
    public Sprite sprControlRelativeTouch;

    public Image imgSound;
    public Sprite sprSoundOn;
    public Sprite sprSoundOff;

    public Image imgMusic;
    public Sprite sprMusicOn;
    public Sprite sprMusicOff;

    public GameObject noTouch;

    public Text txtNameLevel;

    public Text txtNameMode;

   
    public GameObject panelShowCredit;
    public SkeletonGraphic ske;

    /// <summary>
    /// In endless mode both labels keep their old text. Otherwise IDLevel is zero-based, so 0 shows
    /// "LEVEL 1". Difficulty values other than 0, 1 and 2 leave the mode text unchanged.
    /// </summary>
    public void SettingInGameOpen()
    {
        if (!Singleton<SetupDataLevel>.Instance.IsEndLess)
        {
            txtNameLevel.text = "LEVEL " + (Singleton<LevelProcessManager>.Instance.IDLevel + 1);
            if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(0))
            {
                txtNameMode.text = "- NORMAL -";
            }
            else if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(1))
            {
                txtNameMode.text = "- HARD -";
            }
            else if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlModeCompain.Equals(2))
            {
                txtNameMode.text = "- CRAZY -";
            }
        }
      
    }
    /// <summary>
    /// Because ShowImgSoundMusic also sets the MasterAudio mute flags, this applies the stored
    /// sound and music choices as well as drawing their icons.
    /// </summary>
    public void RunFirstSettings()
    {
        ShowImgControlPlayer();
        ShowImgSoundMusic(0);
        ShowImgSoundMusic(1);
    }

    /// <summary>
    /// Each switch maps 0 to 1 and any other value to 0, so a stored value such as 2 becomes 0.
    /// </summary>
    public void SwitchControlTouch()
    {
        var value = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlTypeTouch;
        if (value == 0)
        {
            value = 1;
        }
        else
        {
            value = 0;
        }
        PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlTypeTouch = value;
        PlayerPrefsMapper.Save(PersistentSingleton<DataEntitySys>.Instance.dataPlayer);
        ShowImgControlPlayer();
    }

    private void ShowImgControlPlayer()
    {
        // 0 selects the plain touch sprite and any other value selects the relative-touch sprite.
        if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlTypeTouch == 0)
        {
            imgControlTouch.sprite = sprControlTouch;
        }
        else
        {
            imgControlTouch.sprite = sprControlRelativeTouch;
        }
    }

    public void SwitchControlSound()
    {
        var value = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlSound;
        if (value == 0)
        {
            value = 1;
        }
        else
        {
            value = 0;
        }
        PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlSound = value;
        PlayerPrefsMapper.Save(PersistentSingleton<DataEntitySys>.Instance.dataPlayer);
        ShowImgSoundMusic(0);
    }

    public void SwitchControlMusic()
    {
        var value = PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlMusic;
        if (value == 0)
        {
            value = 1;
        }
        else
        {
            value = 0;
        }
        PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlMusic = value;
        PlayerPrefsMapper.Save(PersistentSingleton<DataEntitySys>.Instance.dataPlayer);
        ShowImgSoundMusic(1);
    }

    /// <summary>
    /// setting 0 is sound and any other value is music; a stored 0 means on and
    /// unmuted.
    /// </summary>
    private void ShowImgSoundMusic(int setting)
    {
        if (setting == 0)
        {
            if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlSound == 0)
            {
                imgSound.sprite = sprSoundOn;
                PersistentAudioSettings.MixerMuted = false;
            }
            else
            {
                imgSound.sprite = sprSoundOff;
                PersistentAudioSettings.MixerMuted = true;
            }
        }
        else
        {
            if (PersistentSingleton<DataEntitySys>.Instance.dataPlayer.ControlMusic == 0)
            {
                imgMusic.sprite = sprMusicOn;
                PersistentAudioSettings.MusicMuted = false;
            }
            else
            {
                imgMusic.sprite = sprMusicOff;
                PersistentAudioSettings.MusicMuted = true;
            }
        }
    }

    public void RunPanelShowCredit()
    {
        ske.gameObject.SetActive(true);
        ske.AnimationState.SetAnimation(0, "start_largenoti", false);
        ske.AnimationState.AddAnimation(0, "idle_largenoti", false, 0);

        // The panel appears after 0.42 seconds, once the start animation has had time to play; the
        // idle animation is queued behind it.
        LeanTween.delayedCall(0.42f, () =>
        {
            panelShowCredit.SetActive(true);
        });
    }

    public void CloseCredit()
    {
        panelShowCredit.SetActive(false);
        ske.AnimationState.SetAnimation(0, "end_largenoti", false);
        // The skeleton stays enabled for 0.4 seconds so the end animation can finish before it is
        // hidden.
        LeanTween.delayedCall(0.4f, () =>
        {
            ske.gameObject.SetActive(false);
        });
    }
}
