namespace Zalvevex.Common.HttpClient
{
	/// <summary>
	/// Parameters required by CheckForUpdateConfig api call 
	/// </summary>
	public struct CheckForUpdatedConfigParams
	{
		public string appName;
		public int appVersion;
		public string segment;
		public string lastUpdateAtIso;
	}
}
