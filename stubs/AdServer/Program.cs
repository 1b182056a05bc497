// A small replacement for the studio's house-ad web server, which can't be had.
// Usage: dotnet run --project stubs/AdServer -- FOLDER PORT
// Listens on 127.0.0.1:PORT and answers GET requests, sent directly (plain path) or as to an HTTP proxy
// (absolute URL in the request line), with the file FOLDER + the URL's path; 404 for anything else.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

static class AdServer {
	static string root;

	static int Main (string[] args) {
		if (args.Length != 2 || !int.TryParse(args[1], out var port) || port < 1 || port > 65535) {
			Console.Error.WriteLine("usage: AdServer FOLDER PORT");
			return 2;
		}
		root = Path.GetFullPath(args[0]);
		if (!Directory.Exists(root)) {
			Console.Error.WriteLine("AdServer: no folder " + root);
			return 1;
		}
		var listener = new TcpListener(IPAddress.Loopback, port);
		listener.Start();
		Console.WriteLine("AdServer serving " + root + " on 127.0.0.1:" + port);
		while (true) {
			var client = listener.AcceptTcpClient();
			Task.Run(() => Handle(client));
		}
	}

	static void Handle (TcpClient client) {
		using (client) {
			try {
				var stream = client.GetStream();
				var head = ReadHead(stream);
				if (head == null) return;
				var parts = head.Split("\r\n")[0].Split(' ');
				var path = UrlPath(parts[1]);
				var file = Resolve(path);
				var status = file == null ? 404 : 200;
				if (file == null) Send(stream, 404, "Not Found", "text/plain", Encoding.ASCII.GetBytes("not found\n"));
				else Send(stream, 200, "OK", ContentType(file), File.ReadAllBytes(file));
				Console.WriteLine(parts[0] + " " + path + " " + status);
			}
			catch (Exception e) when (e is IOException || e is SocketException) {
			}
		}
	}

	// Reads the request line and headers up to the blank line; null if the client goes away first.
	static string ReadHead (NetworkStream stream) {
		var head = new StringBuilder();
		var b = new byte[1];
		while (head.Length < 16384) {
			if (stream.Read(b, 0, 1) == 0) return null;
			head.Append((char)b[0]);
			if (head.Length >= 4 && head.ToString(head.Length - 4, 4) == "\r\n\r\n") return head.ToString();
			if (head.Length >= 2 && head.ToString(head.Length - 2, 2) == "\n\n") return head.ToString().Replace("\n", "\r\n");
		}
		return null;
	}

	// The path of an absolute URL (proxy form) or of a plain path, without the query.
	static string UrlPath (string target) {
		if (Uri.TryCreate(target, UriKind.Absolute, out var uri) && (uri.Scheme == "http" || uri.Scheme == "https")) return uri.AbsolutePath;
		var q = target.IndexOfAny(new[] { '?', '#' });
		return q < 0 ? target : target.Substring(0, q);
	}

	// The file under root for a URL path, or null if there is none or the path escapes root.
	static string Resolve (string path) {
		try {
			var full = Path.GetFullPath(Path.Combine(root, Uri.UnescapeDataString(path).TrimStart('/')));
			if (!full.StartsWith(root.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar)) return null;
			return File.Exists(full) ? full : null;
		}
		catch (ArgumentException) {
			return null;
		}
	}

	static string ContentType (string file) {
		switch (Path.GetExtension(file).ToLowerInvariant()) {
			case ".txt": return "text/plain";
			case ".png": return "image/png";
			default: return "application/octet-stream";
		}
	}

	static void Send (NetworkStream stream, int status, string reason, string type, byte[] body) {
		var head = "HTTP/1.1 " + status + " " + reason + "\r\nContent-Type: " + type + "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n";
		stream.Write(Encoding.ASCII.GetBytes(head));
		stream.Write(body);
		stream.Flush();
	}
}
