// Stand-in for the game's analytics buffer server and the geoip web service: the two endpoints.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Web;

public static class Handlers
{
	public static string DataDir;
	public static List<KeyValuePair<IPNetwork, string>> Geoip;

	/// <summary>Answers one request and returns its status code.</summary>
	public static int Handle(HttpListenerContext context)
	{
		string route = context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath;
		if (route == "POST /1/api/buffer/put") return BufferPut(context);
		if (route == "GET /geoip/v2.1/country/me") return GeoipCountry(context);
		return Answer(context, 404, "text/plain", "not found: " + route);
	}

	static int BufferPut(HttpListenerContext context)
	{
		NameValueCollection form;
		using (StreamReader reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
		{
			form = HttpUtility.ParseQueryString(reader.ReadToEnd());
		}
		foreach (string field in new string[] { "key", "sku", "jsonData" })
		{
			if (string.IsNullOrEmpty(form[field])) return Answer(context, 400, "text/plain", "missing field " + field);
		}
		if (string.IsNullOrEmpty(context.Request.Headers["X-Rentelor-API-Key"]))
			return Answer(context, 400, "text/plain", "missing header X-Rentelor-API-Key");
		string key = form["key"];
		if (key.Contains("..") || key.Contains('\\') || key.IndexOfAny(Path.GetInvalidFileNameChars()) >= 0)
			return Answer(context, 400, "text/plain", "key is not a safe file name");
		try
		{
			JsonDocument.Parse(form["jsonData"]).Dispose();
		}
		catch (JsonException e)
		{
			return Answer(context, 400, "text/plain", "jsonData is not valid JSON: " + e.Message);
		}
		File.WriteAllText(Path.Combine(DataDir, key + ".json"), form["jsonData"]);
		return Answer(context, 200, "text/plain", "success");
	}

	static int GeoipCountry(HttpListenerContext context)
	{
		if (!HasBasicUser(context.Request.Headers["Authorization"]))
		{
			context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"geoip\"");
			return Error(context, 401, "AUTHORIZATION_INVALID", "You have not supplied valid HTTP basic authentication credentials.");
		}
		IPAddress address = context.Request.RemoteEndPoint.Address;
		if (address.IsIPv4MappedToIPv6) address = address.MapToIPv4();
		foreach (KeyValuePair<IPNetwork, string> entry in Geoip)
		{
			if (entry.Key.Contains(address))
				return Answer(context, 200, "application/json", JsonSerializer.Serialize(new { country = new { iso_code = entry.Value } }));
		}
		return Error(context, 404, "IP_ADDRESS_NOT_FOUND", "The address " + address + " is not in the database.");
	}

	/// <summary>"Basic base64(user:pass)" with a non-empty user is enough; there is no account database.</summary>
	static bool HasBasicUser(string header)
	{
		if (header == null || !header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase)) return false;
		try
		{
			return Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim())).IndexOf(':') > 0;
		}
		catch (FormatException)
		{
			return false;
		}
	}

	static int Error(HttpListenerContext context, int status, string code, string error)
	{
		return Answer(context, status, "application/json", JsonSerializer.Serialize(new { code = code, error = error }));
	}

	static int Answer(HttpListenerContext context, int status, string contentType, string body)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(body);
		context.Response.StatusCode = status;
		context.Response.ContentType = contentType + "; charset=utf-8";
		context.Response.ContentLength64 = bytes.Length;
		context.Response.OutputStream.Write(bytes, 0, bytes.Length);
		context.Response.Close();
		return status;
	}
}
