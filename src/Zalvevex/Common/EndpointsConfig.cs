using System.IO;
using UnityEngine;

namespace Zalvevex.Common
{
    public class EndpointsConfig : ScriptableObject
    {
        [SerializeField] protected string _abServerAddress;
        [SerializeField] protected string _abServerUpload;
        [SerializeField] protected string _abServerDownload;
        [SerializeField] protected string _gameServerAddress;

        public string AbServerUploadConfigEndpoint => Path.Combine(_abServerAddress, _abServerUpload);
        public string AbServerDownloadConfigEndpoint => Path.Combine(_abServerAddress, _abServerDownload);
        public string GameServerAddress => _gameServerAddress;
    }
}
