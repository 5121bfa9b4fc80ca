/*
 * Links the Tapjoy offer wall to the game's diamond balance. A successful connect creates the
 * placement. ShowWall shows it if content is ready; otherwise it sets Show and requests content,
 * and the request-success handler then shows it. After the wall is dismissed, the balance is
 * fetched and the whole balance is spent, added to diamonds and reported to the server. Static
 * flags allow only one content request and one exchange at a time. Handlers are attached only
 * while the component is enabled.
 */
using UnityEngine;
using TapjoyUnity;

/// <summary>
/// Tapjoy placement.
/// </summary>
public class TapjoyPlacement : MonoBehaviour
{
	// The Tapjoy placement used here.
	private static TJPlacement Placement = null;
	// 交換中
	private static bool Exchange = false;
	/// <summary>
	/// Set while a content request is pending. Either request handler clears it, and RequestContent
	/// returns early while it is set.
	/// </summary>
	private static bool Request = false;
	// 表示フラグ
	public static bool Show = false;
	
	void OnEnable()
	{
		Tapjoy.OnConnectSuccess += HandleOnConnectSuccess;
		Tapjoy.OnConnectFailure += HandleOnConnectFailure;
		Tapjoy.OnGetCurrencyBalanceResponse += HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure += HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnSpendCurrencyResponse += HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure += HandleSpendCurrencyResponseFailure;
		
		TJPlacement.OnRequestSuccess += HandleOnRequestSuccess;
		TJPlacement.OnRequestFailure += HandleOnRequestFailure;
		TJPlacement.OnContentShow += HandleOnContentShow;
		TJPlacement.OnContentDismiss += HandleOnContentDismiss;
	}
	
	void OnDisable()
	{
		Tapjoy.OnConnectSuccess -= HandleOnConnectSuccess;
		Tapjoy.OnConnectFailure -= HandleOnConnectFailure;
		Tapjoy.OnGetCurrencyBalanceResponse -= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure -= HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnSpendCurrencyResponse -= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure -= HandleSpendCurrencyResponseFailure;
		
		TJPlacement.OnRequestSuccess -= HandleOnRequestSuccess;
		TJPlacement.OnRequestFailure -= HandleOnRequestFailure;
		TJPlacement.OnContentShow -= HandleOnContentShow;
		TJPlacement.OnContentDismiss -= HandleOnContentDismiss;
	}
	
	void HandleOnConnectSuccess ()
	{
		// Placement stays null until a connect succeeds, so ShowWall does nothing before then.
		Placement = TJPlacement.CreatePlacement ("Insufficient Currency");
	}
	
	void HandleOnConnectFailure ()
	{
	}
	
	static void RequestContent()
	{
		if( Request )
		{
			return;
		}
		Request = true;
		if (Placement != null)
		{
			Placement.RequestContent();
		}
	}
	
	void HandleOnRequestSuccess (TJPlacement placement)
	{
		Request = false;
		// Show is set only by ShowWall, so content loaded ahead of time is not shown on its own.
		if( Show )
		{
			Show = false;
			ShowWall();
		}
	}
	
	void HandleOnRequestFailure (TJPlacement placement, string error)
	{
		Request = false;
	}

	public static void ShowWall()
	{
		if (Placement != null)
		{
			if (Placement.IsContentReady ())
			{
				Placement.ShowContent();
			}
			else
			{
				// 見つかったらそのまま表示する
				Show = true;
				RequestContent ();
			}
		}
	}
	
	void HandleOnContentShow (TJPlacement placement)
	{
		Show = false;
		// Starts loading the next content as soon as one is shown, so the next ShowWall can
		// display it at once.
		RequestContent();
	}
	
	void HandleOnContentDismiss (TJPlacement placement)
	{
		// Closing the wall triggers the balance check, which leads to the exchange.
		Tapjoy.GetCurrencyBalance ();
	}

	public void HandleGetCurrencyBalanceResponse (string currencyName, int balance)
	{
		Debug.Log ("C#: HandleGetCurrencyBalanceResponse: currencyName: " + currencyName + ", balance: " + balance);
		
		// The whole balance is exchanged.
		ExchangeTapPointsToDiamond( balance );
	}
	
	public void HandleGetCurrencyBalanceResponseFailure (string error)
	{
		Debug.Log ("C#: HandleGetCurrencyBalanceResponseFailure: " + error);
	}
	
	private void ExchangeTapPointsToDiamond( int tapPoints )
	{
		if( Exchange )
		{
			return;
		}
		// A balance of zero or less exchanges nothing and leaves Exchange clear.
		if( tapPoints > 0 )
		{
			Exchange = true;
			Tapjoy.SpendCurrency (tapPoints);
			// Diamonds are added locally right after the spend request, without waiting for its
			// response. Example: balance 30 and 100 diamonds gives before 100 and 130 after.
			int before = SaveData.instance.data.diamondPoint;
			int userPoint = SaveData.instance.data.tapJoyPoints;
			SaveData.instance.data.diamondPoint += tapPoints;
			SaveData.instance.data.tapJoyPoints += tapPoints;
			SaveData.instance.Save();
			MainManager.instance.OpenTapJoyMessage( tapPoints );
			
			// Tapjoyのユーザーポイント数を加算する
			ObveZa.MonoBehaviour.WWW.Json.JsonOperation jo = 
				ObveZa.MonoBehaviour.WWW.Json.JsonManager.Create( 
				ObveZa.MonoBehaviour.WWW.Json.URL.InsertUserAction,
					"device_id",		Global.deviceId,
					"action_state01",	tapPoints.ToString(),
					"action_state02",	before.ToString(),
					"action_state03",	SaveData.instance.data.diamondPoint.ToString(),
					"user_state01",		userPoint.ToString(),
					"user_state02",		SaveData.instance.data.tapJoyPoints.ToString(),
					"action_category",	"101",
					"app_ver",			"3"
				);
			jo.Start();
		}
	}
	
	public void HandleSpendCurrencyResponse (string currencyName, int balance)
	{
		Debug.Log ("C#: HandleSpendCurrencyResponse: currencyName: " + currencyName + ", balance: " + balance);
		// Only a successful spend response clears Exchange; the failure handler leaves it set.
		Exchange = false;
	}
	
	public void HandleSpendCurrencyResponseFailure (string error)
	{
		Debug.Log ("C#: HandleSpendCurrencyResponseFailure: " + error);
	}
}
