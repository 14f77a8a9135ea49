// Stand-in of the game's web server: a plain HTTP listener on a loopback port serving the news feed,
// the loading-screen ad images, the share page, the leaderboards and the contest, all over GET.
// Scores and contest entries are kept in memory only.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServerStandIn
{
	public sealed class ContestInfo
	{
		public string Name; public int Chances;
		public ContestInfo(string name, int chances) { Name = name; Chances = chances; }
	}

	public sealed class ContestEntry { public string Contest, Key; public int Chances, Yards; }

	public class GameServer : IDisposable
	{
		private const int BoardSize = 10;
		private readonly int port;
		private readonly HttpListener listener = new HttpListener();
		private readonly object gate = new object();
		private readonly Dictionary<string, List<KeyValuePair<string, int>>> boards = new Dictionary<string, List<KeyValuePair<string, int>>>(StringComparer.OrdinalIgnoreCase);
		private readonly List<ContestEntry> entries = new List<ContestEntry>();
		private ContestInfo contest = new ContestInfo("sweepstakes", 3);
		private Thread acceptor;
		private static byte[] png;

		public int Port => port;

		public GameServer(int port)
		{
			this.port = port;
			listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		}

		/// <summary>The contest now running; null means no contest.</summary>
		public ContestInfo CurrentContest { get { lock (gate) return contest; } set { lock (gate) contest = value; } }

		/// <summary>What ingameads/rss.txt serves instead of the default news line; null serves the default.</summary>
		public string News { get; set; }

		/// <summary>A copy of the contest entries received so far.</summary>
		public IReadOnlyList<ContestEntry> Entries { get { lock (gate) return entries.ToArray(); } }

		public void Start()
		{
			listener.Start();
			acceptor = new Thread(Accept) { IsBackground = true, Name = "GameServer" };
			acceptor.Start();
		}

		public void Stop()
		{
			if (!listener.IsListening) return;
			listener.Stop();
			listener.Close();
			acceptor.Join();
		}

		public void Dispose() { Stop(); }

		private void Accept()
		{
			while (true)
			{
				HttpListenerContext context;
				try { context = listener.GetContext(); }
				catch (Exception) { return; }	// stopped
				new Thread(() => Handle(context)) { IsBackground = true }.Start();
			}
		}

		private void Handle(HttpListenerContext context)
		{
			try
			{
				string raw = context.Request.RawUrl ?? "/";
				int mark = raw.IndexOf('?');
				string path = mark < 0 ? raw : raw.Substring(0, mark);
				var query = ParseQuery(mark < 0 ? string.Empty : raw.Substring(mark + 1));
				if (context.Request.HttpMethod != "GET") Reply(context, 404, "not found");
				else Route(context, path, query);
			}
			catch (Exception e)
			{
				try { Reply(context, 500, e.Message); } catch (Exception) { }
			}
		}

		private void Route(HttpListenerContext context, string path, Dictionary<string, string> query)
		{
			string me = "http://127.0.0.1:" + port + "/";
			if (path == "/ingameads/rss.txt")
				Reply(context, 200, News ?? "Welcome to the game! Read the <a href=\"" + me + "news.htm\">latest news</a> from the field.");
			else if (Regex.IsMatch(path, "^/ingameads/ad_web[0-9]+\\.png$"))
				Reply(context, 200, "image/png", Png());
			else if (path == "/social_media/index.htm" || path == "/news.htm")
				Reply(context, 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes("<html><head><title>Game</title></head><body><p>"
					+ (path == "/news.htm" ? "No news today." : "Share this game.") + "</p></body></html>"));
			else if (path == "/leaderboards/scores")
				Reply(context, 200, Scores(Get(query, "category")));
			else if (path == "/leaderboards/submit")
			{
				string category = Get(query, "category"), name = Clean(Get(query, "name"));
				if (category.Length == 0 || name.Length == 0 || !int.TryParse(Get(query, "score"), out int score) || score < 0) { Reply(context, 400, "error"); return; }
				lock (gate)
				{
					Board(category).Add(new KeyValuePair<string, int>(name, score));
					if (!string.Equals(category, "monthly", StringComparison.OrdinalIgnoreCase)) Board("monthly").Add(new KeyValuePair<string, int>(name, score));
				}
				Reply(context, 200, "ok");
			}
			else if (path == "/contest/current")
			{
				ContestInfo current = CurrentContest;
				Reply(context, 200, current == null ? "none" : Clean(current.Name) + "," + current.Chances);
			}
			else if (path == "/contest/enter")
			{
				string name = Get(query, "contest"), key = Get(query, "key");
				if (key.Length == 0 || !int.TryParse(Get(query, "chances"), out int chances) || chances < 1 || !int.TryParse(Get(query, "yards"), out int yards) || yards < 0) { Reply(context, 400, "error"); return; }
				lock (gate)
				{
					if (contest == null || !string.Equals(contest.Name, name, StringComparison.OrdinalIgnoreCase)) { Reply(context, 200, "none"); return; }
					entries.Add(new ContestEntry { Contest = contest.Name, Key = key, Chances = chances, Yards = yards });
				}
				Reply(context, 200, "ok");
			}
			else Reply(context, 404, "not found");
		}

		/// <summary>"player,score" lines, best first (ties in order received), at most 10; "none" when empty.</summary>
		public string Scores(string category)
		{
			lock (gate)
			{
				var best = Board(category).OrderByDescending(s => s.Value).Take(BoardSize).Select(s => s.Key + "," + s.Value).ToArray();
				return best.Length == 0 ? "none" : string.Join("\n", best);
			}
		}

		private List<KeyValuePair<string, int>> Board(string category)
		{
			if (!boards.TryGetValue(category, out var board)) boards[category] = board = new List<KeyValuePair<string, int>>();
			return board;
		}

		private static string Clean(string value) => Regex.Replace(value ?? string.Empty, "[,|\r\n]", string.Empty).Trim();

		private static string Get(Dictionary<string, string> query, string name) => query.TryGetValue(name, out string value) ? value : string.Empty;

		private static Dictionary<string, string> ParseQuery(string text)
		{
			var query = new Dictionary<string, string>();
			foreach (string pair in text.Split('&'))
			{
				if (pair.Length == 0) continue;
				int eq = pair.IndexOf('=');
				string name = Uri.UnescapeDataString(eq < 0 ? pair : pair.Substring(0, eq));
				query[name] = eq < 0 ? string.Empty : Uri.UnescapeDataString(pair.Substring(eq + 1));
			}
			return query;
		}

		private static void Reply(HttpListenerContext context, int status, string text) => Reply(context, status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(text));

		private static void Reply(HttpListenerContext context, int status, string type, byte[] body)
		{
			context.Response.StatusCode = status;
			context.Response.ContentType = type;
			context.Response.Headers["Cache-Control"] = "no-cache";
			context.Response.ContentLength64 = body.Length;
			context.Response.OutputStream.Write(body, 0, body.Length);
			context.Response.Close();
		}

		/// <summary>A blank 320x50 RGB image: signature, IHDR, IDAT of zeroed scanlines, IEND.</summary>
		private static byte[] Png()
		{
			if (png != null) return png;
			const int width = 320, height = 50;
			var pixels = new MemoryStream();
			using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true))
				zlib.Write(new byte[height * (1 + width * 3)], 0, height * (1 + width * 3));	// filter byte 0 + RGB per row
			var file = new MemoryStream();
			file.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			Chunk(file, "IHDR", new byte[] { 0, 0, width >> 8, width & 255, 0, 0, 0, height, 8, 2, 0, 0, 0 });
			Chunk(file, "IDAT", pixels.ToArray());
			Chunk(file, "IEND", new byte[0]);
			return png = file.ToArray();
		}

		private static void Chunk(Stream file, string type, byte[] data)
		{
			byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
			uint length = (uint)data.Length, crc = Crc32(typed);
			file.Write(new byte[] { (byte)(length >> 24), (byte)(length >> 16), (byte)(length >> 8), (byte)length }, 0, 4);
			file.Write(typed, 0, typed.Length);
			file.Write(new byte[] { (byte)(crc >> 24), (byte)(crc >> 16), (byte)(crc >> 8), (byte)crc }, 0, 4);
		}

		private static uint Crc32(byte[] data)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in data)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}
	}
}
