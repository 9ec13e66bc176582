/*
 * On opening, refreshes the server highscore list, reports a Highscores screen visit to analytics
 * and lets SetUsernameManager prompt for a username when it decides one is needed.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Common.Http;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class HighscoresPanel : Panel
    {
        [SerializeField]
        private ServerHighscoreList _list;

        public override void OnOpen()
        {
            base.OnOpen();
            _list.Refresh();
            Manager<AnalyticsManager>.Instance.ScreenVisit("Highscores");
            SetUsernameManager.ShowIfNeeded();
        }
    }
}
