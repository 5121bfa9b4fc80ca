/*
 * Keeps one persistent instance that initializes Unity Ads and shows one ad at a time. Show stores
 * the caller's callback and a deferred show action, running it at once if an ad is ready.
 * Otherwise Update polls each frame until the ad is ready or TimeLimit seconds pass, then reports
 * Failed. ResultCallback forwards the ad's result once and clears the stored callback.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class UnityAdsManager : MonoBehaviour {

    [SerializeField]
    protected bool testMode;

    [SerializeField]
    protected string appId = string.Empty;

    /// <summary>
    /// A value of zero or less turns off the timeout, so Update waits for readiness indefinitely;
    /// at 10.0 and 60 fps the request fails after about 600 frames.
    /// </summary>
    public static float TimeLimit = 10.0f;
    public static bool IsReady { get { return Advertisement.isReady(); } }
    
    protected static UnityAdsManager Instance { get; private set; }
    protected static bool IsExist { get { return Instance != null; } }
    protected static System.Action<ShowResult> showResult;
    protected static System.Action onShow;
    protected static float time;

    protected void Awake() {
        if (Instance == null) {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            onShow = null;
            Initialize();
        } else {
            // Duplicates are disabled, renamed and moved to the scene root with a reset transform
            // instead of being destroyed.
            gameObject.SetActive(false);
            gameObject.name = "___DestroyGameObject";
            transform.parent = null;
            transform.localPosition = Vector3.zero;
            transform.localScale = Vector3.one;
            transform.localRotation = Quaternion.identity;
        }
    }

    protected void Update() {
        // Only the registered instance polls, and only while a show request is pending.
        if (this == null || Instance != this || onShow == null) return;
        if (IsReady) {
            onShow();
            onShow = null;
        } else if (TimeLimit > 0.0f) {
            time += Time.deltaTime;
            Debug.Log("time : " + time);
            if (time >= TimeLimit) {

                time = 0.0f;

                // Clearing the pending action first keeps a late readiness from showing an ad
                // after Failed was reported.
                ShowCancel();

                if (showResult != null) {
                    showResult(ShowResult.Failed);
                    showResult = null;
                }

            }
        }
    }

    protected void Initialize() {
        Advertisement.Initialize(appId, testMode);
    }

    public static void Show(System.Action<ShowResult> showResult) {
        
        if (!IsExist) return;
        // A second request while one is pending or playing is dropped, and the first callback
        // stays in place.
        if (onShow != null || (Advertisement.isShowing)) return;
        if (!Advertisement.isInitialized) {
            if (Instance == null) return;
            Instance.Initialize();
        }

        // The shared timer restarts for each accepted request.
        time = 0.0f;

        UnityAdsManager.showResult = showResult;

        onShow = () => {
            var options = new ShowOptions();
            options.pause = true;
            options.resultCallback = ResultCallback;
            Advertisement.Show(null, options);
        };

        if (IsReady) {
            onShow();
            onShow = null;
        }

    }

    /// <summary>
    /// The stored result callback is kept; cancelling alone never invokes it.
    /// </summary>
    public static void ShowCancel() {
        if (!IsExist) return;
        onShow = null;
    }

    protected static void ResultCallback(ShowResult showResult) {

        Debug.Log("ResultCallback : " + showResult);

        // Cleared after one call so the same result is not delivered twice.
        if (UnityAdsManager.showResult != null) {
            UnityAdsManager.showResult(showResult);
            UnityAdsManager.showResult = null;
        }

    }

}
