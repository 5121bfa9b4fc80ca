/*
 * Posts a preset or user-edited message to Twitter or LINE when the button is clicked, or shows an
 * error window if the chosen app is not installed. Start copies the preset text into the input and
 * the label. OnClick picks the service and sends either the label text or the preset text. It
 * names TweetSuccses as the callback method on this object, and TweetSuccses then forwards a
 * message to an optional target.
 */
using UnityEngine;
using System.Collections.Generic;

public class NormalTweetButton : MonoBehaviour {

    public UILabel textLabel;
    public UIInput input;
    public bool InputFlag = true;
    public string text;

    public MessageWindow errorWindow;
    public UILabel errorLabel;

    public List<UISprite> socialIconList = new List<UISprite>();

    public UnityEngine.GameObject target = null;
    public string methodName = "";

    public bool twitterOnly = false;

	// Use this for initialization
	void Start () {
        if (InputFlag)
        {
            input.value = text;
            textLabel.text = text;
        }
	}

    protected void OnClick()
    {
        if (!UnityEngine.Application.isPlaying)
        {
            return;
        }

        // Twitter is used unless the shop's LINE flag is set, and twitterOnly overrides that flag.
        bool useTwitter = !DiamondShop.ResultSocialLineFlag || twitterOnly;

        // && binds tighter than ||, so this reads as: Twitter chosen and missing, or LINE chosen
        // and missing.
        if (useTwitter && !Cross.Android.TwitterManager.IsExistApplication || !useTwitter && !Cross.Android.LineManager.IsExistApplication)
        {
            errorLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "インストールしてないよ！" : "Not installed!";
            errorWindow.openFlag = true;
            return;
        }

        // Twitter
        if (useTwitter)
        {
            if (InputFlag)
            {
                Cross.Android.TwitterManager.Tweet(textLabel.text, this.gameObject, "TweetSuccses");
            }
            else
            {
                Cross.Android.TwitterManager.Tweet(text, this.gameObject, "TweetSuccses");
            }
        }
        // LINE
        else
        {
            if (InputFlag)
            {
                Cross.Android.LineManager.SendMessage(textLabel.text, this.gameObject, "TweetSuccses");
            }
            else
            {
                Cross.Android.LineManager.SendMessage(text, this.gameObject, "TweetSuccses");
            }
        }
    }
    private void TweetSuccses()
    {
        // Both a target and a non-empty methodName are needed; otherwise the success callback does
        // nothing.
        if (target != null && methodName != string.Empty)
        {
            target.SendMessage(methodName);
        }
    }
}
