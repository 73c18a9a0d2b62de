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
	// ZoSocketLib through NetLogic and SocketTools against a loopback listener; the callbacks come through the frame loop.
	[Collection(ToolsTests.Serial)]
	public class SocketTests : ISocketCallback, IDisposable
	{
		readonly List<string> got = new List<string>();
		readonly int mainThread = Thread.CurrentThread.ManagedThreadId;
		readonly TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
		readonly bool wasDebug = ZoLogTool.IsDebug;
		bool offThread;
		TcpClient server;

		void ISocketCallback.SocketSuccess(SocketErrCode code, string obj) { Got(code, obj); }
		void ISocketCallback.SocketError(SocketErrCode code, string obj) { Got(code, obj); }
		void Got(SocketErrCode code, string obj)
		{
			offThread |= Thread.CurrentThread.ManagedThreadId != mainThread;
			got.Add(code + ":" + obj);
		}

		public void Dispose()
		{
			SocketTools.CloseSocket();
			if (server != null) server.Close();
			listener.Stop();
			ZoLogTool.IsDebug = wasDebug;
		}

		bool Until(string prefix) { return EngineLoop.RunUntil(() => got.Exists(g => g.StartsWith(prefix)), 150); }
		static byte[] Utf8(string s) { return Encoding.UTF8.GetBytes(s); }

		// Server frame: 01 | begin 7C 7E FF FF | int32 n+6 | compress | type | body | end 7F 19 07 FD.
		static byte[] Frame(int type, byte[] body, bool compress = false, uint begin = 0xFFFF7E7C)
		{
			var m = new MemoryStream();
			m.WriteByte(1); m.Write(BitConverter.GetBytes(begin)); m.Write(BitConverter.GetBytes(body.Length + 6));
			m.WriteByte((byte)(compress ? 1 : 0)); m.WriteByte((byte)type); m.Write(body); m.Write(BitConverter.GetBytes(0xFD07197F));
			return m.ToArray();
		}

		// Client frame: 01 | begin | int32 L | compress | int32 original length | type | body | end; heartbeat 00 bytes are skipped.
		static (int type, bool compressed, int length, byte[] body) Read(NetworkStream s)
		{
			int b;
			while ((b = s.ReadByte()) == 0) { }
			Assert.Equal(1, b);
			var head = new byte[8]; s.ReadExactly(head);
			Assert.Equal(0xFFFF7E7C, BitConverter.ToUInt32(head, 0));
			var rest = new byte[BitConverter.ToInt32(head, 4)]; s.ReadExactly(rest);
			Assert.Equal(0xFD07197F, BitConverter.ToUInt32(rest, rest.Length - 4));
			return (rest[5], rest[0] == 1, BitConverter.ToInt32(rest, 1), rest[6..^4]);
		}

		// Connects as GameNetEngineMt.Init does and checks the login frame, still not logged in.
		NetworkStream Connect()
		{
			ZoLogTool.Init(); // as GameNetEngineMt.Start: the socket threads log through it
			ZoLogTool.IsDebug = false; // keeps the shared log queue short for the other tests of the collection
			listener.Start();
			SynchronizationContext xunit = SynchronizationContext.Current;
			SynchronizationContext.SetSynchronizationContext(null); // else xunit waits for ZoSocketLib's 20 s connect timer (a BackgroundWorker)
			SocketTools.Init(this, "127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port);
			SynchronizationContext.SetSynchronizationContext(xunit);
			server = listener.AcceptTcpClient();
			NetworkStream s = server.GetStream();
			s.ReadTimeout = 5000;
			var login = Read(s);
			Assert.Equal(2, login.type);
			Assert.False(login.compressed);
			JSONNode body = JSON.Parse(Encoding.UTF8.GetString(login.body));
			Assert.Equal(12345, body["cpid"].AsInt);
			Assert.Equal(2, body["type"].AsInt);
			Assert.True(Until("SUCC_SOCK_CONN:"));
			Assert.False(SocketTools.isConnected);
			return s;
		}

		[Fact]
		public void LogsInAndCarriesDataFramesBothWaysPlainAndCompressed()
		{
			NetworkStream s = Connect();
			s.Write(Frame(2, Utf8("{\"flag\":1,\"sessionid\":\"s-1\"}")));
			Assert.True(Until("SUCC_SOCK_LOGIN:"));
			Assert.True(SocketTools.isConnected);

			SocketTools.Send("{\"command\":1}");
			var plain = Read(s);
			Assert.Equal((1, false, 13), (plain.type, plain.compressed, plain.length));
			Assert.Equal("{\"command\":1}", Encoding.UTF8.GetString(plain.body));
			SocketTools.SetCompress(true);
			SocketTools.Send("{\"command\":2}");
			var packed = Read(s);
			Assert.Equal((1, true, 13), (packed.type, packed.compressed, packed.length));
			Assert.Equal("{\"command\":2}", Encoding.UTF8.GetString(ZoCompressTool.DeCompress(packed.body)));

			// Two frames in one write: a plain one and a compressed one.
			s.Write(Frame(1, Utf8("{\"command\":3}")).Concat(Frame(1, ZoCompressTool.Compress(Utf8("{\"command\":4}")), true)).ToArray());
			Assert.True(Until("SUCC_SOCK_RECV:{\"command\":4}"));
			Assert.Contains("SUCC_SOCK_RECV:{\"command\":3}", got);
			Assert.Contains("SUCC_SOCK_SEND:", got);
			Assert.False(offThread);
		}

		[Fact]
		public void BrokenBeginMarkerDisconnects()
		{
			NetworkStream s = Connect();
			s.Write(Frame(2, Utf8("{\"flag\":1,\"sessionid\":\"s-1\"}"), false, 0xFFFEFDFC));
			Assert.True(Until("ERR_SOCK_CONN:"));
			Assert.DoesNotContain(got, g => g.StartsWith("SUCC_SOCK_LOGIN"));
			Assert.False(SocketTools.isConnected);
			Assert.Equal(-1, s.ReadByte()); // the client closed its end
		}
	}
}
