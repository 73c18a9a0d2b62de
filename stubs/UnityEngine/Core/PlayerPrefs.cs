// Stand-in of Unity's PlayerPrefs and WWW (engine host): preferences in a file under persistentDataPath; HTTP GET with HttpClient.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>Kept in persistentDataPath/PlayerPrefs.json, written on every change and on Save.</summary>
	public static class PlayerPrefs
	{
		static Dictionary<string, string> data;
		static string loadedFrom;

		static string FilePath() { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); }
		static Dictionary<string, string> Data
		{
			get
			{
				var f = FilePath();
				if (data == null || loadedFrom != f)
				{
					loadedFrom = f;
					data = File.Exists(f) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(f)) : new Dictionary<string, string>();
				}
				return data;
			}
		}
		// Values are stored with their kind: "i:5", "f:1.5", "s:text"; a Get of another kind gives the default.
		static string Get(string key, char kind)
		{
			string v;
			return Data.TryGetValue(key, out v) && v[0] == kind ? v.Substring(2) : null;
		}
		static void Set(string key, char kind, string value) { Data[key] = kind + ":" + value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, 'i'); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
		public static void SetInt(string key, int value) { Set(key, 'i', value.ToString(CultureInfo.InvariantCulture)); }
		public static void Save() { File.WriteAllText(FilePath(), JsonSerializer.Serialize(Data)); }
	}

	/// <summary>Starts a real HTTP GET at once; a coroutine that yields it resumes once it is done.</summary>
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient();
		readonly CancellationTokenSource cancel = new CancellationTokenSource();
		volatile bool done;
		byte[] body;
		string failure;

		public WWW(string url)
		{
			this.url = url;
			Task.Run(() => Fetch(url));
		}
		async Task Fetch(string address)
		{
			try
			{
				using (var response = await client.GetAsync(address, cancel.Token))
				{
					body = await response.Content.ReadAsByteArrayAsync(cancel.Token);
					if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
				}
			}
			catch (Exception e) { failure = e.Message; }
			done = true;
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		/// <summary>Null while running and after success.</summary>
		public string error { get { return done ? failure : null; } }
		public byte[] bytes { get { return done && body != null ? body : new byte[0]; } }
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public void Dispose() { cancel.Cancel(); }
	}
}
