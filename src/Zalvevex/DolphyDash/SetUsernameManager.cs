/*
 * Shows the set-username popup at most once, remembering in PersistentStorage that it was shown
 * and caching that flag in _shownCache when the manager initializes.
 */
using UnityEngine;
using Zalvevex.Common;
using Zalvevex.Common.Http;
using Zalvevex.Common.HttpClient;

namespace Zalvevex.DolphyDash
{
    public class SetUsernameManager : Manager<SetUsernameManager>
    {
        private const string SET_USERNAME_SHOWN_KEY = "SET_USERNAME_SHOWN_KEY";
        private bool _shownCache;

        protected override void Initialize ()
        {
            base.Initialize ();
            _shownCache = PersistentStorage.GetBool (SET_USERNAME_SHOWN_KEY, false);
        }

        public static void ShowIfNeeded()
        {
            // All four checks must pass. The flag is stored before the popup opens, so the popup
            // is not offered again even if it is closed without setting a name.
            if (!Manager<SetUsernameManager>.Instance._shownCache
                && Manager<NetworkManager>.Instance.HasNetworkConnection
                && Manager<RequestRunner>.Instance.ServerRunning
                && Manager<UserManager>.Instance.IsLoggedIn)
            {
                PersistentStorage.SetBool(SET_USERNAME_SHOWN_KEY, true);
                Manager<SetUsernameManager>.Instance._shownCache = true;
                Manager<UIManager>.Instance.ShowSetUsernamePopup();
            }
        }
    }
}
