// Starts the backend stand-in, builds the scene and reads commands from standard input, one a line.
using System;

public static class Program
{
	public static void Main()
	{
		using var server = new BackendServer();
		Environment.SetEnvironmentVariable("WEBREQUEST_BASE", server.Url);
		Scene.Build();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (line.Trim().Length == 0) continue;
			Console.WriteLine("> " + line.Trim());
			try { Scene.Run(line.Trim()); }
			catch (Exception e) { Console.WriteLine("error: " + e.Message); }
		}
	}
}
