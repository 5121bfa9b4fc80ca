/*
 * A serializable target object, method name and optional string argument, invoked through
 * SendMessage.
 */
using UnityEngine;
using System;

/// <summary>
/// インスペクタやコードで登録しておき、指定したGameObjectのメソッドをSendMessageで呼ぶ.
/// </summary>
[Serializable]
public class CallMethod
{
	public GameObject gameObject;
	public string methodName;
	public string value;

	public CallMethod(GameObject gameObject, string methodName, string value)
	{
		this.gameObject = gameObject;
		this.methodName = methodName;
		this.value = value;
	}

	public void Send()
	{
		this.Send(this.value);
	}

	/// <summary>
	/// 値が空なら引数なしで呼ぶ.
	/// </summary>
	public void Send(string value)
	{
		// A null or empty value sends the message with no argument, so the target method can take
		// no parameter.
		if (string.IsNullOrEmpty(value))
		{
			this.gameObject.SendMessage(this.methodName);
		}
		else
		{
			this.gameObject.SendMessage(this.methodName, value);
		}
	}
}
