// Stand-in for NGUI's UIInput and UIPopupList.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	/// <summary>
	/// The input whose onChange is running.
	/// </summary>
	static public UIInput current;

	public UILabel label;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	public List<EventDelegate> onSubmit = new List<EventDelegate>();

	string mValue = "";
	string mDefaultText = "";
	bool mDoInit = true;

	// The label's text in the scene is the text shown while the input is empty.
	void Init ()
	{
		if (mDoInit && label != null)
		{
			mDoInit = false;
			mDefaultText = label.text;
		}
	}

	public string defaultText
	{
		get { Init(); return mDefaultText; }
		set { Init(); mDefaultText = value; UpdateLabel(); }
	}

	public string value
	{
		get { Init(); return mValue; }
		set
		{
			Init();
			if (value == null) value = "";
			if (mValue != value)
			{
				mValue = value;
				UpdateLabel();
				if (current == null)
				{
					current = this;
					EventDelegate.Execute(onChange);
					current = null;
				}
			}
		}
	}

	// The keyboard's return: the input's onSubmit runs with it as current.
	public void Submit ()
	{
		current = this;
		EventDelegate.Execute(onSubmit);
		current = null;
	}

	// The old name of value.
	public string text { get { return value; } set { this.value = value; } }

	void UpdateLabel ()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? mDefaultText : mValue;
	}
}

public class UIPopupList : MonoBehaviour
{
	static UIPopupList mOpen;

	public List<string> items = new List<string>();

	/// <summary>
	/// Whether any popup list is showing its choices.
	/// </summary>
	static public bool isOpen { get { return mOpen != null; } }

	// A click opens the list, another closes it.
	void OnClick ()
	{
		mOpen = (mOpen == this) ? null : this;
	}

	void OnDisable ()
	{
		if (mOpen == this) mOpen = null;
	}
}
