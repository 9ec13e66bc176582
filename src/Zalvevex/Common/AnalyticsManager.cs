/*
 * Collects game analytics events and sends each one to every AnalyticsProvider component found
 * under this manager's GameObject. Initialize gathers the providers once, starts each of them,
 * then reports a start event and the device model. Each typed event method clears one shared
 * dictionary, fills in its fixed keys, and merges the caller's optional extra data without
 * overriding those keys. It then hands the dictionary to LogEvent, which loops over the providers.
 * Initialize has to run before any event or setter method, because until then the provider array
 * is unassigned.
 */
using System;
using System.Text.RegularExpressions;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Zalvevex.Common
{
    // Events consts
    public class CommonEvents
    {
        /// <summary>
        /// Event-name strings kept as public static fields rather than const, so any code can
        /// reassign them at runtime. Of these names, AnalyticsManager itself sends START_ANALYTICS
        /// and USER_DEVICE during Initialize.
        /// </summary>
        public static string NONE = "none";

        public static string SCREEN_MAIN_MENU = "screen_main_menu";
        public static string SCREEN_OPTIONS = "screen_options";
        public static string SCREEN_ACHIEVEMENTS = "screen_achievements";
        public static string SCREEN_HIGHSCORES = "screen_highscores";
        public static string SCREEN_PAUSE = "screen_pause";

        public static string BUTTON_CREDITS = "button_credits";
        public static string BUTTON_HAND = "button_hand";

        public static string GAME_QUIT = "game_quit";
        public static string GAME_RESTART = "game_restart";
        public static string GAME_ACHIEVEMENTS = "game_achievements";

        public static string APP_LAUNCH = "app_launch";
        public static string APP_END = "app_end";
        public static string APP_CRASH = "app_crash";

        public static string BUTTON_MORE_GAMES = "button_more_games";
        public static string BUTTON_RATE_APP = "button_rate_app";
        public static string RATE_US_BUTTON = "rate_us_button";

        public static string INAPP_TRANSACTION = "inapp_transaction";
        public static string INAPP_ITEM = "inapp_item";
        public static string INAPP_FAILED = "inapp_failed";
        public static string INAPP_RESTORE_FAILED = "inapp_restore_failed";
        public static string INAPP_RESTORE_SUCCESS = "inapp_restore_success";

        public static string START_ANALYTICS = "start_analytics";
        public static string USER_DEVICE = "user_device";

        public static string AD_PROVIDER_ERROR = "ad_provider_error";
        public static string AD_CONFIGURATION_ERROR = "ad_configuration_error";
        public static string NO_MORE_ADS = "no_more_ads";
        public static string REWARDED_VIDEOS_TIMEOUT = "rewarded_videos_timeout";
        public static string REWARDED_VIDEOS_COMPLETED = "rewarded_videos_completed";

        public static string OS_VERSION = "os_version";
        public static string FPS = "fps";
        public static string DEVICE_SPECS = "device_specs";

        public static string BOOT_STARTED = "boot_started";                 // Se envía al coger el primer manager
        public static string BOOT_DONE = "boot_done";                       // se envia al final del boot
        public static string ASSETBUNDLE_DOWNLOADED = "assetbundle_downloaded"; // Se dispara cuando se descarga algo
        public static string ASSETBUNDLE_ERROR = "assetbundle_error";       // Se dispara cuando hay problemas al descargar algo

        public static string IOS_VERSION = "iOS_version";                   // Especif. de iOS

        public static string ON_QUIT = "on_app_quit";
        public static string ON_PAUSE = "on_app_pause";
        public static string ON_FOCUS = "on_app_focus";
    }

    public class AnalyticsManager : Manager<AnalyticsManager>
    {
        /// <summary>
        /// Filled once in Initialize and never refreshed, so a provider added to the hierarchy
        /// afterwards receives nothing. Every forwarding loop walks this array in the same order.
        /// </summary>
        protected AnalyticsProvider [] analyticProviders;
        /// <summary>
        /// One dictionary reused by every typed event method. Each method clears it first, so a
        /// call always starts from an empty set of keys, and this same object is what LogEvent
        /// passes to the providers. Because of this sharing, two event calls must not interleave,
        /// for example by logging a new event from inside a provider's LogEvent.
        /// </summary>
        private Dictionary<string, object> m_EventData = new Dictionary<string, object>();

        #region Enums
        /// <summary>
        /// Represents the the different acquisition sources this game is analysing
        /// </summary>
        public enum AcquisitionSource
        {
            /// <summary>
            /// Sent through SplitCamelCase, so the reported string comes from the member name:
            /// RewardedAd becomes "Rewarded_Ad" and Store stays "Store". Renaming a member changes
            /// the value the analytics services receive.
            /// </summary>
            None,
            Store,			    // acquired through the user purchasing it in a store using real money
            Earned,			    // same as default, just acquired through normal game play
            Promotion,		    // acquired through a promotion from the developer (e.g. using a promo code from social media)
            Gift,			    // acquired through the player mailing it to another player
            RewardedAd,		    // acquired through the player interacting with a rewarded ad form
            TimedReward,	    // acquired through the player receiving timed reward
            SocialReward	    // acquired through a player sharing something on social media
        }

        /// <summary>
        /// Represents the the different currency types the rewards could be associated with
        /// </summary>
        public enum CurrencyType
        {
            /// <summary>
            /// Reported under "type" via SplitCamelCase, which leaves both single-word names
            /// unchanged, so providers see "Soft" or "Premium".
            /// </summary>
            Soft,		        // represents soft currency, e.g. lives, coins etc.
            Premium 	        // represents premium currency, e.g. gems, rubies
        }

        /// <summary>
        /// Represents the different social share types designed to differentiate the ways
        /// players can share something on Social Media.
        /// </summary>
        public enum ShareType
        {
            /// <summary>
            /// SocialShare and SocialShareAccept send these through SplitCamelCase, so TextOnly
            /// arrives as "Text_Only". None is sent as "None" rather than being left out.
            /// </summary>
            None,
            TextOnly,
            Image,
            Video,
            Invite,
            Achievement
        }

        /// <summary>
        /// Specifies the different AuthorizationNetwork options for Social Login
        /// events. Use Internal if using email capture or other authentication type.
        /// </summary>
        public enum AuthorizationNetwork
        {
            /// <summary>
            /// UserSignup sends these with plain ToString and no splitting, so GameCenter arrives
            /// as "GameCenter", not "Game_Center".
            /// </summary>
            None,
            Internal,
            Facebook,
            Twitter,
            Google,
            GameCenter,
        }

        /// <summary>
        /// Specifies the different SocialNetwork options for Social Share events.
        /// </summary>
        public enum SocialNetwork
        {
            /// <summary>
            /// Sent with plain ToString and no splitting, so GooglePlus and OK_ru reach the
            /// providers exactly as spelled here.
            /// </summary>
            None,
            Facebook,
            Twitter,
            Instagram,
            GooglePlus,
            Pinterest,
            WeChat,
            Weibo,
            QQ,
            Zhihu,
            VK,
            OK_ru,
        }
        #endregion

        /// <summary>
        /// The order of steps matters. The providers are gathered before StartAnalyticsSession
        /// loops over them, and both LogEvent calls come after every provider has been initialized.
        /// GetComponentsInChildren in this form also returns a provider on this same GameObject and
        /// skips inactive ones.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            analyticProviders = GetComponentsInChildren<AnalyticsProvider>();
            StartAnalyticsSession();
            LogEvent(CommonEvents.START_ANALYTICS);
            // This binds to the string overload of LogEvent because deviceModel is a string, so
            // providers receive event "user_device" with key "device".
            LogEvent(CommonEvents.USER_DEVICE, "device", UnityEngine.SystemInfo.deviceModel);
        }

        /// <summary>
        /// Calls Initialize on each provider in array order. This must finish before anything is
        /// forwarded, which is why Initialize calls it before logging.
        /// </summary>
        private void StartAnalyticsSession()
        {
            foreach(var provider in analyticProviders)
            {
                provider.Initialize();
            }
        }

        /// <summary>
        /// A null or empty gender and a birth year of 0 mean "not given" and are skipped, so a year
        /// of 0 can only be sent by calling SetBirthYear directly. Example:
        /// SetAdvancedAnalyticsData(null, 1990) forwards only the year;
        /// SetAdvancedAnalyticsData("f") forwards only the gender.
        /// </summary>
        public void SetAdvancedAnalyticsData(string gender = null, int birthYear = 0)
        {
            if(!string.IsNullOrEmpty(gender))
            {
                SetGender(gender);
            }


            if (birthYear != 0)
            {
                SetBirthYear(birthYear);
            }
        }

        /// <summary>
        /// Passes the string unchanged to every provider. Unlike SetAdvancedAnalyticsData, it does
        /// not check for null or empty here.
        /// </summary>
        public void SetGender(string gender)
        {
            foreach (var provider in analyticProviders)
            {
                provider.SetGender(gender);
            }
        }

        /// <summary>
        /// Facilitates the sending of additional user data that can be later used as segments.
        /// </summary>
        /// <param name="birthYear">Player's birth year, in the format YYYY.</param>
        public void SetBirthYear(int birthYear)
        {
            // The value is forwarded as given, with no range or format check, so 0 or a two-digit
            // year reaches the providers unchanged.
            foreach (var provider in analyticProviders)
            {
                provider.SetBirthYear(birthYear);
            }
        }

        #region Ads
        /// <summary>
        /// All ad events share one shape. "rewarded" is always present, "network" and
        /// "placement_id" only when non-empty, and the caller's extra keys come last. Example:
        /// AdOffer(true, null, "p1", {"rewarded": false, "level": 3}) sends rewarded=true,
        /// placement_id="p1", level=3. The caller's "rewarded" collides with a key already set and
        /// is dropped.
        /// </summary>
        public void AdOffer(bool rewarded, string advertisingNetwork = null, string placementId = null,
            IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("rewarded", rewarded);
            if (!string.IsNullOrEmpty(advertisingNetwork))
                m_EventData.Add("network", advertisingNetwork);

            if (!string.IsNullOrEmpty(placementId))
                m_EventData.Add("placement_id", placementId);

            AddCustomEventData(eventData);

            LogEvent("ad_offer", m_EventData);
        }

        /// <summary>
        /// Builds the same keys as AdOffer; only the event name "ad_start" differs.
        /// </summary>
        public void AdStart(bool rewarded, string advertisingNetwork = null, string placementId = null,
            IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("rewarded", rewarded);
            if (!string.IsNullOrEmpty(advertisingNetwork))
                m_EventData.Add("network", advertisingNetwork);

            if (!string.IsNullOrEmpty(placementId))
                m_EventData.Add("placement_id", placementId);

            AddCustomEventData(eventData);

            LogEvent("ad_start", m_EventData);
        }

        /// <summary>
        /// Same keys as AdOffer, sent as "ad_complete".
        /// </summary>
        public void AdComplete(bool rewarded, string advertisingNetwork = null, string placementId = null,
            IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("rewarded", rewarded);
            if (!string.IsNullOrEmpty(advertisingNetwork))
                m_EventData.Add("network", advertisingNetwork);

            if (!string.IsNullOrEmpty(placementId))
                m_EventData.Add("placement_id", placementId);

            AddCustomEventData(eventData);

            LogEvent("ad_complete", m_EventData);
        }

        /// <summary>
        /// Same keys as AdOffer, sent as "ad_failed". No error detail is added unless the caller
        /// puts it in eventData.
        /// </summary>
        public void AdFailed(bool rewarded, string advertisingNetwork = null, string placementId = null,
            IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("rewarded", rewarded);
            if (!string.IsNullOrEmpty(advertisingNetwork))
                m_EventData.Add("network", advertisingNetwork);

            if (!string.IsNullOrEmpty(placementId))
                m_EventData.Add("placement_id", placementId);

            AddCustomEventData(eventData);

            LogEvent("ad_failed", m_EventData);
        }

        /// <summary>
        /// Same keys as AdOffer, sent as "ad_skip".
        /// </summary>
        public void AdSkip(bool rewarded, string advertisingNetwork = null, string placementId = null,
            IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("rewarded", rewarded);
            if (!string.IsNullOrEmpty(advertisingNetwork))
                m_EventData.Add("network", advertisingNetwork);

            if (!string.IsNullOrEmpty(placementId))
                m_EventData.Add("placement_id", placementId);

            AddCustomEventData(eventData);

            LogEvent("ad_skip", m_EventData);
        }

        /// <summary>
        /// Same keys as AdOffer, sent as "post_ad_action".
        /// </summary>
        public void PostAdAction(bool rewarded, string advertisingNetwork = null, string placementId = null,
            IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("rewarded", rewarded);
            if (!string.IsNullOrEmpty(advertisingNetwork))
                m_EventData.Add("network", advertisingNetwork);

            if (!string.IsNullOrEmpty(placementId))
                m_EventData.Add("placement_id", placementId);

            AddCustomEventData(eventData);

            LogEvent("post_ad_action", m_EventData);
        }

        #endregion // Ads

        #region Achievements
        /// <summary>
        /// Logs the achievement unlocked event.
        /// </summary>
        /// <param name="achievementId">The id associated with the achievement completed.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void AchievementUnlocked(string achievementId, IDictionary<string, object> eventData = null)
        {
            // achievementId is added without an emptiness check, so a null or empty id is still
            // sent as that value rather than dropping the event.
            m_EventData.Clear();
            m_EventData.Add("achievement_id", achievementId);

            AddCustomEventData(eventData);

            LogEvent("achievement_unlocked", m_EventData);
        }


        #endregion // Achievements

        #region ChatMessages
        /// <summary>
        /// There are no fixed keys: only the caller's data is sent, or an empty dictionary when
        /// eventData is null.
        /// </summary>
        public void ChatMessageSent(IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            AddCustomEventData(eventData);

            LogEvent("chat_msg_sent", m_EventData);
        }

        #endregion // ChatMessages

        #region Consumables

        /// <summary>
        /// A null or empty name drops the event: the dictionary is cleared but nothing is
        /// forwarded. Example: ("coins", Soft, RewardedAd, 5, 120) sends consumable_name="coins",
        /// type="Soft", source="Rewarded_Ad", consumable_amount=5, consumable_balance=120.
        /// </summary>
        public void ConsumableAcquired(string name, CurrencyType type, AcquisitionSource source,
            float amount, float balance, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            if (string.IsNullOrEmpty(name))
                return;

            m_EventData.Add("consumable_name", name);
            m_EventData.Add("type", SplitCamelCase(type.ToString()));
            m_EventData.Add("source", SplitCamelCase(source.ToString()));
            m_EventData.Add("consumable_amount", amount);
            m_EventData.Add("consumable_balance", balance);

            AddCustomEventData(eventData);

            LogEvent("consumable_acquired", m_EventData);
        }
        
        /// <summary>
        /// Unlike ConsumableAcquired, this sends no type or source. "item_purchased" appears only
        /// when non-empty, and an empty name sends nothing at all.
        /// </summary>
        public void ConsumableSpent(string name, float amount, float balance, string itemPurchased = null, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            if (string.IsNullOrEmpty(name))
                return;

            m_EventData.Add("consumable_name", name);
            m_EventData.Add("consumable_amount", amount);
            m_EventData.Add("consumable_balance", balance);
            if(!string.IsNullOrEmpty(itemPurchased))
                m_EventData.Add("item_purchased", itemPurchased);

            AddCustomEventData(eventData);

            LogEvent("consumable_spent", m_EventData);
        }

        #endregion

        #region CurrencyEvents

        /// <summary>
        /// A name is required, as in the consumable events. The optional purchase id and name are
        /// skipped when empty, but purchase_qty is always sent, 1 by default, even when neither is
        /// given.
        /// </summary>
        public void CurrencyAcquired(string name, CurrencyType type, AcquisitionSource source, float amount, float balance,
            string purchaseId = null, string purchaseName = null, int purchaseQty = 1, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            if (string.IsNullOrEmpty(name))
                return;

            m_EventData.Add("currency_name", name);
            m_EventData.Add("type", SplitCamelCase(type.ToString()));
            m_EventData.Add("source", SplitCamelCase(source.ToString()));
            m_EventData.Add("currency_amount", amount);
            m_EventData.Add("currency_balance", balance);
            if (!string.IsNullOrEmpty(purchaseId))
                m_EventData.Add("purchase_id", purchaseId);

            if (!string.IsNullOrEmpty(purchaseName))
                m_EventData.Add("purchase_name", purchaseName);

            m_EventData.Add("purchase_qty", purchaseQty);

            AddCustomEventData(eventData);

            LogEvent("currency_acquired", m_EventData);
        }

        #endregion // CurrencyEvents

        #region Items
        /// <summary>
        /// A name is required. resource_type is optional and is inserted before type and source,
        /// which are converted through SplitCamelCase.
        /// </summary>
        public void ItemAcquired(string name, CurrencyType type, AcquisitionSource source, string resourceType = null, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            if (string.IsNullOrEmpty(name))
                return;

            m_EventData.Add("item_name", name);
            if(!string.IsNullOrEmpty(resourceType))
                m_EventData.Add("resource_type", resourceType);
            m_EventData.Add("type", SplitCamelCase(type.ToString()));
            m_EventData.Add("source", SplitCamelCase(source.ToString()));

            AddCustomEventData(eventData);
            LogEvent("item_acquired", m_EventData);
        }
        #endregion

        #region Storefront

        /// <summary>
        /// "type" is added before the itemId check, but an empty itemId still returns before
        /// LogEvent, so nothing is sent; the next event call clears the leftover key. Extra data
        /// here must be a concrete Dictionary, unlike the IDictionary taken elsewhere.
        /// </summary>
        public void StoreItemClick(CurrencyType storeType, string itemId, string itemName = null, Dictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("type", SplitCamelCase(storeType.ToString()));
            if (string.IsNullOrEmpty(itemId))
                return;

            m_EventData.Add("item_id", itemId);
            if (!string.IsNullOrEmpty(itemName))
                m_EventData.Add("item_name", itemName);

            AddCustomEventData(eventData);

            LogEvent("store_item_click", m_EventData);
        }

        /// <summary>
        /// Always sends, with just the store's currency type plus any caller data.
        /// </summary>
        public void StoreOpened(CurrencyType storeType, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("type", SplitCamelCase(storeType.ToString()));
            AddCustomEventData(eventData);

            LogEvent("store_opened", m_EventData);
        }

        #endregion // Storefront

        #region Cutscenes
        /// <summary>
        /// Both cutscene methods require a name under "scene_name"; an empty one sends nothing.
        /// </summary>
        public void CutsceneSkip(string cutsceneName, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();

            if (string.IsNullOrEmpty(cutsceneName))
                return;

            m_EventData.Add("scene_name", cutsceneName);
            AddCustomEventData(eventData);
            LogEvent("cutscene_skip", m_EventData);
        }

        /// <summary>
        /// Same rule as CutsceneSkip, sent as "cutscene_start".
        /// </summary>
        public void CutsceneStart(string cutsceneName, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();

            if (string.IsNullOrEmpty(cutsceneName))
                return;

            m_EventData.Add("scene_name", cutsceneName);
            AddCustomEventData(eventData);

            LogEvent("cutscene_start", m_EventData);
        }

        #endregion // Cutscenes

        #region PushNotifications

        /// <summary>
        /// An empty messageId drops the event entirely.
        /// </summary>
        public void PushNotificationClick(string messageId, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();

            if (string.IsNullOrEmpty(messageId))
                return;

            m_EventData.Add("message_id", messageId);
            AddCustomEventData(eventData);

            LogEvent("push_notification_click", m_EventData);
        }

        /// <summary>
        /// No fixed keys; only caller data is forwarded.
        /// </summary>
        public void PushNotificationEnable(IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            AddCustomEventData(eventData);
            LogEvent("push_notification_enable", m_EventData);
        }
        #endregion // PushNotificaitons

        #region SocialEvents
        /// <summary>
        /// The network name goes through plain ToString, so GameCenter stays "GameCenter", and None
        /// is sent as "None".
        /// </summary>
        public void UserSignup(AuthorizationNetwork authorizationNetwork, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("authorization_network", authorizationNetwork.ToString());
            AddCustomEventData(eventData);

            LogEvent("user_signup", m_EventData);
        }

        /// <summary>
        /// Share type and network are always present, even when None. sender_id and recipient_id
        /// are added only when non-empty.
        /// </summary>
        public void SocialShare(ShareType shareType, SocialNetwork socialNetwork, string senderId = null,
            string recipientId = null, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();

            m_EventData.Add("share_type", SplitCamelCase(shareType.ToString()));
            m_EventData.Add("social_network", socialNetwork.ToString());
            if (!string.IsNullOrEmpty(senderId))
                m_EventData.Add("sender_id", senderId);
            if (!string.IsNullOrEmpty(recipientId))
                m_EventData.Add("recipient_id", recipientId);

            AddCustomEventData(eventData);
            LogEvent("social_share", m_EventData);
        }

        /// <summary>
        /// Same keys and rules as SocialShare, sent as "social_share_accept".
        /// </summary>
        public void SocialShareAccept(ShareType shareType, SocialNetwork socialNetwork, string senderId = null,
            string recipientId = null, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();

            m_EventData.Add("share_type", SplitCamelCase(shareType.ToString()));
            m_EventData.Add("social_network", socialNetwork.ToString());

            if (!string.IsNullOrEmpty(senderId))
                m_EventData.Add("sender_id", senderId);

            if (!string.IsNullOrEmpty(recipientId))
                m_EventData.Add("recipient_id", recipientId);

            AddCustomEventData(eventData);

            LogEvent("social_share_accept", m_EventData);
        }
        #endregion // SocialEvents

        #region TutorialEvents
        /// <summary>
        /// tutorial_id is optional. With no id and no extra data, the event still goes through the
        /// dictionary overload with an empty dictionary, not the bare LogEvent.
        /// </summary>
        public void TutorialComplete(string tutorialId = null, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            if (!string.IsNullOrEmpty(tutorialId))
                m_EventData.Add("tutorial_id", tutorialId);

            AddCustomEventData(eventData);

            LogEvent("tutorial_complete", m_EventData);
        }

        /// <summary>
        /// Same optional-id rule as TutorialComplete, sent as "tutorial_skip".
        /// </summary>
        public void TutorialSkip(string tutorialId = null, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            if (!string.IsNullOrEmpty(tutorialId))
                m_EventData.Add("tutorial_id", tutorialId);

            AddCustomEventData(eventData);

            LogEvent("tutorial_skip", m_EventData);
        }

        /// <summary>
        /// Same optional-id rule, sent as "tutorial_start".
        /// </summary>
        public void TutorialStart(string tutorialId = null, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            if (!string.IsNullOrEmpty(tutorialId))
                m_EventData.Add("tutorial_id", tutorialId);

            AddCustomEventData(eventData);

            LogEvent("tutorial_start", m_EventData);
        }

        /// <summary>
        /// Both TutorialStep overloads send "tutorial_step". This one identifies the step by number
        /// under "step_index", the other by text under "step_code", so providers see one event name
        /// carrying either key. Example: TutorialStep(2, "intro") sends step_index=2,
        /// tutorial_id="intro".
        /// </summary>
        public void TutorialStep(int stepIndex, string tutorialId = null, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("step_index", stepIndex);
            if (!string.IsNullOrEmpty(tutorialId))
                m_EventData.Add("tutorial_id", tutorialId);

            AddCustomEventData(eventData);

            LogEvent("tutorial_step", m_EventData);
        }

        /// <summary>
        /// stepCode is added without a check, so a null code is sent as a null value.
        /// </summary>
        public void TutorialStep(string stepCode, string tutorialId = null, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("step_code", stepCode);
            if (!string.IsNullOrEmpty(tutorialId))
                m_EventData.Add("tutorial_id", tutorialId);

            AddCustomEventData(eventData);

            LogEvent("tutorial_step", m_EventData);
        }
        #endregion // TutorialEvents


        #region Misc
        /// <summary>
        /// action_id is optional; the event is always sent.
        /// </summary>
        public void FirstInteraction(string actionId = null, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            if (!string.IsNullOrEmpty(actionId))
                m_EventData.Add("action_id", actionId);

            AddCustomEventData(eventData);

            LogEvent("first_interaction", m_EventData);
        }

        /// <summary>
        /// Uses the parameterless LogEvent, so m_EventData is left untouched and providers get only
        /// the event name.
        /// </summary>
        public void FirstBoot()
        { 
            LogEvent("first_boot");
        }

        /// <summary>
        /// Logs the screen visit event.
        /// </summary>
        /// <param name="screenName">The name of the screen.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void ScreenVisit(string screenName, IDictionary<string, object> eventData = null)
        {
            // An empty screen name drops the event.
            m_EventData.Clear();
            if (string.IsNullOrEmpty(screenName))
                return;

            m_EventData.Add("screen_name", screenName);
            AddCustomEventData(eventData);

            LogEvent("screen_visit", m_EventData);
        }
        #endregion // Misc

        #region Levels

        /// <summary>
        /// Logs the game over event.
        /// </summary>
        /// <param name="level">The level at the end of the session.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void GameOver(string levelName = null, IDictionary<string, object> eventData = null)
        {
            // Both GameOver overloads send "game_over". Here the level name is optional, so a bare
            // game_over with no level key is possible.
            m_EventData.Clear();
            if (!string.IsNullOrEmpty(levelName))
                m_EventData.Add("level_name", levelName);

            AddCustomEventData(eventData);

            LogEvent("game_over", m_EventData);
        }

        /// <summary>
        /// Logs the game over event.
        /// </summary>
        /// <param name="level">The level at the end of the session.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void GameOver(int levelIndex, string levelName = null, IDictionary<string, object> eventData = null)
        {
            // level_index is always sent and level_name only when non-empty. Example: GameOver(4)
            // sends level_index=4 alone.
            m_EventData.Clear();
            m_EventData.Add("level_index", levelIndex);
            if (!string.IsNullOrEmpty(levelName))
                m_EventData.Add("level_name", levelName);

            AddCustomEventData(eventData);

            LogEvent("game_over", m_EventData);
        }

        /// <summary>
        /// Sends only the caller's data under "game_start".
        /// </summary>
        public void GameStart(IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();

            AddCustomEventData(eventData);

            LogEvent("game_start", m_EventData);
        }

        /// <summary>
        /// Logs the level complete event.
        /// </summary>
        /// <param name="level">The level that was completed.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void LevelComplete(string levelName, IDictionary<string, object> eventData = null)
        {
            // The name-based level methods require a name; an empty one returns before LogEvent,
            // so nothing is sent.
            m_EventData.Clear();
            if (string.IsNullOrEmpty(levelName))
                return;

            m_EventData.Add("level_name", levelName);

            AddCustomEventData(eventData);

            LogEvent("level_complete", m_EventData);
        }

        /// <summary>
        /// Logs the level complete event.
        /// </summary>
        /// <param name="level">The level that was completed.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void LevelComplete(int levelIndex, string levelName = null, IDictionary<string, object> eventData = null)
        {
            // The index-based overload always sends. LevelComplete(3) sends level_index=3 alone,
            // while LevelComplete(3, "forest") adds level_name="forest".
            m_EventData.Clear();
            m_EventData.Add("level_index", levelIndex);
            if (!string.IsNullOrEmpty(levelName))
                m_EventData.Add("level_name", levelName);

            AddCustomEventData(eventData);

            LogEvent("level_complete", m_EventData);
        }

        /// <summary>
        /// Logs the level fail event.
        /// </summary>
        /// <param name="level">The level that was failed.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void LevelFail(string levelName, IDictionary<string, object> eventData = null)
        {
            // Same rule as the name-based LevelComplete: an empty name sends nothing.
            m_EventData.Clear();
            if (string.IsNullOrEmpty(levelName))
                return;

            m_EventData.Add("level_name", levelName);

            AddCustomEventData(eventData);

            LogEvent("level_fail", m_EventData);
        }

        /// <summary>
        /// Logs the level fail event.
        /// </summary>
        /// <param name="level">The level that was failed.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void LevelFail(int levelIndex, string levelName = null, IDictionary<string, object> eventData = null)
        {
            // level_index is always sent and the name is optional, as in the index-based
            // LevelComplete.
            m_EventData.Clear();
            m_EventData.Add("level_index", levelIndex);
            if (!string.IsNullOrEmpty(levelName))
                m_EventData.Add("level_name", levelName);

            AddCustomEventData(eventData);

            LogEvent("level_fail", m_EventData);
        }

        /// <summary>
        /// Logs the level quit event.
        /// </summary>
        /// <param name="level">The level that was quit.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void LevelQuit(string levelName = null, IDictionary<string, object> eventData = null)
        {
            // Unlike the other name-based level methods, the name is optional here, so
            // "level_quit" is sent even without it.
            m_EventData.Clear();
            if (!string.IsNullOrEmpty(levelName))
                m_EventData.Add("level_name", levelName);

            AddCustomEventData(eventData);

            LogEvent("level_quit", m_EventData);
        }

        /// <summary>
        /// Logs the level quit event.
        /// </summary>
        /// <param name="level">The level that was quit.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void LevelQuit(int levelIndex, string levelName = null, IDictionary<string, object> eventData = null)
        {
            // The index is always sent and the name is optional.
            m_EventData.Clear();
            m_EventData.Add("level_index", levelIndex);
            if (!string.IsNullOrEmpty(levelName))
                m_EventData.Add("level_name", levelName);

            AddCustomEventData(eventData);

            LogEvent("level_quit", m_EventData);
        }

        /// <summary>
        /// Requires a name; an empty one sends nothing.
        /// </summary>
        public void LevelSkip(string levelName, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            if (string.IsNullOrEmpty(levelName))
                return;

            m_EventData.Add("level_name", levelName);
            AddCustomEventData(eventData);
            LogEvent("level_skip", m_EventData);
        }

        /// <summary>
        /// The index is always sent and the name is optional.
        /// </summary>
        public void LevelSkip(int levelIndex, string levelName = null, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("level_index", levelIndex);
            if (!string.IsNullOrEmpty(levelName))
                m_EventData.Add("level_name", levelName);

            AddCustomEventData(eventData);
            LogEvent("level_skip", m_EventData);
        }

        /// <summary>
        /// Logs the level start event.
        /// </summary>
        /// <param name="level">The level that was started.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void LevelStart(string levelName, IDictionary<string, object> eventData = null)
        {
            // Requires a name; an empty one sends nothing.
            m_EventData.Clear();
            if (string.IsNullOrEmpty(levelName))
                return;

            m_EventData.Add("level_name", levelName);
         
            AddCustomEventData(eventData);

            LogEvent("level_start", m_EventData);
        }

        /// <summary>
        /// Logs the level start event.
        /// </summary>
        /// <param name="level">The level that was started.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void LevelStart(int levelIndex, string levelName = null, IDictionary<string, object> eventData = null)
        {
            // The index is always sent and the name is optional, like the other index-based level
            // methods.
            m_EventData.Clear();
            m_EventData.Add("level_index", levelIndex);
            if (!string.IsNullOrEmpty(levelName))
                m_EventData.Add("level_name", levelName);

            AddCustomEventData(eventData);


            LogEvent("level_start", m_EventData);
        }

        /// <summary>
        /// Logs the level up event.
        /// </summary>
        /// <param name="level">The level the player levelled up from.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void LevelUp(string oldLevelName, string newLevelName, IDictionary<string, object> eventData = null)
        {
            // Both names are required. If either is empty, the method returns before LogEvent and
            // no level_up is sent. Example: LevelUp("1", "") sends nothing.
            m_EventData.Clear();
            if (string.IsNullOrEmpty(oldLevelName))
                return;

            m_EventData.Add("old_level_name", oldLevelName);

            if (string.IsNullOrEmpty(newLevelName))
                return;

            m_EventData.Add("new_level_name", newLevelName);

            AddCustomEventData(eventData);

            LogEvent("level_up", m_EventData);
        }

        /// <summary>
        /// Like FirstBoot, this sends just the event name and leaves m_EventData untouched.
        /// </summary>
        public void GameLoaded()
        {
            LogEvent("game_loaded");
        }

        /// <summary>
        /// Logs the level up event.
        /// </summary>
        /// <param name="level">The level the player levelled up from.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void LevelUp(int oldLevelIndex, int newLevelIndex, IDictionary<string, object> eventData = null)
        {
            // Both indices are always sent, with no check that the new index is larger than the
            // old.
            m_EventData.Clear();

            m_EventData.Add("old_level_index", oldLevelIndex);
            m_EventData.Add("new_level_index", newLevelIndex);

            AddCustomEventData(eventData);

            LogEvent("level_up", m_EventData);
        }

        /// <summary>
        /// Logs the level up event.
        /// </summary>
        /// <param name="level">The level the player levelled up from.</param>
        /// <param name="eventData">Optional additional eventData.</param>
        public void LevelUp(int oldLevelIndex, int newLevelIndex, string oldLevelName, string newLevelName, IDictionary<string, object> eventData = null)
        {
            m_EventData.Clear();
            m_EventData.Add("old_level_index", oldLevelIndex);
            m_EventData.Add("new_level_index", newLevelIndex);
            if (string.IsNullOrEmpty(oldLevelName))
                return;

            m_EventData.Add("old_level_name", oldLevelName);

            if (string.IsNullOrEmpty(newLevelName))
                return;

            m_EventData.Add("new_level_name", newLevelName);

            AddCustomEventData(eventData);

            LogEvent("level_up", m_EventData);
        }
        #endregion // Levels

        #region Send events
        /// <summary>
        /// Each LogEvent overload loops over the providers in array order with no exception
        /// handling, so an exception from one provider ends the loop and later providers miss that
        /// event.
        /// </summary>
        public void LogEvent(string evt)
        {
            foreach (var provider in analyticProviders)
            {
                provider.LogEvent(evt);
            }
        }

        /// <summary>
        /// Chosen over the object overload whenever the value's compile-time type is string.
        /// </summary>
        public void LogEvent(string evt, string paramKey, string paramValue)
        {
            foreach (var provider in analyticProviders)
            {
                provider.LogEvent(evt, paramKey, paramValue);
            }
        }

        /// <summary>
        /// Takes any other value type, such as an int or float, which is boxed to object before
        /// being passed on.
        /// </summary>
        public void LogEvent(string evt, string paramKey, object paramValue)
        {
            foreach (var provider in analyticProviders)
            {
                provider.LogEvent(evt, paramKey, paramValue);
            }
        }

        /// <summary>
        /// The dictionary reference is passed on as is. For typed events it is m_EventData, which
        /// the next event call clears.
        /// </summary>
        public void LogEvent(string evt, Dictionary<string, object> parameters)
        {
            foreach (var provider in analyticProviders)
            {
                provider.LogEvent(evt, parameters);
            }
        }

        /// <summary>
        /// Purchases go through a separate provider method rather than LogEvent. receipt and
        /// signature default to null and are forwarded unchanged.
        /// </summary>
        public void LogInAppPurchase(string evt, string transId, string productId, double price, string currencyCode, string receipt = null, string signature = null)
        {
            foreach (var provider in analyticProviders)
            {
                provider.LogInAppPurchase(evt, transId, productId, price, currencyCode, receipt, signature);
            }
        }
        #endregion

        #region Utils
        /// <summary>
        /// A null eventData adds nothing. Otherwise each entry is copied in by position, so keys
        /// the calling method already set take priority over the caller's.
        /// </summary>
        private void AddCustomEventData(IDictionary<string, object> eventData)
        {
            if(eventData == null)
                return;

            for(int i = 0; i < eventData.Count; i++)
            {
                var currentAddingEvent = eventData.ElementAt(i);

                // Skipping existing keys keeps the method's own fields in place. It also avoids
                // Dictionary.Add throwing ArgumentException when a key is duplicated.
                if (!m_EventData.ContainsKey(currentAddingEvent.Key))
                    m_EventData.Add(currentAddingEvent.Key, currentAddingEvent.Value);
            }
        }

        /// <summary>
        /// Inserts underscores at word boundaries in an enum name without changing letter case, for
        /// example "RewardedAd" becomes "Rewarded_Ad".
        /// </summary>
        private string SplitCamelCase(string input)
        {
            // The first pass puts an underscore after any lowercase letter that is followed by an
            // uppercase one: "TimedReward" becomes "Timed_Reward".
            input = Regex.Replace(input, "([a-z](?=[A-Z]))", "$0_");
            // The second pass puts an underscore before an uppercase letter followed by a
            // lowercase one, unless it is at the start or already after an underscore. This splits
            // the end of a capital run, so "ABCDef" becomes "ABC_Def", while "Timed_Reward" passes
            // through unchanged.
            return Regex.Replace(input, "(?<!_|^)[A-Z][a-z]", "_$0");
        }
        #endregion
    }

}
