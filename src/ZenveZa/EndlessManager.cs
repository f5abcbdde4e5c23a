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
        private int[] randomInt;
        /// <summary>
        /// Every level starts inactive. CountLevel begins at -1, so the first NextLevel picks
        /// randomInt[0] and sets the count to 0.
        /// </summary>
        protected override void Awake()
        {
            base.Awake();
            Levels = GetComponentsInChildren<EndlessLevelManager>();
            randomInt = Fu.BuildShuffledIndexArray(Levels.Length);
            foreach (var tmp in Levels)
            {
                tmp.gameObject.SetActive(false);
            }

            CountLevel = -1;

            LevelManagerCore._instance = NextLevel();

        }

        public virtual EndlessLevelManager NextLevel()
        {
            // The modulo wraps past the last level. Count 3 with 3 levels reads randomInt[0].
            EndlessLevelManager random = Levels[randomInt[(CountLevel + 1) % randomInt.Length]];
            CountLevel++;
            random.gameObject.SetActive(true);
            return random;
        }

    }

}
