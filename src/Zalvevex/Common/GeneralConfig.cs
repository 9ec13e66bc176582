/*
 * ScriptableObject asset that exposes one serialized application name through a read-only
 * property.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    [System.Serializable]
    public class GeneralConfig : ScriptableObject
    {
        [SerializeField] protected string _appName;
        public string AppName => _appName;
    }
}
