/*
 * Animates a window open and shut by tweening its vertical scale with iTween. Setting openFlag
 * calls Open or Close, and each is ignored if the window is already in that state. Open shows the
 * window flattened and grows it to full height. Close shrinks it, then CloseTweenFinish hides it
 * and runs every callback in closeFinishMethodList.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// メッセージウィンドウ
/// openFlagにtrueを入れると開き、falseを入れると閉じる
/// </summary>
public class MessageWindow : MonoBehaviour
{
    public GameObject window;
    public UILabel textMesh;
    public GameObject endMyFillter;
    public float openCloseTime;
    //閉じ終わったら呼ぶ
    public List<Cross.CallMethod> closeFinishMethodList = new List<Cross.CallMethod>();

    private bool _openFlag = false;

    public bool openFlag
    {
        get
        {
            return _openFlag;
        }
        set
        {
            if (value)
            {
                Open();
            }
            else
            {
                Close();
            }
        }
    }

    public string text
    {
        get
        {
            return textMesh.text;
        }
        set
        {
            textMesh.text = value;
        }
    }

    public void Open()
    {
        if (_openFlag)
        {
            return;
        }
        _openFlag = true;

        window.SetActive(true);
        // Starting from a near-zero height makes the window unfold vertically from a line.
        window.transform.localScale = new Vector3(1f, 0.00001f, 1f);
        Hashtable hash = new Hashtable();
        hash.Add("y", 1f);
        hash.Add("time", openCloseTime);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.linear);
        iTween.ScaleTo(window, hash);
    }

    public void Close()
    {
        if (!_openFlag)
        {
            return;
        }
        _openFlag = false;

        Hashtable hash = new Hashtable();
        hash.Add("y", 0.00001f);
        hash.Add("time", openCloseTime);
        hash.Add("islocal", true);
        hash.Add("easetype", iTween.EaseType.linear);
        // iTween calls CloseTweenFinish by name on this GameObject, so renaming that method leaves
        // the window shown and the callbacks uncalled.
        hash.Add("oncomplete", "CloseTweenFinish");
        hash.Add("oncompletetarget", this.gameObject);
        iTween.ScaleTo(window, hash);
    }

    private void CloseTweenFinish()
    {
        window.SetActive(false);
        // Callbacks are not removed after running, so they fire again on every later close.
        for (int i = 0; i < closeFinishMethodList.Count; i++)
        {
            closeFinishMethodList[i].Call();
        }
    }

    public bool GetWindowActiveInHierarchy()
    {
        return window.activeInHierarchy;
    }
}
