using UnityEngine;
using System.Collections.Generic;

namespace PM
{
    /// <summary>
    /// Methods for using Exponea in game.
    /// </summary>
    public class Exponea
    {
        #region UpdateExponeaParametersEvent
        /// <summary>
        /// Fired when Exponea parameters should be updated.
        /// </summary>
        public static event PMAction UpdateExponeaParametersEvent;
		/// <summary>
		/// Called when update Exponea parameters.
		/// </summary>
		public void OnUpdateExponeaParameters() {
			// Raised before every tracked event and identify call, so handlers can push fresh
			// values with UpdateExponeaParemeter(s) just before sending.
			if (UpdateExponeaParametersEvent != null) { UpdateExponeaParametersEvent(); }
		}
        #endregion

        #region ExponeaReadyEvent
        /// <summary>
        /// Fired when exponea is ready.
        /// </summary>
        public static event PMAction ExponeaReadyEvent;
		/// <summary>
		/// Called when Exponea is ready.
		/// </summary>
		public void OnExponeaReady() {
			// Raised once per provider instance, the first time the waiting queue is resolved
			// while sending is allowed.
			if (ExponeaReadyEvent != null) { ExponeaReadyEvent(); }
		}
        #endregion

        #region PurchaseSuccesfullEvent
        /// <summary>
        /// Called when inApp purchase is succesfull.
        /// </summary>
        /// <param name="iapKey">Inapp id.</param>
        /// <param name="price">Current price.</param>
        /// <param name="currency">Current currency.</param>
        /// <param name="baseCost">Base cost.</param>
        public void OnPurchaseSuccesfull(string iapKey, string price, string currency, string baseCost)
        {
            if (PurchaseSuccsefullEvent != null)
            {
                PurchaseSuccsefullEvent(iapKey, price, currency, baseCost);
            }
        }

        /// <summary>
        /// Fired when inApp purchase is completed succesfull.
        /// </summary>
		public static event PMAction <string, string, string, string> PurchaseSuccsefullEvent;
        #endregion

        /// <summary>
        /// Track an event with name.
        /// </summary>
        /// <param name="eventName">Unique event name.</param>
        public static void TrackEvent(string eventName)
        {
            // Events sent before the provider is ready are queued rather than dropped.
            ExponeaProvider.TrackEvent(eventName);

        }

        /// <summary>
        /// Track an event with name and custom properties dictionary.
        /// </summary>
        /// <param name="eventName">Unique event name.</param>
        /// <param name="properties">Custom properties dictionary. Only string, bool and numeric properties can be added to events.</param>
        public static void TrackEvent(string eventName, Dictionary<string, object> properties)
        {
            ExponeaProvider.TrackEvent(eventName, properties);
        }

        /// <summary>
        /// Send identity to Exponea.
        /// </summary>
        /// <param name="playerIdentity">Identity what use send to Exponea.</param>
        public static void Identify(string playerIdentity)
        {
            ExponeaProvider.Identify(playerIdentity);
        }

        /// <summary>
        /// Update standard Exponea parameters.
        /// </summary>
        /// <param name="paramKey">Unique name of standard Exponea parameter.</param>
        /// <param name="paramValue">Have to be a string, bool or numeric.</param>
        public static void UpdateExponeaParemeter(string paramKey, object paramValue)
        {
            // Marks the provider as able to send before storing the value, so events queued before
            // this call can be flushed once the country is known as well.
            ExponeaProvider.AnyParametersWasSet();
            ExponeaProvider.UpdateExponeaParemeter(paramKey, paramValue);
        }

		/// <summary>
		/// Update standard Exponea parameters.
		/// </summary>
		/// <param name="exponeaParameters">Exponea parameters.</param>
		public static void UpdateExponeaParemeters(Dictionary<string, object> exponeaParameters)
		{
			// Same order as the single-value overload: enable sending first, then merge the values
			// into the shared parameter set.
			ExponeaProvider.AnyParametersWasSet();
			ExponeaProvider.UpdateExponeaParemeters(exponeaParameters);
		}

        /// <summary>
        /// Gets player actual session number for current game run.
        /// </summary>
        /// <returns>The session number.</returns>
        public static int GetSessionNumber()
        {
            return ExponeaProvider.GetSessionNumber();
        }

        /// <summary>
        /// Gets the base cost for inapp key.
        /// </summary>
        /// <returns>The base cost.</returns>
        /// <param name="inappKey">Inapp key.</param>
        public static string GetBaseCost(string inappKey)
        {
            // Returns an empty string when the provider was never created or the plugin is
            // switched off, so callers need no null check.
            return ExponeaProvider.instance != null ? ExponeaProvider.instance.GetBaseCost(inappKey) : string.Empty;
        }
    }
}
