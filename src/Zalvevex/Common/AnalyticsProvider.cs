/*
 * Defines the contract an analytics backend must meet as a Unity component: an identifier, a setup
 * call, user profile setters, custom events with zero, one or many parameters, and logging of
 * in-app purchases.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Zalvevex.Common
{
	public abstract class AnalyticsProvider : MonoBehaviour
	{
		public abstract string Id { get; }
		public abstract void Initialize();
		public abstract void SetGender( string gender );
		public abstract void SetBirthYear( int birthYear );
		public abstract void LogEvent( string evt );
		public abstract void LogEvent( string evt, string paramKey, string paramValue );
		public abstract void LogEvent( string evt, string paramKey, object paramValue );
		public abstract void LogEvent( string evt, Dictionary<string, object> parameters );
		public abstract void LogInAppPurchase( string evt, string transId, string productId, double price, string currencyCode, string receipt = null, string signature = null );
	}
}
