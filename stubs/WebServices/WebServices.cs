// A stand-in for the web services that the scripts in src/ call: the burst ranking RSS, map
// geocoding, the static map renderer (a blank PNG of the asked size) and the weather forecast.
// It is an HTTP proxy on 127.0.0.1 that tells them apart by host and path and answers from the
// data folder beside it, read anew for each request.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.IO.Hashing;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;

public static class WebServices
{
	// Where each answered request is printed.
	public static TextWriter log = Console.Out;

	public static void Main (string[] args)
	{
		int port = Start (args.Length > 0 ? int.Parse (args[0]) : 8080, args.Length > 1 ? args[1] : Path.Combine (Here (), "data"));
		Console.WriteLine ("Listening on 127.0.0.1:" + port);
		Thread.Sleep (Timeout.Infinite);
	}

	static string Here ([CallerFilePath] string file = "") { return Path.GetDirectoryName (file); }

	// Listens on the port (0: a free one) and returns it.
	public static int Start (int port, string data)
	{
		TcpListener listener = new TcpListener (IPAddress.Loopback, port);
		listener.Start ();
		new Thread (() => {
			while (true) {
				using (TcpClient client = listener.AcceptTcpClient ()) {
					try {
						Answer (client.GetStream (), data);
					} catch (Exception e) {
						log.WriteLine (e.Message);
					}
				}
			}
		}) { IsBackground = true }.Start ();
		return ((IPEndPoint)listener.LocalEndpoint).Port;
	}

	static string Arg (Uri uri, string name)
	{
		foreach (string pair in uri.Query.TrimStart ('?').Split ('&')) {
			if (pair.StartsWith (name + "=")) {
				return Uri.UnescapeDataString (pair.Substring (name.Length + 1));
			}
		}
		return string.Empty;
	}

	static void Answer (Stream stream, string data)
	{
		StreamReader reader = new StreamReader (stream);
		string line = reader.ReadLine ();
		while (!string.IsNullOrEmpty (reader.ReadLine ())) {
		}
		if (string.IsNullOrEmpty (line)) {
			return;
		}
		// A proxy's request line holds the whole address: GET http://host/path?query HTTP/1.1
		Uri uri = new Uri (line.Split (' ')[1]);
		byte[] body = null;
		string type = "application/json; charset=utf-8";
		switch (uri.Host + uri.AbsolutePath) {
		case "searchranking.yahoo.co.jp/rss/burst_ranking-rss.xml":
			body = File.ReadAllBytes (Path.Combine (data, "burst_ranking-rss.xml"));
			type = "application/rss+xml; charset=utf-8";
			break;
		case "maps.googleapis.com/maps/api/geocode/json":
			// places.txt: an address, its latitude and its longitude a line, split by tabs.
			string address = Arg (uri, "address");
			string results = string.Empty;
			foreach (string place in File.ReadAllLines (Path.Combine (data, "places.txt"))) {
				string[] f = place.Split ('\t');
				if (f[0] == address) {
					results = "{\"geometry\":{\"location\":{\"lat\":" + f[1] + ",\"lng\":" + f[2] + "}}}";
				}
			}
			body = Encoding.UTF8.GetBytes ("{\"results\":[" + results + "]}");
			break;
		case "maps.googleapis.com/maps/api/staticmap":
			string[] size = Arg (uri, "size").Split ('x');
			body = Png (int.Parse (size[0]), int.Parse (size[1]));
			type = "image/png";
			break;
		case "weather.livedoor.com/forecast/webservice/json/v1":
			string forecast = Path.Combine (data, "forecast_" + Arg (uri, "city") + ".json");
			if (File.Exists (forecast)) {
				body = File.ReadAllBytes (forecast);
			}
			break;
		}
		string status = body == null ? "404 Not Found" : "200 OK";
		log.WriteLine (line + " -> " + status);
		body = body ?? new byte[0];
		byte[] head = Encoding.ASCII.GetBytes ("HTTP/1.1 " + status + "\r\nContent-Type: " + type
			+ "\r\nContent-Length: " + body.Length + "\r\nConnection: close\r\n\r\n");
		stream.Write (head);
		stream.Write (body);
	}

	// A blank PNG: one-bit grey, every pixel 0, each row led by filter byte 0.
	static byte[] Png (int width, int height)
	{
		MemoryStream png = new MemoryStream ();
		png.Write (new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
		byte[] header = new byte[13];
		BinaryPrimitives.WriteInt32BigEndian (header, width);
		BinaryPrimitives.WriteInt32BigEndian (header.AsSpan (4), height);
		header[8] = 1;
		Chunk (png, "IHDR", header);
		MemoryStream pixels = new MemoryStream ();
		using (ZLibStream zlib = new ZLibStream (pixels, CompressionLevel.Optimal)) {
			zlib.Write (new byte[height * (1 + (width + 7) / 8)]);
		}
		Chunk (png, "IDAT", pixels.ToArray ());
		Chunk (png, "IEND", new byte[0]);
		return png.ToArray ();
	}

	static void Chunk (Stream png, string type, byte[] data)
	{
		byte[] chunk = new byte[12 + data.Length];
		BinaryPrimitives.WriteInt32BigEndian (chunk, data.Length);
		Encoding.ASCII.GetBytes (type, 0, 4, chunk, 4);
		data.CopyTo (chunk, 8);
		BinaryPrimitives.WriteUInt32BigEndian (chunk.AsSpan (8 + data.Length), Crc32.HashToUInt32 (chunk.AsSpan (4, 4 + data.Length)));
		png.Write (chunk);
	}
}
