using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SimpleJSON;
using UnityEngine;
using Xunit;

namespace NordeTia.Tests
{
	// From the logo to the home page through the server stand-in, and the rules of the wire that it rests on.
	[Collection(ToolsTests.Serial)]
	public class LoginTests : ISocketCallback
	{
		void ISocketCallback.SocketSuccess(SocketErrCode code, string obj) { }
		void ISocketCallback.SocketError(SocketErrCode code, string obj) { }

		[Fact]
		public void StartButtonLogsInThroughTheLoadingBarToTheHomePage()
		{
			using (var game = new GameHarness(false))
			{
				game.Click(GameHarness.Logo + "startgame");
				Assert.True(game.Until(() => game.Find(GameHarness.Dialog + "Loading(Clone)") != null), "loading");
				game.WaitHome();

				// connect, log in, version check and the three base tables, user data, mercenary data, in that order
				Assert.Equal(new[] { 10500, 10510, 500, 501, 502, 14006, 11000, 12400 }, game.Requests.Take(8));
				JSONNode acc = game.Account, user = acc["user"];
				Assert.Equal((string)user["nickname"], game.Text(GameHarness.Main + "main_head/txt_name"));
				Assert.Equal((string)user["level"], game.Text(GameHarness.Main + "main_head/level/txt_num"));
				Assert.Equal((string)user["money"], game.Text(GameHarness.Main + "main_head/cash/txt_num"));
				Assert.Equal((string)user["diamond"], game.Text(GameHarness.Main + "main_head/diamond/txt_num"));
				// The team's heroes stand on the turntable, an empty base in a free slot; the first one's level and name are shown.
				JSONNode heroes = JSON.Parse(Resources.Load<TextAsset>("Mt/Task/hero").text)["heros"];
				for (int i = 0; i < 5; i++)
				{
					int card = user["teamlist"][i].AsInt;
					string slot = GameHarness.Home + "my_heros/turntable/" + (i + 1) + "/hero/";
					Assert.NotNull(game.Find(card == -1 ? slot + "card_black_dizuo(Clone)"
						: slot + "heroitem/model/" + (string)heroes[acc["herolist_json"][card.ToString()][0].AsInt]["model"] + "(Clone)"));
				}
				JSONNode first = acc["herolist_json"][(string)user["teamlist"][0]];
				Assert.Equal((string)first[1], game.Text(GameHarness.Home + "info/level/txt_num"));
				Assert.Equal((string)heroes[first[0].AsInt]["heroname"], game.Text(GameHarness.Home + "info/txt_name"));
				Assert.Equal(0, EngineLoop.ErrorCount);
			}
		}

		[Fact]
		public void DeviceSdkPlayGameMessageLogsTheAccountIn()
		{
			using (var game = new GameHarness(false))
			{
				GameObject.Find("ZentenexLib").SendMessage("ZentenexReceiver", "{\"command\":" + Zentenex_Code.PLAY_GAME + ",\"data\":{\"game_id\":\"test\"}}");
				game.WaitHome();
				Assert.Equal((string)game.Account["user"]["nickname"], game.Text(GameHarness.Main + "main_head/txt_name"));
			}
		}

		[Fact]
		public void VersionCheckRequestsOnlyTheTablesWhoseVersionChanged()
		{
			using (var game = new GameHarness(false))
			{
				// The tables as a former session kept them, the VIP table one version behind the server's.
				JSONNode versions = JSON.Parse("[]");
				lock (game.Server.World)
					for (int i = 0; i < game.Server.World.Root["tables"].Count; i++)
					{
						JSONNode t = game.Server.World.Root["tables"][i], v = new JSONClass();
						v["command"] = t["command"];
						v["tablename"] = t["tablename"];
						v["version"] = (string)t["tablename"] == "VIPBaseData" ? "old" : (string)t["version"];
						versions.Add(v);
						File.WriteAllText(Path.Combine(game.DataPath, t["tablename"]), t["data"].ToString());
					}
				File.WriteAllText(Path.Combine(game.DataPath, "Version"), versions.ToString());
				game.LogIn();

				Assert.True(game.Requested(502));
				Assert.False(game.Requested(501));
				Assert.False(game.Requested(14006));
				Assert.DoesNotContain("old", File.ReadAllText(Path.Combine(game.DataPath, "Version")));
			}
		}

		[Fact]
		public void RepeatedPackageKeyIsHandledOnce()
		{
			using (var game = new GameHarness())
			{
				// An energy point from the server, delivered twice under one key as a resent frame would be.
				var receipts = new List<string>();
				Action<string> log = game.Server.Log;
				game.Server.Log = line => { if (line.StartsWith("receipt ")) lock (receipts) receipts.Add(line.Substring(8)); log(line); };
				var engine = GameObject.Find("GAME_NET_ENGINE_NAME").GetComponent<GameNetEngineMt>();
				int tl = int.Parse(game.Text(GameHarness.Main + "main_head/energy/info/txt_cur"));
				string frame = "{\"command\":999999,\"packagekey\":\"k-1\",\"data\":{\"time\":1,\"type\":1,\"ntime\":1}}";
				engine.SocketSuccess(SocketErrCode.SUCC_SOCK_RECV, frame);
				engine.SocketSuccess(SocketErrCode.SUCC_SOCK_RECV, frame);
				EngineLoop.RunFrames(3);
				Assert.Equal((tl + 1).ToString(), game.Text(GameHarness.Main + "main_head/energy/info/txt_cur"));
				Assert.Single(GameNetEngineMt.mKeyCache, "k-1");
				Assert.True(game.Until(() => { lock (receipts) return receipts.FindAll(k => k == "k-1").Count == 2; }, 200), "both copies receipted");
			}
		}

		[Fact]
		public void LoginAnswerWithFlagOtherThanOneIsRetried()
		{
			var listener = new TcpListener(IPAddress.Loopback, 0);
			SynchronizationContext context = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null); // ZoSocketLib's timers are BackgroundWorkers
			bool wasDebug = ZoLogTool.IsDebug;
			try
			{
				ZoLogTool.Init(); // as GameNetEngineMt.Start: the socket threads log through it
				ZoLogTool.IsDebug = false;
				listener.Start();
				SocketTools.Init(this, "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
				using (TcpClient client = listener.AcceptTcpClient())
				{
					NetworkStream s = client.GetStream();
					s.ReadTimeout = 5000;
					Assert.Equal(2, ReadType(s));
					s.Write(Frame(2, "{\"flag\":0}"));
					Assert.Equal(2, ReadType(s)); // the login again, a second later
					Assert.False(SocketTools.isConnected);
					s.Write(Frame(2, "{\"flag\":1,\"sessionid\":\"s-1\"}"));
					Assert.True(EngineLoop.RunUntil(() => SocketTools.isConnected, 100));
				}
			}
			finally
			{
				SocketTools.CloseSocket();
				listener.Stop();
				ZoLogTool.IsDebug = wasDebug;
				SynchronizationContext.SetSynchronizationContext(context);
			}
		}

		// Client frame: 01 | begin | int32 L | compress | int32 length | type | body | end, after any heartbeat 00 bytes; gives the type.
		static int ReadType(NetworkStream s)
		{
			int b;
			while ((b = s.ReadByte()) == 0) { }
			var head = new byte[8];
			s.ReadExactly(head);
			var rest = new byte[BitConverter.ToInt32(head, 4)];
			s.ReadExactly(rest);
			return rest[5];
		}

		// Server frame: 01 | 7C 7E FF FF | int32 n+6 | compress 0 | type | body | 7F 19 07 FD.
		static byte[] Frame(int type, string text)
		{
			byte[] body = Encoding.UTF8.GetBytes(text);
			var m = new MemoryStream();
			m.WriteByte(1); m.Write(BitConverter.GetBytes(0xFFFF7E7C)); m.Write(BitConverter.GetBytes(body.Length + 6));
			m.WriteByte(0); m.WriteByte((byte)type); m.Write(body); m.Write(BitConverter.GetBytes(0xFD07197F));
			return m.ToArray();
		}
	}
}
