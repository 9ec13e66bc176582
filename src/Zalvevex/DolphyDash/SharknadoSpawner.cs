/*
 * Spawns sharks in bursts called attacks. While idle, SpawnObject waits until the next interval
 * point falls below maxDistanceX. It skips that point during a gold rush or near the head-start
 * end; otherwise it begins an attack and raises SharkAttackStarted. During an attack each call
 * places one shark at a grid-snapped random y, searching forward for a free spot. Once the zone's
 * count is reached it moves to the next zone (staying on the last) and raises SharkAttackEnd with
 * the last shark's x. _isSpawning, _count, _spawnZone and _lastObstacleX carry this state between
 * calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
    [Serializable]
    public class SharknadoSpawner : BaseSpawner
    {
        [Serializable]
        protected struct SharknadoSpawnInfo
        {
            public float intervalX;
            public float count;
            public float distanceX;
        }

        [SerializeField]
        protected AnchorPoint _minY;

        [SerializeField]
        protected AnchorPoint _maxY;

        [SerializeField]
        protected SharknadoSpawnInfo[] _spawnInfo;

        /// <summary>
        /// Index into _spawnInfo; it advances after each attack and never goes past the last entry.
        /// </summary>
        private int _spawnZone;

        static public BetterEvent SharkAttackStarted = new BetterEvent(3);

        static public BetterEvent<float> SharkAttackEnd = new BetterEvent<float>(3);

        private bool _isSpawning;

        private int _count;

        /// <summary>
        /// Scratch list reused across placement attempts.
        /// </summary>
        private List<SceneObject> _objectsToDelete = new List<SceneObject>();

        /// <summary>
        /// Resets the zone and last x to the start of a run; the gold rush handler is attached only
        /// when asked.
        /// </summary>
        public override void Init(bool attachEvents = false)
        {
            base.Init();
            _spawnZone = 0;
            _lastObstacleX = 0f;

            if (attachEvents)
            {
                GoldRushManager.GoldRushStarted.Add(GoldRushStarted);
            }
        }

        public override void GoldRushStarted()
        {
            // Pushes the next trigger to at least gold rush end + safeDistance + 2, subtracting
            // intervalX because the trigger adds it back. With end 500, safe 20 and interval 60
            // (multiplier 1), _lastObstacleX becomes at least 462, so triggering waits until 522.
            // It also cancels any running attack.
            _lastObstacleX = Mathf.Max(Manager<GoldRushManager>.Instance.GoldRushEndDistance + Manager<GoldRushManager>.Instance.safeDistance + 2f - _spawnInfo[_spawnZone].intervalX, _lastObstacleX);
            _isSpawning = false;
        }

        public override GameObject SpawnObject(float maxDistanceX)
        {
            // An attack triggers once _lastObstacleX + intervalX / _distanceMultiplier is below
            // maxDistanceX; with last 100, interval 60 and multiplier 2 the threshold is 130.
            if (!_isSpawning && _lastObstacleX + _spawnInfo[_spawnZone].intervalX / _distanceMultiplier < maxDistanceX)
            {
                if (Manager<GoldRushManager>.Instance.IsGoldRush)
                {
                    // During a gold rush the interval is used up without spawning, so the check
                    // repeats one interval further on.
                    _lastObstacleX += _spawnInfo[_spawnZone].intervalX / _distanceMultiplier;
                    return null;
                }

                if (Manager<DashManager>.Instance.IsHeadStart)
                {
                    // Here the sum is multiplied by _distanceMultiplier and checked against a
                    // window from 40 below to 10 above the head-start value. With head start 300,
                    // a result between 260 and 310 skips the attack and moves _lastObstacleX on by
                    // 50 / multiplier.
                    if ((_lastObstacleX + _spawnInfo[_spawnZone].intervalX) * _distanceMultiplier > BoostersManager.GetCurrentlyAppliedValue(BoosterType.BoosterHeadStart) - 40f &&
                        (_lastObstacleX + _spawnInfo[_spawnZone].intervalX) * _distanceMultiplier < BoostersManager.GetCurrentlyAppliedValue(BoosterType.BoosterHeadStart) + 10f)
                    {
                        _lastObstacleX += 50f / _distanceMultiplier;
                        return null;
                    }
                }

                _isSpawning = true;
                _count = 0;
                SharkAttackStarted.Invoke();
            }

            if (_isSpawning)
            {
                Rect prefabRect = Manager<DelfinekComponentCache>.Instance.RectTransformCache.Get(_prefab).rect;

                // count is an extra x offset that grows by 1 after every three rejected tries, so
                // the search drifts forward.
                int count = 0;
                int counterForEachLoop = 0;
                bool isOverlap;
                float x;
                float y;
                Rect yRect;
                do
                {
                    // Cleared on each attempt so only objects overlapping the accepted spot are
                    // removed.
                    _objectsToDelete.Clear();

                    if (counterForEachLoop == 3)
                    {
                        count++;
                        counterForEachLoop = 0;
                    }

                    isOverlap = false;
                    // The first shark of an attack goes at player x + viewRange + 11; later ones
                    // go distanceX / multiplier past the previous shark.
                    x = (_count == 0 ? PlayerMovementComponent.Instance.positionCached.x + _viewRange + 11f : _lastObstacleX + _spawnInfo[_spawnZone].distanceX / _distanceMultiplier) + count;
                    // WaterBottom anchors are measured up from the bottom by subtracting
                    // waterDepth, and the random y is rounded to the nearest multiple of _gridY;
                    // with gridY 2, -3.3 becomes -4.
                    y = Mathf.Round(UnityEngine.Random.Range(_minY.anchor == AnchorType.WaterBottom ? _minY.distance - Manager<GameConfigManager>.Instance.GameplayConfig.waterDepth : _minY.distance,
                        _maxY.anchor == AnchorType.WaterBottom ? _maxY.distance - Manager<GameConfigManager>.Instance.GameplayConfig.waterDepth : _maxY.distance) / _gridY) * _gridY;

                    yRect = Utility.GetPositionRect(prefabRect, x, y);
                    foreach (SceneObject sceneObject in Manager<ObjectManager>.Instance.objectList)
                    {
                        if (yRect.Overlaps(sceneObject.positionRect))
                        {
                            // Unseen overlapping objects other than rocket obstacles are marked
                            // for removal; a seen one or a rocket no more than viewRange + 2
                            // behind x rejects the spot and the loop retries.
                            if (!sceneObject.wasSeen && sceneObject.type != SceneObject.ObjectType.RocketObstacle)
                            {
                                _objectsToDelete.Add(sceneObject);
                            }
                            else if (x - sceneObject.transformCached.localPosition.x <= _viewRange + 2f)
                            {
                                isOverlap = true;
                                break;
                            }
                        }
                    }
                    counterForEachLoop++;
                } while (isOverlap);

                // Removal runs only after the search, outside the foreach over objectList.
                for (int i = 0; i < _objectsToDelete.Count; i++)
                {
                    Manager<ObjectManager>.Instance.RemoveObject(_objectsToDelete[i]);
                }

                GameObject shark = ObjectPoolManager.CreatePooled(_prefab, new Vector3(x, y, 0f), Quaternion.identity);
                // Later sharks are spaced from this x, and when the attack ends the next interval
                // is measured from it.
                _lastObstacleX = x;

                _count++;
                // The attack ends when _count reaches the zone's count.
                if (_count >= _spawnInfo[_spawnZone].count)
                {
                    if (_spawnZone < _spawnInfo.Length - 1)
                    {
                        _spawnZone++;
                    }
                    SharkAttackEnd.Invoke(_lastObstacleX);
                    _isSpawning = false;
                }
                Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(shark).priority = _priority;

                return shark;
            }

            return null;
        }
    }
}
