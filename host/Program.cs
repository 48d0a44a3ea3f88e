// The start: the host loads scene Menu, then reads one command a line until input ends, quit, or
// the game quits. See README for the commands.
using System;
using UnityEngine;

public static class Program
{
	public static void Main()
	{
		Commands.Start();
		string line;
		while ((line = Console.ReadLine()) != null)
		{
			if (Console.IsInputRedirected)
			{
				Console.WriteLine("> " + line);
			}
			if (!Commands.Run(line))
			{
				break;
			}
		}
		PlayerPrefs.Save();
	}
}
