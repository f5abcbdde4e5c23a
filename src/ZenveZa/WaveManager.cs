using UnityEngine;

namespace ZenveZa
{
    /// <summary>
    /// Starts every TurnManager below it, each after its own timeToBegin; once all have ended the
    /// level manager goes on to the next wave.
    /// </summary>
    public class WaveManager : MonoBehaviour, IWaveManager
    {
        private int turnRemain;

        public virtual void StartWave()
        {
            TurnManager[] turns = GetComponentsInChildren<TurnManager>();
            turnRemain = turns.Length;
            foreach (TurnManager t in turns)
            {
                t.endTurnEvent += OnEndTurn;
                t.StartTurn();
            }
            if (turnRemain == 0)
            {
                LevelManagerCore.Instance.NextWave();
            }
        }

        private void OnEndTurn()
        {
            turnRemain--;
            if (turnRemain == 0)
            {
                LevelManagerCore.Instance.NextWave();
            }
        }
    }
}
