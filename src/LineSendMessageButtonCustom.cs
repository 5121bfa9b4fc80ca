/*
 * Android button that sends a LINE message and may reward the player. It hides itself unless the
 * language is Japanese. It shows an error window instead of sending when LINE is not installed.
 * LineResult reports the send to LineService, and its callback compares the returned count with
 * limit before granting any reward. Only type 0 grants a chance point.
 */
using UnityEngine;

public class LineSendMessageButtonCustom : Cross.Android.LineSendMessageButton
{
	[SerializeField]
	private int limit;
	[SerializeField]	//０＝ヒント、１＝チャレンジポイント
	private int type;
	public UILabel buttonLabel;
	public MessageWindow errorWindow;
	public UILabel errorLabel;

	void Start () {
		if(!Application.isPlaying){return;}
		if(!MainManager.instance.GetLanguageIsJapanese(false)){
			this.gameObject.SetActive(false);
		}
	}

	void Update()
	{
		if(!Application.isPlaying){return;}
		this.buttonLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "トーク" : "Talk";
	}

	void OnClick()
	{
		if(!Application.isPlaying){return;}
		if (!Cross.Android.LineManager.IsExistApplication)
		{
			errorLabel.text = MainManager.instance.GetLanguageIsJapanese(false) ? "インストールしてないよ！" : "Not installed!";
			errorWindow.openFlag = true;
			return;
		}
		base.OnClick();
	}

	void LineResult(string result)
	{
		Cross.LineService.SendMessage(Global.deviceId, type, LineSuccess, null, null);
		
	}
	
	void LineSuccess(Cross.JsonOperation jo)
	{
		if(jo == null)
		{
			return;
		}
		
		Cross.UtilityJsonObject obj = jo.GetJson<Cross.UtilityJsonObject>();
		
		if (obj == null)
		{
			return;
		}
		
		//送信回数を取得し、制限内だったら
		if(obj.count <= limit && obj.count >= 1){
			PresentIncentive();
		}
	}	
	//送信回数を取得　制限回数はlimitで
	void PresentIncentive()
	{
		//取得できたら
		switch(type)
		{
			case 0:
				SaveData.instance.data.chancePoint ++;
				SaveData.instance.Save();
				break;
		}
	}
}
