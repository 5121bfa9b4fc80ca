/*
 * Opens and closes a window by tweening its local Y scale with iTween between nearly zero and one
 * over openCloseTime. Init flattens the window and hides the listed child objects. Open and Close
 * ignore calls while a tween is running or when the window is already in the requested state. When
 * a tween completes, the listed objects are shown or hidden, openFinish runs after opening, and
 * each configured GameObject is sent its open or close method name through SendMessage.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;//MonoBehaviour;

public class Window : MonoBehaviour
{
    public float openCloseTime;
    public List<GameObject> tweenInvisibleObjects;
    public List<SendGameObject> sendGameObjects;

	/// <summary>
	/// False from the start of a tween until its completion callback, which blocks Open and Close
	/// in between.
	/// </summary>
	private bool tweenFinish = true;

    /// <summary>
    /// Invoked each time an open tween completes; it stays assigned afterwards.
    /// </summary>
    public Action openFinish = null;

    public bool openFlag = false;

    private void Awake()
    {
        Init();
    }

    private void Start()
    {
    }

    private void Update()
    {
    }

    /// <summary>
    /// Activates the object if needed, so calling Init on an inactive window also makes it active.
    /// </summary>
    public void Init()
    {
        if (!this.gameObject.activeSelf)
        {
            this.gameObject.SetActive(true);
        }
        // A Y scale of 0 leaves the window flat, and so not visible, until Open.
        transform.localScale = new Vector3(1f, 0.0f, 1f);
        for (int i = 0; i < tweenInvisibleObjects.Count; i++)
        {
            tweenInvisibleObjects[i].gameObject.SetActive(false);
        }
    }

    public void Open()
    {
        if (openFlag)
        {
            return;
        }
        if (!tweenFinish)
        {
            return;
        }
        openFlag = true;
        tweenFinish = false;

        transform.localScale = new Vector3(1f, 0.00001f, 1f);
        Hashtable hash = new Hashtable();
        hash.Add("y", 1f);
        hash.Add("time", openCloseTime);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.linear);
        // iTween calls OpenTweenFinish by name on the oncomplete target, so this private method
        // must keep that exact name.
        hash.Add("oncomplete", "OpenTweenFinish");
        hash.Add("oncompletetarget", this.gameObject);
        iTween.ScaleTo(this.gameObject, hash);
    }

    private void OpenTweenFinish()
    {
        for (int i = 0; i < tweenInvisibleObjects.Count; i++)
        {
            tweenInvisibleObjects[i].gameObject.SetActive(true);
        }
        if (openFinish != null)
        {
            openFinish();
        }
        // Entries with an empty method name are skipped; with the default options, Unity logs an
        // error when no component on the target has the named method.
        for (int i = 0; i < sendGameObjects.Count; i++)
        {
            if (!string.IsNullOrEmpty(sendGameObjects[i].openCompleteSendMethod))
            {
                sendGameObjects[i].gameObject.SendMessage(sendGameObjects[i].openCompleteSendMethod);
            }
        }
		// Set last, so an Open or Close called from openFinish or from a sent message is still
		// ignored.
		tweenFinish = true;
    }

    public void Close()
    {
        if (!openFlag)
        {
            return;
        }
        if (!tweenFinish)
        {
            return;
        }
        // Children are hidden at the start of the close tween and hidden again when it ends, in
        // CloseTweenFinish.
        openFlag = false;
        tweenFinish = false;

        Hashtable hash = new Hashtable();
        hash.Add("y", 0.00001f);
        hash.Add("time", openCloseTime);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.linear);
        hash.Add("oncomplete", "CloseTweenFinish");
        hash.Add("oncompletetarget", this.gameObject);
        iTween.ScaleTo(this.gameObject, hash);
        for (int i = 0; i < tweenInvisibleObjects.Count; i++)
        {
            tweenInvisibleObjects[i].gameObject.SetActive(false);
        }
    }
    private void CloseTweenFinish()
    {
        for (int i = 0; i < tweenInvisibleObjects.Count; i++)
        {
            tweenInvisibleObjects[i].gameObject.SetActive(false);
        }
        for (int i = 0; i < sendGameObjects.Count; i++)
        {
            if (!string.IsNullOrEmpty(sendGameObjects[i].closeCompleteSendMethod))
            {
                sendGameObjects[i].gameObject.SendMessage(sendGameObjects[i].closeCompleteSendMethod);
            }
        }
        tweenFinish = true;
    }

    /// <summary>
    /// Pairs a target with the method names sent after opening and after closing; either name may
    /// be left empty to skip that message.
    /// </summary>
    [Serializable]
    public class SendGameObject
    {
        public GameObject gameObject;
		public string openCompleteSendMethod;
		public string closeCompleteSendMethod;
    }
}
