using UnityEngine;

namespace ZenveZa
{
    public interface IWaveManager
    {
        void StartWave();
    }

    /// <summary>
    /// A level reports its end under Finish (victory) or Disconnected (defeat); the level scene
    /// reads the same values as VictoryEvent and DefeatEvent.
    /// </summary>
    public enum GameStateType
    {
        Playing,
        Finish,
        Disconnected,
        VictoryEvent = Finish,
        DefeatEvent = Disconnected
    }

    /// <summary>
    /// Holds the level's waves (its WaveManager children, in hierarchy order); a wave that is over
    /// calls NextWave on Instance.
    /// </summary>
    public class LevelManagerCore : SgkSingleton<LevelManagerCore>
    {
        protected IWaveManager[] waves;

        protected virtual void Start()
        {
            waves = GetComponentsInChildren<WaveManager>();
        }

        public virtual void NextWave()
        {
        }

        public virtual void EndLevel()
        {
        }

        public virtual IWaveManager GetCurrentWave()
        {
            return null;
        }
    }
}
