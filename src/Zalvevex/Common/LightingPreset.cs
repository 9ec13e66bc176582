/*
 * Holds a scene's ambient lighting and fog settings as an asset. ReadCurrentSceneData copies the
 * current RenderSettings into the fields, and Apply writes them back, so a preset can be captured
 * from one scene and applied to another. Toggle attributes tie fields to a controlling field and
 * the values of it they are listed with.
 */
using System;
using UnityEngine;
using Zalvevex.Common.PropertyDrawers;

namespace Zalvevex.Common
{
    public class LightingPreset : ScriptableObject
    {
        public UnityEngine.Rendering.AmbientMode ambientMode;

        [Zalvevex.Common.PropertyDrawers.Toggle("ambientMode","Trilight")]
        public Color skyColor;

        [Zalvevex.Common.PropertyDrawers.Toggle("ambientMode", "Trilight")]
        public Color equatorColor;

        [Zalvevex.Common.PropertyDrawers.Toggle("ambientMode", "Trilight")]
        public Color groundColor;

        [Zalvevex.Common.PropertyDrawers.Toggle("ambientMode", "Flat")]
        public Color ambientColor;

        /// <summary>
        /// The Range limits only the inspector slider; ReadCurrentSceneData copies whatever value
        /// RenderSettings holds.
        /// </summary>
        [Range(0,8)]
        public float ambientIntensity;

        public bool fogEnabled;

        [PropertyDrawers.Toggle("fogEnabled")]
        public Color fogColor;
        
        [PropertyDrawers.Toggle("fogEnabled")]
        public FogMode fogMode;

        /// <summary>
        /// In Unity, density drives the Exponential and ExponentialSquared fog modes, while start
        /// and end distances drive Linear fog.
        /// </summary>
        [PropertyDrawers.Toggle("fogMode", "Exponential", "ExponentialSquared")]
        public float fogDensity;
        
        [PropertyDrawers.Toggle("fogMode", "Linear")]
        public float fogStart;
        
        [PropertyDrawers.Toggle("fogMode", "Linear")]
        public float fogEnd;

        /// <summary>
        /// Every field is read regardless of mode, so a preset captured in Flat mode still stores
        /// the trilight colors and the fog values even when fog is off.
        /// </summary>
        public void ReadCurrentSceneData()
        {
            ambientMode = RenderSettings.ambientMode;
            equatorColor = RenderSettings.ambientEquatorColor;
            skyColor = RenderSettings.ambientSkyColor;
            groundColor = RenderSettings.ambientGroundColor;
            ambientColor = RenderSettings.ambientLight;
            ambientIntensity = RenderSettings.ambientIntensity;
            
            fogEnabled = RenderSettings.fog;
            fogMode = RenderSettings.fogMode;
            fogColor = RenderSettings.fogColor;
            fogDensity = RenderSettings.fogDensity;
            fogStart = RenderSettings.fogStartDistance;
            fogEnd = RenderSettings.fogEndDistance;
        }


        /// <summary>
        /// Writes every field whatever the mode or fog flag, so values hidden by a Toggle still
        /// overwrite the scene's settings; ambientMode is written last, after the colors and fog.
        /// </summary>
        public void Apply()
        {
            RenderSettings.ambientEquatorColor = equatorColor;
            RenderSettings.ambientSkyColor = skyColor;
            RenderSettings.ambientGroundColor = groundColor;
            RenderSettings.ambientLight = ambientColor;
            RenderSettings.ambientIntensity = ambientIntensity;

            RenderSettings.fog = fogEnabled;
            RenderSettings.fogMode = fogMode;
            RenderSettings.fogColor = fogColor;
            RenderSettings.fogDensity = fogDensity;
            RenderSettings.fogStartDistance = fogStart;
            RenderSettings.fogEndDistance = fogEnd;

            RenderSettings.ambientMode = ambientMode;
        }
    }
}
