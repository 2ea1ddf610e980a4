// The start: does the engine's part of Unity through the stand-in. It builds the scene, turns each
// typed command into walking, a button press or waiting, runs the frames, and prints what a player
// would see and hear.
using System.Globalization;
using System.Linq;
using FMODUnity;
using UnityEngine;
using UnityEngine.UI;
using Console = System.Console;

// Help text printed at the start and after each unknown command; the walk names are the keys of
// scene.places, matched ignoring case, plus "away".
const string Commands = "commands: walk NAME (Ann, Ben, Cat, drums, bass, guitar, mic, skull or away), fire1, fire2, wait SECONDS, quit";
var scene = new Scene();
// One frame before the first prompt runs each behaviour's Start, so the first Show prints the
// scene as play begins.
Engine.Frame();
Console.WriteLine(Commands);
Show();

string line;
// Ends at the end of input, where ReadLine gives null, or on "quit" with surrounding spaces
// ignored.
while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
{
    var words = line.Split(' ', System.StringSplitOptions.RemoveEmptyEntries);
    // A blank or all-space line is skipped without an echo.
    if (words.Length == 0) continue;
    Console.WriteLine("> " + line.Trim());
    if (words[0] == "walk" && words.Length == 2)
    {
        if (!scene.Walk(words[1]))
        {
            Console.WriteLine("There is nothing called " + words[1] + " to walk to.");
            continue;
        }
        Engine.Frame();
    }
    else if ((words[0] == "fire1" || words[0] == "fire2") && words.Length == 1)
    {
        // Press holds the button for the next frame only, so the frame must run right after it.
        Engine.Press(words[0] == "fire1" ? "Fire1" : "Fire2");
        Engine.Frame();
    }
    else if (words[0] == "wait" && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out var seconds) && seconds >= 0)
    {
        // Run rounds to whole frames of 1/60 s and runs at least one: "wait 0.5" runs 30 frames,
        // "wait 0" runs 1.
        Engine.Run(seconds);
    }
    else
    {
        Console.WriteLine("Unknown command: " + line.Trim());
        Console.WriteLine(Commands);
        continue;
    }
    Show();
}

void Show()
{
    foreach (var text in UnityEngine.Object.FindObjectsOfType<Text>())
        Console.WriteLine("  " + PathOf(text.transform.parent ?? text.transform) + ": " + text.text);
    var world = scene.manager.wBeach.activeSelf ? "beach" : scene.manager.wEgypt.activeSelf ? "Egypt" : "none";
    var outlined = UnityEngine.Object.FindObjectsOfType<Instrument>().Where(i => i.GetComponent<Outline>().OutlineWidth > 0).Select(i => i.instrument);
    Console.WriteLine($"  world: {world}   outlined: {string.Join(", ", outlined.DefaultIfEmpty("none"))}");
    var sfx = scene.sfx;
    Console.WriteLine($"  Drums {sfx.drums}  Bass {sfx.bass}  Guitar {sfx.guitar}  score {sfx.score}   Sing {Parameter("Sing")}  False {Parameter("False")}  Crowd {Parameter("Crowd")}   crowd members {scene.crowd.transform.childCount}");
}

static string PathOf(Transform t) => t.parent == null ? t.gameObject.name : PathOf(t.parent) + "/" + t.gameObject.name;

static string Parameter(string name)
{
    RuntimeManager.StudioSystem.getParameterByName(name, out var value);
    return value.ToString(CultureInfo.InvariantCulture);
}
