using UnityEngine;
using Zalvevex.Common;
using Zalvevex.DolphyDash;

namespace Zalvevex.DolphyDash
{
    public class GoldRushManager : Manager<GoldRushManager>
    {
        private const int MAX_SHARDS  = 3;

         /// <summary>
        /// Gets the current shard.
        /// </summary>
        /// <value>The current shard.</value>
        public int CurrentShard { get; private set; }

        /// <summary>
        /// Gets a value indicating whether this instance is gold rush.
        /// </summary>
        /// <value><c>true</c> if this instance is gold rush; otherwise, <c>false</c>.</value>
        public bool IsGoldRush { get; private set; }

        /// <summary>
        /// Gets the gold rush end distance.
        /// </summary>
        /// <value>The gold rush end distance.</value>
        public float GoldRushEndDistance { get; private set; }

        /// <summary>
        /// Gets the gold rush actual distance.
        /// </summary>
        /// <value>The gold rush actual distance.</value>
        public float GoldRushActualDistance { get; private set; }

        /// <summary>
        /// Gets the gold rush speed multiplier.
        /// </summary>
        /// <value>The gold rush speed multiplier.</value>
        public float GoldRushSpeedMultiplier { get; private set; }

        /// <summary>
        /// Shards the count for round.
        /// </summary>
        /// <returns>The count for round.</returns>
        /// <param name="round">Round.</param>
        public int ShardsCount(int round)
        {
            return MAX_SHARDS;
        }

        /// <summary>
        /// When gold rush will be started.
        /// </summary>
        public static BetterEvent GoldRushWillStart = new BetterEvent(10);

        /// <summary>
        /// Called when game rush starts actually.
        /// </summary>
        public static BetterEvent GoldRushStarted = new BetterEvent(10);

        /// <summary>
        /// Call when game rush ends.
        /// </summary>
        public static BetterEvent GoldRushEnded = new BetterEvent(10);

        public static BetterEvent<Vector3> ShardCollected = new BetterEvent<Vector3>(10);

        public float goldRushDistance = 71f;
        public float speedMultiplier = 1.8f;
        public float safeDistance = 10f;

        private int _goldRushesCount;        
        const string _goldRushes = "goldRushes";
        public int GoldRushes {
            get
            {
                return _goldRushesCount;
            }
        }

        protected override void Initialize()
        {
            _goldRushesCount = PersistentStorage.GetInt(_goldRushes, 0);

            GameMaster.GameStarted.Add(GameStarted);
            GoldRushIcon.GoldRushPickupAnimEnded.Add(GoldRushPickupAnimEnded);

            base.Initialize();
        }

        void GoldRushPickupAnimEnded()
        {
            if (CurrentShard >= MAX_SHARDS)
            {
                TimeManager.Instance.RemoveSloMo(0f);
                Invoke("StartGoldRush", 0.1f);
            }
        }

        void GameStarted()
        {
            _goldRushTargetSpeedMultiplier = 1f;
            GoldRushSpeedMultiplier = 1f;
            CurrentShard = 0;
            GoldRushEndDistance = 0f;
            IsGoldRush = false;
        }
            


        /// <summary>
        /// Collects the shard.
        /// </summary>
        /// <param name="position">Shard position.</param>
        public void CollectShard(Vector3 position)
        {
            CurrentShard++;
            ShardCollected.Invoke(position);

            if(CurrentShard >= MAX_SHARDS)
            {
                PlayerHealthComponent.Instance.IsImmortal = true;
                GameplayInput.Instance.InputEnabled = false;
                TimeManager.Instance.ApplySloMo(0);
                GoldRushWillStart.Invoke();
            }
        }

        void Update()
        {
            if(IsGoldRush && PlayerMovementComponent.Instance.positionCached.x >= (GoldRushEndDistance - Consts.GameplayParameters.viewRange/5))
            {
                IsGoldRush = false;
                GoldRushEnded.Invoke();
                _goldRushTargetSpeedMultiplier = 1f;
            }
        }

        void FixedUpdate()
        {
            GoldRushSpeedMultiplier = Mathf.Lerp(GoldRushSpeedMultiplier, _goldRushTargetSpeedMultiplier, 5f * Time.fixedDeltaTime);
        }

        private float _goldRushTargetSpeedMultiplier = 1f;

        void StartGoldRush()
        {
            GameplayInput.Instance.InputEnabled = true;
            ++_goldRushesCount;
            PersistentStorage.SetInt(_goldRushes, _goldRushesCount);
            GoldRushActualDistance = (goldRushDistance * (PlayerMovementComponent.Instance.currentAcceleration + .025f)) / Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier - (32f * (PlayerMovementComponent.Instance.currentAcceleration - 1f));
            GoldRushEndDistance = PlayerMovementComponent.Instance.positionCached.x + GoldRushActualDistance;
            IsGoldRush = true;
            CurrentShard = 0;
            _goldRushTargetSpeedMultiplier = speedMultiplier;
            GoldRushStarted.Invoke();
        }
    }
}
