/*
 * Base MonoBehaviour that caches lookups of its own transform, game object and collider behind
 * lazy properties, each guarded by a flag so the lookup runs once. Awake fills the transform cache
 * up front, and DeactivateChildren relies on that. Helper methods fetch or add components and
 * report missing ones through DevUtility.LogError instead of throwing.
 */
using System;
using DG.Tweening;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Zalvevex.Common
{
    public class Base : MonoBehaviour
    {
        protected Transform _transform;
        protected Collider _collider;
        protected Rigidbody _rigidbody;
        protected GameObject _gameObject;

        protected bool _transformDidCache;
        protected bool _gameObjectDidCache;
        protected bool _colliderDidCache;
        protected bool _rigidBodyDidCache;

        public Transform transformCached
        {
            get
            {
                if (!_transformDidCache)
                {
                    _transform = transform;
                    _transformDidCache = true;
                }

                return _transform;
            }
        }

        public GameObject gameObjectCached
        {
            get
            {
                if (!_gameObjectDidCache)
                {
                    _gameObject = gameObject;
                    _gameObjectDidCache = true;
                }

                return _gameObject;
            }
        }

        public Collider colliderCached
        {
            get
            {
                if (!_colliderDidCache)
                {
                    // The flag is set before the lookup, so a missing collider is logged only once
                    // and later calls return null without searching again.
                    _colliderDidCache = true;
                    _collider = GetComponent<Collider>();
                    if (!_collider)
                        DevUtility.LogError($"Collider not found for {name}");
                }

                return _collider;
            }
        }

        public Rigidbody rigidbodyCached
        {
            get
            {
                if (!_rigidBodyDidCache)
                {
                    _rigidBodyDidCache = true;
                    _rigidbody = GetComponent<Rigidbody>();
                }

                return GetComponent<Rigidbody>();
            }
        }

        protected virtual void Awake()
        {
            // Filling the transform cache here lets DeactivateChildren use _transform directly; an
            // override that skips base.Awake leaves it null there.
            _transform = transform;
            _transformDidCache = true;
        }

        protected virtual void Start()
        {
        }

        public virtual void Deactivate() =>
            gameObjectCached.SetActive(false);

        public virtual void DeactivateChildren()
        {
            // Enumerating a Transform yields only its direct children, so grandchildren keep their
            // own active flag but become inactive in the hierarchy through their parent.
            foreach (Transform t in _transform)
            {
                t.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// Returns null rather than throwing when T is missing, so callers still need to check the
        /// result.
        /// </summary>
        protected T requireComponent<T>() where T : Component
        {
            T t = GetComponent<T>();
            if (t == null)
            {
                DevUtility.LogError("AddComponentIfNotPresent() :: " + typeof(T).Name + " component not found on " +
                                    gameObject.name, this);
            }

            return t;
        }

        protected T requireComponentInChildren<T>() where T : Component
        {
            T t = GetComponentInChildren<T>();
            if (t == null)
            {
                DevUtility.LogError("AddComponentIfNotPresent() :: " + typeof(T).Name + " component not found on " +
                                    gameObject.name, this);
            }

            return t;
        }

        /// <summary>
        /// Returns the T already attached if there is one; otherwise attaches a new T to this game
        /// object and returns it.
        /// </summary>
        protected T addComponentIfNotPresent<T>() where T : Component
        {
            T t = GetComponent<T>();
            if (t == null)
            {
                t = gameObject.AddComponent<T>();
            }

            return t;
        }

        /// <summary>
        /// When o is null or a destroyed Unity object, this logs this component's name, not
        /// anything about o.
        /// </summary>
        protected void requireNotNull(Object o)
        {
            if (o == null)
            {
                DevUtility.LogError(name);
            }
        }
    }
}
