// The start: builds the scene Unity would load and runs it. Commands from standard input stand in
// for the keyboard and mouse, each followed by one second of frames and a status line.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

if (args.Length < 1) {
    Console.Error.WriteLine("usage: dotnet run --project play -- POEM_FILE [TEMPO]");
    return 2;
}
// As a text field would hand it: line ends made '\n', the trailing one dropped.
string poem = File.ReadAllText(args[0]).Replace("\r\n", "\n").Replace('\r', '\n');
if (poem.EndsWith("\n"))
    poem = poem.Substring(0, poem.Length - 1);
if (args.Length > 1)
    StartupOptions.tempo = float.Parse(args[1], CultureInfo.InvariantCulture);
Scene scene = Scene.Build();
EngineLoop.Step(1);
Console.WriteLine(Status());
string command;
while ((command = Console.ReadLine()) != null) {
    command = command.Trim();
    Input.axes["Vertical"] = command == "w" ? 1 : command == "s" ? -1 : 0;
    Input.axes["Horizontal"] = command == "d" ? 1 : command == "a" ? -1 : 0;
    if (command == "e")
        Input.buttonsDown.Add("Fire1");
    else if (command == "q")
        Input.buttonsDown.Add("Cancel");
    else if (command == "begin")
        scene.generator.StartCoroutine(scene.generator.BeginGame(poem));
    else if (command.Length > 1)
        Click(command);
    EngineLoop.Step(60);
    Console.WriteLine(Status());
}
return 0;

// Clicks a button of the panels now shown, as Unity's click would call its MenuButtons method.
void Click(string name) {
    MenuButtons button = Shown().SelectMany(panel => panel.GetComponentsInChildren<MenuButtons>()).FirstOrDefault(b => b.name == name);
    if (button == null)
        Console.WriteLine("no button " + name + " on the panels shown");
    else
        typeof(MenuButtons).GetMethod(name).Invoke(button, null);
}

Transform[] Shown() {
    return Enumerable.Range(0, scene.canvas.childCount).Select(scene.canvas.GetChild).Where(panel => panel.gameObject.activeSelf).ToArray();
}

string Status() {
    string status = "-- panels: " + string.Join(", ", Shown().Select(panel => panel.name));
    PlayerController player = PlayerController.player;
    if (player == null)
        return status + " | no player";
    Monument nearest = Generator.monuments.OrderBy(player.DistanceTo).First();
    return status + " | player at " + player.transform.position + (player.isWalking ? ", walking" : ", standing")
        + " | nearest monument: " + nearest.name + " at " + nearest.transform.position + ", " + player.DistanceTo(nearest).ToString("F1", CultureInfo.InvariantCulture) + " away";
}
