/*
 * Serves sections of a serialized GameConfig and selects which of its gameplay configs is active.
 * Initialize registers this class's static command handlers, initializes the skin and booster
 * resources, and then runs base initialization. SetObstacleConfig is exposed as a command and
 * changes the active index, then restarts the ObjectManager so the new layout takes effect.
 */
using Zalvevex.DolphyDash.Config;
using Opencoding.CommandHandlerSystem; using System;
using Zalvevex.Common;
using UnityEngine;



namespace Zalvevex.DolphyDash
{
    public class GameConfigManager : Manager<GameConfigManager>
    {
        [SerializeField]
        protected GameConfig _gameConfig;

        /// <summary>
        /// Defaults to 0, so GameplayConfig returns the first entry until SetObstacleConfig changes
        /// it.
        /// </summary>
        private int _currentConfig;
       

        protected override void Initialize()
        {
            CommandHandlers.RegisterCommandHandlers(typeof(GameConfigManager));

            SkinsConfig.InitResources();
            BoostersConfig.InitResources();

            base.Initialize();
        }

        [CommandHandler]
        public static void SetObstacleConfig(int num)
        {
            // With three gameplay configs, num 3 is rejected with "MAX VALUE IS 2" and the index
            // stays unchanged.
            if (num < Manager<GameConfigManager>.Instance._gameConfig.GameplayConfigs.Length)
            {
                
                Manager<GameConfigManager>.Instance._currentConfig = num;
            }
            else
                Debug.LogError("MAX VALUE IS " + (Manager<GameConfigManager>.Instance._gameConfig.GameplayConfigs.Length-1));

            // The restart runs even when the index was rejected.
            Manager<ObjectManager>.Instance.Restart();
        }

        public GameplayConfig GameplayConfig
        {
            get
            {
                return _gameConfig.GameplayConfigs[_currentConfig];
            }
        }

        public BoostersConfig BoostersConfig { get { return _gameConfig.BoostersConfig; } }
        public FishCoinsPacksConfig FishcoinsInappConfig { get { return _gameConfig.FishcoinsPacksConfig; } }
        public FishGemsInappConfig FishGemsInappConfig { get { return _gameConfig.FishGemsInappConfig; } }
        public SkinsConfig SkinsConfig { get { return _gameConfig.SkinsConfig; } }
        public QuestsConfig QuestsConfig { get { return _gameConfig.QuestsConfig; } }
        public WheelOfFortuneConfig WheelOfFortuneConfig { get { return _gameConfig.WheelOfFortuneConfig; } }
        public LevelConfig LevelConfig { get { return _gameConfig.LevelConfig; } }
    }
}
