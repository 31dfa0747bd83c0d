// The start: the host plays the engine's part. It opens the saved game, loads the scene that the
// argument names (0 splash, 1 city, 2 level game) and shows its first frames (from the splash, on
// into the city), then runs one typed command a line until quit or the end of input, and saves.
using System;
using UnityEngine;

PlayerPrefs.Open("playerprefs.txt");
Host.Start(args.Length > 0 ? int.Parse(args[0]) : 0);
Host.Command("wait 0.1");
Host.Command("show");
if (Engine.LoadedScene == 0)
{
    Host.Command("wait 4");
    Host.Command("show");
}
string Line;
while ((Line = Console.ReadLine()) != null)
{
    if (Console.IsInputRedirected) Console.WriteLine("> " + Line);
    if (!Host.Command(Line)) break;
}
PlayerPrefs.Save();
