using System.Linq;
using UnityEngine;

namespace Zalvevex.Common
{
    /// <summary>
    /// Singleton component. Instance is the scene's T (a subclass counts), else one made on a new
    /// GameObject; Initialize runs once, on first access or at the manager's Awake, whichever
    /// comes first. T may also be a plain Base component that the scene holds once.
    /// </summary>
    public class Manager<T> : Base where T : Base
    {
        private static T _instance;
        private bool _initialized;

        public static T Instance
        {
            get
            {
                if (_instance == null)
                {
                    var found = FindObjectsOfType<T>(true);
                    _instance = found.FirstOrDefault(m => m.gameObject.activeInHierarchy) ?? found.FirstOrDefault();
                    if (_instance == null)
                        _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
                (_instance as Manager<T>)?.EnsureInitialized();
                return _instance;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            if (_instance == null)
                _instance = this as T;
            if (_instance == this)
                EnsureInitialized();
        }

        private void EnsureInitialized()
        {
            if (_initialized)
                return;
            _initialized = true;
            Initialize();
        }

        protected virtual void Initialize()
        {
        }
    }
}
