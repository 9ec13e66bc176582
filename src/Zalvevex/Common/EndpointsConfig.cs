/*
 * ScriptableObject asset that holds server settings and builds the two asset-server endpoints by
 * joining a base address and a path.
 */
using UnityEngine;

namespace Zalvevex.Common
{
    public class EndpointsConfig : ScriptableObject
    {
        [SerializeField] protected string _abServerAddress;
        [SerializeField] protected string _abServerUpload;
        [SerializeField] protected string _abServerDownload;
        [SerializeField] protected string _gameServerAddress;

        /// <summary>
        /// TrimEnd removes trailing slashes from the base, so a base ending in "//" plus path "p"
        /// gives the base without them + "/p".
        /// </summary>
        public string AbServerUploadConfigEndpoint => _abServerAddress.TrimEnd('/') + "/" + _abServerUpload;
        public string AbServerDownloadConfigEndpoint => _abServerAddress.TrimEnd('/') + "/" + _abServerDownload;
        public string GameServerAddress => _gameServerAddress;
    }
}
