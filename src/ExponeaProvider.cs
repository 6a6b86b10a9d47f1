using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class ExponeaProvider : MonoBehaviour, IProvider
{
    public static ExponeaProvider instance = null;
    private static string country = null;
    private static bool canSendingEvent = false;
    private static bool isPluginDisabled = false;

    #region Public variables
    public event AdAction FalseBackFromBackgroundEvent;

	private int sessionNumber = -1;

    private static Dictionary<string, object> standardExponeaParameters = new Dictionary<string, object>();
    #endregion

    #region Private variables
	bool isProviderEnable = true;
   
	DateTime startSessionTime;
    private bool isExponeaReady;
	private PM.Exponea exponea;
    private bool isSessionActive;
    private Infinario.Infinario infinario;
    private static Queue<KeyValuePair<string, Dictionary<string, object>>> waitingQueue = null;
    #endregion

    #region Init

    /// <summary>
    /// Initializes a new instance of the <see cref="ExponeaProvider"/> class.
    /// </summary>
    public ExponeaProvider()
    {
    }

    /// <summary>
    /// Raises the application pause event.
    /// </summary>
    /// <param name="pauseStatus">If set to <c>true</c> pause status.</param>
    void OnApplicationPause(bool pauseStatus)
    {
        if (instance != null && infinario != null && CanSendingEvent)
        {
            infinario.SessionStatus(pauseStatus, standardExponeaParameters);
        }
    }

    /// <summary>
    /// Gets a value indicating whether this instance can sending event.
    /// </summary>
    /// <value><c>true</c> if this instance can sending event; otherwise, <c>false</c>.</value>
    private static bool CanSendingEvent
    {
        // Sending needs both a parameter update and a resolved country; until then events go to
        // the waiting queue.
        get { return canSendingEvent && country != null; }
    }

	/// <summary>
	/// Raises the inapp succesfull event.
	/// </summary>
	/// <param name="iapKey">Iap key.</param>
	/// <param name="price">Price.</param>
	/// <param name="currency">Currency.</param>
	/// <param name="baseCost">Base cost.</param>
	public void OnPurchaseSuccesfull(string iapKey, string price, string currency, string baseCost)
	{
		if (exponea != null)
		{
			exponea.OnPurchaseSuccesfull(iapKey, price, currency, baseCost);
		}
	}

    /// <summary>
    /// First initilaize Exponea.
    /// </summary>
    public void Initialize(Transform parent, string[] ids)
    {
        if (parent != null)
        {
            transform.parent = parent;
        }

        // The country lookup runs even when the plugin is disabled, so the cached country is still
        // stored.
        StartCoroutine(CheckCountry());

		if (PluginManager.GetParameter("EXPONEA_TURNED_ON") != "TRUE")
		{
			// With the plugin off, instance stays null, so tracked events are neither sent nor
			// queued.
			isPluginDisabled = true;
			return;
		}

        instance = this;

		if (PM.Utils.PMLogger.DEBUG)
		{
			// Only the first id is used; an empty array throws here when debug logging is on, and
			// again at Initialize below.
			PM.Utils.PMLogger.Log("START EXPONEA INITIALIZE id=" + ids[0]);
		}

        Infinario.SDK.Unity.SessionStartEvent += OnSessionStart;
        Infinario.SDK.Unity.SessionEndEvent += OnSessionEnd;

        infinario = Infinario.Infinario.GetInstance();
        infinario.Initialize(ids[0], PM.Utils.PMNativeUtils.GetAppVersion());

		exponea = new PM.Exponea();
        // Handlers get a chance to set parameters before the standard ones are written and the
        // first session_start is sent.
        exponea.OnUpdateExponeaParameters();

        SetStandardParameters();
        isSessionActive = true;

        // Usually queued at this point, because sending is not yet allowed until parameters are
        // set and the country is known.
        PM.Exponea.TrackEvent("session_start");

        if (CanSendingEvent)
        {
            StartCoroutine(ResolveWaitingQueue());
        }

		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("END EXPONEA INITIALIZE");
		}
    }

    /// <summary>
    /// Sets the exponea provider status.
    /// </summary>
    /// <value><c>true</c> if this instance is provider enable; otherwise, <c>false</c>.</value>
    public bool IsProviderEnable
    {
		get
		{
			return isProviderEnable;
		}
		set
		{
			isProviderEnable = value;
		}
    }

	/// <summary>
	/// Gets the session number.
	/// </summary>
	/// <returns>The session number.</returns>
	public static int GetSessionNumber()
	{
		if (instance != null)
		{
			return instance.getSessionNumber();
		}
		// Without a provider, falls back to the stored count, or 1 if no session was ever counted.
		return PlayerPrefs.GetInt("PM_SESSION_NUMBER", 1);
	}
    #endregion

    #region TrackEvent

	/// <summary>
	/// Track an event.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	public static void TrackEvent(string eventName)
    {
        if (instance != null && CanSendingEvent)
        {
            instance.trackEvent(eventName);
        }
        else
        {
            PutEventToWaitingQueue(eventName);
        }
    }

	/// <summary>
	/// Track an event with properties.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="properties">Event properties.</param>
	public static void TrackEvent(string eventName, Dictionary<string, object> properties)
	{
        if (instance != null && CanSendingEvent)
        {
            instance.trackEvent(eventName, properties);
        }
        else
        {
            PutEventToWaitingQueue(eventName, properties);
        }
	}
    #endregion

    #region Indentify

	/// <summary>
	/// Sends user identity.
	/// </summary>
	/// <param name="playerIdentity">Player identity.</param>
	public static void Identify(string playerIdentity)
    {
        if (instance != null)
        {
            instance.identify(playerIdentity);
        }
    }
    #endregion 

    #region Parameters

	/// <summary>
	/// Updates the exponea paremeter.
	/// </summary>
	/// <param name="paramKey">Parameter key.</param>
	/// <param name="paramValue">Parameter value.</param>
	public static void UpdateExponeaParemeter(string paramKey, object paramValue)
    {
		if (standardExponeaParameters.ContainsKey(paramKey))
		{
			standardExponeaParameters[paramKey] = paramValue;
		}
		else
		{
			standardExponeaParameters.Add(paramKey, paramValue);
		}
    }

	/// <summary>
	/// Updates the exponea paremeters.
	/// </summary>
	/// <param name="exponeaParameters">Exponea parameters.</param>
	public static void UpdateExponeaParemeters(Dictionary<string, object> exponeaParameters)
	{
		if (exponeaParameters != null)
		{
			foreach (KeyValuePair<string, object> keyvalue in exponeaParameters)
			{
				UpdateExponeaParemeter(keyvalue.Key, keyvalue.Value);
			}
		}
	}
    #endregion

	#region Purchase

	/// <summary>
	/// Gets the base cost.
	/// </summary>
	/// <returns>The base cost.</returns>
	/// <param name="inappKey">Inapp key.</param>
	public string GetBaseCost(string inappKey)
    {
        return PluginManager.GetParameter("base_cost_" + inappKey);
    }
	#endregion

    #region Utils

	private IEnumerator CheckCountry()
	{
        if (PlayerPrefs.HasKey("PM_EXP_COUNTRY"))
        {
            country = PlayerPrefs.GetString("PM_EXP_COUNTRY");
            if (CanSendingEvent && instance != null)
            {
                StartCoroutine(instance.ResolveWaitingQueue());
            }
        }
        else
        {
            string ipUrl = "http://tracking.example/geo/me";
            // An empty remote value keeps the built-in lookup address.
            if (PluginManager.GetRemoteParameter("PM_IP_CHECK_URL") != string.Empty)
            {
                ipUrl = PluginManager.GetRemoteParameter("PM_IP_CHECK_URL");
            }
            WWW www = new WWW(ipUrl);
            yield return www;
            // On a failed request the device locale is used; it is cached only when the request
            // completed, so an unfinished request retries on the next launch.
            if (!www.isDone || www.error != null)
            {
                country = PluginManager.GetDeviceLocalization();
                if (www.isDone)
                {
                    PlayerPrefs.SetString("PM_EXP_COUNTRY", country);
                }
            }
            else
            {
                try
                {
                    Dictionary<string, object> dictionary;
                    // A reply that is not a JSON object makes this cast throw, which falls back to
                    // the device locale below.
                    dictionary = (Dictionary<string, object>)MiniJSON.Json.Deserialize(www.text);
                    if (dictionary.ContainsKey("country"))
                    {
                        country = dictionary["country"].ToString();

						if (PM.Utils.PMLogger.DEBUG)
						{
							PM.Utils.PMLogger.Log("ExponeaProvider :: CheckCountry :: " + country);
						}
                    }
                    else
                    {
                        country = PluginManager.GetDeviceLocalization();
                    }
                }
                catch (System.Exception)
                {
                    country = PluginManager.GetDeviceLocalization();
                }
                // The country is cached on success and on parse failure alike, so the lookup runs
                // only once per install.
                PlayerPrefs.SetString("PM_EXP_COUNTRY", country);
            }
            if (CanSendingEvent && instance != null)
            {
                StartCoroutine(instance.ResolveWaitingQueue());
            }
        }
        // Runs on both paths, so a cached country also reaches the standard parameters.
        UpdateExponeaParemeter("country", country);
    }

	private int getSessionNumber()
	{
		return GetActualSessionCount();
	}

	/// <summary>
	/// Gets the session count.
	/// </summary>
	/// <returns>The session count.</returns>
	private int GetActualSessionCount()
	{
		return PlayerPrefs.GetInt("PM_SESSION_NUMBER", 1);
	}
    #endregion

    #region TrackEvent

	/// <summary>
	/// Track event.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	private void trackEvent(string eventName)
    {
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("trackEvent :: " + eventName);
		}

        UpdateSessionParameters();
        exponea.OnUpdateExponeaParameters();
        LogParameters();

        if (eventName != "session_start")
        {
            infinario.Track(eventName, standardExponeaParameters);
        }
        else
        {
            infinario.TrackSessionStart(standardExponeaParameters);
        }
    }

	/// <summary>
	/// Track event.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="properties">Event properties.</param>
	private void trackEvent(string eventName, Dictionary<string, object> properties)
	{
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("trackEvent :: " + eventName);
		}

        UpdateSessionParameters();
        exponea.OnUpdateExponeaParameters();
        LogParameters();

		// Concatenation puts event properties first and First() keeps them, so an event property
		// wins over a standard parameter with the same key.
		Dictionary<string, object> sumDictionary = properties.Concat(standardExponeaParameters)
			.GroupBy(d => d.Key)
			.ToDictionary(d => d.Key, d => d.First().Value);

        // session_start goes through the SDK's session call instead of a plain track.
        if (eventName != "session_start")
        {
            infinario.Track(eventName, sumDictionary);
        }
        else
        {
            infinario.TrackSessionStart(sumDictionary);
        }
	}
    #endregion 

    #region Identify

	/// <summary>
	/// Identify user.
	/// </summary>
	/// <param name="playerIdentity">Player identity.</param>
	private void identify(string playerIdentity)
    {
        UpdateSessionParameters();
        exponea.OnUpdateExponeaParameters();
        infinario.Identify(playerIdentity, standardExponeaParameters);
    }
    #endregion

    #region Queue

	/// <summary>
	/// Marks that parameters were set and resolves the waiting queue when possible.
	/// </summary>
	public static void AnyParametersWasSet()
    {
        // The first call with a known country and a live instance flushes the queue; every other
        // call only sets the flag.
        if (!CanSendingEvent && instance != null)
        {
            canSendingEvent = true;
            if (CanSendingEvent)
            {
                instance.StartCoroutine(instance.ResolveWaitingQueue());
            }
        }
        else
        {
            canSendingEvent = true;
        }
    }

	/// <summary>
	/// Put event to waiting queue.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	private static void PutEventToWaitingQueue(string eventName)
	{
		PutEventToWaitingQueue(eventName, new Dictionary<string, object>());
	}

	/// <summary>
	/// Put event to waiting queue.
	/// </summary>
	/// <param name="eventName">Event name.</param>
	/// <param name="properties">Event properties.</param>
	private static void PutEventToWaitingQueue(string eventName, Dictionary<string, object> properties)
	{
		if (!isPluginDisabled)
		{
			if (waitingQueue == null)
			{
				waitingQueue = new Queue<KeyValuePair<string, Dictionary<string, object>>>();
			}
			// Properties are copied so later changes by the caller do not alter the queued event.
			waitingQueue.Enqueue(new KeyValuePair<string, Dictionary<string, object>>(eventName, properties.ToDictionary(entry => entry.Key, entry => entry.Value)));
		}
	}

	/// <summary>
	/// Resolve waiting queue.
	/// </summary>
	/// <returns>The waiting queue.</returns>
	private IEnumerator ResolveWaitingQueue()
	{
		if (CanSendingEvent && !isExponeaReady)
		{
			isExponeaReady = true;
			exponea.OnExponeaReady();
		}

		// Identity is sent before the queue is drained so queued events follow it.
		Identify(PM.Utils.PMNativeUtils.GetValtaroId());
		yield return new WaitForEndOfFrame();
		// Events re-enter through TrackEvent; if sending stops mid-drain they are queued again
		// instead of lost.
		if (waitingQueue != null && instance != null && CanSendingEvent)
		{
			while (waitingQueue.Count > 0)
			{
				KeyValuePair<string, Dictionary<string, object>> e = waitingQueue.Dequeue();
				PM.Exponea.TrackEvent(e.Key, e.Value);
			}
		}
	}
    #endregion

    #region Session

	/// <summary>
	/// Raises the session start event.
	/// </summary>
	private void OnSessionStart()
    {
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("ExponeaProvider :: OnSessionStart");
		}

		AppsFlyerProvider.LogEvent("session_start", new Dictionary<string, string>()
		{
			{ "valtaro_uid", PM.Utils.PMNativeUtils.GetValtaroId() }
		});

        isSessionActive = true;
        startSessionTime = DateTime.Now;

        if (PlayerPrefs.HasKey("PM_SESSION_NUMBER"))
        {
            sessionNumber = PlayerPrefs.GetInt("PM_SESSION_NUMBER");
            // Example: a stored count of 4 becomes 5 for this session; the first run stores 1 and
            // fires first_run.
            sessionNumber++;
            PlayerPrefs.SetInt("PM_SESSION_NUMBER", sessionNumber);
        }
        else
        {
            sessionNumber = 1;
            PlayerPrefs.SetInt("PM_SESSION_NUMBER", sessionNumber);

            OnFirstRun();
        }

		UpdateSessionParameters();
    }

	/// <summary>
	/// Raises the first run event.
	/// </summary>
	private void OnFirstRun()
    {
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("OnFirstRun", this);
		}

		AppsFlyerProvider.LogEvent("first_run", new Dictionary<string, string>());
        PM.Exponea.TrackEvent("first_run");
    }

	/// <summary>
	/// Raises the session end event.
	/// </summary>
	private void OnSessionEnd()
    {
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("ExponeaProvider :: OnSessionEnd");
		}

        // Duration is read while the session is still active; after the flag is cleared it would
        // be 0.
        AddTimeInGame(GetActualDuration());

        isSessionActive = false;

        UpdateSessionParameters();
    }

	/// <summary>
	/// Adds time in game.
	/// </summary>
	/// <param name="lastDuration">Last duration.</param>
	private void AddTimeInGame(float lastDuration)
	{
		// Accumulates seconds across sessions; example: 120 stored plus a 30-second session stores
		// 150.
		PlayerPrefs.SetFloat("PM_SESSION_TIME_IN_GAME", PlayerPrefs.GetFloat("PM_SESSION_TIME_IN_GAME", 0) + lastDuration);
	}

	/// <summary>
	/// Gets the time in game.
	/// </summary>
	/// <returns>The time in game.</returns>
	private float GetTimeInGame()
	{
		return PlayerPrefs.GetFloat("PM_SESSION_TIME_IN_GAME", 0);
	}

	/// <summary>
	/// Gets the actual time in game.
	/// </summary>
	/// <returns>The actual time in game.</returns>
	public float GetActualTimeInGame()
	{
		// Adds the running session's seconds to the stored total, which holds only ended sessions.
		if (isSessionActive)
		{
			return GetTimeInGame() + GetActualDuration();
		}
		else
		{
			return GetTimeInGame();
		}
	}

	/// <summary>
	/// Sets the standard parameters.
	/// </summary>
	private void SetStandardParameters()
    {
		UpdateExponeaParemeter("game_version", PM.Utils.PMNativeUtils.GetAppVersion());
        UpdateExponeaParemeter("os_version", "" + PM.Utils.PMNativeUtils.GetOSVersion());
        UpdateExponeaParemeter("platform", "Android");
        UpdateExponeaParemeter("CPU", SystemInfo.processorFrequency);
        UpdateExponeaParemeter("Cores", SystemInfo.processorCount);

        UpdateExponeaParemeter("RAM", SystemInfo.systemMemorySize);

		UpdateExponeaParemeter("valtaro_uid", PM.Utils.PMNativeUtils.GetValtaroId());
		UpdateExponeaParemeter("country", country);
    }

	/// <summary>
	/// Updates the session parameters.
	/// </summary>
	private void UpdateSessionParameters()
    {
		UpdateExponeaParemeter("session_duration", GetActualDuration());
        UpdateExponeaParemeter("time_in_game", GetActualTimeInGame());
        UpdateExponeaParemeter("session_number", GetActualSessionCount());
    }

	/// <summary>
	/// Gets the duration of the actual session.
	/// </summary>
	/// <returns>The actual duration.</returns>
	private float GetActualDuration()
    {
        Infinario.Storage.PersistentStorage persistentStorage = Infinario.Storage.PersistentStorage.GetInstance();
        double currentTimeInSeconds = Infinario.Utils.GetCurrentTimestamp();
        double endTimestamp = persistentStorage.GetSessionEndTimestamp();
        double startTimestamp = persistentStorage.GetSessionStartTimestamp();

        if (isSessionActive)
        {
            // Prefers the SDK's stored session start; a NaN start falls back to the local start
            // time set in OnSessionStart.
            if (!double.IsNaN(startTimestamp))
            {
                return Convert.ToSingle(currentTimeInSeconds - startTimestamp);
            }
            return Convert.ToSingle((DateTime.Now - startSessionTime).TotalSeconds);
        }
        else
        {
            // No session running means zero duration, so time_in_game does not count paused time.
            return 0;
        }
    }

	/// <summary>
	/// Logs the parameters.
	/// </summary>
	private void LogParameters()
    {
		if (PM.Utils.PMLogger.DEBUG)
		{
			PM.Utils.PMLogger.Log("ExponeaProvider :: SetStandardParameters");
			foreach (KeyValuePair<string, object> pair in standardExponeaParameters)
			{
				PM.Utils.PMLogger.Log(pair.Key + " :: " + pair.Value);
			}			
			PM.Utils.PMLogger.Log("-----------------------------------------");
		}
    }
    #endregion
}
