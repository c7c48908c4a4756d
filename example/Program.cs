using System;

// The start: loads scene 0, then runs one command a line from standard input and prints what the
// screen shows after it, until the input ends or the game quits.
Host.Begin();
Console.WriteLine(Host.Line());
string line;
while (!UnityEngine.Engine.quit && (line = Console.ReadLine()) != null)
{
    string unknown = Host.Run(line);
    Console.WriteLine((unknown == null ? "" : unknown + " | ") + Host.Line());
}
