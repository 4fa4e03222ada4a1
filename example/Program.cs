// The start: registers the two scenes, loads MainMenu and plays the typed commands from standard input.
using System;
using UnityEngine;

Scenes.Register();
Engine.LoadScene("MainMenu");
string line;
while ((line = Console.ReadLine()) != null) Commands.Run(line);
