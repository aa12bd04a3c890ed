// A plain stand-in for the game studio's web server: answers the companion-game release request and stores posted debug logs.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;

public class GameServer {
	HttpListener listener;
	Thread thread;
	string dataFile;
	string logFolder;

	public string Url;

	// Starts listening on http://127.0.0.1:port/; requests are answered on a background thread.
	public static GameServer Start (int port, string dataFile, string logFolder) {
		GameServer server = new GameServer();
		server.Url = "http://127.0.0.1:" + port + "/";
		server.dataFile = dataFile;
		server.logFolder = logFolder;
		Directory.CreateDirectory(logFolder);
		server.listener = new HttpListener();
		server.listener.Prefixes.Add(server.Url);
		server.listener.Start();
		server.thread = new Thread(server.Serve);
		server.thread.IsBackground = true;
		server.thread.Start();
		return server;
	}

	public void Stop () {
		listener.Close();
		thread.Join();
	}

	void Serve () {
		while (true) {
			HttpListenerContext context;
			try {
				context = listener.GetContext();
			} catch (Exception) {
				return;
			}
			try {
				Handle(context);
			} catch (Exception e) {
				Console.Error.WriteLine("GameServer: " + e.Message);
				try { context.Response.Abort(); } catch (Exception) { }
			}
		}
	}

	void Handle (HttpListenerContext context) {
		HttpListenerRequest request = context.Request;
		int status = 200;
		string answer;
		if (request.HttpMethod == "GET" && request.QueryString["request"] != null) {
			answer = Release();
		} else if (request.HttpMethod == "POST" && request.QueryString["action"] == "log_submit" && request.QueryString["debug_id"] != null) {
			string name = Path.GetFileName(request.QueryString["debug_id"] + "_" + request.QueryString["version"] + ".log");
			using (FileStream file = File.Create(Path.Combine(logFolder, name))) {
				request.InputStream.CopyTo(file);
			}
			answer = "OK";
		} else {
			status = 404;
			answer = "Not Found";
		}
		Console.Error.WriteLine("GameServer: " + request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status);
		byte[] body = Encoding.UTF8.GetBytes(answer);
		context.Response.StatusCode = status;
		context.Response.ContentType = "text/plain; charset=utf-8";
		context.Response.ContentLength64 = body.Length;
		context.Response.OutputStream.Write(body, 0, body.Length);
		context.Response.Close();
	}

	// "12345|released|address" from the data file's "released|address" line, read on each request; "12345|0|" without one.
	string Release () {
		foreach (string line in File.ReadAllLines(dataFile)) {
			if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
			return "12345|" + line.Trim();
		}
		return "12345|0|";
	}

	static void Main (string[] args) {
		if (args.Length != 3) {
			Console.Error.WriteLine("usage: GameServer PORT DATA_FILE LOG_FOLDER");
			Environment.Exit(2);
		}
		GameServer server = Start(int.Parse(args[0]), args[1], args[2]);
		Console.WriteLine("GameServer listening on " + server.Url);
		ManualResetEvent done = new ManualResetEvent(false);
		Console.CancelKeyPress += delegate (object sender, ConsoleCancelEventArgs e) {
			e.Cancel = true;
			done.Set();
		};
		done.WaitOne();
		server.Stop();
	}
}
