/*
 * Sends every analytics event to Fabric Answers as a custom event and copies it as a text line
 * into the Crashlytics log, except for the device spec, FPS, OS version and user device events,
 * whose parameterized forms stay out of that log. Initialize builds that exclusion list and must
 * run before any parameterized LogEvent call. Birth year and gender are accepted and ignored.
 * Purchases go through the Answers purchase call. The focus, pause and quit handlers write the
 * application's state into Crashlytics as log lines and key values, or as a quit event.
 */
using UnityEngine;
using Fabric.Answers;
using Fabric.Crashlytics;
using System.Collections.Generic;

namespace Zalvevex.Common
{
    public class FabricAnswersAnalyticsProvider : AnalyticsProvider{

        protected string _id = "fabricAnwsersAnalytics";

        public override string Id
        {
            get
            {
                return _id;
            }
        }

        /// <summary>
        /// Stays null until Initialize runs, so the three parameterized LogEvent overloads cannot
        /// be called before it.
        /// </summary>
        protected List<string> _excludeEvents;

        public override void Initialize()
        {
            _excludeEvents = new List<string>();
            _excludeEvents.Add(CommonEvents.DEVICE_SPECS);
            _excludeEvents.Add(CommonEvents.FPS);
            _excludeEvents.Add(CommonEvents.OS_VERSION);
            _excludeEvents.Add(CommonEvents.USER_DEVICE);
        }

        public override void SetBirthYear(int birthYear)
        {
            
        }

        public override void SetGender(string gender)
        {
            
        }

        public override void LogEvent(string evt)
        {
            // This overload never checks the exclusion list, so an excluded event name logged
            // without parameters still reaches Crashlytics.
            Answers.LogCustom(evt, null);
            Crashlytics.Log(evt);
        }

        public override void LogEvent(string evt, string paramKey, string paramValue)
        {
            Answers.LogCustom(evt,new Dictionary<string, object>  { {paramKey, paramValue } });

            if(_excludeEvents.Contains(evt) == false)
            {
                Crashlytics.Log(evt +"  " + paramKey + " "  + paramValue);
            }
        }

        public override void LogEvent(string evt, string paramKey, object paramValue)
        {
            Answers.LogCustom(evt,new Dictionary<string, object>  { {paramKey, paramValue } });

            if(_excludeEvents.Contains(evt) == false) 
            {
                Crashlytics.Log(evt +"  " + paramKey + " "  + paramValue.ToString());
            }
        }

        public override void LogEvent(string evt, Dictionary<string, object> parameters)
        {
            Answers.LogCustom(evt, parameters);  

            if(_excludeEvents.Contains(evt) == false)
            {
                // Each key and value is appended with trailing spaces, so a dictionary of {a: 1,
                // b: 2} produces a log line such as "evt a 1 b 2 ".
                string strParams = string.Empty;
                foreach(var key in parameters.Keys)
                {
                    strParams+= key + " " + parameters[key].ToString() + " ";
                }

                Crashlytics.Log(evt +" "  + strParams);
            }
        }

        public override void LogInAppPurchase(string evt, string transId, string productId, double price, string currencyCode, string receipt = null, string signature = null)
        {
            // Only price, converted to decimal, plus currency and product id are passed. Every
            // other LogPurchase argument is null, and the event name, transaction, receipt and
            // signature are not sent.
            Answers.LogPurchase((decimal)(price), currencyCode, null, null, null, productId, null);
        }

        #region Internal Cases

        void OnApplicationFocus(bool hasFocus)
        {
            Crashlytics.Log("Application has focus: " + hasFocus);
            Crashlytics.SetKeyValue("Application focus", hasFocus.ToString());
        }

        void OnApplicationQuit()
        {
            LogEvent(CommonEvents.ON_QUIT);
        }

        void OnApplicationPause(bool pauseStatus)
        {
            Crashlytics.Log("Application is paused: " + pauseStatus);
            Crashlytics.SetKeyValue("Application is paused", pauseStatus.ToString());
        }

        #endregion

    }

}
