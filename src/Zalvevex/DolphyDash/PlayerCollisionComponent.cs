using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
    /// <summary>
    /// The dolphin's collisions, told apart by the other collider's layer. Crossing into the water or the air volume
    /// switches swimming on or off; a pickup is collected; a deadly obstacle is destroyed when the dolphin dashes and
    /// the obstacle is dashable (any obstacle during a head start), else it costs a life or, with none left, kills the dolphin, unless the dolphin is
    /// immortal for the moment. The outcomes go to the player log. Sits on the dolphin, beside its Rigidbody and collider.
    /// </summary>
    public class PlayerCollisionComponent : MonoBehaviour
    {
        public static BetterEvent<SceneObject> ObjectDashed = new BetterEvent<SceneObject>(10);

        private NearMiss _nearMiss;

        private void Awake()
        {
            _nearMiss = GetComponentInChildren<NearMiss>(true);
        }

        private void OnTriggerEnter(Collider other)
        {
            int otherLayer = other.gameObject.layer;

            if (otherLayer == Consts.Layer.water)
            {
                SetSwimming(true);
            }
            else if (otherLayer == Consts.Layer.air)
            {
                SetSwimming(false);
            }
            else if (otherLayer == Consts.Layer.pickup || otherLayer == Consts.Layer.goldRush)
            {
                if (IsPlaying())
                {
                    Pickup pickup = Manager<DelfinekComponentCache>.Instance.GetSceneObject(other) as Pickup;
                    if (pickup != null)
                    {
                        pickup.Collect();
                    }
                }
            }
            else if (otherLayer == Consts.Layer.deadlyCollider)
            {
                if (IsPlaying())
                {
                    HitObstacle(Manager<DelfinekComponentCache>.Instance.GetSceneObject(other));
                }
            }
        }

        private void OnTriggerExit(Collider other)
        {
            // Leaving one volume means being in the other, whether or not the volumes meet.
            int otherLayer = other.gameObject.layer;

            if (otherLayer == Consts.Layer.water)
            {
                SetSwimming(false);
            }
            else if (otherLayer == Consts.Layer.air)
            {
                SetSwimming(true);
            }
        }

        private static void SetSwimming(bool swimming)
        {
            var movement = PlayerMovementComponent.Instance;
            if (movement.isSwimming == swimming)
            {
                return;
            }
            movement.SetSwimming(swimming);
            if (IsPlaying())
            {
                Debug.Log(swimming
                    ? $"Dolphin lands in the water (highest jump {Manager<PlayerScoreComponent>.Instance.HighestJump} m)"
                    : "Dolphin leaps out of the water");
            }
        }

        private void HitObstacle(SceneObject sceneObject)
        {
            if (sceneObject != null && _nearMiss != null)
            {
                _nearMiss.Touched(sceneObject);
            }

            if (sceneObject != null && CanDashThrough(sceneObject))
            {
                Debug.Log($"Dolphin dashes through {sceneObject.objectID}");
                ObjectDashed.Invoke(sceneObject);
                sceneObject.Dashed(true);
                return;
            }

            PlayerHealthComponent health = Manager<PlayerHealthComponent>.Instance;
            if (health.IsImmortal)
            {
                return;
            }

            string obstacle = sceneObject != null ? sceneObject.objectID.ToString() : "an obstacle";
            if (health.LifesCount > 0)
            {
                health.LoseLife();
                Debug.Log($"Dolphin hits {obstacle}: a life is lost, {health.LifesCount} left");
            }
            else
            {
                Debug.Log($"Dolphin hits {obstacle} and dies");
                health.Die();
            }
        }

        private static bool CanDashThrough(SceneObject sceneObject)
        {
            DashManager dashManager = Manager<DashManager>.Instance;

            // A head start is a long dash that the player cannot steer: it breaks through everything.
            if (dashManager.IsHeadStart)
            {
                return true;
            }

            return dashManager.IsDashing &&
                (sceneObject.isDashable == Dashable.Always ||
                (sceneObject.isDashable == Dashable.WithBooster && BoostersManager.IsBoosterActive(BoosterType.SkinBonusDashPower)));
        }

        private static bool IsPlaying()
        {
            return Manager<PlayerHealthComponent>.Instance.IsAlive && Manager<GameMaster>.Instance.gameState == eGameState.eGameState_Gameplay;
        }
    }
}
