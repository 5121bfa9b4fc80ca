/*
 * Captures the screen to a timestamped PNG, waits for the file to appear, then shows it in a
 * preview window with share text for ScreenShotShareButton. OnClick guards against re-entry with
 * click. SaveScreenShot picks a capture path per platform, hides the preview and pushes frontPanel
 * out of view, captures, and starts CaptureWait, which polls AbsolutePath and then calls
 * CaptureEnd. CaptureEnd restores the panel, registers the file with the Android media scanner,
 * loads it into a new texture sized to fit, and clears click. TextureZoom toggles the preview
 * between two tweened positions.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System;

public class ScreenShotButton : MonoBehaviour {

    [SerializeField]
    private UITexture targetTexture = null;

    [SerializeField]
    private UIPanel frontPanel = null;

    [SerializeField]
    private MessageWindow screenShotWindow = null;
    [SerializeField]
    private ScreenShotShareButton screenShotShareButton = null;
    [SerializeField]
    private UILabel screenShotShareButtonLabel = null;

    string path = string.Empty;
    string fileName = string.Empty;

    string folderPath = string.Empty;

    /// <summary>
    /// The folder under the Android external storage root where captures live; it is used to create
    /// the folder and to read the file back.
    /// </summary>
    string AbsoluteFolderPath
    {
        get
        {
            return Cross.Android.UserData.ExternalStorageDirectory + folderPath;
        }
    }

    /// <summary>
    /// The file that CaptureWait polls and CaptureEnd reads: under persistentDataPath on
    /// non-Android platforms, or in the external folder on Android.
    /// </summary>
    string AbsolutePath
    {
        get
        {
            if (Application.platform != RuntimePlatform.Android)
            {
                return Application.persistentDataPath + "/" + fileName;
            }
            return AbsoluteFolderPath + "/" + fileName;
        }
    }

    /// <summary>
    /// Set by a click and cleared by CaptureEnd or an early exit, so clicks in between are ignored.
    /// </summary>
    bool click = false;

    const string folderName = "CatLife";

    const string ssName = "";

    const string extension = ".png";

    const float PanelOffsetY = 10000.0f;

    const string AndroidURL = "http://share.example/android";

    const string line1Jp = "可愛いにゃんこがいっぱいだよ！";
    const string line1En = "Cute Cat's Life!";
    const string line2Jp = "いっしょにあそぼう！！";
    const string line2En = "Let's play together!";
    const string tag = "#catlife_game";

    /// <summary>
    /// The preview size from the inspector, read once in Start; CaptureEnd fits the longer side of
    /// each capture to it.
    /// </summary>
    float textureHeight = 0.0f;

    void Start()
    {
        // folderPath is the pictures folder plus CatLife; on Android it is appended to the
        // external storage root.
        folderPath = Environment.GetFolderPath(Environment.SpecialFolder.MyPictures) + "/" + folderName;

        textureHeight = targetTexture.height;
    }

    void OnClick()
    {
        if (click) return;
        click = true;
        SaveScreenShot();
    }

    public void SaveScreenShot()
    {
        //Textureが無かったら終了.
        if (targetTexture == null) return;

        string date = System.DateTime.Now.ToString("yyyy-MM-dd-HH-mm-ss");


        // ssName adds no prefix, so the name is just the timestamp in yyyy-MM-dd-HH-mm-ss form
        // plus .png, unique to the second.
        fileName = ssName + date + extension;
        path = string.Empty;

        switch (Application.platform)
        {
            case RuntimePlatform.IPhonePlayer:
                // On iOS only the bare file name is passed, while AbsolutePath looks for the file
                // under persistentDataPath.
                path = fileName;
                break;
                //フォルダ作ると確認が面倒なので.
                //IOS.

            case RuntimePlatform.Android:
                if (!Directory.Exists(AbsoluteFolderPath))
                {
                    try
                    {
                        DirectoryInfo info = Directory.CreateDirectory(AbsoluteFolderPath);
                    }
                    catch (Exception e)
                    {
                        Debug.LogError("Failed to create screenshot folder: " + e.Message);
                        click = false;
                        return;
                    }
                }

                // A relative path that climbs four directories before folderPath. It must resolve
                // to the same file as AbsolutePath, because CaptureWait waits for that file to
                // exist.
                string dataPath = "../../../.." + folderPath;
                path = dataPath + "/" + fileName;
                break;

            default:
                path = Application.persistentDataPath +"/" + fileName;
                break;
        }

        if (string.IsNullOrEmpty(path))
        {
            click = false;
            return;
        }

        // The preview is hidden so it stays out of the capture; CaptureEnd shows it again.
        targetTexture.gameObject.SetActive(false);

        try
        {
            // Removing a same-named file keeps CaptureWait from seeing an old file and finishing
            // before the new capture is written.
            if (File.Exists(AbsolutePath))
            {
                File.Delete(AbsolutePath);
            }
        }
        catch
        {

        }

        // frontPanel is moved 10000 units down for the capture and moved back by the same amount
        // in CaptureEnd, so the two moves must stay paired.
        if (frontPanel != null)
        {
            //下にずらす.
            frontPanel.transform.localPosition += Vector3.down * PanelOffsetY;
        }

        Application.CaptureScreenshot(path);
        Debug.Log("path:" + path);
        StartCoroutine(CaptureWait());
    }

    IEnumerator CaptureWait()
    {
        // Polls once per frame, with no time limit, until the capture exists at AbsolutePath.
        while (!File.Exists(AbsolutePath))
        {
            yield return null;
        }

        // Three more end-of-frame waits pass before the file is read.
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();
        yield return new WaitForEndOfFrame();

        CaptureEnd();
    }

    void CaptureEnd()
    {
        if (frontPanel != null)
        {
            //上にずらす.
            frontPanel.transform.localPosition += Vector3.up * PanelOffsetY;
        }

        if (Application.platform == RuntimePlatform.Android)
        {
            // ScanMedia prepends the external storage root, so it gets folderPath plus the name
            // rather than the absolute path; the scan lets gallery apps list the PNG.
            ScanMedia(folderPath + "/" + fileName);
        }

        byte[] bytes = File.ReadAllBytes(AbsolutePath);
        // LoadImage replaces the 0x0 size with that of the PNG.
        Texture2D texture = new Texture2D(0, 0, TextureFormat.RGB24, false);
        texture.Apply(true, true);
        texture.LoadImage(bytes);
        bytes = null;


        // The previous preview texture is destroyed before the new one is assigned, so repeated
        // captures do not keep old textures alive.
        TextureRelease();

        targetTexture.mainTexture = texture;
        // MakePixelPerfect sets the widget to the capture's pixel size, which the branches below
        // scale so that the longer side equals textureHeight.
        targetTexture.MakePixelPerfect();

        // For a 1080x1920 capture and a textureHeight of 400, the else branch gives 400*1080/1920
        // = 225, so 225x400; a 1920x1080 capture gives 400x225.
        if (targetTexture.width > targetTexture.height)
        {
            float x = (textureHeight * targetTexture.height) / targetTexture.width;
            targetTexture.SetDimensions((int)textureHeight, (int)x);
        }
        else
        {
            float x = (textureHeight * targetTexture.width) / targetTexture.height;
            targetTexture.SetDimensions((int)(x), (int)textureHeight);
        }

        targetTexture.gameObject.SetActive(true);
        screenShotWindow.openFlag = true;
        // No separate link is shared; the link is written into the text below, and the image goes
        // by file path.
        screenShotShareButton.url = string.Empty;
        screenShotShareButton.textureUrl = AbsolutePath;
        screenShotWindow.text = (MainManager.Japanese(true) ? line1Jp + "\n" + line2Jp : line1En + "\n" + line2En);
        screenShotShareButton.text = (MainManager.Japanese(true) ? line1Jp + "\n\n" + line2Jp : line1En + "\n\n" + line2En);
        screenShotShareButton.text += "\n\nAndroid\n" + AndroidURL + "\n\n" + tag;
        screenShotShareButtonLabel.text = MainManager.Japanese(true) ? "シェアする！" : "SHARE";

        click = false;
    }

    void ScanMedia(string fileName)
    {
        // Builds the absolute path from Android's external storage directory and asks
        // MediaScannerConnection.scanFile to index it as image/png, with no completion callback;
        // each Java reference is disposed by its using block.
        using (AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
                using (AndroidJavaObject currentActivity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject applicationContext = currentActivity.Call<AndroidJavaObject>("getApplicationContext"))
                    {
                        using (AndroidJavaClass mediaScannerConnection = new AndroidJavaClass("android.media.MediaScannerConnection"))
                        {
                            using (AndroidJavaClass environment = new AndroidJavaClass("android.os.Environment"))
                            {
                                using (AndroidJavaObject externalStorageDirectory = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory"))
                                {
                                    string autoPath = externalStorageDirectory.Call<string>("toString") + fileName;
                                    Debug.Log("search path : " + autoPath);
                                    mediaScannerConnection.CallStatic("scanFile", applicationContext,
                                        new string[] { autoPath },
                                        new string[] { "image/png" },
                                        null);
                                }
                            }
                        }
                    }
                }
            }
        }

    void TextureRelease()
    {
        if (targetTexture.mainTexture != null)
        {
            Destroy(targetTexture.mainTexture);
        }
    }

    /// <summary>
    /// zoom records whether the preview is enlarged; zoomAnim blocks new toggles until the move
    /// tween's completion callback runs.
    /// </summary>
    bool zoom = false;

    bool zoomAnim = false;

    [SerializeField]
    private GameObject zoomFilter = null;
    

    void TextureZoom()
    {
        if (zoomAnim) return;

        zoomAnim = true;

        zoomFilter.SetActive(true);

        // Zooming in moves the preview to y 46 and z -200 and doubles its scale; zooming out
        // returns it to y 133, z 0 and scale one. The callback name is chosen before zoom flips
        // below.
        iTween.MoveTo(targetTexture.gameObject, iTween.Hash
        (
            "y", (zoom ? 133.0f : 46.0f),
            "z", (zoom ? 0.0f : -200.0f),
            "islocal", true,
            "time", 0.5f,
            "easetype", iTween.EaseType.easeOutQuart,
            "oncompletetarget", this.gameObject,
            "oncomplete", (zoom ? "ZoomBackEnd" : "ZoomEnd")
        ));

        // The 0.4 s scale tween ends before the 0.5 s move, so only the move's callback releases
        // zoomAnim.
        iTween.ScaleTo(targetTexture.gameObject, iTween.Hash
        (
            "scale", (zoom ? Vector3.one : Vector3.one * 2.0f),
            "islocal", true,
            "time", 0.4f,
            "easetype", iTween.EaseType.easeOutQuart
        ));

        zoom = !zoom;
    }

    void ZoomEnd()
    {
        zoomAnim = false;
    }

    void ZoomBackEnd()
    {
        zoomAnim = false;
        // The filter is hidden only after zooming back out; ZoomEnd leaves it active.
        zoomFilter.SetActive(false);
    }
}
