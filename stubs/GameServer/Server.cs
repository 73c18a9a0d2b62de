// Stand-in of the game's server, the wire part: TCP on 127.0.0.1, the client's framing (ZoSocketLib / SocketTools), login and session frames, pushes.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using SimpleJSON;

namespace GameServer
{
	/// <summary>One client connection: its framing magic, its session and the account it logged in.</summary>
	public class Peer
	{
		internal TcpClient Tcp;
		internal uint Begin = 0xFFFF7E7C, End = 0xFD07197F; // ZoSocketLib's pair until the client shows SocketTools' pair
		internal string Session;
		public int AccountId;
	}

	public class Server
	{
		// Client frame: 01 | begin magic | int32 L | compress | int32 original length | type | body | end magic; L counts from compress to the end.
		const int ClientHead = 15, Tail = 4;
		const byte TypeData = 1, TypeLogin = 2, TypeSession = 4;

		readonly TcpListener listener;
		readonly List<Peer> peers = new List<Peer>();
		readonly Dictionary<string, int> sessions = new Dictionary<string, int>(); // session id -> account id (0 = none yet)

		public World World { get; }
		public int Port { get; private set; }
		/// <summary>While set, every frame from the clients is dropped unanswered (a server that stopped answering).</summary>
		public volatile bool Silent;
		public Action<string> Log = Console.WriteLine;

		/// <summary>port 0 takes a free port; seedPath null reads world.json beside the program.</summary>
		public Server(int port = 0, string seedPath = null)
		{
			World = new World(seedPath ?? Path.Combine(AppContext.BaseDirectory, "world.json"));
			listener = new TcpListener(IPAddress.Loopback, port);
		}

		public void Start()
		{
			listener.Start();
			Port = ((IPEndPoint)listener.LocalEndpoint).Port;
			new Thread(Accept) { IsBackground = true, Name = "GameServer accept" }.Start();
		}

		public void Stop()
		{
			listener.Stop();
			lock (peers)
			{
				foreach (var p in peers) p.Tcp.Close();
				peers.Clear();
			}
		}

		/// <summary>Sends a command to every connected client that has logged in its socket, with a new packagekey; gives the number of clients reached.</summary>
		public int Push(int command, JSONNode data)
		{
			string text;
			lock (World) text = Envelope(command, Guid.NewGuid().ToString("N"), data);
			Peer[] all;
			lock (peers) all = peers.ToArray();
			int n = 0;
			foreach (var p in all)
				if (p.Session != null && Send(p, TypeData, Encoding.UTF8.GetBytes(text))) n++;
			Log?.Invoke("push " + text);
			return n;
		}

		void Accept()
		{
			while (true)
			{
				TcpClient c;
				try { c = listener.AcceptTcpClient(); }
				catch (Exception) { return; } // stopped
				var p = new Peer { Tcp = c };
				lock (peers) peers.Add(p);
				new Thread(() => Serve(p)) { IsBackground = true, Name = "GameServer peer" }.Start();
			}
		}

		void Serve(Peer p)
		{
			var buf = new List<byte>();
			var chunk = new byte[32768];
			try
			{
				var s = p.Tcp.GetStream();
				int n;
				while ((n = s.Read(chunk, 0, chunk.Length)) > 0)
				{
					buf.AddRange(new ArraySegment<byte>(chunk, 0, n));
					while (true)
					{
						int skip = 0;
						while (skip < buf.Count && buf[skip] == 0) skip++; // heartbeat bytes between frames
						buf.RemoveRange(0, skip);
						if (buf.Count < 9) break;
						byte[] head = buf.GetRange(0, 9).ToArray();
						uint begin = BinaryPrimitives.ReadUInt32LittleEndian(head.AsSpan(1));
						int len = BinaryPrimitives.ReadInt32LittleEndian(head.AsSpan(5));
						if (head[0] != 1 || (begin != 0xFFFF7E7C && begin != 0xFFFEFDFC) || len < ClientHead - 9 + Tail)
							throw new InvalidDataException("bad frame head");
						if (buf.Count < 9 + len) break;
						byte[] frame = buf.GetRange(0, 9 + len).ToArray();
						buf.RemoveRange(0, 9 + len);
						Frame(p, begin, frame);
					}
				}
			}
			catch (Exception e)
			{
				Log?.Invoke("connection closed: " + e.Message);
			}
			lock (peers) peers.Remove(p);
			p.Tcp.Close();
		}

		void Frame(Peer p, uint begin, byte[] f)
		{
			uint end = begin == 0xFFFF7E7C ? 0xFD07197F : 0xFCFDFEFF;
			if (BinaryPrimitives.ReadUInt32LittleEndian(f.AsSpan(f.Length - Tail)) != end) throw new InvalidDataException("bad frame end");
			p.Begin = begin;
			p.End = end;
			byte[] body = f.AsSpan(ClientHead, f.Length - ClientHead - Tail).ToArray();
			if (f[9] == 1) body = Gunzip(body);
			if (Silent) return;
			switch (f[14])
			{
				case TypeLogin:
					p.Session = Guid.NewGuid().ToString("N");
					lock (sessions) sessions[p.Session] = 0;
					var ok = new JSONClass();
					ok["flag"].AsInt = 1;
					ok["sessionid"] = p.Session;
					Send(p, TypeLogin, Encoding.UTF8.GetBytes(ok.ToString()));
					break;
				case TypeSession:
					string session = Encoding.UTF8.GetString(body);
					bool known;
					lock (sessions)
					{
						known = sessions.TryGetValue(session, out int id);
						if (known) { p.Session = session; p.AccountId = id; }
					}
					Send(p, TypeSession, new[] { (byte)(known ? 1 : 0) });
					break;
				case TypeData:
					Request(p, Encoding.UTF8.GetString(body));
					break;
			}
		}

		void Request(Peer p, string text)
		{
			JSONNode env = JSON.Parse(text);
			int command = env["command"].AsInt;
			if (command == 50000) { Log?.Invoke("receipt " + env["packagekey"]); return; } // the client's receipt: logged, not answered
			string reply = null;
			lock (World)
			{
				JSONNode data = World.Handle(p, command, env["data"]);
				if (data != null) reply = Envelope(command, env["packagekey"], data);
			}
			if (p.Session != null) lock (sessions) sessions[p.Session] = p.AccountId;
			Log?.Invoke("<- " + text);
			if (reply == null) { Log?.Invoke("   (no handler for " + command + ")"); return; }
			Log?.Invoke("-> " + (reply.Length > 300 ? reply.Substring(0, 300) + "..." : reply));
			Send(p, TypeData, Encoding.UTF8.GetBytes(reply));
		}

		static string Envelope(int command, string key, JSONNode data)
		{
			var env = new JSONClass();
			env["command"].AsInt = command;
			env["packagekey"] = key ?? "";
			env["data"] = data;
			return env.ToString();
		}

		// Server frame: 01 | begin magic | int32 (n+6) | compress 0 | type | body | end magic.
		bool Send(Peer p, byte type, byte[] body)
		{
			var f = new byte[body.Length + 15];
			f[0] = 1;
			BinaryPrimitives.WriteUInt32LittleEndian(f.AsSpan(1), p.Begin);
			BinaryPrimitives.WriteInt32LittleEndian(f.AsSpan(5), body.Length + 6);
			f[10] = type;
			body.CopyTo(f, 11);
			BinaryPrimitives.WriteUInt32LittleEndian(f.AsSpan(f.Length - Tail), p.End);
			try
			{
				lock (p) p.Tcp.GetStream().Write(f, 0, f.Length);
				return true;
			}
			catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException)
			{
				return false;
			}
		}

		// The client's codec is SharpZipLib's GZip.
		static byte[] Gunzip(byte[] data)
		{
			using var zip = new GZipStream(new MemoryStream(data), CompressionMode.Decompress);
			var o = new MemoryStream();
			zip.CopyTo(o);
			return o.ToArray();
		}
	}
}
