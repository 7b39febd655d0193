// The start: builds the scene, plays the lines typed on standard input and prints the screen after
// each; the end of input quits the application.
using System;

Scene.Build();
Console.Write(Scene.Screen());
for (string line; (line = Console.ReadLine()) != null;)
{
	Console.WriteLine("> " + line);
	Scene.Do(line);
	Console.Write(Scene.Screen());
}
UnityEngine.Engine.Send("OnApplicationQuit");
