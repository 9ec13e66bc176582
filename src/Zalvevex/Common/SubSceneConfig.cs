/*
 * An asset listing named sub-scene layers, each with a folder path, and looking up a layer's
 * folder by name.
 */
using System.Collections.Generic;
using UnityEngine;


namespace Zalvevex.Common
{
    public class SubSceneConfig : ScriptableObject
    {
        [SerializeField]
        protected List<SubSceneLayer> _layers;

        public List<SubSceneLayer> Layers { get { return _layers; } }

        /// <summary>
        /// Linear search by exact name; returns the first match's folder, or null when no layer
        /// matches.
        /// </summary>
        public string LayerFolderPath(string layerName)
        {
            var found = _layers.Find(l => l.name == layerName);
            return (found == null) ? null : found.sceneFolderPath;
        }
    }

    [System.Serializable]
    public class SubSceneLayer
    {
        public string name;
        public string sceneFolderPath; 
    }
}
