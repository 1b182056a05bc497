// The Player's console: starts at the first scene and runs typed commands until the input ends or
// the game quits. An optional argument names the folder for prefs and the saved ad.
using System;

static class Program
{
	static void Main (string[] args)
	{
		if (args.Length > 0)
			UnityEngine.Host.PersistentDataPath = args[0];
		var player = new Player();
		player.Boot();
		Console.WriteLine("Commands: frames N | click NAME | tap NAME | tap X Y | drag NAME X Y | release NAME | send NAME METHOD [ARG] | axis NAME VALUE | pref KEY VALUE | show [NAME]");
		string line;
		while (!UnityEngine.Host.QuitRequested && (line = Console.ReadLine()) != null)
			player.Execute(line);
	}
}
