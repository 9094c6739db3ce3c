// Starts the game as shared/host.md says and reads the player's typed lines from standard input:
//   dotnet run --project example -- [--language English|Russian] [--data DIR] [--seed N]
using System;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		using (Host host = Host.Start(args, Console.Out))
		{
			string line;
			while (!Engine.quit && (line = Console.ReadLine()) != null)
				host.Execute(line);
		}
	}
}
