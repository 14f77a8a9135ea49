using System;

/// <summary>
/// Where the game's web server is. SERVER_PORT picks the port of the server on this machine.
/// </summary>
public static class Services
{
	public static string host = "http://127.0.0.1:" + Port() + "/";
	
	private static int noCache;
	
	/// <summary>
	/// A query string start ("?nocache=...") that differs on every call, so no cache answers a
	/// request. Callers append further values with "&".
	/// </summary>
	public static string GetNoCache()
	{
		int count = System.Threading.Interlocked.Increment(ref noCache);
		return "?nocache=" + DateTime.UtcNow.Ticks + "_" + count;
	}
	
	private static string Port()
	{
		string value = Environment.GetEnvironmentVariable("SERVER_PORT");
		int port;
		if (value != null && int.TryParse(value.Trim(), out port) && port > 0 && port < 65536)
			return port.ToString();
		return "8642";
	}
}
