/*
 * Tests cover the menu, camera panning and pinching, the explosion tool, time, clear, quit and
 * tutorial commands, sound toggles, the tiled ground and the triangulator. Most start from a
 * command script, while the menu and ground tests build a Game directly and the triangulator test
 * needs no scene. Each request that needs a second press is checked on both sides.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static Playing;

/// <summary>
/// The game's start, camera, modes, requests, sound, ground and triangulation, and the program's
/// commands.
/// </summary>
public class GameTests
{
    [Fact]
    public void MenuComesFirstWithTimeRunningThenPlayShowsTheToolBar()
    {
        var game = new Game();
        var controller = game.Scene.Controller;
        Assert.False(controller.UpperPanel.activeSelf || controller.SidePanel.activeSelf);
        Assert.True(controller.MenuLogo.activeSelf && controller.MenuPlay.activeSelf);
        Assert.Equal(1, Time.timeScale);

        game.Play("OnMenuPlay");
        Assert.True(controller.UpperPanel.activeSelf);
        Assert.False(controller.MenuLogo.activeSelf || controller.MenuPlay.activeSelf);
        Assert.False(game.Scene.Sound.MusicButton.gameObject.activeSelf || game.Scene.Sound.SoundButton.gameObject.activeSelf);
        Assert.Equal("Pan", controller.StatusLabel.text);
    }

    [Fact]
    public void ShowListsDrawnBodiesAndTheProgramRefusesWrongCommands()
    {
        var game = Start(Draw(2, 200, 200, 300, 200), Draw(3, 500, 200, 600, 250), "SetCurrentEntityType 1\ndown 100 300\ndrag 200 300\ndrag 200 350\nup 100 350");
        var shown = game.Run("show");
        // The circle and the square come from 100-pixel drags, giving scales 1 and (3, 1.5), and
        // every body listed is dynamic.
        Assert.Contains("Circle(Clone): at (-8.33, -1.67, 0), rotation 0, scale (1, 1, 1), mass 30, dynamic", shown);
        Assert.Contains("Square(Clone): at (4.17, -1.67, 0), rotation 0, scale (3, 1.5, 1), mass 30, dynamic", shown);
        Assert.Contains("FreePolygon(Clone): at (-12.5, 2.5, 0), rotation 0, scale (1, 1, 1), mass 4, dynamic", shown);

        Assert.StartsWith("unknown command", game.Run("fly"));
        // A pointer command needs both coordinates, a slider command needs a number, and a key
        // command needs a KeyCode name, of which only None and Escape exist.
        Assert.StartsWith("wrong argument", game.Run("down 200"));
        Assert.StartsWith("wrong argument", game.Run("OnMassChange heavy"));
        Assert.StartsWith("wrong argument", game.Run("key Space"));
        Assert.Equal(3, Bodies().Length);
    }

    [Fact]
    public void PanMovesTheCameraAgainstTheDragWithinBoundsAndPinchZooms()
    {
        var game = Start("down 400 240", "drag 500 200");
        var camera = game.Scene.Camera;
        // Dragging 100 pixels right and 40 down moves the camera 5 left and 2 up, against the
        // drag, and z stays at −10.
        Assert.Equal((-5f, 2f, -10f), (camera.transform.position.x, camera.transform.position.y, camera.transform.position.z));
        game.Play("drag 4000 -3000", "up 4000 -3000");
        // A very long drag stops at x −110 and y 100, the pan's limits on those sides.
        Near(new Vector2(-110, 100), camera.transform.position);

        game.Play("pinch 300 240 500 240 -10 0 10 0");
        // Fingers moving 10 pixels apart each bring the size to 8; a wider spread stops at 5, and
        // fingers moving 100 pixels towards each other stop at 15.
        Assert.Equal(8, camera.orthographicSize, 3);
        game.Play("pinch 300 240 500 240 -100 0 100 0");
        Assert.Equal(5, camera.orthographicSize);
        game.Play("pinch 390 240 410 240 100 0 -100 0");
        Assert.Equal(15, camera.orthographicSize);
    }

    [Fact]
    public void ExplosionPushesNearBodiesAwayByDistance()
    {
        var game = Start(Draw(2, 150, 200, 250, 200), Draw(2, 500, 200, 600, 200), "SetCurrentEntityType 6", "down 100 200", "up 100 200");
        var (near, far) = (Bodies()[0], Bodies()[1]);
        var distance = Vector2.Distance(near.transform.position, game.World(100, 200));
        // The near circle's velocity is 3000 / distance divided once by its mass of 30, with no
        // fixed-step factor, as AddForce does for an impulse; the far circle keeps zero velocity.
        Near(new Vector2(3000 / distance / 30, 0), near.velocity);
        Assert.Equal(Vector2.zero, far.velocity);
    }

    [Fact]
    public void TogglePhysicsStopsAndRestartsTime()
    {
        var game = Start("TogglePhysics");
        var controller = game.Scene.Controller;
        // Stopping physics sets the fixed step to zero as well as timeScale; restarting gives back
        // 1 and 0.02, the values PlayerLoop.Reset also sets.
        Assert.Equal((0f, 0f), (Time.timeScale, Time.fixedDeltaTime));
        Assert.Same(controller.PlayIcon, controller.PlayButton.sprite);
        game.Play("TogglePhysics");
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
        Assert.Same(controller.StopIcon, controller.PlayButton.sprite);
    }

    [Fact]
    public void ClearAsksOnceThenDestroysEverythingDrawn()
    {
        var game = Start(TwoCircles, Draw(4, 200, 200, 500, 200), "ClearObjects");
        var controller = game.Scene.Controller;
        Assert.Equal("Press again to clear", controller.StatusLabel.text);
        game.Play("SetCurrentEntityType 7", "ClearObjects");
        // The tool change cancelled the pending request, so this ClearObjects only asks again and
        // both bodies stay.
        Assert.Equal(2, Bodies().Length);

        game.Play("down 200 200", "up 200 200", "ClearObjects");
        // A press between the request and its confirmation does not cancel it, and the clear
        // removes the bodies, the joint line and the side panel.
        Assert.Empty(Bodies());
        Assert.Empty(Lines());
        Assert.False(controller.SidePanel.activeSelf);
    }

    [Fact]
    public void EscapeAsksOnceThenQuits()
    {
        var game = Start("ClearObjects", "key Escape");
        Assert.Equal("Press again to exit", game.Scene.Controller.StatusLabel.text);
        game.Play("SetCurrentEntityType 0", "key Escape");
        // Escape after a pending clear request only asks, and the tool change resets that, so this
        // Escape asks again.
        Assert.False(game.HasQuit);
        game.Play("key Escape");
        Assert.True(game.HasQuit);
    }

    [Fact]
    public void TutorialStopsTimeIgnoresToolsAndLeavesNoToolActing()
    {
        var game = Start("SetCurrentEntityType 2", "ToggleTutorial", "SetCurrentEntityType 3");
        var controller = game.Scene.Controller;
        Assert.True(controller.SidePanel.activeSelf);
        // The tutorial shows the side panel, stops time, and ignores the box tool chosen after it.
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("Tutorial on", controller.StatusLabel.text);

        controller.ToggleTutorial();
        Assert.Equal("Tutorial off", controller.StatusLabel.text);
        Assert.Equal((1f, 0.02f), (Time.timeScale, Time.fixedDeltaTime));
        game.Play("down 200 200", "drag 300 200", "up 300 200");
        // Ending the tutorial brings time back but leaves no tool acting, so a drag draws nothing.
        Assert.Empty(Bodies());
        Assert.False(controller.SidePanel.activeSelf);

        Start("ToggleTutorial", "ToggleTutorial", "down 200 200", "drag 300 200", "up 300 200");
        Assert.Empty(Bodies());
    }

    [Fact]
    public void MusicAndSoundTogglesSwapTheirIcons()
    {
        var game = Start("ToggleMusic");
        var sound = game.Scene.Sound;
        Assert.False(sound.Music.isPlaying);
        Assert.Same(sound.MusicIcon, sound.MusicButton.sprite);
        game.Play("ToggleMusic", "ToggleSound");
        Assert.True(sound.Music.isPlaying);
        // Each button shows the icon for its next action: with music playing the button shows
        // NoMusicIcon.
        Assert.Same(sound.NoMusicIcon, sound.MusicButton.sprite);
        Assert.Same(sound.SoundIcon, sound.SoundButton.sprite);
        game.Play("ToggleSound");
        Assert.Same(sound.NoSoundIcon, sound.SoundButton.sprite);
    }

    [Fact]
    public void GroundIsTiledAndAlignmentFollowsTheColliderOffset()
    {
        var game = new Game();
        var ground = game.Scene.Ground.transform;
        Assert.Equal(40 * 2, ground.childCount);
        Assert.False(ground.GetComponent<SpriteRenderer>().enabled);
        // The ground has forty columns by two rows of tiles; the last child sits 39 tiles left of
        // and 1 below the ground's position.
        Near(ground.position - new Vector3(39, 1), ground.GetChild(79).position);

        var wall = new GameObject("Wall");
        wall.transform.localScale = new Vector3(8, 4, 1);
        wall.AddComponent<SpriteRenderer>().sprite = ground.GetComponent<SpriteRenderer>().sprite;
        var repeat = wall.AddComponent<RepeatSpriteBoundary>();
        repeat.gridX = 2;
        repeat.gridY = 4;
        game.Play("frame 1");
        Assert.Equal(8, wall.transform.childCount);
        // An 8 by 4 wall on a 2 by 4 grid gets eight tiles with lossy scale 8 / 2 by 4 / 4 = (4,
        // 1), once a frame has run the new script's Start.
        Near(new Vector2(4, 1), wall.transform.GetChild(7).lossyScale);

        Assert.Equal(SpriteAlignment.Center, RepeatSpriteBoundary.GetSpriteAlignment(game.Scene.Ground));
        var corner = new GameObject("Corner");
        corner.AddComponent<SpriteRenderer>().sprite = new Sprite { bounds = new Bounds(new Vector3(0.5f, 0.5f), new Vector3(1, 1)) };
        // Bounds running from (0, 0) to (1, 1) put the pivot at the bottom-left corner.
        Assert.Equal(SpriteAlignment.BottomLeft, RepeatSpriteBoundary.GetSpriteAlignment(corner));
    }

    [Fact]
    public void TriangulatorCoversSimplePolygonsInEitherWinding()
    {
        var square = new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 1), new Vector2(0, 1) };
        var ell = new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1), new Vector2(1, 1), new Vector2(1, 2), new Vector2(0, 2) };
        foreach (var (polygon, area) in new[] { (square, 1f), (ell, 3f), (square.Reverse().ToArray(), 1f), (ell.Reverse().ToArray(), 3f) })
        {
            var triangles = new Triangulator(polygon).Triangulate();
            Assert.Equal((polygon.Length - 2) * 3, triangles.Length);
            Assert.Equal(Enumerable.Range(0, polygon.Length), triangles.Distinct().OrderBy(i => i));
            var covered = Enumerable.Range(0, triangles.Length / 3).Sum(t =>
            {
                var (a, b, c) = (polygon[triangles[3 * t]], polygon[triangles[3 * t + 1]], polygon[triangles[3 * t + 2]]);
                // Half the absolute cross product is a triangle's area in either winding; for (0,
                // 0), (1, 0), (1, 1) it is |1 × 1 − 0 × 1| / 2 = 0.5.
                return Mathf.Abs((b.x - a.x) * (c.y - a.y) - (b.y - a.y) * (c.x - a.x)) / 2;
            });
            // The L's area is 3, a 2 by 2 square less one unit cell.
            Assert.Equal(area, covered, 4);
        }
        Assert.Empty(new Triangulator(square.Take(2).ToArray()).Triangulate());
    }
}
