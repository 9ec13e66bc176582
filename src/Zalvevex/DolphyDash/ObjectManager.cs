/*
 * Spawns and tracks the pooled coins, pickups and obstacles laid out ahead of the player along x.
 * Each object spawned here is added to objectList and to one of obstacleList or pickupList.
 * RemoveObject and RemoveObjects take objects out of those lists and hand them back to the pool.
 * Each frame, Update works out how far ahead to spawn and runs the gold rush spawner. Unless
 * manual spawning is on or that distance is still short of the gold rush end, it then fills the
 * gap from the configured spawners. Restart, hooked to GameStarted in Start, clears everything,
 * re-inits the spawners and spawns a full stretch at once.
 */
using System.Collections.Generic;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
	public class ObjectManager : Manager<ObjectManager> {

		/// <summary>
		/// Every object spawned here, in spawn order. obstacleList and pickupList each hold a
		/// subset of the same instances, so removing an object must take it out of all three.
		/// </summary>
		[HideInInspector]
		public List<SceneObject> objectList;
		[HideInInspector]
		public List<SceneObject> obstacleList;
		[HideInInspector]
		public List<SceneObject> pickupList;

		/// <summary>
		/// ObjectsRemoved fires from Restart after the lists are cleared and before the spawners
		/// are re-initialised.
		/// </summary>
		public static BetterEvent ObjectsRemoved = new BetterEvent (10);
		/// <summary>
		/// SharkAttackStarted re-raises SharknadoSpawner's start event. SharkAttackEnded fires from
		/// Update once the player passes the stored end position.
		/// </summary>
		public static BetterEvent SharkAttackStarted = new BetterEvent (10);
		public static BetterEvent SharkAttackEnded = new BetterEvent (10);
		/// <summary>
		/// ManualSpawningEnded carries the player x at which manual spawning was switched off.
		/// ObstacleSpawned carries each non-pickup object that SpawnObject creates.
		/// </summary>
		public static BetterEvent<float> ManualSpawningEnded = new BetterEvent<float>(10);
		public static BetterEvent<GameObject> ObstacleSpawned = new BetterEvent<GameObject>(10);

		GameObject _coinPrefab;
		GameObject _baseObstacle;
		/// <summary>
		/// The x the player must pass before SharkAttackEnded fires. 0 means no attack is pending,
		/// so an end position of exactly 0 is never reported.
		/// </summary>
		float _sharkAttackEndPosition;
		/// <summary>
		/// Added to the spawn distance in Update. It is set to the player x when manual spawning
		/// ends and reset to 0 on Restart.
		/// </summary>
		float _obstaclesOffset;

		float[] _harmonicFrequencies = new float[3];
		float[] _harmonicAmplitudes = new float[3];
		float[] _harmonicOffsets = new float[3];

		bool _isManualSpawning;

		public bool IsManualSpawning
		{
			get { return _isManualSpawning; }
			// Only a real change does anything. Turning manual spawning off records the player x
			// as the spawn offset and announces it; turning it on just stops Update from spawning.
			set
			{
				if (_isManualSpawning != value)
				{
					_isManualSpawning = value;
					if (!_isManualSpawning)
					{
						_obstaclesOffset = PlayerMovementComponent.Instance.positionCached.x;
						ManualSpawningEnded.Invoke(_obstaclesOffset);
					}
				}
			}
		}

		protected override void Awake ()
		{
			base.Awake ();
            // The lists are created in Awake so they exist before Start spawns into them. The
            // sizes only preallocate capacity.
            objectList = new List<SceneObject>(700);
            pickupList = new List<SceneObject>(500);
            obstacleList = new List<SceneObject>(200);
		}

		void Start()
		{
            BaseSpawner.Initialise();

			// Wires Restart to each new game, and the shark, gold rush and continue events to the
			// handlers below.
			GameMaster.GameStarted.Add (Restart);
			SharknadoSpawner.SharkAttackEnd.Add (SharkAttackEndPosition);
			SharknadoSpawner.SharkAttackStarted.Add(SharkAttackStart);
			GoldRushManager.GoldRushStarted.Add (GoldRushStarted);
            ContinueManager.ContinueCountdownStarted.Add(InitContinue);
            

			_coinPrefab = Resources.Load<GameObject>("Objects/Fuel");
			_baseObstacle = Resources.Load<GameObject>("Objects/Fugu");

			// Sets the priority on the coin prefab's cached SceneObject before any coin is
			// spawned.
			Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(_coinPrefab).priority = 20;

            // Passing true lets the spawners attach their events; Restart calls this again with
            // false.
            InitObjectSpawners(true);
        }

        private void InitContinue()
        {
            // When a continue countdown starts, everything less than 25 units ahead of the player
            // is cleared.
            ClearObjectsAtDistance(PlayerMovementComponent.Instance.transformCached.position.x + 25);
        }

        /// <summary>
        /// Clears objects on scene.
        /// </summary>
        /// <param name="maxPositionX">The max position allowed for objects.</param>
        public void ClearObjectsAtDistance(float maxPositionX)
        {
            // The index advances only when an object is kept. For each cleared object the loop
            // therefore needs Dashed(false) to drop that object from objectList, or it would check
            // the same entry forever.
            for (int i = 0; i < objectList.Count;)
            {
                if (objectList[i].transform.position.x < maxPositionX)
                {
                    objectList[i].Dashed(false);
                }
                else
                {
                    i++;
                }
            }
        }

        void GoldRushStarted()
		{
            // Pickups within view range plus 2 of the player, or past the gold rush end, are kept;
            // those in between are removed. For example, with the player at 100, view range 20 and
            // end 300, a coin at 150 goes while coins at 110 and 350 stay.
            for (int i = 0; i < pickupList.Count;)
            {
                if (pickupList[i].transformCached.localPosition.x < PlayerMovementComponent.Instance.positionCached.x + Consts.GameplayParameters.viewRange + 2 || pickupList[i].transformCached.localPosition.x > Manager<GoldRushManager>.Instance.GoldRushEndDistance)
                {
                    i++;
                }
                else
                {
                    RemoveObject(pickupList[i]);
                }
            }

            // Non-rocket obstacles beyond the end plus 3 stay. Any other obstacle still within
            // view range plus 2 becomes a coin at its position and is dashed, which again relies
            // on it leaving obstacleList. The remaining obstacles are removed.
            for (int i = 0; i < obstacleList.Count;)
            {
                if (obstacleList[i].transformCached.localPosition.x > Manager<GoldRushManager>.Instance.GoldRushEndDistance + 3 && obstacleList[i].type != SceneObject.ObjectType.RocketObstacle)
                {
                    i++;
                }
                else if (obstacleList[i].transformCached.localPosition.x < PlayerMovementComponent.Instance.positionCached.x + Consts.GameplayParameters.viewRange + 2)
                {
                    SpawnCoin(obstacleList[i].transform.position);
                    obstacleList[i].Dashed(false);
                }
                else
                {
                    RemoveObject(obstacleList[i]);
                }
            }

            // The spawners are told the gold rush began only after the clearing above.
            Manager<GameConfigManager>.Instance.GameplayConfig.goldRushSpawner.GoldRushStarted();
            Manager<GameConfigManager>.Instance.GameplayConfig.sharknadoSpawner.GoldRushStarted();
            Manager<GameConfigManager>.Instance.GameplayConfig.coinPeakSpawner.GoldRushStarted();
            Manager<GameConfigManager>.Instance.GameplayConfig.coinLineSpawner.GoldRushStarted();

            for (int i = 0; i < Manager<GameConfigManager>.Instance.GameplayConfig.spawnData.Length; i++)
            {
                Manager<GameConfigManager>.Instance.GameplayConfig.spawnData[i].GoldRushStarted();
            }
		}

		public void SpawnCoin(Vector3 position, bool normalize = false)
		{
			// With normalize, x is divided by distanceMultiplier, e.g. 300 with a multiplier of 2
			// spawns at 150. y and z are used as given.
			if (normalize)
            {
                position.x = position.x / Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier;
            }

			GameObject spawned = ObjectPoolManager.CreatePooled(_coinPrefab, position, Quaternion.identity);

			SceneObject sceneObject = Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(spawned);
			objectList.Add(sceneObject);
			pickupList.Add (sceneObject);
		}

        public void SpawnBaseObstacle(Vector3 position, bool normalize = false)
		{
			if (normalize)
            {
                position.x = position.x / Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier;
            }

			GameObject spawned = ObjectPoolManager.CreatePooled(_baseObstacle, position, Quaternion.identity);

			SceneObject sceneObject = Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(spawned);
			objectList.Add(sceneObject);
			obstacleList.Add (sceneObject);
		}

		void SharkAttackStart()
		{
			SharkAttackStarted.Invoke();
		}

		void SharkAttackEndPosition(float endPosition)
		{
			_sharkAttackEndPosition = endPosition;
		}

		void Update()
		{
			// Checked before the manual-spawning return so the end event still fires while manual
			// spawning is on.
			if (_sharkAttackEndPosition != 0 && PlayerMovementComponent.Instance.positionCached.x > _sharkAttackEndPosition)
			{
				SharkAttackEnded.Invoke();
				_sharkAttackEndPosition = 0;
			}

			// Spawn horizon is the offset plus the player x plus spawnForwardDistance scaled by
			// the current acceleration, e.g. 0 + 100 + 30 × 1.5 = 145.
			var cachedDistance = _obstaclesOffset + PlayerMovementComponent.Instance.positionCached.x + Manager<GameConfigManager>.Instance.GameplayConfig.spawnForwardDistance * PlayerMovementComponent.Instance.currentAcceleration;

			// Manual spawning stops all automatic spawning, gold rush included. Otherwise the gold
			// rush spawner runs every frame, while regular spawning waits until the horizon
			// reaches GoldRushEndDistance.
			if (IsManualSpawning) {
				return;
			}

            SpawnGoldRush();

            if (cachedDistance < Manager<GoldRushManager>.Instance.GoldRushEndDistance) {
                return;
            }

            SpawnObjects(cachedDistance);
        }

        public void Restart()
        {
            // Order matters here. Objects return to the pool and the lists empty before
            // ObjectsRemoved fires, and the spawners are reset before the offset is zeroed. Then,
            // unless manual spawning is on, one call spawns everything up to spawnForwardDistance.
            RemoveObjects();

            ObjectsRemoved.Invoke();

            InitObjectSpawners();

            _obstaclesOffset = 0;

            if (!IsManualSpawning)
            {
                SpawnObjects(Manager<GameConfigManager>.Instance.GameplayConfig.spawnForwardDistance, true);
            }
        }

        /// <summary>
        /// attachEvents is passed unchanged to every spawner; it is true only when called from
        /// Start.
        /// </summary>
        void InitObjectSpawners(bool attachEvents = false)
        {
            for (int i = 0; i < Manager<GameConfigManager>.Instance.GameplayConfig.spawnData.Length; i++)
            {
                Manager<GameConfigManager>.Instance.GameplayConfig.spawnData[i].Init(attachEvents);
            }

            Manager<GameConfigManager>.Instance.GameplayConfig.coinPeakSpawner.Init(attachEvents);
            Manager<GameConfigManager>.Instance.GameplayConfig.coinLineSpawner.Init(attachEvents);
            Manager<GameConfigManager>.Instance.GameplayConfig.goldRushSpawner.Init(attachEvents);
            Manager<GameConfigManager>.Instance.GameplayConfig.sharknadoSpawner.Init(attachEvents);
        }

        void SpawnObjects(float maxDistanceX, bool bSpawnAll = false)
		{
            // Coin sets get a further 15 / distanceMultiplier, and SpawnCoinSet adds 10 more. For
            // example, with a multiplier of 1.5 a horizon of 145 reaches 145 + 10 + 10 = 165.
            SpawnCoinSet(Manager<GameConfigManager>.Instance.GameplayConfig.coinPeakSpawner, maxDistanceX + 15.0f / Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier, bSpawnAll);
            SpawnCoinSet(Manager<GameConfigManager>.Instance.GameplayConfig.coinLineSpawner, maxDistanceX + 15.0f / Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier, bSpawnAll);

            for (int i = 0; i < Manager<GameConfigManager>.Instance.GameplayConfig.spawnData.Length; i++)
            {
                SpawnObject(Manager<GameConfigManager>.Instance.GameplayConfig.spawnData[i], maxDistanceX, bSpawnAll);
            }

			// Sharknado spawns at most once per call, even when bSpawnAll is set.
			SpawnSharknado (maxDistanceX);
        }

        void SpawnGoldRush()
        {
            // The gold rush horizon is the transform x plus spawnForwardDistance plus 20 /
            // distanceMultiplier. It has no acceleration factor and no _obstaclesOffset.
            GameObject spawned = Manager<GameConfigManager>.Instance.GameplayConfig.goldRushSpawner.SpawnObject(PlayerMovementComponent.Instance.transformCached.position.x + Manager<GameConfigManager>.Instance.GameplayConfig.spawnForwardDistance + 20.0f / Manager<GameConfigManager>.Instance.GameplayConfig.distanceMultiplier);
			if (spawned != null)
            {
                var sceneObject = Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(spawned);
                objectList.Add(sceneObject);
				pickupList.Add(sceneObject);
            }
		}

        void SpawnCoinSet(BaseSpawner aSpawner, float maxDistanceX, bool bSpawnAll)
		{
			GameObject spawned = aSpawner.SpawnObject (maxDistanceX + 10.0f);
			if (spawned != null) {
                var sceneObject = Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(spawned);
                objectList.Add(sceneObject);
				pickupList.Add(sceneObject);

				// With bSpawnAll the method recurses until the spawner returns null, so one call
				// fills the whole range. Without it, at most one set spawns per call.
				if (bSpawnAll) {
					SpawnCoinSet (aSpawner, maxDistanceX, bSpawnAll);
				}
			}
		}

        void SpawnObject(ObjectSpawner aSpawner, float maxDistanceX, bool bSpawnAll)
		{
			GameObject spawned = aSpawner.SpawnObject (maxDistanceX);
			if (spawned != null) {
                var sceneObject = Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(spawned);
                objectList.Add(sceneObject);

                // Anything not of type Pickup counts as an obstacle and is announced through
                // ObstacleSpawned.
                if (Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(spawned).type != SceneObject.ObjectType.Pickup)
                {
                    obstacleList.Add(sceneObject);
                    ObstacleSpawned.Invoke(spawned);
                }
                else
                {
                    pickupList.Add(sceneObject);
                }

				if (bSpawnAll) {
					SpawnObject (aSpawner, maxDistanceX, bSpawnAll);
				}
			}
		}

		void SpawnSharknado(float maxDistanceX)
		{
            GameObject spawned = Manager<GameConfigManager>.Instance.GameplayConfig.sharknadoSpawner.SpawnObject(maxDistanceX);
            if (spawned != null) {
                var sceneObject = Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(spawned);
                objectList.Add(sceneObject);
				obstacleList.Add(sceneObject);
			}
		}

		/// <summary>
		/// Removes the object from whichever of the three lists hold it; List.Remove leaves a list
		/// unchanged when the object is absent. The object then goes back to the pool.
		/// </summary>
		public void RemoveObject(SceneObject aObject)
		{
			objectList.Remove(aObject);
			obstacleList.Remove(aObject);
			pickupList.Remove (aObject);

            ObjectPoolManager.DestroyPooled(aObject.gameObjectCached);
		}

		/// <summary>
		/// Walks objectList only, so it relies on obstacleList and pickupList holding nothing that
		/// objectList lacks, which every spawn method here keeps true.
		/// </summary>
		void RemoveObjects()
		{
			foreach (SceneObject sceneObject in objectList) {
                ObjectPoolManager.DestroyPooled(sceneObject.gameObjectCached);
			}

			objectList.Clear();
			obstacleList.Clear();
			pickupList.Clear();
		}
	}
}
