/*
 * Drives the device takeover screen in two flows. Issuing a code: DeviceLoadChangeCode saves user
 * status first, then requests a change code for Global.deviceId and shows it in codeWindow with
 * the saved registered id and the expiry. Using a code: DeviceExecuteDeviceChange sends both typed
 * codes; on success it forces a data reload, and otherwise it maps errorCode to a message. The
 * load and execute flags block overlapping requests until the callback that ends each flow clears
 * them.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public class DeviceChangeCode : MonoBehaviour {

	public UIInput uiInputChangeCode;
	public UIInput uiInputInvitationCode;
	public MessageWindow changeWindow;
	public MessageWindow codeWindow;
	public MessageWindow errorWindow;
	public UILabel changeCodeLabel;
	public UILabel invitationCodeLabel;
	public UILabel expirationDateLabel;
	public UILabel errorLabel;
	public List<UILabel> changeDesLabelList;
	public List<UILabel> invitaionDesLabelList;
	public UILabel exampleChangeLabel;
	public UILabel exampleInvitationLabel;
	public UILabel expirationDateDesLabel;

	/// <summary>
	/// Set before the save request; cleared by a save failure or by either code-load callback.
	/// </summary>
	bool load = false;
	bool execute = false;

	/// <summary>
	/// Called before each code request, so the captions follow the current language setting.
	/// </summary>
	void Init () {
		expirationDateDesLabel.text = MainManager.instance.GetLanguageIsJapanese () ? "有効期限" :"Expiration date";
		for (int i = 0 ,iLength = changeDesLabelList.Count; i < iLength;i ++) {
			changeDesLabelList [i].text = MainManager.instance.GetLanguageIsJapanese () ? "引き継ぎコード" :"Takeover code";
		}
		for (int i = 0 ,iLength = invitaionDesLabelList.Count; i < iLength;i ++) {
			invitaionDesLabelList [i].text = MainManager.instance.GetLanguageIsJapanese () ? "招待コード" :"Invitation Code";
		}
		exampleChangeLabel.text = MainManager.instance.GetLanguageIsJapanese () ? "例：123456789" :"e.g.：123456789";
		exampleInvitationLabel.text = MainManager.instance.GetLanguageIsJapanese () ? "例：987654321" :"e.g.：987654321";
	}

	void OpenChangeWindow () {
		Init ();
		changeWindow.Open ();
	}

	void OpenCodeWindow () {
		codeWindow.Open ();
	}

	public void DeviceLoadChangeCode () {
		if (load) {
			return;
		}
		load = true;
		Init ();
		// The code request is sent only from the save success callback, so a failed save never
		// requests a code.
		MainManager.instance.SaveUserStatus (SaveUserStatusSuccess,SaveUserStatusFailure);
	}

	void SaveUserStatusSuccess (JsonOperation jo) {
		MainManager.instance.SaveUserStatusFinish (jo);
		Service.DeviceLoadChangeCode (DeviceLoadChangeCodeSuccess, DeviceLoadChangeCodeFailure, null, Global.deviceId);
	}

	void SaveUserStatusFailure (JsonOperation jo) {
		MainManager.instance.SaveUserStatusFailure (jo);
		Debug.Log ("セーブ失敗");
		load = false;
	}

	void DeviceLoadChangeCodeSuccess (JsonOperation jo) {
		ChangeCode json = jo.GetJson <ChangeCode> ();
		// A response that lacks the code or the expiry is handled like a failure and opens the
		// error window.
		if (json != null && !string.IsNullOrEmpty (json.newDeviceChangeCode) && !string.IsNullOrEmpty (json.expirationDatetime)) {
			Debug.Log ("引き継ぎコード取得成功 = ");
			Debug.Log ("引き継ぎコード = " + json.newDeviceChangeCode);
			Debug.Log ("有効期限 = " + json.expirationDatetime);

			changeCodeLabel.text = json.newDeviceChangeCode;
			// The invitation code comes from local save data, not from this response.
			invitationCodeLabel.text = SaveData.instance.data.resisteredId;
			expirationDateLabel.text = json.expirationDatetime;
			codeWindow.Open ();
		} else {
			DeviceLoadChangeCodeFailure (jo);
		}
		// The failure branch has already cleared the flag; this clears it on success.
		load = false;
	}

	void DeviceLoadChangeCodeFailure (JsonOperation jo) {
		Debug.Log ("引き継ぎコード取得失敗");
		errorLabel.text = MainManager.instance.GetLanguageIsJapanese () ? "引き継ぎコード取得に失敗しました。":"Code acquisition failure.";
		errorWindow.Open ();
		load = false;
	}

	public void DeviceExecuteDeviceChange () {
		
		if (execute == true) {
			return;
		}
		// Returns without setting execute, so an empty or missing input sends nothing and shows no
		// message.
		if (uiInputInvitationCode == null || string.IsNullOrEmpty (uiInputInvitationCode.text) || uiInputChangeCode == null || string.IsNullOrEmpty (uiInputChangeCode.text)) {
			return;
		}

		execute = true;
		Service.DeviceExecuteDeviceChange (DeviceExecuteDeviceChangeSuccess, DeviceExecuteDeviceChangeFailure, null, Global.deviceId, uiInputInvitationCode.text ,uiInputChangeCode.text);
	}

	void DeviceExecuteDeviceChangeSuccess (JsonOperation jo) {
		IsComplete json = jo.GetJson <IsComplete> ();
		// Success needs isComplete and an errorCode of zero or below.
		if (json != null && json.isComplete == true && json.errorCode <= 0) {
			Debug.Log ("き引継ぎ成功");
			MainManager.instance.LoadDataForcing ();

			// The scene is reloaded only on Title; other scenes keep running after the forced
			// load.
			if (UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name == "Title") {
				SceneManager2.instance.Load ("Title");	
			}

		} else {
			Debug.Log ("引き継ぎ失敗");
			// A null response maps to 0 and shows the invalid-code message; errorCode 2 shows the
			// expired message.
			switch (json != null ? json.errorCode : 0) {
				case 2:
					errorLabel.text = MainManager.instance.GetLanguageIsJapanese () ? "期限の過ぎたコードです。":"The code expired.";
					break;
				default:
					errorLabel.text = MainManager.instance.GetLanguageIsJapanese () ? "無効なコードです。":"Invalid code.";
					break;
			}
			errorWindow.Open ();
		}

		execute = false;
	}

	/// <summary>
	/// A failed request only clears the guard and opens no error window.
	/// </summary>
	void DeviceExecuteDeviceChangeFailure (JsonOperation jo) {
		Debug.Log ("引き継ぎ失敗");
		execute = false;
	}

	/// <summary>
	/// The response read after a code request.
	/// </summary>
	public class ChangeCode {
		public string newDeviceChangeCode;
		public string expirationDatetime;
		public bool eof;
	}

	public class IsComplete {
		public bool isComplete;
		public int errorCode;
		public bool eof;
	}

}
