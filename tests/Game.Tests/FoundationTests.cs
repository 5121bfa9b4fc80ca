using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using JALNEDOR;
using JALNEDOR.Json;
using UnityEngine;
using Xunit;

// The first commit's jobs that need no other area: each as the scene or a caller starts it, on the stand-ins' rules.
public class FoundationTests
{
	public FoundationTests()
	{
		Engine.Reset();
	}

	// The purchase server refusing or never answering: the failure runs, once each, and the game goes on.
	[Fact]
	public void JsonFromABadAddressFails()
	{
		var silent = new TcpListener(IPAddress.Loopback, 0);
		var closed = new TcpListener(IPAddress.Loopback, 0);
		silent.Start();
		closed.Start();
		closed.Stop();
		try
		{
			int successes = 0, failures = 0;
			var refused = new JsonController<JsonBase>("http://127.0.0.1:" + ((IPEndPoint)closed.LocalEndpoint).Port + "/LoadProductList", json => successes++, () => failures++);
			var unanswered = new JsonController<JsonBase>("http://127.0.0.1:" + ((IPEndPoint)silent.LocalEndpoint).Port + "/LoadProductList", 0.5f, json => successes++, () => failures++);

			Assert.True(ServerTests.Frames(() => refused.IsComplete && unanswered.IsComplete));
			Assert.Equal(JsonConnectionStatus.JsonLack, refused.CurrentStatus);
			Assert.Equal(JsonConnectionStatus.TimeOut, unanswered.CurrentStatus);
			Assert.Equal(0, successes);
			Assert.Equal(2, failures);
		}
		finally
		{
			silent.Stop();
		}
	}

	class Receiver : MonoBehaviour
	{
		public string heard = "";

		void Opened() { heard += "opened "; }
		void Closed() { heard += "closed "; }
	}

	// A window as the scene holds it: it scales open, shows its contents once open, tells the objects of its list,
	// and hides them again as it closes.
	[Fact]
	public void AWindowScalesOpenAndClosed()
	{
		GameObject windowObject = new GameObject("Window");
		windowObject.SetActive(false);
		Window window = windowObject.AddComponent<Window>();
		GameObject contents = new GameObject("Contents");
		contents.transform.parent = windowObject.transform;
		Receiver receiver = new GameObject("Receiver").AddComponent<Receiver>();
		window.openCloseTime = 0.3f;
		window.tweenInvisibleObjects.Add(contents);
		window.sendGameObjects.Add(new Window.SendGameObject { gameObject = receiver.gameObject, openCompleteSendMethod = "Opened", closeCompleteSendMethod = "Closed" });
		windowObject.SetActive(true);
		Assert.Equal(0f, window.transform.localScale.y);
		Assert.False(contents.activeSelf);

		window.Open();
		Engine.Run(0.2f);
		Assert.InRange(window.transform.localScale.y, 0.1f, 0.9f);
		Assert.False(contents.activeSelf);
		Engine.Run(0.2f);
		Assert.Equal(1f, window.transform.localScale.y);
		Assert.True(contents.activeSelf);

		window.Close();
		Assert.False(contents.activeSelf);
		Engine.Run(0.4f);
		Assert.True(window.transform.localScale.y < 0.001f);
		Assert.Equal("opened closed ", receiver.heard);
	}

	// The notifications scheduled in one run are cancelled in the next: their ids come back from the prefs file.
	[Fact]
	public void NotificationsScheduledInOneRunAreCancelledInTheNext()
	{
		string kept = Application.persistentDataPath, dir = Path.Combine(Path.GetTempPath(), "FoundationTests-" + Guid.NewGuid().ToString("N"));
		PlayerPrefs.Save();
		try
		{
			Application.persistentDataPath = dir;
			LocalNotification.SetNotificationAndroid(3, "Cat Life", "Hearts are full", "", "", 600, true);
			LocalNotification.SetNotificationAndroid(5, "Cat Life", "A cat is waiting", "", "", 3600, true);

			// a new process: the prefs are read from their file
			typeof(PlayerPrefs).GetField("prefs", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
			LocalNotification.CancelAllLocalNotifications();

			AndroidJavaObject.JavaCall cancel = AndroidJavaObject.calls[AndroidJavaObject.calls.Count - 1];
			Assert.Equal("cancelNotification", cancel.methodName);
			Assert.Equal(new[] { 3, 5 }, cancel.args[0]);
		}
		finally
		{
			Application.persistentDataPath = kept;
			Directory.Delete(dir, true);
		}
	}
}
