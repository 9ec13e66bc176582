using System;
using UnityEngine;
using Zalvevex.Common.Http;

namespace Zalvevex.Common.HttpClient
{
    /// <summary>
    /// Downloads a newer T from the config server when the component wakes (or when Download is called): it posts the
    /// app name (GeneralConfig), version, segment and the time of the config it holds, keeps a newer config it gets,
    /// and hands ImportConfigFunction that JSON (the one kept, when the server says it is the latest), or null when
    /// there is none or the request failed. The subclass imports it and calls ImportingDone.
    /// </summary>
    public abstract class ConfigDownloader<T> : MonoBehaviour where T : RemoteGameConfig
    {
        [SerializeField]
        protected int _appVersion = 1;
        [SerializeField]
        protected string _segment = "default";

        /// <summary>Raised when a download has been imported (or the shipped config kept).</summary>
        public static BetterEvent ConfigImported = new BetterEvent(10);

        public bool IsDone { get; private set; }

        private string ConfigKey => $"remoteConfig.{typeof(T).Name}.{_appVersion}.json";
        private string UpdatedAtKey => $"remoteConfig.{typeof(T).Name}.{_appVersion}.updatedAt";

        protected virtual void Awake()
        {
            Download();
        }

        public void Download()
        {
            IsDone = false;
            var endpoints = Manager<RequestRunner>.Instance.Endpoints;
            var generalConfig = Resources.Load<GeneralConfig>("GeneralConfig");
            if (endpoints == null || generalConfig == null)
            {
                Debug.LogError($"{typeof(T).Name} download: Resources/EndpointsConfig or Resources/GeneralConfig is missing");
                Import(null);
                return;
            }

            var request = new CheckForUpdatedConfigParams
            {
                appName = generalConfig.AppName,
                appVersion = _appVersion,
                segment = _segment,
                lastUpdateAtIso = PersistentStorage.GetString(UpdatedAtKey, "")
            };
            Manager<RequestRunner>.Instance.SendTo<CheckForUpdatedConfigResult>(RestMethods.POST,
                RequestRunner.OnServer(endpoints.AbServerDownloadConfigEndpoint), request, Downloaded);
        }

        private void Downloaded(ServerError error, CheckForUpdatedConfigResult result)
        {
            if (error != null)
            {
                if (error.Is(ErrorCodes.ENTITY_NOT_EXISTS))
                    ForgetKept();
                else
                    Debug.LogWarning($"{typeof(T).Name} not downloaded: {error.message}");
                Import(null);
                return;
            }

            if (result != null && !string.IsNullOrEmpty(result.config))
            {
                PersistentStorage.SetString(ConfigKey, result.config);
                PersistentStorage.SetString(UpdatedAtKey, result.updatedAtIso ?? "");
                Debug.Log($"{typeof(T).Name} downloaded (updated at {result.updatedAtIso})");
            }
            Import(PersistentStorage.GetString(ConfigKey, null));
        }

        private void Import(string json)
        {
            try
            {
                if (!string.IsNullOrEmpty(json))
                    JsonUtility.FromJsonOverwrite(json, ScriptableObject.CreateInstance<T>());
                ImportConfigFunction(json);
            }
            catch (Exception e) when (!string.IsNullOrEmpty(json))
            {
                Debug.LogWarning($"{typeof(T).Name} download unreadable, the shipped one is used: {e.Message}");
                ForgetKept();
                ImportConfigFunction(null);
            }
        }

        private void ForgetKept()
        {
            PersistentStorage.SetString(ConfigKey, "");
            PersistentStorage.SetString(UpdatedAtKey, "");
        }

        /// <summary>Imports the downloaded JSON, or keeps the shipped config for null or empty; then calls ImportingDone.</summary>
        protected abstract void ImportConfigFunction(string json);

        protected void ImportingDone()
        {
            IsDone = true;
            ConfigImported.Invoke();
        }
    }
}
