using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The server's jobs through the start chain (MainManager, SaveData) and the title's takeover windows.
public class ServerJobTests
{
	public ServerJobTests()
	{
		Engine.Reset();
		// A scene load that an earlier test left unfinished keeps the game's Resources stopped.
		Resources.LoadStop = false;
		ServerTests.StartServer();
		UnityEngine.SceneManagement.SceneManager.LoadScene("Start");
		Engine.Step();
	}

	// A phone that has started once (its status is saved, not loaded), with empty data; the server knows it by deviceId.
	static MainManager Device(string deviceId)
	{
		PlayerPrefs.DeleteAll();
		SaveData saveData = DataLayerTests.NewSaveData(true);
		Global.deviceId = deviceId;
		Global.country = "JP";
		MainManager mainManager = (MainManager)typeof(SaveData).GetField("mainManager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(saveData);
		typeof(MainManager).GetProperty("instance").SetValue(null, mainManager);
		mainManager.LoadUserStatusFirst = false;
		return mainManager;
	}

	[Fact]
	public void ACloudSaveIsRestoredOntoTheWipedPhone()
	{
		MainManager device = Device("cloud-save");
		SaveData.instance.data.stageStars.AddRange(new[] { 3, 2, 1 });
		SaveData.instance.data.diamondPoint = 42;
		SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, 5, 7, 4, 0, 100, 0, ORMAccess.UseFlagType.Cage1);
		device.SaveUserStatus();
		Assert.True(ServerTests.Frames(() => GameServer.Received("UpdateJoinStatus").Exists(f => f["device_id"] == "cloud-save")));

		device = Device("cloud-save");
		// the wiped phone has fed that cat once before the restore: the server's count replaces its own
		SaveData.instance.oRMAccess.InsertDataItem(ORMAccess.CategoryType.Cat, 5, 0, 1, 0, 100, 0, ORMAccess.UseFlagType.Cage1);
		device.LoadUserStatusFirst = true;
		device.InitUserStatus();
		Assert.True(ServerTests.Frames(() => !device.LoadUserStatusFirst));

		Assert.Equal(new[] { 3, 2, 1 }, SaveData.instance.data.stageStars);
		Assert.Equal(42, SaveData.instance.data.diamondPoint);
		Assert.Equal(7, SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 5, 0).state01);
		Assert.Equal(4, SaveData.instance.oRMAccess.GetDataItemOne(ORMAccess.CategoryType.Cat, 5, 0).state02);
	}

	// the title's takeover windows: a code issued on one phone, entered on another, wiped one
	[Fact]
	public void AChangeCodeCarriesTheDataToAnotherPhone()
	{
		string kept = AndroidJavaObject.deviceId;
		try
		{
			AndroidJavaObject.deviceId = "change-from";
			StartTests.Title(true);
			SaveData.instance.data.stageStars.AddRange(new[] { 3, 3 });
			GameObject.Find("TakeoverCodeButton").SendMessage("OnClick");
			// asked for while the server is away, the code can be asked for again
			bool failed = false;
			Application.LogCallback saveFailed = (text, stackTrace, type) => failed |= text == "セーブ失敗";
			Application.logMessageReceived += saveFailed;
			GameServer.Stop();
			try
			{
				GameObject.Find("IssueCodeButton").SendMessage("OnClick");
				Assert.True(ServerTests.Frames(() => failed));
			}
			finally
			{
				ServerTests.StartServer();
				Application.logMessageReceived -= saveFailed;
			}
			GameObject.Find("IssueCodeButton").SendMessage("OnClick");
			DeviceChangeCode screen = GameObject.Find("DeviceChangeCode").GetComponent<DeviceChangeCode>();
			Assert.True(ServerTests.Frames(() => screen.codeWindow.openFlag && !string.IsNullOrEmpty(screen.changeCodeLabel.text)));
			string changeCode = screen.changeCodeLabel.text, invitationCode = screen.invitationCodeLabel.text;

			AndroidJavaObject.deviceId = "change-to";
			StartTests.Title(true);
			Host.Command("tap TakeoverButton");
			Host.Command("type ChangeCodeInput " + changeCode);
			Host.Command("type InvitationCodeInput " + invitationCode);
			Host.Command("tap ExecuteChangeButton");

			// restored, then saved under this phone's id with the account's invitation code
			Assert.True(ServerTests.Frames(() => SaveData.instance.data.resisteredId == invitationCode));
			Assert.Equal(new[] { 3, 3 }, SaveData.instance.data.stageStars);
			Assert.Equal("change-to", Global.deviceId);
		}
		finally
		{
			AndroidJavaObject.deviceId = kept;
		}
	}

	[Fact]
	public void TheServersDeleteFlagWipesAndRestoresTheLocalData()
	{
		MainManager device = Device("flag-from");
		SaveData.instance.data.stageStars.AddRange(new[] { 1, 1, 1 });
		string code = null;
		device.SaveUserStatus(jo =>
		{
			device.SaveUserStatusFinish(jo);
			Service.DeviceLoadChangeCode(c => code = c.GetJson<DeviceChangeCode.ChangeCode>().newDeviceChangeCode, null, null, "flag-from");
		}, null);
		Assert.True(ServerTests.Frames(() => code != null));
		bool moved = false;
		Service.DeviceExecuteDeviceChange(jo => moved = jo.GetJson<DeviceChangeCode.IsComplete>().isComplete, null, null, "flag-to", SaveData.instance.data.resisteredId, code);
		Assert.True(ServerTests.Frames(() => moved));

		// the phone the data was moved to saves its own progress: the server's flag makes it wipe and restore
		device = Device("flag-to");
		SaveData.instance.data.stageStars.Add(3);
		device.SaveUserStatus();

		Assert.True(ServerTests.Frames(() => GameServer.Received("UpdateUserStatus").Exists(f => f["device_id"] == "flag-to" && f.ContainsKey("delete_flg"))));
		Assert.Equal(new[] { 1, 1, 1 }, SaveData.instance.data.stageStars);
	}
}
