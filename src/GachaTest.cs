/*
 * Holds a ticket flag for the dress gacha and loads the roulette prizes: LoadCollectionRoulette
 * posts the device id, and on success the reply's list replaces RouletteManager.roulette_list.
 */
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public static class GachaTest
{
	/// <summary>
	/// きせかえガチャをチケットで回した時 true (購入ログの coin_type に 1 を送る).
	/// </summary>
	public static bool TicketUseDress = false;

	[System.Serializable]
	public class CollectionRoulette
	{
		public List<RouletteManager.RouletteList> roulette_list;
	}

	/// <summary>
	/// ルーレットの景品をサーバーから読んで RouletteManager.roulette_list に入れる.
	/// </summary>
	public static void LoadCollectionRoulette()
	{
		JsonOperation json = JsonManager.Create(URL.LoadCollectionRoulette, LoadCollectionRouletteSuccess, "device_id", Global.deviceId);
		json.Start();
	}

	static void LoadCollectionRouletteSuccess(JsonOperation jo)
	{
		CollectionRoulette json = jo.GetJson<CollectionRoulette>();
		// An unreadable reply or a missing list leaves the current prize list as it was.
		if (json == null || json.roulette_list == null)
		{
			return;
		}
		RouletteManager.roulette_list = json.roulette_list;
	}
}
