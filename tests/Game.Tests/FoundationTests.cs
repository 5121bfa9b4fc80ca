using System.Net;
using System.Net.Sockets;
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
}
