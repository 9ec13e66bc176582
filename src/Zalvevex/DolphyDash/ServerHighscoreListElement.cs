/*
 * One leaderboard row: Refresh writes the place with a trailing dot (7 becomes "7."), the nickname
 * and the score from its cached User, then activates the row.
 */
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Common.Http;
using TMPro;
using UnityEngine;

namespace Zalvevex.DolphyDash
{
    public class ServerHighscoreListElement : ScrolledListElement<User>
    {
        [SerializeField]
        protected TextMeshProUGUI _placeNo;
        [SerializeField]
        protected TextMeshProUGUI _nickname;
        [SerializeField]
        protected TextMeshProUGUI _score;

        protected override void Refresh()
        {
            _placeNo.SetText("{0}.", DataCache.PlaceNo);
            _nickname.SetText(DataCache.Name);
            _score.SetText(DataCache.Highscore.ToString());
            gameObject.SetActive(true);
        }
    }
}
