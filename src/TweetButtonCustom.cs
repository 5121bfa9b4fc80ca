/*
 * A tweet button. Its label follows the language setting, and clicking checks that Twitter is
 * installed, showing an error window if it is not. For non-Japanese players the English text
 * replaces the default before the base class sends it. A native callback passes the result to
 * TweetResult, which reports the tweet to the server, and TweetSuccess grants a reward if the
 * returned count is within limit.
 */
using UnityEngine;
using Cross;
using Cross.Android;

public class TweetButtonCustom : TweetButton {

	[SerializeField]
	private int limit;
	[SerializeField]
	private int type;

	public UILabel buttonLabel;
	public MessageWindow errorWindow;
	public UILabel errorLabel;

	// つぶやき内容は、かならずリンクを含む 
	[SerializeField]
	private string textEn = "Enjoy Cat Life!!\nhttp://app.example/share\n\n#catlife_game";

	void Update()
	{
		if( Application.isPlaying==false )
		{
			return;
		}
		buttonLabel.text = MainManager.instance.GetLanguageIsJapanese( false ) ? "つぶやく" : "Tweet";
	}

	void OnClick()
	{
		if( Application.isPlaying==false )
		{
			return;
		}

		// ツイッターのインストールを確認
		if( TwitterManager.IsExistApplication )
		{
		}
		else
		{
			// インストール案内
			errorLabel.text = MainManager.instance.GetLanguageIsJapanese( false ) ? "インストールしてないよ！" : "Not installed!";
			errorWindow.openFlag = true;
			return;
		}

		if( MainManager.instance.GetLanguageIsJapanese( false )==false )
		{
			this.text = this.textEn;
		}

		base.OnClick ();
	}

	// @@@ ネイティブクラスから呼び出されるので標準で用意しているこの名前の関数は使用しない
	void TweetResult( string result )
	{
		// Only the result "-1" is reported to the server; any other result does nothing.
		if( result=="-1" )
		{
			JsonOperation jo = TwitterService.Tweet( Global.deviceId, type, TweetSuccess );
		}
	}

	void TweetSuccess( JsonOperation jo )
	{
		if( jo==null ) return;
		UtilityJsonObject utilityJsonObject = jo.GetJson<UtilityJsonObject>();
		if( utilityJsonObject==null ) return;
		// Example with limit 3: counts 1 to 3 give the reward, while 0 or 4 give none.
		if( utilityJsonObject.count <=limit && utilityJsonObject.count >=1)
		{
			PresentIncentive();
		}
	}

	void PresentIncentive()
	{
		// @@@ インセンティブボーナスをつけるもの(リザルトからのものはConnectionで行う)
		switch( this.type )
		{
		// Only the HOME type grants a reward here, one chance point; any other type grants
		// nothing.
		case (int)(ObveZa.MonoBehaviour.WWW.Json.TWEET_TYPE.HOME):
			{
				SaveData.instance.data.chancePoint ++;
				SaveData.instance.Save();
			}
			break;
		
		}
	}

}
