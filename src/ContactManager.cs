/*
 * Builds a localized support-mail form with a category popup, a Gmail field and a hint label, then
 * opens the mail app with a composed message. SetText runs on each enable and fills the popup from
 * the Japanese or English list. It also sets a flag so that LateUpdate shows the first category.
 * Update keeps the Yes collider off while a popup list is open and shows the contact button only
 * when ContactFlag is set and a mail address exists. OpenMailer validates and normalizes the Gmail
 * entry, picks the instruction for the chosen category, and escapes the subject and body into a
 * mailto URL.
 */
using UnityEngine;
using System.Collections.Generic;
#pragma warning disable 114

/// <summary>
/// Contact.
/// </summary>
public class ContactManager : MonoBehaviour
{
    [SerializeField] private UIPopupList	    popupList;
    [SerializeField] private UIInput		    gmailInput;
    [SerializeField] private UILabel            gmailLabel;
    [SerializeField] private UILabel		    popupLabel;
    [SerializeField] private UILabel		    desLabel;
	[SerializeField] private UILabel		    errorLabel;
    [SerializeField] private TweenScale		    errorTween;

    [SerializeField] private Collider			yesCollider;
    [SerializeField] private GameObject			contactButton;
    
    private const string NEW_LINE_STRING        = "\n";
    private const string CAUTION_STATEMENT_JP   = "---------以下の内容はそのままで---------\n";
    private const string CAUTION_STATEMENT_EN   = "---------Please do not change---------\n";
    private const string ExampleGmailJP         = "例：etc@gmail.com";
    private const string ExampleGmailEN         = "e.g.：etc@gmail.com";
    public static string MAIL_ADRESS            = "support@contact.example";


    /// <summary>
    /// The popup lists and the description lists are parallel: OpenMailer uses the category at
    /// index i to select description i, so entries must keep the same order in all four lists.
    /// </summary>
    private readonly List<string> PopupListJP = new List<string>()
    {
        "未反映商品",
        "バグ報告",
        "その他",
    };
    private readonly List<string> PopupListEN = new List<string>()
    {
        "Purchase",
        "Bug report",
        "Other",
    };
    

    private readonly List<string> DescriptionJP = new List<string>()
    {
        "未反映の商品名・個数を入力してください。\n・",
        "どのようなバグですか？\n・\n\nどのタイミングで発生しましたか？\n・\n\nその他ご自由に入力してください。\n・",
        "ご自由に入力してください。\n・",
    };
    private readonly List<string> DescriptionEN = new List<string>()
    {
        "Please enter item name.\n・",
        "Please enter bug info.\n・\n\nWhat kind occurred in the situation?\n・\n\nPlease enter free text.\n・",
        "Please enter free text.\n・",
    };

public static bool ContactFlag;

    public void SetText()
    {
        if (popupList != null)
        {
            popupList.items.Clear();
            List<string> PopupList = new List<string>();
            PopupList = MainManager.Japanese() ? PopupListJP : PopupListEN;

            for (int i = 0, max = PopupList.Count; i < max; i++)
            {
                if (PopupList[i] == null) continue;
                popupList.items.Add(PopupList[i]);
            }

            lateUpdate = true;
        }

        if (gmailLabel != null)
        {
            // Switches an example hint to the current language; text the user has typed is left
            // alone.
            if (gmailLabel.text == ExampleGmailJP || gmailLabel.text == ExampleGmailEN)
            {
                gmailLabel.text = MainManager.Japanese() ? ExampleGmailJP : ExampleGmailEN;
            }
        }

        if (desLabel != null)
        {
            // The tip about re-tapping purchases is shown only in the Japanese branch; English
            // gets an empty label.
            desLabel.text = MainManager.Japanese(false) ? "※未反映商品のお客様は\n購入した商品の再タップをお試しください。" : string.Empty;
            desLabel.gameObject.SetActive(true);
        }

        if (errorLabel != null)
        {
            errorLabel.text = MainManager.Japanese(false) ? "Gmailを入力してね！" : "Please enter the Gmail.";
            errorLabel.gameObject.SetActive(false);
        }
    }

    void OnEnable()
    {
        SetText();
    }

    /// <summary>
    /// Set by SetText and cleared by the next LateUpdate, so the label update runs once per SetText
    /// call.
    /// </summary>
    bool lateUpdate;
    void Update()
    {
        if (yesCollider != null && popupList != null)
        {
            // Turns off the Yes collider while any popup list is open, so taps on the open list
            // cannot also hit it.
            yesCollider.enabled = !UIPopupList.isOpen;
        }

        if(contactButton!= null)
        {
            contactButton.SetActive(ContactFlag && !string.IsNullOrEmpty(MAIL_ADRESS));
        }
    }

    void LateUpdate()
    {
        if (!lateUpdate) return;
        lateUpdate = false;

        if (popupLabel != null && popupList != null && popupList.items != null && popupList.items.Count > 0)
        {
            popupLabel.text = popupList.items[0];
        }
    }

    /// <summary>
    /// Swaps the description for the error label and restarts the scale tween from its beginning,
    /// so it plays again on every failed attempt.
    /// </summary>
    void GmailError()
    {
        if (desLabel != null)
        {
            desLabel.gameObject.SetActive(false);
        }

        if (errorLabel != null)
        {
            errorLabel.gameObject.SetActive(true);

            if (errorTween != null)
            {
                errorTween.ResetToBeginning();
                errorTween.PlayForward();
            }
        }
    }

    public void OpenMailer()
	{
        // A missing label, an empty label or an unchanged example hint counts as no entry and
        // shows the error instead.
        if (gmailLabel == null || gmailLabel.text == ExampleGmailJP || gmailLabel.text == ExampleGmailEN || string.IsNullOrEmpty(gmailLabel.text))
        {
            GmailError();
            return;
        }

        // Forces the gmail.com domain: when text comes before the first @, everything from the @
        // on is replaced; when there is no @, the domain is appended, so "abc" gets "@gmail.com"
        // added; a leading @ leaves no name and is rejected.
        int gmailIndex = gmailLabel.text.IndexOf("@");

        if (gmailIndex > 0)
        {
            gmailLabel.text = gmailLabel.text.Substring(0, gmailIndex);
            gmailLabel.text += "@gmail.com";
        }
        else if (gmailIndex == 0)
        {
            GmailError();
            return;
        }
        else
        {
            gmailLabel.text += "@gmail.com";
        }

        if (gmailInput != null)
        {
            gmailInput.value = gmailLabel.text;
        }

        string title = "Cat Life";
        if (popupLabel != null)
        {
            title += " 【" + popupLabel.text + "】";
        }

        string model = SystemInfo.deviceModel;
        string caution = MainManager.Japanese(false) ? CAUTION_STATEMENT_JP : CAUTION_STATEMENT_EN;

        string instruction = string.Empty;
        List<string> PopupList = new List<string>();
        PopupList = MainManager.Japanese() ? PopupListJP : PopupListEN;

        // If no category matches the popup label, the instruction stays empty and the body starts
        // with the caution line.
        for (int i = 0, max = PopupList.Count; i < max; i++)
        {
            if (PopupList[i] == null) continue;
            if (popupLabel != null && PopupList[i] == popupLabel.text)
            {
                instruction = MainManager.Japanese(false) ? DescriptionJP[i] : DescriptionEN[i];
                break;
            }
        }

        string temp = instruction;
        temp += "\n\n" + caution + "\n";
        if (gmailLabel != null)
        {
            temp += "Gmail    : " + gmailLabel.text + "\n";
        }
        temp += "ID       : " + SaveData.instance.data.resisteredId + "\n";
        //バージョン更新時は必ずここを書き換える
        //バージョン更新時は他にもある
        temp += "Ver      : 3.4.1" + NEW_LINE_STRING;
        temp += "OS       : " + SystemInfo.operatingSystem + "\n";
        temp += "Device   : " + model + "\n";
        temp += "Language : " + Application.systemLanguage.ToString() + "\n";

        // Percent-encodes the body and subject so that newlines, brackets and spaces survive in
        // the mailto query, for example each newline becomes %0A.
        temp = System.Uri.EscapeDataString(temp);
        title = System.Uri.EscapeDataString(title);

		Application.OpenURL("mailto:" + MAIL_ADRESS + "?subject=" + title + "&body=" + temp);
	}
}
