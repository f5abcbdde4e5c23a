using PathologicalGames;
using RSUtils;
using ZenveZa;
using UnityEngine;

namespace ZenveZa
{
    public class EndlessManager: SgkSingleton<EndlessManager>
    {
        public EndlessLevelManager[] Levels { get; private set; }
        public int CountLevel { get; private set; }
        private int[] shuffledIndex;
        /// <summary>
        /// Every level starts inactive. CountLevel begins at -1, so the first NextLevel picks
        /// shuffledIndex[0] and sets the count to 0.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Levels = GetComponentsInChildren<EndlessLevelManager>();
            shuffledIndex = Fu.BuildShuffledIndexArray(Levels.Length);
            foreach (var level in Levels)
            {
                level.gameObject.SetActive(false);
            }

            CountLevel = -1;

            LevelManagerCore._instance = NextLevel();

        }

        public virtual EndlessLevelManager NextLevel()
        {
            // The modulo wraps past the last level. Count 3 with 3 levels reads shuffledIndex[0].
            EndlessLevelManager nextLevel = Levels[shuffledIndex[(CountLevel + 1) % shuffledIndex.Length]];
            CountLevel++;
            nextLevel.gameObject.SetActive(true);
            return nextLevel;
        }

    }

}
