using System.Collections.Generic;
using UnityEngine;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class LeaderboardConfig : ScriptableObject
{
    [System.Serializable]
    public class Definition
    {
        public string id;       //Expected unique identifier
        public string iosId;    //Platform dependent ID
        public string androidId;
        public string devAndroidId;
    }

    public List<Definition> leaderboards = new List<Definition>();

    public Dictionary<string, Definition> leaderboardConfigMap = new Dictionary<string, Definition>();


    public void Init()
    {
        foreach (var def in leaderboards)
        {
            if (!leaderboardConfigMap.ContainsKey(def.id))
            {
                leaderboardConfigMap.Add(def.id, def);
            }
        }
    }

    /// <summary>
    /// Extracts platform dependent ID from id of the leaderboard
    /// </summary>
    /// <param name="leaderboardId">Leaderboard identifier.</param>
    /// <returns>Platform dependent leaderboard ID</returns>
    public string GetPlatformDependentId(string leaderboardId)
    {
        if (leaderboardConfigMap.Count == 0)
        {
            Init();
        }

        Definition definition;
        if (leaderboardConfigMap.TryGetValue(leaderboardId, out definition))
        {
            #if UNITY_ANDROID
            return definition.androidId;
            #else
            return definition.iosId;
            #endif
        }
        else
        {
            // Not found:
            Debug.LogError("Leaderboard: " + leaderboardId + " not found in definition!");
            return null;
        }
    }
}
