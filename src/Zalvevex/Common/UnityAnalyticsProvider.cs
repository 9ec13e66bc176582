/*
 * Forwards each provider call to Unity's built-in Analytics API under the id "unityAnalytics". The
 * one-parameter event overloads wrap their key and value in a one-entry dictionary, and the bare
 * overload sends an empty dictionary.
 */
using System;
using System.Collections.Generic;
using UnityEngine.Analytics;

namespace Zalvevex.Common
{
	public class UnityAnalyticsProvider : AnalyticsProvider
	{
		protected string _id = "unityAnalytics";
		public override string Id
		{
			get { return _id; }
		}
		public override void Initialize()
		{

		}

		public override void SetBirthYear( int birthYear )
		{
			Analytics.SetUserBirthYear( birthYear );
		}

		public override void SetGender( string gender )
		{
			Gender g;
			// Matching is case-sensitive against the lowercased enum name: "male" gives
			// Gender.Male, while "Male" or any other text falls through to Gender.Unknown.
			if ( gender == Gender.Male.ToString().ToLower() )
			{
				g = Gender.Male;
			}
			else if ( gender == Gender.Female.ToString().ToLower() )
			{
				g = Gender.Female;
			}
			else
			{
				g = Gender.Unknown;
			}
			Analytics.SetUserGender( g );
		}

		public override void LogEvent( string evt )
		{
			Analytics.CustomEvent( evt, new Dictionary<string, object>() );
		}
		public override void LogEvent( string evt, string paramKey, string paramValue )
		{
			var parameters = new Dictionary<string, object>{ { paramKey, paramValue } };
			Analytics.CustomEvent( evt, parameters );
		}
		public override void LogEvent( string evt, string paramKey, object paramValue )
		{
			var parameters = new Dictionary<string, object>{ { paramKey, paramValue } };
			Analytics.CustomEvent( evt, parameters );
		}
		public override void LogEvent( string evt, Dictionary<string, object> parameters )
		{
			Analytics.CustomEvent( evt, parameters );
		}

		public override void LogInAppPurchase( string evt, string transId, string productId, double price, string currencyCode, string receipt = null, string signature = null )
		{
			// Only the product, price, currency, receipt and signature reach Unity, while evt and
			// transId are not passed on. The double price is converted to decimal, so 0.99 becomes
			// 0.99m.
			Analytics.Transaction( productId, Convert.ToDecimal( price ), currencyCode, receipt, signature );
		}
	}
}
