/*
 * Switches between scene root objects inside one Unity scene behind a LoadManager fade. Start
 * parents every listed object under this one and hides it. It then requests the inspector's scene,
 * or develop.scene when develop.isDevelop is set. SceneChange shows the loader, starts its
 * fade-out and records the target. FinishFadeOut swaps in the matching object and starts the
 * fade-in, and FinishFadeIn hides the loader, so after each SceneChange the code expects these two
 * in that order.
 */
using UnityEngine;

public class SceneManager : MonoBehaviour
{
    [System.Serializable]
    public enum Scene
    {
        /// <summary>
        /// None is 0 and the later values count up from it, so Main is 1 and Ranking is 4.
        /// </summary>
        None = 0x00,

        Main,
        Title,
        Game,
        Ranking,

    };

    [System.Serializable]
    public class SceneObject
    {
        public SceneObject(GameObject gameObject, Scene scene)
        {
            this.gameObject = gameObject;
            this.scene = scene;
        }

        public Scene scene;
        public GameObject gameObject;

        /// <summary>
        /// Returns the object only when its scene matches, else null; SetScene uses this as its
        /// lookup test.
        /// </summary>
        public GameObject IsChange(Scene scene)
        {
            if (this.scene != scene)
            {
                return null;
            }

            return gameObject;
        }
    }

    [System.Serializable]
    public class Develop
    {
        public Develop(bool isDevelop, Scene scene)
        {
            this.isDevelop = isDevelop;
            this.scene = scene;
        }

        public bool isDevelop;
        public Scene scene;
    }

    public Develop develop;

    public const Scene INIT_SCENE = Scene.Title;

    public SceneObject[] sceneObject;

    public Scene scene;

    public LoadManager load;

    // Use this for initialization

    void Awake()
    {
        // Registers this instance in Global.scene so other code can reach it.
        Global.scene = this.gameObject.GetComponent<SceneManager>();
    }

    void Start()
    {
        InitSceneObject();
    }

    private void InitSceneObject()
    {
        if (sceneObject == null)
        {
            return;
        }

        for (int i = 0; i < sceneObject.Length; i++)
        {
            if (sceneObject[i] != null)
            {
                sceneObject[i].gameObject.transform.parent = this.transform;
                sceneObject[i].gameObject.SetActive(false);
            }
        }

        // With develop null, neither branch runs and no scene is requested.
        if (develop != null && develop.isDevelop == false)
        {
            if (scene == Scene.None)
            {
                scene = Scene.Title;
            }

            SceneChange(scene);
        }
        else if (develop != null && develop.isDevelop == true)
        {
            if (develop.scene == Scene.None)
            {
                develop.scene = Scene.Title;
            }

            SceneChange(develop.scene);
        }
    }

    public void SceneChange(Scene scene)
    {
        // Without a loader the request is dropped and this.scene is left unchanged.
        if (load == null)
        {
            return;
        }

        load.gameObject.SetActive(true);
        load.StartFadeOut();

        // The scene is only recorded here; the actual swap happens in SetScene once the fade-out
        // finishes.
        this.scene = scene;
    }

    private void SetScene()
    {
        if (sceneObject == null)
        {
            return;
        }

        for (int i = 0; i < sceneObject.Length; i++)
        {
            if (sceneObject[i] != null)
            {
                // The first entry whose scene matches wins; if none match, the current object
                // stays shown.
                GameObject gameObject = sceneObject[i].IsChange(scene);
                if (gameObject != null)
                {
                    ChangeSceneObject(gameObject);

                    scene = sceneObject[i].scene;

                    return;
                }
            }
        }
    }

    private void ChangeSceneObject(GameObject gameObject)
    {
        if (current != null)
        {
            current.transform.parent = this.transform;

            // The outgoing object is parked under this transform, shrunk to 0.0001 scale and
            // deactivated; the incoming one is restored to scale one below.
            current.transform.localScale = Vector3.one * 0.0001f;

            current.SetActive(false);
        }

        //後々にrootに移動できるように.
        gameObject.transform.parent = null;

        gameObject.transform.localScale = Vector3.one;

        gameObject.SetActive(true);

        current = gameObject;
    }

    public void FinishFadeIn()
    {
        load.gameObject.SetActive(false);
    }

    public void FinishFadeOut()
    {
        this.SetScene();

        load.StartFadeIn();
    }

    /// <summary>
    /// The scene root currently shown; it is null until the first swap, so that swap has nothing to
    /// hide.
    /// </summary>
    private GameObject current = null;
    //最後に選んだシーン.

    public static UnityEngine.SceneManagement.Scene GetActiveScene()
    {
        // Forwards to Unity's scene manager, fully qualified because this class shares its name.
        return UnityEngine.SceneManagement.SceneManager.GetActiveScene();
    }

    public static void LoadScene(string sceneName, UnityEngine.SceneManagement.LoadSceneMode mode)
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(sceneName, mode);
    }
}
