// Stands in for the game's server: plain HTTP on 127.0.0.1 answering the endpoints that URL names, from what it was sent.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

/// <summary>
/// Keeps what the game sends (user status, scores, items, action logs, change codes) in memory and
/// builds its answers from that. What no upload provides (events, products, sales, feature flags,
/// incentives, ad flags) comes from GameServer.json beside it.
/// </summary>
public static class GameServer
{
	/// <summary>The port that Assets/Resources/Url.json names.</summary>
	public const int DefaultPort = 47310;
	const int Top = 100;
	const string TimeFormat = "yyyy-MM-dd HH:mm:ss";

	/// <summary>Billing: a receipt is never valid (unpaid) unless a test sets this.</summary>
	public static bool ReceiptsValid;

	public static int Port { get; private set; }

	static readonly object gate = new object();
	static HttpListener listener;
	static JsonObject data;
	static readonly Random random = new Random();
	static int lastId = 0;
	static readonly Dictionary<string, User> users = new Dictionary<string, User>();
	static readonly List<KeyValuePair<string, Dictionary<string, string>>> received = new List<KeyValuePair<string, Dictionary<string, string>>>();

	class User
	{
		public int id;
		public string deviceId, registeredId, changeCode;
		public bool known;
		public int deleteFlg;
		public DateTime insertTime = DateTime.Now, updateTime = DateTime.Now, changeCodeExpiry;
		/// <summary>The fields of UpdateUserStatus and UpdateJoinStatus, as sent.</summary>
		public Dictionary<string, string> status = new Dictionary<string, string>();
		public Dictionary<string, string> ouchi = new Dictionary<string, string>();
		public List<Entry> entries = new List<Entry>();

		public string Name { get { return Get(status, "user_name") ?? string.Empty; } }
		public string Country { get { return Get(status, "country_code") ?? string.Empty; } }
	}

	/// <summary>One score: kind "score" (key = category), "login", "event" (key = event id), "W", "B", "tweet", "line" (key = type).</summary>
	class Entry
	{
		public string kind;
		public int key, v1, v2;
		public DateTime time = DateTime.Now;
	}

	class Row
	{
		public User user;
		public int value, value2;
		public DateTime time;
	}

	static void Main(string[] args)
	{
		Start(args.Length > 0 ? int.Parse(args[0]) : DefaultPort);
		Console.WriteLine("GameServer on http://127.0.0.1:" + Port + "/ (Ctrl+C stops)");
		Thread.Sleep(Timeout.Infinite);
	}

	/// <summary>Starts listening on 127.0.0.1:port; while it runs, another call does nothing.</summary>
	public static void Start(int port)
	{
		lock (gate)
		{
			if (listener != null)
			{
				return;
			}
			data = (JsonObject)JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "GameServer.json")));
			var starting = new HttpListener();
			starting.Prefixes.Add("http://127.0.0.1:" + port + "/");
			starting.Start();
			listener = starting;
			Port = port;
			new Thread(Listen) { IsBackground = true, Name = "GameServer" }.Start(starting);
		}
	}

	/// <summary>Stops listening; what was stored stays for the next Start.</summary>
	public static void Stop()
	{
		lock (gate)
		{
			if (listener != null)
			{
				listener.Close();
				listener = null;
			}
		}
	}

	/// <summary>Changes what GameServer.json gave (the events, the feature flags...) until the next Start after a Stop.</summary>
	public static void Change(Action<JsonObject> change)
	{
		lock (gate)
		{
			change(data);
		}
	}

	/// <summary>The forms received at an endpoint, oldest first.</summary>
	public static List<Dictionary<string, string>> Received(string endpoint)
	{
		lock (gate)
		{
			return received.Where(r => r.Key == endpoint).Select(r => new Dictionary<string, string>(r.Value)).ToList();
		}
	}

	static void Listen(object state)
	{
		var running = (HttpListener)state;
		while (true)
		{
			HttpListenerContext context;
			try
			{
				context = running.GetContext();
			}
			catch (Exception)
			{
				return;
			}
			Answer(context);
		}
	}

	static void Answer(HttpListenerContext context)
	{
		int code = 200;
		string text;
		try
		{
			var form = ReadForm(context.Request);
			string name = context.Request.Url.AbsolutePath.Split('/').Last();
			JsonNode reply;
			lock (gate)
			{
				received.Add(new KeyValuePair<string, Dictionary<string, string>>(name, form));
				reply = Reply(name, form);
			}
			if (reply == null)
			{
				code = 404;
			}
			text = reply == null ? "no such endpoint: " + name : reply.ToJsonString();
		}
		catch (Exception e)
		{
			code = 500;
			text = e.Message;
		}
		try
		{
			byte[] body = Encoding.UTF8.GetBytes(text);
			context.Response.StatusCode = code;
			context.Response.ContentType = "application/json; charset=utf-8";
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}
		catch (Exception)
		{
		}
	}

	/// <summary>The query string and a url-encoded body.</summary>
	static Dictionary<string, string> ReadForm(HttpListenerRequest request)
	{
		string body;
		using (var reader = new StreamReader(request.InputStream, Encoding.UTF8))
		{
			body = reader.ReadToEnd();
		}
		var form = new Dictionary<string, string>();
		foreach (string pair in (request.Url.Query.TrimStart('?') + "&" + body).Split('&', StringSplitOptions.RemoveEmptyEntries))
		{
			int eq = pair.IndexOf('=');
			form[WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq))] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
		}
		return form;
	}

	static JsonNode Reply(string name, Dictionary<string, string> form)
	{
		string deviceId = Get(form, "device_id") ?? Get(form, "deviceId");
		User user = null;
		if (deviceId != null)
		{
			users.TryGetValue(deviceId, out user);
		}
		switch (name)
		{
			case "UpdateUserStatus": return UpdateUserStatus(For(deviceId), form);
			case "LoadUserStatusJoin": return LoadUserStatusJoin(user);
			case "UpdateJoinStatus":
				user = For(deviceId);
				if (user.deleteFlg == 0)
				{
					Keep(user.status, form);
				}
				return Status(true);
			case "UpdateUserOuchiInfo": Keep(For(deviceId).ouchi, form); return Status(true);
			case "DeviceLoadChangeCode": return DeviceLoadChangeCode(user);
			case "DeviceExecuteDeviceChange": return DeviceExecuteDeviceChange(deviceId, Get(form, "invitation_code"), Get(form, "change_code"));

			case "InsertFacebook":
			case "InsertUserItems":
			case "InsertUserAction": return Status(true);
			case "InsertUserAction2":
				return new JsonObject { ["action_state01"] = Int(form, "action_state01"), ["action_state02"] = Int(form, "action_state02"), ["action_state03"] = Int(form, "action_state03"), ["user_state01"] = Int(form, "user_state01") };
			case "InsertUserLogin":
				For(deviceId).entries.Add(new Entry { kind = "login", v1 = Int(form, "user_value01"), v2 = Int(form, "user_value02") });
				return Status(true);

			case "LoadRankingList": return LoadRankingList(user, Get(form, "country_code"), Int(form, "period"));
			case "LoadBadgeRankingList": return RankList(users.Values.Select(u => new Row { user = u, value = Int(u.status, "user_state09"), time = u.updateTime }), user);
			case "LoadNadeEsaRank": return LoadNadeEsaRank(user, Int(form, "category_id"), Int(form, "date_type"));
			case "LoadUserRank2":
				int category = Int(form, "category_id");
				return RankList(users.Values.SelectMany(u => u.entries.Where(e => e.kind == "score" && e.key == category).Select(e => new Row { user = u, value = e.v1, value2 = e.v2, time = e.time })), user);
			case "UpdateUserScore2":
				user = For(deviceId);
				user.entries.RemoveAll(e => e.kind == "score" && e.key == Int(form, "category_id"));
				user.entries.Add(new Entry { kind = "score", key = Int(form, "category_id"), v1 = Int(form, "user_score"), v2 = Int(form, "user_score2") });
				return Status(true);

			case "LoadCurrentEvent": return LoadCurrentEvent(user);
			case "LoadEventUserRank":
				int eventId = Int(form, "event_id");
				return EventRank(users.Values.SelectMany(u => u.entries.Where(e => e.kind == "event" && e.key == eventId).Select(e => new Row { user = u, value = e.v1, value2 = e.v2, time = e.time })), user, "SelfUserRankDto", "EventUserRankDtoList");
			case "LoadEventRewards": return new JsonObject { ["EventRewardBeanList"] = data["event"]["rewards"].DeepClone() };
			case "InsertEventUserScore": InsertEventUserScore(For(deviceId), Int(form, "user_value01"), Int(form, "user_value02")); return Status(true);

			case "WLoadEventInfo": return WeekEventInfo("weeklyEvent", user, "W");
			case "WLoadEventUserRank": return EventRank(WeekRows("W", Int(form, "type_id")), user, "selfRankDto", "eventRankList");
			case "WLoadEventRewards": return new JsonObject { ["eventRewardList"] = data["weeklyEvent"]["rewards"].DeepClone() };
			case "WInsertUserScore":
				For(deviceId).entries.Add(new Entry { kind = "W", key = (int)data["weeklyEvent"]["info"]["eventId"], v1 = Int(form, "user_value01") });
				return Status(true);

			case "BLoadEventInfo": return WeekEventInfo("battleEvent", user, "B");
			case "BLoadEventUserRank": return EventRank(WeekRows("B", Int(form, "type_id")), user, "selfRankDto", "eventRankList");
			case "BLoadEventRewards": return new JsonObject { ["eventRewardList"] = data["battleEvent"]["rewards"].DeepClone() };
			case "BInsertUserScore":
				For(deviceId).entries.Add(new Entry { kind = "B", key = Int(form, "battle_user_id"), v1 = Int(form, "user_value01"), v2 = Int(form, "user_value02") });
				return Status(true);

			case "LoadAdStatus": return new JsonObject { ["adList"] = data["adList"].DeepClone() };
			case "LoadIncentiveFlgResource":
				int dispType = Int(form, "disp_type");
				return new JsonObject { ["incentive_list"] = new JsonArray(data["incentiveList"].AsArray().Where(i => (int)i["dispType"] == dispType).Select(i => i.DeepClone()).ToArray()) };
			case "LoadAdTable": return new JsonObject { ["list"] = data["adTable"].DeepClone(), ["status"] = true, ["eof"] = true };
			case "LoadAdReferrerType": return new JsonObject { ["referrerTypeList"] = data["referrerTypeList"].DeepClone() };
			case "LoadMstSale": return new JsonObject { ["mstSaleList"] = data["mstSaleList"].DeepClone(), ["insertTime"] = Format(user == null ? DateTime.Now : user.insertTime), ["nowTime"] = Format(DateTime.Now) };
			case "GetMstProduct": return new JsonObject { ["nowTime"] = Format(DateTime.Now), ["mstProduct"] = data["mstProduct"].DeepClone() };
			case "LoadProductInfo": return new JsonObject { ["productList"] = data["productList"].DeepClone(), ["othersList"] = data["othersList"].DeepClone(), ["coinList"] = data["coinList"].DeepClone() };

			case "Tweet":
			case "LineSendMessage":
				user = For(deviceId);
				string kind = name == "Tweet" ? "tweet" : "line";
				user.entries.Add(new Entry { kind = kind, key = Int(form, "type") });
				return new JsonObject { ["count"] = user.entries.Count(e => e.kind == kind && e.key == Int(form, "type") && e.time.Date == DateTime.Today) };
			case "ReflectPurchase": return Status(ReceiptsValid);
			case "LoadCollectionRoulette": return new JsonObject { ["roulette_list"] = data["rouletteList"].DeepClone() };
			// The purchase server (Url.Purchase) of JALNEDOR.Purchase.PurchaseManager: the store's products, and the receipt check.
			case "LoadProductList": return new JsonObject { ["productList"] = data["productList"].DeepClone(), ["eof"] = true };
			case "VerifyReceipt": return ReceiptsValid ? new JsonObject { ["productId"] = Get(form, "productId"), ["transactionId"] = Get(form, "transactionId"), ["eof"] = true } : new JsonObject { ["error"] = "receipt not valid", ["eof"] = true };
		}
		return null;
	}

	static JsonNode UpdateUserStatus(User user, Dictionary<string, string> form)
	{
		if (form.ContainsKey("delete_flg"))
		{
			user.deleteFlg = Int(form, "delete_flg");
			return Status(true);
		}
		// While the delete flag is up the server's copy wins: the device is told to wipe and restore.
		if (user.deleteFlg == 0)
		{
			Keep(user.status, form);
			user.updateTime = DateTime.Now;
		}
		int isFirst = user.known ? 0 : 1;
		user.known = true;
		return new JsonObject
		{
			["user_id"] = user.id, ["deviceId"] = user.deviceId, ["user_name"] = Get(user.status, "user_name"), ["resistered_id"] = user.registeredId,
			["user_state01"] = Get(user.status, "user_state01"), ["user_state02"] = Get(user.status, "user_state02"), ["user_state03"] = Get(user.status, "user_state03"),
			["user_state04"] = Get(user.status, "user_state04"), ["user_state05"] = Get(user.status, "user_state05"), ["user_state09"] = Int(user.status, "user_state09"),
			["delete_flg"] = user.deleteFlg, ["isFirst"] = isFirst, ["isSpAd"] = 0, ["status"] = true, ["eof"] = true,
		};
	}

	/// <summary>Post name of UpdateJoinStatus : prefix of the restore fields [: p when x, y and f come first].</summary>
	static readonly string[] Furniture = { "house:h1:p", "bowl:b1:p", "trimmer:t1:p", "floor:f1", "curtain:ct1", "food:fd1", "wall:w1", "window:wd1", "mat:m1:p", "dangle:d1:p", "toy:to1", "ball:ba1:p", "stand:st1:p", "sofa:so1:p", "slider:sl1:p" };

	static JsonNode LoadUserStatusJoin(User user)
	{
		if (user == null || !user.known)
		{
			return new JsonObject { ["status"] = false, ["eof"] = true };
		}
		var s = user.status;
		var reply = new JsonObject
		{
			["status"] = true, ["eof"] = true,
			["userAchieve"] = Get(s, "user_achieve"), ["userEvent"] = Get(s, "user_event"), ["userDifficult"] = Get(s, "user_difficult"), ["userItems"] = Get(s, "user_items"), ["sale"] = Get(s, "sale"),
		};
		if (s.ContainsKey("cat_state"))
		{
			// name_stroke_eat_state03_state04_state05_catNo_useFlag, cats joined by &
			reply["userCats"] = new JsonArray(s["cat_state"].Split('&', StringSplitOptions.RemoveEmptyEntries).Select(cat =>
			{
				string[] p = cat.Split('_');
				int n = p.Length - 7;
				return (JsonNode)new JsonObject
				{
					["name"] = string.Join("_", p.Take(n)), ["st01"] = int.Parse(p[n]), ["st02"] = int.Parse(p[n + 1]), ["st03"] = int.Parse(p[n + 2]),
					["st04"] = int.Parse(p[n + 3]), ["st05"] = int.Parse(p[n + 4]), ["no"] = int.Parse(p[n + 5]), ["useFlag"] = int.Parse(p[n + 6]),
				};
			}).ToArray());
		}
		foreach (string furniture in Furniture)
		{
			string[] f = furniture.Split(':');
			string packed = Get(s, f[0]);
			if (packed == null)
			{
				continue;
			}
			int[] values = packed.Split('_').Select(int.Parse).ToArray();
			int skip = f.Length > 2 ? 3 : 0;
			if (skip > 0)
			{
				reply[f[1] + "x"] = values[0];
				reply[f[1] + "y"] = values[1];
				reply[f[1] + "f"] = values[2];
			}
			reply[f[1] + "Array"] = new JsonArray(values.Skip(skip).Select(v => (JsonNode)v).ToArray());
		}
		if (s.ContainsKey("h"))
		{
			reply["dress"] = new JsonObject { ["h"] = Get(s, "h"), ["c"] = Get(s, "c"), ["f"] = Get(s, "f"), ["t"] = Get(s, "t") };
		}
		return reply;
	}

	static JsonNode DeviceLoadChangeCode(User user)
	{
		if (user == null)
		{
			return new JsonObject { ["eof"] = true };
		}
		user.changeCode = NewCode(u => u.changeCode);
		user.changeCodeExpiry = DateTime.Now.AddDays(7);
		return new JsonObject { ["newDeviceChangeCode"] = user.changeCode, ["expirationDatetime"] = Format(user.changeCodeExpiry), ["eof"] = true };
	}

	/// <summary>Moves the data of the device whose invitation and change codes were given onto this device, which then must restore it.</summary>
	static JsonNode DeviceExecuteDeviceChange(string deviceId, string invitationCode, string changeCode)
	{
		User from = users.Values.FirstOrDefault(u => u.changeCode != null && u.registeredId == invitationCode && u.changeCode == changeCode);
		int errorCode = from == null || from.deviceId == deviceId ? 1 : from.changeCodeExpiry < DateTime.Now ? 2 : 0;
		if (errorCode == 0)
		{
			users.Remove(from.deviceId);
			from.deviceId = deviceId;
			from.changeCode = null;
			from.deleteFlg = 1;
			users[deviceId] = from;
		}
		return new JsonObject { ["isComplete"] = errorCode == 0, ["errorCode"] = errorCode, ["eof"] = true };
	}

	/// <summary>Players of one country by their stars; period 1 today, 2 yesterday, else all.</summary>
	static JsonNode LoadRankingList(User self, string country, int period)
	{
		return RankList(users.Values
			.Where(u => u.Country == country && (period == 1 ? u.updateTime.Date == DateTime.Today : period == 2 ? u.updateTime.Date == DateTime.Today.AddDays(-1) : true))
			.Select(u => new Row { user = u, value = Int(u.status, "user_state04"), value2 = Int(u.status, "user_state01"), time = u.updateTime }), self);
	}

	/// <summary>Strokes (category 1) or feeds (2) summed over today (date type 0), yesterday (1) or the last 7 days (2).</summary>
	static JsonNode LoadNadeEsaRank(User self, int category, int dateType)
	{
		DateTime from = dateType == 2 ? DateTime.Today.AddDays(-6) : DateTime.Today.AddDays(-dateType);
		DateTime to = dateType == 1 ? DateTime.Today : DateTime.Today.AddDays(1);
		return RankList(users.Values.Select(u =>
		{
			var logins = u.entries.Where(e => e.kind == "login" && e.time >= from && e.time < to).ToList();
			return new Row { user = u, value = logins.Sum(e => category == 1 ? e.v1 : e.v2), time = logins.Count > 0 ? logins.Max(e => e.time) : u.updateTime };
		}), self);
	}

	static JsonNode LoadCurrentEvent(User user)
	{
		JsonObject info = data["event"]["info"].DeepClone().AsObject();
		DateTime start = DateTime.Parse((string)info["eventStartDatetime"]), end = DateTime.Parse((string)info["eventEndDatetime"]);
		if (DateTime.Now > end)
		{
			return new JsonObject { ["isTtlStart"] = 0 };
		}
		Entry own = user == null ? null : user.entries.FirstOrDefault(e => e.kind == "event" && e.key == (int)info["eventId"]);
		return new JsonObject
		{
			["EventInfoBean"] = info, ["eventUserValue01"] = own == null ? 0 : own.v1, ["isTtlStart"] = DateTime.Now >= start ? 1 : 0,
			["marketURL"] = data["event"]["marketURL"].DeepClone(), ["marketURLiOS"] = data["event"]["marketURLiOS"].DeepClone(),
		};
	}

	/// <summary>rankingType02 of the event: 0 keeps the best score, 2 adds the scores up, 1 (stage event) keeps the stars sent last.</summary>
	static void InsertEventUserScore(User user, int value, int value2)
	{
		JsonNode info = data["event"]["info"];
		int eventId = (int)info["eventId"], type = (int)info["rankingType02"];
		Entry own = user.entries.FirstOrDefault(e => e.kind == "event" && e.key == eventId);
		if (own == null)
		{
			user.entries.Add(own = new Entry { kind = "event", key = eventId });
		}
		own.v1 = type == 0 ? Math.Max(own.v1, value) : type == 2 ? own.v1 + value : value;
		own.v2 = type == 1 ? value2 : own.v2;
		own.time = DateTime.Now;
	}

	static DateTime WeekStart(int weeksAgo)
	{
		return DateTime.Today.AddDays(-(((int)DateTime.Today.DayOfWeek + 6) % 7) - 7 * weeksAgo);
	}

	/// <summary>The week's rows (type 0 this week, 1 last week): the best score (weekly) or the wins with the best score (battle).</summary>
	static IEnumerable<Row> WeekRows(string kind, int weeksAgo)
	{
		DateTime from = WeekStart(weeksAgo), to = from.AddDays(7);
		foreach (User u in users.Values)
		{
			var week = u.entries.Where(e => e.kind == kind && e.time >= from && e.time < to).ToList();
			if (week.Count > 0)
			{
				yield return kind == "B"
					? new Row { user = u, value = week.Sum(e => e.v1), value2 = week.Max(e => e.v2), time = week.Max(e => e.time) }
					: new Row { user = u, value = week.Max(e => e.v1), time = week.Max(e => e.time) };
			}
		}
	}

	/// <summary>The weekly or battle event of this week (Monday to Sunday), with a rival for the battle.</summary>
	static JsonNode WeekEventInfo(string key, User user, string kind)
	{
		JsonObject info = data[key]["info"].DeepClone().AsObject();
		DateTime start = WeekStart(0), end = start.AddDays(7).AddSeconds(-1);
		info["eventStartDatetime"] = Format(start);
		info["eventEndDatetime"] = Format(end);
		info["ttlStartDatetime"] = start.ToString("yyyy/MM/dd HH:mm");
		info["ttlEndDatetime"] = end.ToString("yyyy/MM/dd HH:mm");
		info["ttlStartDatetimeEn"] = start.ToString("MM/dd/yyyy HH:mm");
		info["ttlEndDatetimeEn"] = end.ToString("MM/dd/yyyy HH:mm");
		List<Row> rows = WeekRows(kind, 0).ToList();
		Row own = rows.FirstOrDefault(r => r.user == user);
		var reply = new JsonObject
		{
			["eventInfoBean"] = info, ["isTtlStart"] = 1, ["isSunday"] = DateTime.Today.DayOfWeek == DayOfWeek.Sunday ? 1 : 0,
			["maxScore"] = own == null ? 0 : own.value, ["maxScore2"] = own == null ? 0 : own.value2,
		};
		if (kind == "B")
		{
			List<Row> rivals = rows.Where(r => r.user != user).ToList();
			Row rival = rivals.Count > 0 ? rivals[random.Next(rivals.Count)] : null;
			reply["rivalId"] = rival == null ? 0 : rival.user.id;
			reply["rivalScore"] = rival == null ? 0 : rival.value2;
			reply["rivalName"] = rival == null ? null : rival.user.Name;
			reply["rivalCatId"] = rival == null ? 0 : Int(rival.user.status, "icon_id");
			reply["rivalBedId"] = rival == null ? 0 : Int(rival.user.status, "user_level");
		}
		return reply;
	}

	/// <summary>Rows with a value, best first (ties by the second value, then the earlier).</summary>
	static List<Row> Sorted(IEnumerable<Row> rows)
	{
		return rows.Where(r => r.value > 0).OrderByDescending(r => r.value).ThenByDescending(r => r.value2).ThenBy(r => r.time).ToList();
	}

	static JsonNode RankList(IEnumerable<Row> rows, User self)
	{
		List<Row> all = rows.ToList(), sorted = Sorted(all);
		Row own = all.FirstOrDefault(r => r.user == self);
		return new JsonObject
		{
			["rankList"] = new JsonArray(sorted.Take(Top).Select((r, i) => (JsonNode)new JsonObject
			{
				["rankNo"] = i + 1, ["point"] = r.value, ["point2"] = r.value2, ["userName"] = r.user.Name, ["countryCode"] = r.user.Country, ["insertTime"] = Format(r.time),
			}).ToArray()),
			["selfRank"] = sorted.IndexOf(own) + 1, ["selfScore"] = own == null ? 0 : own.value, ["selfScore2"] = own == null ? 0 : own.value2,
		};
	}

	static JsonObject EventRow(Row r, int rank)
	{
		return new JsonObject
		{
			["deviceId"] = r.user.deviceId, ["userRank"] = rank, ["userName"] = r.user.Name, ["countryCode"] = r.user.Country,
			["updateDatetime"] = Format(r.time), ["userValue"] = r.value, ["userValue2"] = r.value2,
		};
	}

	/// <summary>A player without a score gets a self entry without device id.</summary>
	static JsonNode EventRank(IEnumerable<Row> rows, User self, string selfKey, string listKey)
	{
		List<Row> all = rows.ToList(), sorted = Sorted(all);
		Row own = all.FirstOrDefault(r => r.user == self);
		return new JsonObject
		{
			[selfKey] = own != null ? EventRow(own, sorted.IndexOf(own) + 1) : new JsonObject { ["userName"] = self == null ? string.Empty : self.Name, ["userRank"] = 0, ["userValue"] = 0 },
			[listKey] = new JsonArray(sorted.Take(Top).Select((r, i) => (JsonNode)EventRow(r, i + 1)).ToArray()),
		};
	}

	/// <summary>The user of a device id, made on first sight, with its invitation code.</summary>
	static User For(string deviceId)
	{
		if (string.IsNullOrEmpty(deviceId))
		{
			throw new ArgumentException("device_id missing");
		}
		User user;
		if (!users.TryGetValue(deviceId, out user))
		{
			user = new User { id = ++lastId, deviceId = deviceId, registeredId = NewCode(u => u.registeredId) };
			users[deviceId] = user;
		}
		return user;
	}

	/// <summary>A nine-digit code that no user holds in the given field.</summary>
	static string NewCode(Func<User, string> field)
	{
		string code;
		do
		{
			code = random.Next(100000000, 1000000000).ToString();
		}
		while (users.Values.Any(u => field(u) == code));
		return code;
	}

	static void Keep(Dictionary<string, string> to, Dictionary<string, string> form)
	{
		foreach (var pair in form)
		{
			to[pair.Key] = pair.Value;
		}
	}

	static JsonObject Status(bool status)
	{
		return new JsonObject { ["status"] = status, ["eof"] = true };
	}

	static string Get(Dictionary<string, string> values, string key)
	{
		string value;
		return values.TryGetValue(key, out value) ? value : null;
	}

	static int Int(Dictionary<string, string> values, string key)
	{
		int value;
		return int.TryParse(Get(values, key), out value) ? value : 0;
	}

	static string Format(DateTime time)
	{
		return time.ToString(TimeFormat);
	}
}
