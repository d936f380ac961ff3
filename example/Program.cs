/*
 * Drives GameScene from the command line and prints one line of state for each argument. The scene
 * is built and Play tapped before the loop. Any file that appears in C:/Screenshots during an
 * argument's step is reported on its line.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

// The start: builds the scene, taps Play, then plays each argument as one thing the player does.
CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
var scene = new GameScene();
var game = scene.Elements;
var uvs = scene.Quad.GetComponent<MeshFilter>().mesh.uv.Select(uv => $"({uv.x}, {uv.y})");
Console.WriteLine($"start: highscore {game.HighScoreboard.text}, quad UVs {string.Join(" ", uvs)}");
scene.Play();
Console.WriteLine("Play: " + State());
foreach (string arg in args)
{
    if (scene.Quit)
        break;
    string done = "";
    var shots = Screenshots();
    // The invariant culture lets "0.5" parse on any machine. An argument that is neither a number
    // nor retry goes to Enum.Parse, which throws for a name that is no KeyCode.
    if (float.TryParse(arg, out float z))
    {
        int runs = scene.Bat(z);
        done = runs < 0 ? "no ball, " : runs == 0 ? "out, " : $"bat type {game.Anim.GetInteger("BatType")}, runs {runs}, ";
    }
    else if (arg == "retry")
        scene.Retry();
    else
        scene.Press(Enum.Parse<KeyCode>(arg, true));
    foreach (string shot in Screenshots().Except(shots))
        done += "screenshot " + shot + ", ";
    Console.WriteLine($"{arg}: {done}{State()}{(scene.Quit ? ", quit" : "")}");
}

string State()
{
    var worm = game.Worms[0];
    return $"round {game.Round}, ThrowSpeed {game.Anim.GetFloat("ThrowSpeed"):0.###}, " +
        $"ThrowType {game.Anim.GetInteger("ThrowType")}, score {game.Scoreboard.text}, " +
        $"highscore {game.HighScoreboard.text}, ads shown {scene.AdsShown}, time scale {Time.timeScale}, " +
        $"worm sprite {Array.IndexOf(worm.Sprites, worm.GetComponent<SpriteRenderer>().sprite)}";
}

string[] Screenshots()
{
    return Directory.Exists("C:/Screenshots") ? Directory.GetFiles("C:/Screenshots") : new string[0];
}
