using ZenveZa;
using UnityEngine;

namespace ZenveZa
{
    public class EndlessLevelManager : LevelManager
    {
        /// <summary>
        /// Skips LevelManager.Awake so its static reset does not run for each level, keeping score
        /// and counters across the run.
        /// </summary>
        protected override void Awake()
        {
            //SKIP AWAKE
        }

        // A level switched on by EndLevel starts its first wave; the first one is started by SetupDataLevel.
        protected override void Start()
        {
            base.Start();
            if (EndlessManager.Instance.CountLevel > 0) NextWave();
        }

        public override void EndLevel()
        {
            // With 3 levels, counts 0 and 1 switch to the next level. Only count 2 finishes the
            // run.
            if (EndlessManager.Instance.CountLevel < EndlessManager.Instance.Levels.Length - 1)
            {
                print("x: " +EndlessManager.Instance.CountLevel +  " y: " + EndlessManager.Instance.Levels.Length);
                gameObject.SetActive(false);
                LevelManagerCore._instance = EndlessManager.Instance.NextLevel();
            }
            else
            {
                print("EndLevel x: " + EndlessManager.Instance.CountLevel + " y: " + EndlessManager.Instance.Levels.Length);
                // The run's score goes to the endless achievement (key 7).
                MoreMountains.Tools.PersistentSingleton<AchievementBuffRewarder>.Instance.ProcessAchievementsKey(7, Score);
                base.EndLevel();
            }
        }
    }

}
