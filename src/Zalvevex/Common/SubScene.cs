/*
 * A component marking a GameObject as a sub-scene, carrying its scene path and an optional
 * LightingPreset. The display name is derived from the path once and cached, and Root caches the
 * object's own GameObject on first access.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    public class SubScene : MonoBehaviour
    {
        public const string TAG = "SubScene";
        
        [SerializeField]
        [HideInInspector]
        protected string _scenePath;

        [SerializeField]
        protected LightingPreset _lightingPreset;

        protected string _name;
        
        protected GameObject _root;
        protected bool _isRootCached;
        


        public string Path
        {
            get { return _scenePath; }
            set { _scenePath = value; }
        }

        public string SceneName
        {
            get
            {
                // Derived once and cached: for "Assets/Scenes/Forest.unity" the last "/" is at 13,
                // so start is 14; the last "." is at 20, giving length 6 and "Forest". With no
                // "/", start is 0; with no ".", the length is negative and Substring throws.
                if (string.IsNullOrEmpty(_name))
                {
                    var start = _scenePath.LastIndexOf("/") + 1;
                    var length = _scenePath.LastIndexOf(".") - start;
                    _name = _scenePath.Substring(start, length);
                }
                return _name;
            }
        }

        public GameObject Root
        {
            get
            {
                // The flag records the first access, after which the stored reference is returned
                // without reading gameObject again.
                if (!_isRootCached)
                {
                    _root = gameObject;
                    _isRootCached = true;
                }
                return _root;
            }
        }

        public LightingPreset LightingPreset
        {
            get { return _lightingPreset; }
            set { _lightingPreset = value; }
        }
    }
}
