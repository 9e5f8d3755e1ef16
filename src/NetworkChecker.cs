/*
 * Judges connectivity by requesting the server's ping endpoint and reading a JSON status. The
 * result is kept in static fields, and connect or disconnect events fire only when that state
 * flips. Start and ForceInternet both run EnsureInternet, which skips the check within
 * PING_SAFE_PERIOD seconds of the last success. The instance's locked flag lets only one
 * CheckInternet run at a time. StaticReset clears the static state and drops all subscribers.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Prime31;
using UnityStandardAssets.Network;

/// <summary>
/// NetworkChecker pings the server to track the Internet connection.
/// It also passes connectivity changes on as events, so scripts can subscribe to them from multiple places.
/// </summary>
public class NetworkChecker : MonoBehaviour
{
    public const int TIMEOUT_PING = 5;
    public const int PING_SAFE_PERIOD = 10;

    /// <summary>
    /// Starting at -100 means the first check is never skipped: an unscaledTime near 0 minus -100
    /// is about 100, well above the 10-second period.
    /// </summary>
    private static float lastSucceedTime = -100;

    public static event Action connectedInternetEvent;
    public static event Action disconnectedInternetEvent;

    public static NetworkChecker instance;

    public static bool isInitialized = false;
    public static bool isConnectedToInternet = false;
    /// <summary>
    /// Reads as offline before any check has run, because isConnectedToInternet starts false.
    /// </summary>
    public static bool isOffline
    {
        get
        {
            return !NetworkChecker.isConnectedToInternet;
        }
    }

    private static bool isLoadingShown = false;

    public bool debugMode = false;

    private bool locked = false;

    void Awake()
    {
        NetworkChecker.instance = this;
    }

    public void Start()
    {
        StartCoroutine(EnsureInternet());
    }



    public void ForceInternet()
    {
        if (debugMode)
        {
            Debug.Log("NetworkChecker:ForceInternet()");
        }
        StartCoroutine(EnsureInternet());
    }

    public IEnumerator EnsureInternet()
    {
        if (debugMode)
        {
            Debug.Log("NetworkChecker:EnsureInternet()");
        }
        // For example, after a success at t=30, a call at t=35 gives 5 < 10 and returns at once,
        // while a call at t=41 pings again. Unscaled time keeps the period running even when
        // timeScale is changed.
        if (Time.unscaledTime - NetworkChecker.lastSucceedTime < NetworkChecker.PING_SAFE_PERIOD)
        {
            yield break;
        }

		// Each pass waits one frame until the coroutine holding the lock releases it.
		while (this.locked)
		{
			if (debugMode)
			{
				Debug.Log("NetworkChecker:EnsureInternet - locked, waiting...");
			}
			yield return null;
		}
        
		this.locked = true;

        // Checks a second time after waiting, since the coroutine that held the lock may have just
        // succeeded, letting this caller reuse that result.
        if (Time.unscaledTime - NetworkChecker.lastSucceedTime < NetworkChecker.PING_SAFE_PERIOD)
        {
            this.locked = false;
            yield break;
        }


		// Yielding on StartCoroutine waits for CheckInternet to finish before its result is read.
		yield return StartCoroutine(CheckInternet());

        if (NetworkChecker.isOffline)
        {
            // On failure, shows a localized message for 3 seconds.
            UIMiddleText.SetDuration(StringHelper.Localize("Connection to server failed, please check your internet connection."), 3f);
        }
        else
        {
            NetworkChecker.lastSucceedTime = Time.unscaledTime;
        }

		this.locked = false;

    }

	private IEnumerator CheckInternet()
    {
		if (debugMode)
		{
			Debug.Log("NetworkChecker:CheckInternet()");
		}

        bool prevIsConnectedToInternet = NetworkChecker.isConnectedToInternet;

        // Appends the escaped current local time so that each ping URL differs.
        string pingUrl = ServerSettings.DOMAIN + "ping?t=" + WWW.EscapeURL(System.DateTime.Now.ToString());

        if (debugMode)
        {
            Debug.Log( string.Format("NetworkChecker:CheckInternet - Pinging {0}", pingUrl));
        }

        WWW www = new WWW(pingUrl);

        // Wait until done checking or timeout
        yield return null;

        // The timeout clock starts after the first frame: the request is abandoned once
        // TIMEOUT_PING (5) unscaled seconds pass without it completing.
        float pingTimoutTime = Time.unscaledTime + NetworkChecker.TIMEOUT_PING;

        while (!www.isDone)
        {
            if (Time.unscaledTime > pingTimoutTime)
            {
                if (debugMode)
                {
                    Debug.LogWarning(string.Format("NetworkChecker:CheckInternet - Ping timout-ed. Ping timout time={0}, current time={1}", pingTimoutTime, Time.unscaledTime));
                }

                // A timeout marks the game offline and returns early, skipping the response
                // parsing and the lastSucceedTime update. The disconnect event fires only if the
                // previous state was connected.
                NetworkChecker.isConnectedToInternet = false;

                if (prevIsConnectedToInternet)
                {
                    NetworkChecker.disconnectedInternetEvent.fire();
                }
                yield break;
            }
            else
            {
                if (debugMode)
                {
                    Debug.Log(string.Format("NetworkChecker:CheckInternet - Ping timout time={0}, current time={1}", pingTimoutTime, Time.unscaledTime));
                }
                yield return null;
            }
            
        }

        // Any exception in the parse counts as offline, for example the Hashtable cast failing
        // when the body's top level is a JSON array.
        try
        {
            if (!string.IsNullOrEmpty(www.error))
            {
                if (debugMode)
                {
                    Debug.LogWarning(string.Format("NetworkChecker:CheckInternet - Server error: {0}" , www.error));
                }
                NetworkChecker.isConnectedToInternet = false;
            }
            else
            {
                Hashtable returnParam = (Hashtable)MiniJSON.jsonDecode(www.text);
                // Only a "status" value of "success" counts as connected. Any other body,
                // including one that is not JSON, counts as offline.
                if (returnParam != null && returnParam.ContainsKey("status") && returnParam["status"].ToString() == "success")
                {
                    NetworkChecker.isConnectedToInternet = true;
                }
                else
                {
                    NetworkChecker.isConnectedToInternet = false;
                }
            }
        }
        catch
        {
            NetworkChecker.isConnectedToInternet = false;
        }

        if (NetworkChecker.isConnectedToInternet)
        {
            NetworkChecker.lastSucceedTime = Time.unscaledTime;
        }

        if (debugMode)
        {
            Debug.Log(string.Format("NetworkChecker:CheckInternet - prevIsConnectedToInternet={0}, isConnectedToInternet={1}", prevIsConnectedToInternet, NetworkChecker.isConnectedToInternet));
        }

        // Events fire only on transitions, so two failures in a row raise one disconnect event and
        // repeated successes raise none.
        if (prevIsConnectedToInternet && ! NetworkChecker.isConnectedToInternet)
        {
            NetworkChecker.disconnectedInternetEvent.fire();
            if (debugMode)
            {
                Debug.Log("NetworkChecker:CheckInternet - Fire disconnected Internet events");
            }
        }
        else if(! prevIsConnectedToInternet && NetworkChecker.isConnectedToInternet)
        {
            NetworkChecker.connectedInternetEvent.fire();
            if (debugMode)
            {
                Debug.Log("NetworkChecker:CheckInternet - Fire connected Internet events");
            }
        }

        if (debugMode)
        {
			Debug.Log(string.Format("NetworkChecker:CheckInternet - Ping returned, isConnectedToInternet={0}", NetworkChecker.isConnectedToInternet));
        }
    }

    /// <summary>
    /// Resetting lastSucceedTime makes the next EnsureInternet ping immediately, and nulling the
    /// events removes every subscriber. The locked flag, isInitialized and instance are left
    /// unchanged.
    /// </summary>
    public static void StaticReset()
    {
        NetworkChecker.isConnectedToInternet = false;
		NetworkChecker.lastSucceedTime = -100;
        NetworkChecker.connectedInternetEvent = null;
        NetworkChecker.disconnectedInternetEvent = null;

    }
}
