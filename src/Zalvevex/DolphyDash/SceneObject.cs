/*
 * Base component for obstacles and pickups in the level. Awake registers every child collider
 * against this object and warms the shared component caches. OnEnable restarts the animators and
 * recomputes positionRect, which spawners use for overlap tests. Pause freezes the animators and
 * sets _isPaused for subclasses to check. An object leaves through ObjectManager.RemoveObject,
 * either on touching the existence-collider layer or when Dashed is called.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.DolphyDash
{
    [RequireComponent(typeof(RectTransform))]
    public class SceneObject : Base
    {
        public enum ObjectType { Obstacle, RocketObstacle, Pickup }

        public ObjectID objectID;

        [SerializeField]
        protected Animator[] _animators;

        /// <summary>
        /// Computed only in OnEnable, so it holds the placement from when the object was last
        /// enabled.
        /// </summary>
        public Rect positionRect { get; private set; }

        [SerializeField]
        protected float _additionalViewDistance = 2f;

        [HideInInspector]
        public int priority;

        public ObjectType type;

        public Dashable isDashable;

        protected bool _isPaused;

        /// <summary>
        /// True once the object's x is left of the player's x plus viewRange plus 2. With the
        /// player at 100 and viewRange 10, an object at 111 counts as seen and one at 112.5 does
        /// not.
        /// </summary>
        public bool wasSeen
        {
            get
            {
                return transformCached.position.x < PlayerMovementComponent.Instance.positionCached.x + Consts.GameplayParameters.viewRange + 2f;
            }
        }

        protected override void Awake()
        {
            base.Awake();

            Collider[] colliders = GetComponentsInChildren<Collider>();

            for (int i = 0; i < colliders.Length; i++)
            {
                // Registers each child collider against this object in the shared cache.
                Manager<DelfinekComponentCache>.Instance.AddCollider(colliders[i], this);
            }

            // Looks this GameObject up in each cache; the returned values are not used here.
            Manager<DelfinekComponentCache>.Instance.TransformCache.Get(gameObjectCached);
            Manager<DelfinekComponentCache>.Instance.SceneObjectCache.Get(gameObjectCached);
            Manager<DelfinekComponentCache>.Instance.RectTransformCache.Get(gameObjectCached);
        }

        public virtual void OnEnable()
        {
            if (_animators.Length > 0)
            {
                for (int i = 0; i < _animators.Length; i++)
                {
                    _animators[i].speed = 1f;
                }
            }

            _isPaused = false;
            // Recomputed after the animators reset so the rect matches the current placement.
            positionRect = Utility.GetPositionRect(gameObjectCached);
        }

        public void OnTriggerEnter(Collider other)
        {
            int otherLayer = other.gameObject.layer;

            // Only a collider on the existence layer removes the object; other layers are ignored
            // here.
            if (otherLayer == Consts.Layer.existenceCollider)
            {
                Manager<ObjectManager>.Instance.RemoveObject(this);
            }
        }

        public virtual void Pause()
        {
            if (_animators.Length > 0)
            {
                for (int i = 0; i < _animators.Length; i++)
                {
                    _animators[i].speed = 0f;
                }
            }

            _isPaused = true;
        }

        /// <summary>
        /// Spawns the destruction effect at the local position and releases it after 3 s. With
        /// sound, it picks the above-water clip when y &gt; 0 (y = 0 counts as below), then removes
        /// the object.
        /// </summary>
        public void Dashed(bool withSound = false)
        {
            Vector3 myPos = transformCached.localPosition;
            ObjectPoolManager.DestroyPooled(ObjectPoolManager.CreatePooled(Manager<DashManager>.Instance.destructionEffect, myPos, Quaternion.identity), 3f);
            if (withSound)
            {
                ObjectPoolManager.DestroyPooled(ObjectPoolManager.CreatePooled(myPos.y > 0f ? Manager<DashManager>.Instance.destructionSFXAboveWater : Manager<DashManager>.Instance.destructionSFXBelowWater, myPos, Quaternion.identity), 3f);
            }
            Manager<ObjectManager>.Instance.RemoveObject(this);
        }
    }
}
