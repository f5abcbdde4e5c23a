// Stand-in for Dark Tonic's MasterAudio: keeps the settings and playlist clip the code sets and logs what would play.
using UnityEngine;

namespace DarkTonic.MasterAudio {
    public class MasterAudio : MonoBehaviour {
        // So that MasterAudio.PersistentAudioSettings.X reaches the same settings.
        public class PersistentAudioSettings : global::DarkTonic.MasterAudio.PersistentAudioSettings { }

        public static void PlaySound (string sType) {
            if (!PersistentAudioSettings.MixerMuted && PersistentAudioSettings.MixerVolume > 0) Debug.Log("[Audio] play " + sType);
        }
    }

    public class PersistentAudioSettings {
        public static float MixerVolume = 1;
        public static bool MixerMuted, MusicMuted;

        static PersistentAudioSettings () {
            Engine.OnReset += () => { MixerVolume = 1; MixerMuted = MusicMuted = false; };
        }
    }

    public class PlaylistController : MonoBehaviour {
        string clip;

        public void TriggerPlaylistClip (string clipName) {
            clip = clipName;
            if (!PersistentAudioSettings.MusicMuted) Debug.Log("[Audio] music " + clipName);
        }

        public void StopPlaylist (bool onlyFadingPlayer = false) {
            if (clip != null) Debug.Log("[Audio] stop music " + clip);
            clip = null;
        }
    }
}
