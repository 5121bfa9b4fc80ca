/*
 * Runs a persistent fade-and-load sequence between Unity scenes. Update calls whichever step
 * updateFunc points to: a fade-in, a fade-out or an idle no-op. Load starts the fade-out and an
 * async load that is held before activation. When the fade-out reaches full alpha it sets
 * sceneChangeTiming, and the coroutine clears the resource cache and lets the scene activate. Once
 * loading is done, the coroutine resets nextSceneName and starts the fade-in.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class SceneManager2 : MonoBehaviour
{
    public GameObject loading = null;
    public UIPanel fadeSprite = null;
    public float fadeTime;
    float fadeTimer;

    System.Action updateFunc;

    string nextSceneName;
    AsyncOperation asyncOperation;
    public static SceneManager2 instance { get; private set; }
	// Use this for initialization
    void Awake()
    {
        if (instance != null)
        {
            // Later copies destroy only this component, not their GameObject, and the first
            // instance is kept.
            Destroy(this);
            return;
        }

        instance = this;

        DontDestroyOnLoad(gameObject);

        //自分自身を最初に走らせる関数に.
        updateFunc = new System.Action(UpdateFadein);
        // Starting at fadeTime makes the first fade-in run from alpha 1 to 0.
        fadeTimer = fadeTime;
        if (!fadeSprite)
        {
            Debug.LogError("fadeSprite");
        }
    }
    void Start () {
    }
	
	// Update is called once per frame
	void Update () {
        updateFunc();
	}

    void UpdateDummy()
    {
    }
    void UpdateFadeout()
    {
        fadeTimer += Time.deltaTime;
        // alpha is fadeTimer/fadeTime: with a fadeTime of 0.5 at 60 frames a second, each frame
        // adds about 0.033, reaching 1 in about 30 frames, after which the timer is clamped.
        fadeSprite.alpha = fadeTimer / fadeTime;

        if (fadeTimer < fadeTime) return;

        fadeTimer = fadeTime;
        updateFunc = UpdateDummy;

        sceneChangeTiming = true;

    }
    void UpdateFadein()
    {
        fadeTimer -= Time.deltaTime;
        fadeSprite.alpha = fadeTimer / fadeTime;

        if (fadeTimer > 0) return;

        fadeTimer = 0;
        updateFunc = UpdateDummy;
        loading.SetActive(false);

		MainManager.instance.DisplayFillter = false;
    }

    public void Load(string sceneName)
    {
        if (!string.IsNullOrEmpty(nextSceneName)) return; //リクエスト中なら何もせず帰る
        Resources.LoadStop = true;
        // The fades advance by Time.deltaTime, which scales with timeScale, so a timeScale of 0
        // would stall them; it is reset to 1 here.
        Time.timeScale = 1.0f;
        nextSceneName = sceneName;
        StartCoroutine(LoadCoroutine());

        updateFunc = UpdateFadeout;
        loading.SetActive(true);

		MainManager.instance.DisplayFillter = true;
	}

    public IEnumerator LoadCoroutine()
    {
        asyncOperation = UnityEngine.SceneManagement.SceneManager.LoadSceneAsync(nextSceneName);
        // Holding activation lets the scene load while the screen fades out; it activates only
        // after sceneChangeTiming is set.
        asyncOperation.allowSceneActivation = false;

        while (!sceneChangeTiming)
        {
            yield return null;
        }

        sceneChangeTiming = false;

        // The cache is dropped before the new scene activates, and LoadStop stays set, so uncached
        // loads return null until ResourcesManager.Awake clears it.
        Resources.CleanCache();
        asyncOperation.allowSceneActivation = true;
        eeafSetting.DAUStart();

        while (!asyncOperation.isDone)
        {
            yield return null;
        }

        // Clearing nextSceneName is what allows the next Load request.
        nextSceneName = null;

        updateFunc = UpdateFadein;

    }
    private bool sceneChangeTiming = false;
}
