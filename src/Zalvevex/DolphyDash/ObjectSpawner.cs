/*
 * Places one prefab type ahead of the player, using distance zones from _spawnInfo. _lastObstacleX
 * is the x cursor moved by Init, GoldRushStarted and each spawn, so Init must run first. Each
 * SpawnObject call may advance zones, then tries up to five random grid-snapped positions clear of
 * other objects.
 */
using System;
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
  [Serializable]
  public class ObjectSpawner : BaseSpawner
  {
    [SerializeField] protected AnchorPoint _minY;
    [SerializeField] protected AnchorPoint _maxY;
    [SerializeField] protected ObjectSpawnInfo[] _spawnInfo;

    protected int _spawnZone;

    public override GameObject SpawnObject(float maxDistanceX)
    {
      // Go to next distance zone if current zone is finished or if range is reached
      while ((_spawnZone + 1 < _spawnInfo.Length) && ((_spawnInfo[_spawnZone + 1].firstOccurenceX < ((_lastObstacleX - _obstaclesOffset) * _distanceMultiplier + _spawnInfo[_spawnZone].minDistanceX)) ||
        (_spawnInfo[_spawnZone].maxDistanceX == 0)))
      {
        // First occurence
        _spawnZone++;

        // With firstOccurenceX 500, minDistanceX 20 and multiplier 2 the cursor floor is 240, so a
        // minimum gap of 20 / 2 puts the next object at 250, which is 500 in distance units.
        _lastObstacleX = Mathf.Max(_lastObstacleX, (PlayerMovementComponent.Instance.positionCached.x) + _viewRange,
          (_spawnInfo[_spawnZone].firstOccurenceX - _spawnInfo[_spawnZone].minDistanceX) / _distanceMultiplier
          );
      }

      // A zone with maxDistanceX 0 spawns nothing; otherwise even the smallest gap must end before
      // maxDistanceX.
      if (_spawnInfo[_spawnZone].maxDistanceX > 0 && (_lastObstacleX + _spawnInfo[_spawnZone].minDistanceX / _distanceMultiplier) < maxDistanceX)
      {
        float x;
        float y;
        Rect rect;
        Rect positionRect;
        bool overlaps;
        var sceneObj = Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(_prefab);
        int count = 0;
        int priority = sceneObj.priority;
        bool rocket = sceneObj.type == SceneObject.ObjectType.RocketObstacle;

        RectTransform rectTransform = Manager<DelfinekComponentCache>.Instance.RectTransformCache.Get(_prefab);
        rect = rectTransform.rect;

        do
        {
          // Eviction candidates are rebuilt per attempt, so only the accepted position removes
          // anything.
          _objectsToDelete.Clear();
          // After five failed attempts the call gives up and nudges the cursor forward by one.
          if (count == 5)
          {
            _lastObstacleX++;
            return null;
          }

          overlaps = false;

          // A rolled gap of 30 with multiplier 2 and grid 4 becomes round(3.75) = 4 cells, 16
          // units past the cursor; x is never less than 5 past the view range.
          x = Mathf.Max(
            (_lastObstacleX + Mathf.Round(UnityEngine.Random.Range(_spawnInfo[_spawnZone].minDistanceX, _spawnInfo[_spawnZone].maxDistanceX) / (_distanceMultiplier * _gridX)) * _gridX),
            PlayerMovementComponent.Instance.transformCached.localPosition.x + _viewRange + 5f
            );

          // Objects from 10 before the head start distance to 15 after it (30 for rockets) are
          // pushed 20 distance units on (35 for rockets).
          if (Manager<DashManager>.Instance.IsHeadStart && (x * _distanceMultiplier) > (Booster.GetEffectOf(BoosterType.BoosterHeadStart) - 10f))
          {
            if ((x * _distanceMultiplier) < (Booster.GetEffectOf(BoosterType.BoosterHeadStart) + (rocket ? 30f : 15f)))
            {
              x += ((rocket ? 35f : 20f) / _distanceMultiplier);
            }
          }

          y = Mathf.Round(UnityEngine.Random.Range(_minY.anchor == AnchorType.WaterBottom ? _minY.distance - Manager<GameConfigManager>.Instance.GameplayConfig.waterDepth : _minY.distance,
            _maxY.anchor == AnchorType.WaterBottom ? _maxY.distance - Manager<GameConfigManager>.Instance.GameplayConfig.waterDepth : _maxY.distance) / _gridY) * _gridY;

          positionRect = Utility.GetPositionRect(rect, x, y);

          for (int i = 0; i < Manager<ObjectManager>.Instance.objectList.Count; i++)
          {
            SceneObject sceneObject = Manager<ObjectManager>.Instance.objectList[i];

            // An overlap with an unseen lower-priority object marks it for removal; any other
            // overlap rejects the attempt.
            if (positionRect.Overlaps(sceneObject.positionRect))
            {
              if (!sceneObject.wasSeen && sceneObject.priority < priority)
              {
                _objectsToDelete.Add(sceneObject);
              }
              else
              {
                overlaps = true;
                break;
              }
            }
          }

          count++;
        } while (overlaps);

        for (int i = 0; i < _objectsToDelete.Count; i++)
        {
          Manager<ObjectManager>.Instance.RemoveObject(_objectsToDelete[i]);
        }

        _lastObstacleX = x;

        GameObject spawned = ObjectPoolManager.CreatePooled(_prefab, new Vector3(x, y, 0), Quaternion.identity);
        Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(spawned).priority = _priority;

        return spawned;
      }

      return null;
    }

    public override void Init(bool attachEvents = false)
    {
      base.Init();
      _spawnZone = 0;
      // The cursor starts so the first minimum gap lands on zone 0's firstOccurenceX.
      _lastObstacleX = (_spawnInfo[_spawnZone].firstOccurenceX - _spawnInfo[_spawnZone].minDistanceX) / _distanceMultiplier;
    }

    public override void GoldRushStarted()
    {
      _lastObstacleX = Mathf.Max(Manager<GoldRushManager>.Instance.GoldRushEndDistance + Manager<GoldRushManager>.Instance.safeDistance + 2f - _spawnInfo[_spawnZone].minDistanceX, _lastObstacleX);
    }

    public override int GetFirstOccurence()
    {
      return (int)_spawnInfo[0].firstOccurenceX;
    }
  }
}
