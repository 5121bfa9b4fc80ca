/*
 * Wraps the IronSource SDK in a single scene instance. Start sets up the interstitial unit, and
 * Update sets up rewarded video later, once useVideo is true. SDK callbacks only set flags, and
 * Update reads those flags on later frames to run the user callbacks. A reward runs and clears
 * rewardAction, and an interstitial result reaches showAction(bool) through PlayShowAction.
 * Callers must assign rewardAction before ShowRewardedVideo, because HasVideo is false without it.
 * ShowInterstitial reports false if no ad is ready or if no result arrives within two seconds.
 */
using System;
using UnityEngine;

public class IronSourceManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first instance to wake; later copies destroy their GameObject in Awake, and
    /// Update does nothing on any instance other than this one.
    /// </summary>
    public static IronSourceManager Instance = null;

    /// <summary>
    /// Runs once after a rewarded video grants its reward, then is cleared, so it must be assigned
    /// again before each show.
    /// </summary>
    public Action rewardAction;
    /// <summary>
    /// Set by the reward event; Update consumes it only while useVideo is true and rewardAction is
    /// not null.
    /// </summary>
    private bool playRewardAction;
    /// <summary>
    /// Must be true before Update will set up rewarded video or deliver rewards.
    /// </summary>
    public bool useVideo;
    /// <summary>
    /// Guards InitVideo so the rewarded unit is initialized and its events are hooked once.
    /// </summary>
    private bool initVideo;

    /// <summary>
    /// Result callback for the current interstitial show: true on show success, false on failure,
    /// unavailability or timeout.
    /// </summary>
    private Action<bool> showAction;
    private bool playShowAction;
    private bool showSuccess;
    /// <summary>
    /// Seconds Update waits after a show request for a success or failure event before it reports
    /// false.
    /// </summary>
    private const float ShowTimer = 2f;
    /// <summary>
    /// Timeout countdown started by ShowInterstitial; a value of zero or less means no countdown is
    /// running.
    /// </summary>
    private float showTime;

    [SerializeField]
    private string appKeyAndroid = string.Empty;

    [SerializeField]
    private string appKeyIOS = string.Empty;

    /// <summary>
    /// Key passed to both SDK init calls; it returns appKeyAndroid on every platform.
    /// </summary>
    private string AppKey
    {
        get
        {
            return appKeyAndroid;
        }
    }

    private void Awake()
    {
        if (Instance != null)
        {
            Destroy(gameObject);
        }
        else
        {
            Instance = this;
        }
    }

    private void Start()
    {
        Debug.Log("unity-script: IronSourceManager Start called");
        IronSource.Agent.reportAppStarted();
        IronSourceConfig.Instance.setClientSideCallbacks(true);

        string id = IronSource.Agent.getAdvertiserId();
        Debug.Log("unity-script: IronSource.Agent.getAdvertiserId : " + id);

        Debug.Log("unity-script: IronSource.Agent.validateIntegration");
        IronSource.Agent.validateIntegration();

        Debug.Log("unity-script: unity version" + IronSource.unityVersion());

        // SDK init
        Debug.Log("unity-script: IronSource.Agent.init");
        // Sets up only the interstitial unit here; InitVideo sets up the rewarded unit later.
        IronSource.Agent.init(AppKey, IronSourceAdUnits.INTERSTITIAL);

        //Add Interstitial Events
        IronSourceEvents.onInterstitialAdReadyEvent += InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent += InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent += InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent += InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent += InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent += InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent += InterstitialAdClosedEvent;
        IronSourceEvents.onInterstitialAdRewardedEvent += InterstitialAdRewardedEvent;
    }

    private void Update()
    {
        // Only the registered instance delivers callbacks.
        if (Instance != this)
        {
            return;
        }

        if (useVideo)
        {
            // Initializes rewarded video on the first frame that useVideo is true; later calls
            // return at once.
            InitVideo();
            if (rewardAction != null)
            {
                // The reward flag stays set while no rewardAction is assigned, so a reward that
                // arrives with no callback is delivered to the next callback assigned.
                if (playRewardAction)
                {
                    rewardAction();
                    // Both are reset after the call, so a rewardAction assigned from inside the
                    // callback is discarded.
                    rewardAction = null;
                    playRewardAction = false;
                }
            }
        }

        if (showAction != null)
        {
            // Delivers the result recorded by PlayShowAction, then resets the callback, the flag
            // and the result so the next show starts fresh.
            if (playShowAction)
            {
                showAction(showSuccess);
                showAction = null;
                playShowAction = false;
                showSuccess = false;
                Debug.Log("unity-script: showAction");
            }
            else if (showTime > 0)
            {
                // Counts down only while a callback waits without a result; e.g. at 60 fps, with
                // frames of about 0.0167 s, the 2 s limit runs out after roughly 120 frames.
                showTime -= Time.deltaTime;

                if (showTime <= 0f)
                {
                    showTime = 0f;
                    // The timeout records false, and the branch above runs the callback on the
                    // next frame.
                    PlayShowAction(false);
                    Debug.Log("unity-script: showTime = 0");
                }
            }
        }
    }

    void OnApplicationPause(bool isPaused)
    {
        Debug.Log("unity-script: OnApplicationPause = " + isPaused);
        IronSource.Agent.onApplicationPause(isPaused);
    }

    private void OnDestroy()
    {
        // Unhooks the interstitial handlers so the static SDK events stop reaching this instance;
        // removing a handler that was never added, as on an instance whose Start did not
        // subscribe, is harmless for C# events.
        IronSourceEvents.onInterstitialAdReadyEvent -= InterstitialAdReadyEvent;
        IronSourceEvents.onInterstitialAdLoadFailedEvent -= InterstitialAdLoadFailedEvent;
        IronSourceEvents.onInterstitialAdShowSucceededEvent -= InterstitialAdShowSucceededEvent;
        IronSourceEvents.onInterstitialAdShowFailedEvent -= InterstitialAdShowFailedEvent;
        IronSourceEvents.onInterstitialAdClickedEvent -= InterstitialAdClickedEvent;
        IronSourceEvents.onInterstitialAdOpenedEvent -= InterstitialAdOpenedEvent;
        IronSourceEvents.onInterstitialAdClosedEvent -= InterstitialAdClosedEvent;
        IronSourceEvents.onInterstitialAdRewardedEvent -= InterstitialAdRewardedEvent;
    }

    #region RewardedVideo

    /// <summary>
    /// True only when a reward callback is assigned and the SDK reports a rewarded video ready, so
    /// ShowRewardedVideo does nothing until rewardAction is set.
    /// </summary>
    public bool HasVideo
    {
        get { return rewardAction != null && IronSource.Agent.isRewardedVideoAvailable(); }
    }

    /// <summary>
    /// Called every frame from Update while useVideo is true; the flag makes every call after the
    /// first return at once.
    /// </summary>
    private void InitVideo()
    {
        if (initVideo)
        {
            return;
        }
        initVideo = true;
        IronSource.Agent.init(AppKey, IronSourceAdUnits.REWARDED_VIDEO);

        //Add Rewarded Video events
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        IronSourceEvents.onRewardedVideoAdClickedEvent += RewardedVideoAdClickedEvent;
    }
    /// <summary>
    /// The reward itself arrives later, through RewardedVideoAdRewardedEvent and then Update.
    /// </summary>
    public void ShowRewardedVideo()
    {
        Debug.Log("unity-script: ShowRewardedVideo");
        if (HasVideo)
        {
            IronSource.Agent.showRewardedVideo();
        }
        else
        {
            Debug.Log("unity-script: IronSource.Agent.isRewardedVideoAvailable - False");
        }
    }

    /// <summary>
    /// Availability changes are only logged, because HasVideo asks the SDK directly each time it is
    /// read.
    /// </summary>
    void RewardedVideoAvailabilityChangedEvent(bool canShowAd)
    {
        Debug.Log("unity-script: I got RewardedVideoAvailabilityChangedEvent, value = " + canShowAd);
    }

    void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("unity-script: I got RewardedVideoAdOpenedEvent");
    }

    /// <summary>
    /// Only sets the flag; Update runs rewardAction on a later frame, and only while useVideo is
    /// true.
    /// </summary>
    void RewardedVideoAdRewardedEvent(IronSourcePlacement ssp)
    {
        playRewardAction = true;
        Debug.Log("unity-script: I got RewardedVideoAdRewardedEvent, amount = " + ssp.getRewardAmount() + " name = " + ssp.getRewardName());
    }

    void RewardedVideoAdClosedEvent()
    {
        Debug.Log("unity-script: I got RewardedVideoAdClosedEvent");
    }

    void RewardedVideoAdStartedEvent()
    {
        Debug.Log("unity-script: I got RewardedVideoAdStartedEvent");
    }

    void RewardedVideoAdEndedEvent()
    {
        Debug.Log("unity-script: I got RewardedVideoAdEndedEvent");
    }

    /// <summary>
    /// A failed show is only logged, so rewardAction stays assigned and no reward is delivered.
    /// </summary>
    void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.Log("unity-script: I got RewardedVideoAdShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }

    void RewardedVideoAdClickedEvent(IronSourcePlacement ssp)
    {
        Debug.Log("unity-script: I got RewardedVideoAdClickedEvent, name = " + ssp.getRewardName());
    }
    #endregion

    #region Interstitial

    /// <summary>
    /// Asks the SDK on each read; within this class, only LoadInterstitial requests an interstitial
    /// load.
    /// </summary>
    public bool HasInterstitial
    {
        get { return IronSource.Agent.isInterstitialReady(); }
    }

    public void LoadInterstitial()
    {
        Debug.Log("unity-script: LoadInterstitial");
        IronSource.Agent.loadInterstitial();
    }

    /// <summary>
    /// Replaces any pending callback, so a second call before a result drops the first callback;
    /// when no ad is ready, false is delivered on the next frame rather than during this call.
    /// </summary>
    public void ShowInterstitial(Action<bool> action)
    {
        showAction = action;
        Debug.Log("unity-script: ShowInterstitial");
        if (HasInterstitial)
        {
            IronSource.Agent.showInterstitial();
            // Starts the timeout after requesting the show; a success or failure event before it
            // runs out settles the result.
            showTime = ShowTimer;
        }
        else
        {
            PlayShowAction(false);
            Debug.Log("unity-script: IronSource.Agent.isInterstitialReady - False");
        }
    }

    /// <summary>
    /// Records a result for Update to deliver; a later call made before delivery overwrites the
    /// earlier result.
    /// </summary>
    void PlayShowAction(bool success)
    {
        playShowAction = true;
        showSuccess = success;
    }

    /// <summary>
    /// Ready, load-failure, click, open, close and rewarded interstitial events are only logged.
    /// </summary>
    void InterstitialAdReadyEvent()
    {
        Debug.Log("unity-script: I got InterstitialAdReadyEvent");
    }

    void InterstitialAdLoadFailedEvent(IronSourceError error)
    {
        Debug.Log("unity-script: I got InterstitialAdLoadFailedEvent, code: " + error.getCode() + ", description : " + error.getDescription());
    }
    void InterstitialAdShowSucceededEvent()
    {
        // Success settles the show as true; the leftover countdown then has no effect because
        // Update checks the flag first.
        PlayShowAction(true);
        Debug.Log("unity-script: I got InterstitialAdShowSucceededEvent");
    }

    void InterstitialAdShowFailedEvent(IronSourceError error)
    {
        // A failed show settles the result as false.
        PlayShowAction(false);
        Debug.Log("unity-script: I got InterstitialAdShowFailedEvent, code :  " + error.getCode() + ", description : " + error.getDescription());
    }

    void InterstitialAdClickedEvent()
    {
        Debug.Log("unity-script: I got InterstitialAdClickedEvent");
    }

    void InterstitialAdOpenedEvent()
    {
        Debug.Log("unity-script: I got InterstitialAdOpenedEvent");
    }

    void InterstitialAdClosedEvent()
    {
        Debug.Log("unity-script: I got InterstitialAdClosedEvent");
    }

    void InterstitialAdRewardedEvent()
    {
        Debug.Log("unity-script: I got InterstitialAdRewardedEvent");
    }
    #endregion
}
