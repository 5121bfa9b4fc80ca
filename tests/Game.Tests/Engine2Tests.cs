using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using JALNEDOR;
using UnityEngine;
using Xunit;

public class Engine2Tests
{
	static int FreePort()
	{
		var listener = new TcpListener(IPAddress.Loopback, 0);
		listener.Start();
		int port = ((IPEndPoint)listener.LocalEndpoint).Port;
		listener.Stop();
		return port;
	}

	static bool Wait(Func<bool> done)
	{
		for (DateTime until = DateTime.Now.AddSeconds(10); !done(); Thread.Sleep(2))
		{
			if (DateTime.Now > until)
			{
				return false;
			}
		}
		return true;
	}

	// The notifications scheduled in one run are cancelled in the next: their ids come back from the prefs file.
	[Fact]
	public void PlayerPrefsComeBackFromTheirFileInTheNextRun()
	{
		string kept = Application.persistentDataPath, dir = Path.Combine(Path.GetTempPath(), "Engine2Tests-" + Guid.NewGuid().ToString("N"));
		try
		{
			Application.persistentDataPath = dir;
			LocalNotification.SetNotificationAndroid(3, "Cat Life", "Hearts are full", "", "", 600, true);
			LocalNotification.SetNotificationAndroid(5, "Cat Life", "A cat is waiting", "", "", 3600, true);

			Application.persistentDataPath = Path.Combine(dir, "other");
			Assert.False(PlayerPrefs.HasKey("JALNEDOR.LocalNotification.IdsKey"));

			Application.persistentDataPath = dir;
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

	// The server's address is the Url asset: a ScriptableObject read from Assets/Resources/Url.json.
	[Fact]
	public void TheServerAddressIsReadFromTheUrlAsset()
	{
		Assert.Matches(@"^http://127\.0\.0\.1:\d+/InsertUserAction$", Url.User("InsertUserAction"));
		Assert.Matches(@"^http://127\.0\.0\.1:\d+/purchase/Verify$", Url.Purchase("Verify"));
	}

	// What the game's server calls rest on: a form POST reaches the address and its reply is read; a refused
	// connection ends with an error instead of waiting for ever.
	[Fact]
	public void WWWPostsToTheAddressAndTellsARefusedConnection()
	{
		int port = FreePort();
		var listener = new HttpListener();
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		try
		{
			Task.Run(() =>
			{
				HttpListenerContext context = listener.GetContext();
				string body = new StreamReader(context.Request.InputStream).ReadToEnd();
				byte[] reply = Encoding.UTF8.GetBytes(context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " " + context.Request.ContentType + " " + body);
				context.Response.OutputStream.Write(reply, 0, reply.Length);
				context.Response.Close();
			});
			var form = new WWWForm();
			form.AddField("device_id", "a b&c");
			form.AddField("app_ver", 3);
			var www = new WWW("http://127.0.0.1:" + port + "/InsertUserAction", form);
			Assert.True(Wait(() => www.isDone));
			Assert.Null(www.error);
			Assert.Equal("POST /InsertUserAction application/x-www-form-urlencoded device_id=a+b%26c&app_ver=3", www.text);
		}
		finally
		{
			listener.Stop();
		}

		var refused = new WWW("http://127.0.0.1:" + FreePort() + "/");
		Assert.True(Wait(() => refused.isDone));
		Assert.False(string.IsNullOrEmpty(refused.error));
	}

	class QuitButton : MonoBehaviour
	{
		public string answer;

		void Positive(string value) { answer = "Positive " + value; }
		void Negative() { answer = "Negative"; }
	}

	// The exit dialog: the button the player presses is sent back by name to the object the game named.
	[Fact]
	public void AnAndroidDialogsButtonAnswerReachesTheNamedObject()
	{
		Engine.Reset();
		QuitButton button = new GameObject("AndroidButtonDialogQuit").AddComponent<QuitButton>();
		var dialog = new AndroidJavaObject("com.obveza.utility.Dialog");
		dialog.Call("show", 17, "Check", "App Exit?", "Yes", "AndroidButtonDialogQuit", "Positive", "ok", "", "", "", "", "No", "AndroidButtonDialogQuit", "Negative", "", "");

		AndroidJavaObject.Dialog shown = AndroidJavaObject.lastDialog;
		Assert.Equal("App Exit?", shown.message);
		Assert.Equal(new[] { "Yes", "", "No" }, shown.buttons);
		shown.Press(0);
		Assert.Equal("Positive ok", button.answer);
		Assert.Null(AndroidJavaObject.lastDialog);
	}
}
