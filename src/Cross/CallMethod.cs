/*
 * Holds a GameObject and a method name so that Call can later invoke that method by name through
 * Unity's SendMessage, with no argument.
 */
using UnityEngine;

namespace Cross {
	/// <summary>
	/// 指定したGameObjectのメソッドをSendMessageで呼ぶ.
	/// </summary>
	public class CallMethod
	{
		public GameObject gameObject;
		public string methodName;

		public CallMethod(GameObject gameObject, string methodName)
		{
			this.gameObject = gameObject;
			this.methodName = methodName;
		}

		public void Call()
		{
			this.gameObject.SendMessage(this.methodName);
		}
	}
}
