// Stand-in for the game's analytics buffer server and the geoip web service: arguments and the listener loop.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

public static class Program
{
	public static int Main(string[] args)
	{
		Dictionary<string, string> opts = new Dictionary<string, string>();
		for (int i = 0; i < args.Length; i += 2)
		{
			if (i + 1 >= args.Length || Array.IndexOf(new string[] { "--port", "--data", "--geoip" }, args[i]) < 0)
				return Fail("bad argument: " + args[i]);
			opts[args[i]] = args[i + 1];
		}
		int port;
		if (!opts.ContainsKey("--port") || !int.TryParse(opts["--port"], out port) || port < 1 || port > 65535)
			return Fail("--port needs a number from 1 to 65535");
		if (!opts.ContainsKey("--data") || !opts.ContainsKey("--geoip"))
			return Fail("--data and --geoip are required");
		try
		{
			Handlers.Geoip = LoadGeoip(opts["--geoip"]);
		}
		catch (Exception e) when (e is IOException || e is FormatException || e is UnauthorizedAccessException)
		{
			return Fail("cannot read geoip file: " + e.Message);
		}
		Handlers.DataDir = Directory.CreateDirectory(opts["--data"]).FullName;

		HttpListener listener = new HttpListener();
		// This is plain HTTP on the loopback address only, where the real geoip web service
		// answers over HTTPS on a public host, so a client must be pointed at this address to
		// reach it.
		listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
		listener.Start();
		Console.WriteLine("Listening on http://127.0.0.1:" + port);
		while (true)
		{
			HttpListenerContext context = listener.GetContext();
			HttpListenerRequest request = context.Request;
			string what = request.RemoteEndPoint + " " + request.HttpMethod + " " + request.Url.AbsolutePath;
			string outcome;
			try
			{
				outcome = Handlers.Handle(context).ToString();
			}
			catch (Exception e) when (e is IOException || e is HttpListenerException || e is UnauthorizedAccessException)
			{
				outcome = "failed: " + e.Message;
				context.Response.Abort();
			}
			Console.WriteLine(DateTime.UtcNow.ToString("o") + " " + what + " -> " + outcome);
		}
	}

	static int Fail(string reason)
	{
		Console.Error.WriteLine(reason + "\nusage: Servers --port P --data DIR --geoip FILE");
		return 2;
	}

	/// <summary>Lines "CIDR,ISO"; blank lines and lines starting with '#' are skipped.</summary>
	static List<KeyValuePair<IPNetwork, string>> LoadGeoip(string path)
	{
		List<KeyValuePair<IPNetwork, string>> list = new List<KeyValuePair<IPNetwork, string>>();
		foreach (string raw in File.ReadAllLines(path))
		{
			string line = raw.Trim();
			if (line.Length == 0 || line.StartsWith("#")) continue;
			string[] parts = line.Split(',');
			IPNetwork network;
			if (parts.Length != 2 || parts[1].Trim().Length == 0 || !IPNetwork.TryParse(parts[0].Trim(), out network))
				throw new FormatException("bad line: " + line);
			list.Add(new KeyValuePair<IPNetwork, string>(network, parts[1].Trim()));
		}
		return list;
	}
}
