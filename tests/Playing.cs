using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The stand-in keeps the scene, the input and the time in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the scene as example/ builds it and plays commands as the program does; a command that
/// the program refuses, or an error that a script logs, fails the test.
/// </summary>
static class Playing
{
    /// <summary>
    /// Two circles of scale 1, at pixels (200, 200) and (500, 200).
    /// </summary>
    public const string TwoCircles = "SetCurrentEntityType 2\ndown 200 200\ndrag 300 200\nup 300 200\ndown 500 200\ndrag 600 200\nup 600 200";

    /// <summary>
    /// A new game past its menu, with the commands played.
    /// </summary>
    public static Game Start(params string[] commands)
    {
        return new Game().Play("OnMenuPlay").Play(commands);
    }

    public static Game Play(this Game game, params string[] commands)
    {
        var errors = new StringWriter();
        Console.SetError(errors);
        foreach (var command in commands.SelectMany(item => item.Split('\n')))
        {
            Assert.Equal("", game.Run(command));
        }
        Assert.Equal("", errors.ToString());
        return game;
    }

    /// <summary>
    /// Picks a tool, then presses, drags and releases from one pixel to another.
    /// </summary>
    public static string Draw(int tool, int x0, int y0, int x1, int y1)
    {
        return $"SetCurrentEntityType {tool}\ndown {x0} {y0}\ndrag {x1} {y1}\nup {x1} {y1}";
    }

    /// <summary>
    /// The Edit tool, and a tap at a pixel.
    /// </summary>
    public static string Tap(int x, int y)
    {
        return $"SetCurrentEntityType 7\ndown {x} {y}\nup {x} {y}";
    }

    public static Rigidbody2D[] Bodies()
    {
        return UnityEngine.Object.FindObjectsOfType<Rigidbody2D>();
    }

    public static LineRenderer[] Lines()
    {
        return UnityEngine.Object.FindObjectsOfType<LineRenderer>();
    }

    public static Vector3 World(this Game game, float x, float y)
    {
        return game.Scene.Camera.ScreenToWorldPoint(new Vector3(x, y, 10));
    }

    public static void Near(Vector2 expected, Vector2 actual)
    {
        Assert.Equal(expected.x, actual.x, 3);
        Assert.Equal(expected.y, actual.y, 3);
    }
}
