// Stands in for the game's server: the Scut socket listener and the HTTP listener of URL_BASE, on loopback.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	public partial class Server
	{
		public readonly string UrlBase;          // http://127.0.0.1:18080/arale/
		public readonly string SocketAddress;    // 127.0.0.1:19001
		public readonly string FilesRoot;        // served under UrlBase

		// The server's clock; dates it hands out ("yyyy-MM-dd") come from it.
		public Func<DateTime> Clock = () => DateTime.Now;

		// State, read by tests. Every request runs under Lock.
		public readonly object Lock = new object();
		public readonly List<Account> Accounts = new List<Account>();
		public readonly List<Campaign> Campaigns = new List<Campaign>();
		public readonly List<GiftCode> GiftCodes = new List<GiftCode>();
		public readonly List<Feedback> Feedbacks = new List<Feedback>();
		public readonly Dictionary<string, int> ShopPrices = new Dictionary<string, int>();
		public int DeleteCycleDays;              // 20044: accounts idle this many days are deleted (0 = never)
		public bool DeletePayingPlayers;         // 20044: also those with pay records
		public readonly List<string> Log = new List<string>();   // "ActionId ErrorCode" / "POST path" per request

		private readonly Random mRandom = new Random(20140101);
		private TcpListener mTcp;
		private HttpListener mHttp;
		private readonly List<TcpClient> mClients = new List<TcpClient>();
		private volatile bool mRunning;

		public Server(string networkSettingPath, string filesRoot)
			: this(Setting(networkSettingPath, "URL_BASE"), Setting(networkSettingPath, "URL_SOCKET"), filesRoot)
		{
		}

		public Server(string urlBase, string socketAddress, string filesRoot)
		{
			UrlBase = urlBase.EndsWith("/") ? urlBase : urlBase + "/";
			SocketAddress = socketAddress;
			FilesRoot = filesRoot;
			OperatorSetup();
		}

		// network.txt: KEY=VALUE lines
		public static string Setting(string path, string key)
		{
			foreach (string line in File.ReadAllLines(path))
			{
				int eq = line.IndexOf('=');
				if (eq > 0 && line.Substring(0, eq).Trim() == key)
					return line.Substring(eq + 1).Trim();
			}
			throw new InvalidDataException(key + " missing in " + path);
		}

		public void Start()
		{
			LoadRecords();
			mRunning = true;
			int colon = SocketAddress.LastIndexOf(':');
			mTcp = new TcpListener(IPAddress.Parse(SocketAddress.Substring(0, colon)), int.Parse(SocketAddress.Substring(colon + 1)));
			mTcp.Start();
			new Thread(AcceptLoop) { IsBackground = true, Name = "GameServer tcp" }.Start();

			Uri u = new Uri(UrlBase);
			mHttp = new HttpListener();
			mHttp.Prefixes.Add(u.Scheme + "://" + u.Host + ":" + u.Port + "/");
			mHttp.Start();
			new Thread(HttpLoop) { IsBackground = true, Name = "GameServer http" }.Start();
		}

		public void Stop()
		{
			mRunning = false;
			if (mTcp != null) mTcp.Stop();
			lock (mClients)
			{
				foreach (TcpClient c in mClients) c.Close();
				mClients.Clear();
			}
			if (mHttp != null) mHttp.Close();
			mTcp = null;
			mHttp = null;
		}

		// ---------- TCP: Scut frames (int32 LE length + body) ----------

		void AcceptLoop()
		{
			while (mRunning)
			{
				TcpClient c;
				try { c = mTcp.AcceptTcpClient(); }
				catch (Exception) { return; }
				lock (mClients) mClients.Add(c);
				new Thread(() => Serve(c)) { IsBackground = true, Name = "GameServer client" }.Start();
			}
		}

		void Serve(TcpClient c)
		{
			try
			{
				NetworkStream s = c.GetStream();
				while (mRunning)
				{
					byte[] head = ReadExactly(s, 4);
					if (head == null) break;
					byte[] body = ReadExactly(s, BitConverter.ToInt32(head, 0));
					if (body == null) break;
					byte[] reply = Answer(body);
					byte[] frame = new byte[4 + reply.Length];
					BitConverter.GetBytes(reply.Length).CopyTo(frame, 0);
					reply.CopyTo(frame, 4);
					s.Write(frame, 0, frame.Length);
				}
			}
			catch (Exception) { }
			lock (mClients) mClients.Remove(c);
			c.Close();
		}

		static byte[] ReadExactly(Stream s, int n)
		{
			byte[] b = new byte[n];
			int got = 0;
			while (got < n)
			{
				int k = s.Read(b, got, n - got);
				if (k <= 0) return null;
				got += k;
			}
			return b;
		}

		// One request frame body in, one response frame body out.
		public byte[] Answer(byte[] requestBody)
		{
			Request r = new Request(Encoding.UTF8.GetString(requestBody));
			Body b = new Body();
			int error;
			lock (Lock)
			{
				Handler h;
				if (!Handlers.TryGetValue(r.ActionId, out h))
				{
					error = 404;
					r.ErrorInfo = "unknown action " + r.ActionId;
				}
				else if (r.ActionId != 10000 && r.ActionId != 10002 && (r.Player = BySession(r.Sid, r.Uid)) == null)
				{
					error = 401;
					r.ErrorInfo = "not logged in";
				}
				else
				{
					try { error = h(r, b); }
					catch (FormatException e) { error = 400; r.ErrorInfo = e.Message; }
				}
				Log.Add(r.ActionId + " " + error);
				SaveRecords();
			}
			Body head = new Body();
			head.Int(error);
			head.Int(r.MsgId);
			head.Str(r.ErrorInfo ?? string.Empty);
			head.Int(r.ActionId);
			if (error == 0) head.Bytes(b.ToArray());
			return head.ToArray();
		}

		public class Request
		{
			public int MsgId, ActionId;
			public string Sid, Uid, ErrorInfo;
			public Account Player;
			public readonly Dictionary<string, string> Values = new Dictionary<string, string>();

			public Request(string text)
			{
				foreach (string pair in text.Split('&'))
				{
					int eq = pair.IndexOf('=');
					if (eq < 0) continue;
					Values[Uri.UnescapeDataString(pair.Substring(0, eq))] = Uri.UnescapeDataString(pair.Substring(eq + 1));
				}
				MsgId = Int("MsgId");
				ActionId = Int("ActionId");
				Sid = Str("Sid");
				Uid = Str("Uid");
			}

			public bool Has(string key) { return Values.ContainsKey(key); }
			public string Str(string key) { string v; return Values.TryGetValue(key, out v) ? v : string.Empty; }
			public int Int(string key) { return (int)Long(key); }
			public long Long(string key)
			{
				string v = Str(key).Trim();
				if (v.Length == 0) return 0;
				long n;
				if (long.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return n;
				throw new FormatException(key + " is not a number: " + v);
			}
			public double Double(string key)
			{
				double d;
				return double.TryParse(Str(key), NumberStyles.Float, CultureInfo.InvariantCulture, out d) ? d : 0;
			}
		}

		// Response body in the reader's encodings (contract 6).
		public class Body
		{
			private readonly MemoryStream mStream = new MemoryStream();
			private readonly BinaryWriter mWriter;
			public Body() { mWriter = new BinaryWriter(mStream); }
			public void Int(int v) { mWriter.Write(v); }
			public void Long(long v) { mWriter.Write(v); }
			public void Str(string v)
			{
				byte[] b = Encoding.UTF8.GetBytes(v ?? string.Empty);
				mWriter.Write(b.Length);
				mWriter.Write(b);
			}
			public void Bytes(byte[] b) { mWriter.Write(b); }
			public byte[] ToArray() { mWriter.Flush(); return mStream.ToArray(); }
		}

		// ---------- HTTP: files under FilesRoot and the PHP endpoints, below UrlBase ----------

		void HttpLoop()
		{
			while (mRunning)
			{
				HttpListenerContext ctx;
				try { ctx = mHttp.GetContext(); }
				catch (Exception) { return; }
				try { ServeHttp(ctx); }
				catch (Exception) { }
				try { ctx.Response.Close(); }
				catch (Exception) { }
			}
		}

		void ServeHttp(HttpListenerContext ctx)
		{
			string basePath = new Uri(UrlBase).AbsolutePath;
			string path = Uri.UnescapeDataString(ctx.Request.Url.AbsolutePath);
			HttpListenerResponse res = ctx.Response;
			if (!path.StartsWith(basePath))
			{
				res.StatusCode = 404;
				return;
			}
			string rel = path.Substring(basePath.Length);
			if (rel.EndsWith(".php"))
			{
				byte[] form;
				using (MemoryStream ms = new MemoryStream())
				{
					ctx.Request.InputStream.CopyTo(ms);
					form = ms.ToArray();
				}
				string reply;
				lock (Lock)
				{
					reply = Php(rel, form);
					Log.Add("POST " + rel + (reply == null ? " 404" : ""));
					SaveRecords();
				}
				if (reply == null)
				{
					res.StatusCode = 404;
					return;
				}
				Send(res, 200, Encoding.UTF8.GetBytes(reply), 0);
				return;
			}
			string file = Path.GetFullPath(Path.Combine(FilesRoot, rel));
			if (!file.StartsWith(Path.GetFullPath(FilesRoot)) || !File.Exists(file))
			{
				res.StatusCode = 404;
				return;
			}
			byte[] data = File.ReadAllBytes(file);
			string range = ctx.Request.Headers["Range"];
			if (range != null && range.StartsWith("bytes="))
			{
				// resumed download (FileDownload): "bytes=N-"
				long from = long.Parse(range.Substring(6).Split('-')[0], CultureInfo.InvariantCulture);
				if (from >= data.Length)
				{
					res.StatusCode = 416;
					return;
				}
				res.Headers["Content-Range"] = "bytes " + from + "-" + (data.Length - 1) + "/" + data.Length;
				Send(res, 206, data, (int)from);
				return;
			}
			Send(res, 200, data, 0);
		}

		static void Send(HttpListenerResponse res, int status, byte[] data, int from)
		{
			res.StatusCode = status;
			res.ContentLength64 = data.Length - from;
			res.OutputStream.Write(data, from, data.Length - from);
		}
	}
}
