/*
 * Holds the level state shared through statics (score, game state, spawn and kill counts, living
 * enemies) and steps through waves. Awake resets all statics, so handlers added before it are
 * dropped. NextWave starts each wave in turn; after the last one it checks every frame until
 * aliveEnemy is empty, then calls EndLevel, which announces Finish only while the game is Playing.
 */
using System;
using System.Collections.Generic;
using PathologicalGames;
using RSUtils;
using Sirenix.OdinInspector;
using UniRx;
using UnityEngine;
using Random = UnityEngine.Random;

namespace ZenveZa
{
    public class LevelManager : LevelManagerCore
    {
        public static Action<int> OnScoreChange;
        public static Action<GameStateType> OnGameStateChange;
        /// <summary>
        /// Stays -1 until the first kill records Time.time.
        /// </summary>
        public static float lastTimeEnemyDie;
        private IDisposable countEnemy;

        private static int _score = 0;
        private static GameStateType _gameState = GameStateType.Playing;
        /// <summary>
        /// -1 means no wave has started, so the first NextWave starts wave 0.
        /// </summary>
        [DisplayAsString] public int currentWave = -1;

        public static int Score
        {
            get { return _score; }
            set
            {
                // Listeners get the change, not the total: going from 10 to 25 passes 15.
                int added = value - _score;
                _score = value;
                if (OnScoreChange != null)
                    OnScoreChange.Invoke(added);
            }
        }

        public static GameStateType GameState
        {
            get { return _gameState; }
            set
            {
                _gameState = value;
                if (OnGameStateChange != null)
                    OnGameStateChange.Invoke(value);
            }
        }

        public static Dictionary<string, int> enemyKilled = new Dictionary<string, int>();
        public static Dictionary<string, int> enemySpawned = new Dictionary<string, int>();
        public static List<BaseEnemy> aliveEnemy = new List<BaseEnemy>();

        public static void ResetStaticProperty()
        {
            // Score and GameState are reset before the handlers are nulled, so the old listeners
            // still hear the reset.
            lastTimeEnemyDie = -1;
            Score = 0;
            GameState = GameStateType.Playing;
            enemyKilled.Clear();
            enemySpawned.Clear();
            aliveEnemy.Clear();
            OnScoreChange = null;
            OnGameStateChange = null;
        }

        protected override void Awake()
        {
            base.Awake();
            ResetStaticProperty();
        }


        protected override void Start()
        {
            currentWave = -1;
            base.Start();
        }

        protected virtual void Update()
        {
        }


        public override void NextWave()
        {
            // With 3 waves, currentWave 2 fails the check and starts the end watch instead.
            if (currentWave + 1 < waves.Length)
            {
                currentWave++;
                waves[currentWave].StartWave();
            }
            else
            {
                // AddTo ties the subscription to this component, and disposing it on the first
                // empty frame keeps EndLevel from repeating.
                countEnemy = Observable.EveryUpdate().Subscribe(x =>
                {
                    if (aliveEnemy.Count == 0)
                    {
                        countEnemy.Dispose();
                        EndLevel();
                    }
                }).AddTo(this);
            }
        }

        /// <summary>
        /// Only announces Finish to listeners; GameState itself is left unchanged here.
        /// </summary>
        public override void EndLevel()
        {
            if (GameState == GameStateType.Playing)
            {
                if (OnGameStateChange != null)
                {
                    OnGameStateChange.Invoke(GameStateType.Finish);
                }
            }
        }

        public static void OnEnemySpawned(string id)
        {
            // The first spawn of an ID stores 1, later ones add to it.
            if (enemySpawned.ContainsKey(id))
            {
                enemySpawned[id]++;
            }
            else
            {
                enemySpawned.Add(id, 1);
            }
        }

        public static void OnEnemyDie(string id, int enemyScore)
        {
            if (enemyKilled.ContainsKey(id))
            {
                enemyKilled[id]++;
            }
            else
            {
                enemyKilled.Add(id, 1);
            }

            lastTimeEnemyDie = Time.time;
            // Uses the Score setter, so listeners receive enemyScore as the change.
            LevelManager.Score = LevelManager.Score + enemyScore;
        }

        /// <summary>
        /// Before the first wave (currentWave -1) or past the last, this returns the first wave, so
        /// waves must not be empty.
        /// </summary>
        public override IWaveManager GetCurrentWave()
        {
            if (currentWave >= 0 && currentWave < waves.Length)
            {
                return waves[currentWave];
            }

            return waves[0];
        }
    }
}
