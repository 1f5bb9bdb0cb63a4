using System;

// The start: the game's scene as Unity would run it, played from typed commands, one a line.
// Optional argument: a seed for Random, so that a run can be repeated.
if (args.Length > 0)
	UnityEngine.Random.InitState(int.Parse(args[0]));
Scene scene = new Scene();
Console.Write(scene.Screen());
string line;
while ((line = Console.ReadLine()) != null && line.Trim() != "quit") {
	Console.WriteLine("> " + line);
	try {
		string wrong = scene.Do(line);
		if (wrong != null)
			Console.WriteLine(wrong);
	} catch (Exception e) {
		// Unity logs a script's exception and goes on with the next frame.
		Console.WriteLine("error: " + (e.InnerException ?? e).Message);
	}
	Console.Write(scene.Screen());
}
