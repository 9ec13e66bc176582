/*
 * Pooled scroll list of leaderboard users with a separate row for the local player. Refresh shows
 * a loading indicator and then does one of three things: lists only the local player when offline,
 * waits for the user to log in, or requests the top TopUsersCount entries from SocialService.
 * LoadHighscoresList numbers the entries, broadcasts the result through the static
 * OnLeaderboardsDownloaded event and fills the player row. ShowList hides the loading indicator,
 * scrolls to the player and reveals the viewport.
 */
using System.Collections.Generic;
using TMPro;
using Zalvevex.Common;
using Zalvevex.Common.GUI;
using Zalvevex.Common.Http;
using Zalvevex.Common.HttpClient;
using UnityEngine;
using UnityEngine.UI;

namespace Zalvevex.DolphyDash
{
    public class ServerHighscoreList : ScrollListPooled<User>
    {
        private const string ME_LOCCODE = "me_text";
        [SerializeField] protected ConnectionErrorIndicator _noInternet;
        [SerializeField] protected LoadingIndicator _loadingIndicator;
        [SerializeField] private TextMeshProUGUI _place;
        [SerializeField] private TextMeshProUGUI _score;
        [SerializeField] private TextMeshProUGUI _nick;
        [SerializeField] private GameObject _topBar;
        [SerializeField] private GameObject _botBar;
        protected ScrollRect _scrollRect;
        /// <summary>
        /// Init also runs on every OnEnable; this flag limits the event subscriptions to one and
        /// tells OnDestroy whether there is anything to remove.
        /// </summary>
        private bool _initialized;

        public int TopUsersCount = 50;
        public static BetterEvent<GetLeaderboardsResult> OnLeaderboardsDownloaded = new BetterEvent<GetLeaderboardsResult>(10);
        private int _lastPlayerPosition;

        public override void Init()
        {
            if (!_initialized)
            {
                base.Init();
                NetworkManager.OnConnectionStatusChanged.Add(NetworkManager_OnConnectionStatusChanged);
                _initialized = true;
                Manager<UserManager>.Instance.UsernameChanged.Add(RefreshUsername);
            }
        }

        private void OnDestroy()
        {
            if (_initialized)
            {
                NetworkManager.OnConnectionStatusChanged.Remove(NetworkManager_OnConnectionStatusChanged);
                Manager<UserManager>.Instance.UsernameChanged.Remove(RefreshUsername);
            }
        }

        private void RefreshUsername()
        {
            // Falls back to the localized "me" text when no username is set.
            _nick.SetText(Manager<UserManager>.Instance.Username ?? LocalizationManager.GetLocalizedText(ME_LOCCODE));
        }

        private void NetworkManager_OnConnectionStatusChanged(bool isConnected)
        {
            Refresh();
        }

        protected override void Awake()
        {
            base.Awake();
            // A value of -1 means no known position, so ShowList does not scroll.
            _lastPlayerPosition = -1;
            // The viewport stays hidden until the first ShowList.
            viewportIfExists.gameObject.SetActive(false);
            ScrolledToTop.Add(OnScrolledToTop);
            ScrolledToBot.Add(OnScrolledToBot);
        }

        private void OnScrolledToTop(bool isOnTop)
        {
            _topBar.SetActive(!isOnTop);
        }

        private void OnScrolledToBot(bool isOnBot)
        {
            _botBar.SetActive(!isOnBot);
        }

        public override void OnEnable()
        {
            Init();
            base.OnEnable();
            _scrollRect = GetComponent<ScrollRect>();
        }


        public void Refresh()
        {
            // Removing any earlier subscription first keeps at most one pending retry, whichever
            // branch below runs.
            Manager<UserManager>.Instance.UserUpdated.Remove(Refresh);
            _place.transform.parent.gameObject.SetActive(false);
            _loadingIndicator.On();

            // A false result from SetConnectionMessage is treated as offline, and only the local
            // score is shown.
            if (!_noInternet.SetConnectionMessage())
            {
                LoadOnlyPlayerScore();
                return;
            }

            if (!Manager<UserManager>.Instance.IsLoggedIn)
            {
                Manager<UserManager>.Instance.UserUpdated.Add(Refresh);
                return;
            }

            Manager<SocialService>.Instance
                .GetLeaderboards(TopUsersCount, LoadHighscoresList);
        }

        private void LoadOnlyPlayerScore()
        {
            // The offline fallback is a single row with the localized "me" text, the locally
            // stored highscore and place 1.
            LoadView(new List<User>
            {
                new User
                {
                    Name = LocalizationManager.GetLocalizedText(ME_LOCCODE),
                    Highscore = Manager<UserManager>.Instance.Highscore,
                    PlaceNo = 1
                }
            });
            ShowList();
        }

        private void LoadHighscoresList(string error, GetLeaderboardsResult result)
        {
            // The error string is not examined: a null result and an empty top list both fall back
            // to the local row without broadcasting.
            if (result == null || result.TopPlayers.Count == 0)
            {
                LoadOnlyPlayerScore();
                return;
            }

            OnLeaderboardsDownloaded.Invoke(result);

            LoadView(GetHighscoreListData(result));
            _lastPlayerPosition = result.PlayerPosition;

            LoadUserScore(result);
            ShowList();
        }

        private void LoadUserScore(GetLeaderboardsResult result)
        {
            if (result != null)
            {
                _place.transform.parent.gameObject.SetActive(true);
                _place.SetText("{0}.", result.PlayerPosition);
                _score.SetText("{0}", Manager<UserManager>.Instance.Highscore);
                RefreshUsername();
            }
        }

        private IEnumerable<User> GetHighscoreListData(GetLeaderboardsResult result)
        {
            // Places are rewritten on the downloaded users in list order, so index 0 becomes place
            // 1.
            for (int i = 0; i < result.TopPlayers.Count; i++)
            {
                result.TopPlayers[i].PlaceNo = i + 1;
            }
            return result.TopPlayers;
        }

        public void ShowList()
        {
            _loadingIndicator.Off();

            // Scrolls only when the player's place lies within the downloaded top list: with
            // TopUsersCount 50, place 7 scrolls to index 6, while place 120 does not scroll.
            if (_lastPlayerPosition > -1 && _lastPlayerPosition <= TopUsersCount)
            {
                Timer.InvokeDelayed(0, () =>
                {
                    ScrollTo(_lastPlayerPosition - 1, 0);
                });
            }

            viewportIfExists.gameObject.SetActive(true);
        }



    }

}
