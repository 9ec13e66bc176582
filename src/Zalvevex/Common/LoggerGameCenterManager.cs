/*
 * Implements ISocialManager with empty methods, so code can call achievement, leaderboard and
 * score operations without any social backend doing anything.
 */
using UnityEngine;
using Zalvevex.Common;

namespace Zalvevex.Common
{
    public class LoggerGameCenterManager : MonoBehaviour, ISocialManager
    {


        public void CompleteAchievement (string achievementId)
        {
        }

        public void Authenticate()
        {
        }

        /// <summary>
        /// Always reports true, so a caller that checks authentication first goes on into the empty
        /// methods.
        /// </summary>
        public bool IsUserAuthenticated()
        {
            return true;
        }

        public void ShowAchievementsWindow()
        {
        }

        public void ShowLeaderboardWindow()
        {
        }

        public void ReportScore( long score, string scoreId)
        {
        }


        public void ResetAchievements()
        {

        }

        /// <summary>
        /// Both sync methods take a GameCenterManager and ignore it.
        /// </summary>
        public void SyncAchievements(GameCenterManager gameCenterController)
        {
        }

        public void SyncLeaderBoards(GameCenterManager gameCenterController)
        {
        }

    }
}
