// The start: runs the game on the engine stand-in until Home shows, prints the screen (the texts of the
// active objects), then plays typed lines from standard input and prints what changed on screen:
//   <object> <method> [arg]   sends the message (a tap, or a callback of the Android side), then 1 s runs
//   wait <seconds> | show | pause | resume | quit
// Argument: the player-data folder (PlayerPrefs, downloads); a fresh temporary one by default.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

string data = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid().ToString("N"));
Scenes.RegisterFor(data);
Host.Start(data, "Init");
Host.RunUntil(Scenes.HomeShown);
List<string> screen = Scenes.Screen();
screen.ForEach(Console.WriteLine);

string line;
while ((line = Console.ReadLine()) != null)
{
    string[] w = line.Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (w.Length == 0) continue;
    if (Console.IsInputRedirected) Console.WriteLine("> " + line);
    switch (w[0])
    {
        case "quit": Host.Quit(); return;
        case "show": break;
        case "wait": Host.RunSeconds(w.Length > 1 && float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s) ? s : 1); break;
        case "pause": Host.Pause(true); break;
        case "resume": Host.Pause(false); Host.RunSeconds(1); break;
        default:
            GameObject go = GameObject.Find(w[0]);
            if (go == null || w.Length < 2) { Console.WriteLine("? " + line); continue; }
            // A purchase is granted by the billing side's paid callback alone, never by a typed line.
            if (w[1] == "PurchaseSuccess" || w[1] == "CompletedPurchase" || w[1] == "AddNoAds") { Console.WriteLine("? only billing pays: " + line); continue; }
            object arg = w.Length < 3 ? null : int.TryParse(w[2], out int n) ? n : w[2];
            Host.Run(() => go.SendMessage(w[1], arg));
            Host.RunSeconds(1);
            break;
    }
    List<string> now = Scenes.Screen();
    if (w[0] == "show") now.ForEach(Console.WriteLine);
    else
    {
        screen.Except(now).ToList().ForEach(l => Console.WriteLine("- " + l));
        now.Except(screen).ToList().ForEach(l => Console.WriteLine("+ " + l));
    }
    screen = now;
    if (Host.QuitRequested) return;
}
