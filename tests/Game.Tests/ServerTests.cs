/*
 * Tests the game's JSON requests against a local HTTP server started on the port taken from
 * URL.UpdateUserStatus. The constructor resets the engine and starts that server before each test.
 * Frames advances the engine until a condition holds, so replies can arrive, and returns false
 * after ten seconds. The tests check three things: a reply parses into new objects on every read,
 * an unreadable reply gives null each time, and a stopped server runs the failure callback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ObveZa.MonoBehaviour.WWW.Json;
using UnityEngine;
using Xunit;

public class ServerTests
{
	// The one server stand-in of the tests, at the address of the Url setting.
	public static void StartServer()
	{
		GameServer.Start(new Uri(URL.UpdateUserStatus).Port);
	}

	// Runs frames (real time passes for the HTTP replies) until done, for at most ten seconds.
	public static bool Frames(Func<bool> done)
	{
		// The deadline is fixed once, and done is checked before every step, so a condition that
		// is already true returns at once without stepping.
		for (DateTime until = DateTime.Now.AddSeconds(10); !done(); Thread.Sleep(2))
		{
			if (DateTime.Now > until)
			{
				return false;
			}
			Engine.Step();
		}
		return true;
	}

	public ServerTests()
	{
		Engine.Reset();
		StartServer();
	}

	// The shapes the game reads: a nested class without [Serializable], List<T>, DateTime, a default.
	class MstProductJson
	{
		public class MstProductDto
		{
			public string productId;
			public DateTime dayEnd;
		}
		public DateTime nowTime;
		public List<MstProductDto> mstProduct = new List<MstProductDto>();
		public int needVer = 242;
	}

	[Fact]
	public void ARepliesFieldsAreReadAsOftenAsAsked()
	{
		JsonOperation reply = null;
		JsonManager.Create(URL.GetMstProduct, jo => reply = jo, jo => jo.DebugLog(), null, "deviceId", "server-tests", "categoryId", "1").Start();
		Assert.True(Frames(() => reply != null));

		MstProductJson first = reply.GetJson<MstProductJson>(), second = reply.GetJson<MstProductJson>();
		Assert.InRange(first.nowTime, DateTime.Now.AddMinutes(-1), DateTime.Now);
		Assert.Equal("diamond1", first.mstProduct[0].productId);
		Assert.Equal(2099, first.mstProduct[0].dayEnd.Year);
		Assert.Equal(242, first.needVer);
		// Two reads give two distinct objects, so each GetJson call builds its result anew.
		Assert.NotSame(first, second);
		Assert.Equal(first.mstProduct.Count, second.mstProduct.Count);
	}

	[Fact]
	public void AnUnreadableReplyGivesNull()
	{
		JsonOperation reply = null;
		JsonManager.Create(JALNEDOR.Url.User("NoSuchEndpoint"), jo => { }, jo => reply = jo, null, "device_id", "server-tests").Start();
		Assert.True(Frames(() => reply != null));

		Assert.Null(reply.GetJson<Cross.UtilityJsonObject>());
		Assert.Null(reply.GetJson<Cross.UtilityJsonObject>());
	}

	[Fact]
	public void WithTheServerDownTheFailureCallbackRunsAndTheGameGoesOn()
	{
		string outcome = null;
		GameServer.Stop();
		try
		{
			// The failure callback tells a null operation from a real one, and the test expects a
			// real operation.
			Service.LoadUserStatusJewel12(jo => outcome = "success", jo => outcome = jo == null ? "no operation" : "failure", null, "server-down");
			Assert.True(Frames(() => outcome != null));
		}
		finally
		{
			// Restarting in finally lets the following request, and later tests, reach the server
			// even when the wait fails.
			StartServer();
		}
		Assert.Equal("failure", outcome);

		outcome = null;
		Service.LoadUserStatusJewel12(jo => outcome = "success", jo => outcome = "failure", null, "server-down");
		Assert.True(Frames(() => outcome != null));
		Assert.Equal("success", outcome);
	}
}
