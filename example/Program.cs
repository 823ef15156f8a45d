/*
 * Drives the game from a text console. Main builds a Game, whose scene is made and run for one
 * frame, then passes each input line to Run until input ends or the game quits. Run turns a
 * command into stub mouse, pinch or key input, extra frames, a state printout, or a reflected call
 * on Controller2D or SoundManager. After input or a call it runs exactly one frame so Update sees
 * the change, and a bad argument returns a message and runs no frame.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does Unity's part: builds the game's scene, runs its first frame, then plays one frame a
/// command.
/// </summary>
public class Game
{
    public readonly GameScene Scene = new GameScene();
    public bool HasQuit;

    public Game()
    {
        // Subscribed before the first frame, so a quit raised during that frame is already seen by
        // Main's loop.
        Application.quitting += () => HasQuit = true;
        PlayerLoop.RunFrame();
    }

    static void Main()
    {
        // Show's interpolated numbers then print with a dot for decimals, whatever the machine's
        // locale.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        var game = new Game();
        string line;
        while (!game.HasQuit && (line = Console.ReadLine()) != null)
        {
            Console.Write(game.Run(line));
        }
        if (game.HasQuit)
        {
            Console.WriteLine("The game quit.");
        }
    }

    /// <summary>
    /// Plays one command and returns what it prints: the state for show, a line for a command that
    /// is unknown or wrong, and nothing otherwise.
    /// </summary>
    public string Run(string command)
    {
        // A blank or empty line gives no words, so FirstOrDefault returns null and the command is
        // ignored without running a frame.
        var words = command.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        try
        {
            switch (words.FirstOrDefault())
            {
                case null:
                    return "";
                case "show":
                    return Show();
                case "down":
                case "drag":
                case "up":
                    // For example, down 400 240 puts the mouse at (400, 240, 0) with down and held
                    // true; drag sets only held, and up sets only up.
                    var point = Numbers(words, 2);
                    Input.mousePosition = new Vector3(point[0], point[1], 0);
                    Input.mouseDown = words[0] == "down";
                    Input.mouseHeld = words[0] != "up";
                    Input.mouseUp = words[0] == "up";
                    break;
                case "pinch":
                    var n = Numbers(words, 8);
                    Input.touches = new[]
                    {
                        new Touch { position = new Vector2(n[0], n[1]), deltaPosition = new Vector2(n[4], n[5]) },
                        new Touch { position = new Vector2(n[2], n[3]), deltaPosition = new Vector2(n[6], n[7]) }
                    };
                    break;
                case "key":
                    // Key names must match the KeyCode case exactly; a missing name, or extra
                    // words, passes an empty name, which Enum.Parse rejects with an
                    // ArgumentException that is caught below.
                    Input.keyDown = Enum.Parse<KeyCode>(words.Length == 2 ? words[1] : "", false);
                    break;
                case "frame":
                    // The count is a float that steps down by one while above zero, so frame 2.5
                    // runs three frames (2.5, 1.5, 0.5) and frame 0 runs none. This command
                    // returns before the frame that the others add.
                    for (var i = Numbers(words, 1)[0]; i > 0; i--)
                    {
                        PlayerLoop.RunFrame();
                    }
                    return "";
                default:
                    if (!Call(words))
                    {
                        return $"unknown command: {words[0]}\n";
                    }
                    break;
            }
        }
        catch (Exception exception) when (exception is FormatException || exception is ArgumentException || exception is OverflowException)
        {
            return $"wrong argument in '{command}': {exception.Message}\n";
        }
        PlayerLoop.RunFrame();
        return "";
    }

    static float[] Numbers(string[] words, int count)
    {
        if (words.Length != count + 1)
        {
            throw new FormatException($"{words[0]} takes {count} numbers");
        }
        return words.Skip(1).Select(word => float.Parse(word, CultureInfo.InvariantCulture)).ToArray();
    }

    /// <summary>
    /// Calls a public method of Controller2D or SoundManager, as the scene's buttons, sliders and
    /// toggles do; false when there is none of that name.
    /// </summary>
    bool Call(string[] words)
    {
        foreach (var script in new MonoBehaviour[] { Scene.Controller, Scene.Sound })
        {
            // DeclaredOnly limits the search to public instance methods written on the script's
            // own class, so inherited ones such as GetComponent cannot be called. Controller2D is
            // searched first, so it wins a name that both declare.
            var method = script.GetType().GetMethod(words[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
            if (method == null)
            {
                continue;
            }
            var parameters = method.GetParameters();
            if (words.Length != parameters.Length + 1)
            {
                throw new FormatException($"{words[0]} takes {parameters.Length} argument(s)");
            }
            // Each word after the name is converted to its parameter's type with invariant
            // culture, for example 0.5 for a float parameter; a word that won't convert throws
            // FormatException, which Run reports.
            var arguments = parameters.Select((parameter, i) => Convert.ChangeType(words[i + 1], parameter.ParameterType, CultureInfo.InvariantCulture)).ToArray();
            try
            {
                method.Invoke(script, arguments);
            }
            catch (TargetInvocationException exception)
            {
                // An exception thrown inside the called method is printed to standard error, and
                // the command still counts as known, so Run goes on to play its frame.
                Console.Error.WriteLine(exception.InnerException);
            }
            return true;
        }
        return false;
    }

    string Show()
    {
        var text = new StringBuilder();
        text.AppendLine($"label: {Scene.Controller.StatusLabel.text}");
        text.AppendLine($"camera: at {Scene.Camera.transform.position}, size {Scene.Camera.orthographicSize:0.##}; time scale {Time.timeScale:0.##}");
        foreach (var item in Scene.Ui)
        {
            var image = item.GetComponent<Image>();
            var icon = image != null && image.sprite != null ? ", icon " + image.sprite.name : "";
            text.AppendLine($"{item.name}: {(item.activeInHierarchy ? "shown" : "hidden")}{icon}");
        }
        text.AppendLine($"music: {(Scene.Sound.Music.isPlaying ? "playing" : "paused")}; sound played {Scene.Sound.Sound.playCount} times");

        // FindObjectsOfType returns components of active objects only, so the prefabs under the
        // inactive root are left out. Bodies are numbered from 1 in scene order, and joints refer
        // to them by that number.
        var bodies = UnityEngine.Object.FindObjectsOfType<Rigidbody2D>().ToList();
        foreach (var body in bodies)
        {
            var transform = body.transform;
            var material = body.GetComponent<Collider2D>().sharedMaterial;
            text.AppendLine($"body {bodies.IndexOf(body) + 1} {body.gameObject.name}: at {transform.position}, rotation {transform.rotation.eulerAngles.z:0.##}, scale {transform.localScale}, " +
                $"mass {body.mass:0.##}, {(body.isKinematic ? "kinematic" : "dynamic")}, velocity {body.velocity}, angular velocity {body.angularVelocity:0.##}, " +
                $"material {body.GetComponent<Renderer>().sharedMaterial.name}, friction {material.friction:0.##}, bounciness {material.bounciness:0.##}");
            foreach (var joint in body.GetComponents<AnchoredJoint2D>())
            {
                var spring = joint as SpringJoint2D;
                var to = joint.connectedBody != null ? $"body {bodies.IndexOf(joint.connectedBody) + 1}" : "the world";
                // A joint that is not a SpringJoint2D is read as a DistanceJoint2D; frequency and
                // damping are printed for springs only.
                var distance = spring != null ? spring.distance : ((DistanceJoint2D)joint).distance;
                var springiness = spring != null ? $", frequency {spring.frequency:0.##}, damping {spring.dampingRatio:0.##}" : "";
                text.AppendLine($"  {joint.GetType().Name}: anchor {joint.anchor}, connected anchor {joint.connectedAnchor} on {to}, distance {distance:0.##}{springiness}");
            }
        }
        foreach (var line in UnityEngine.Object.FindObjectsOfType<LineRenderer>())
        {
            text.AppendLine($"line: {string.Join(" to ", Enumerable.Range(0, line.positionCount).Select(line.GetPosition))}");
        }
        return text.ToString();
    }
}
