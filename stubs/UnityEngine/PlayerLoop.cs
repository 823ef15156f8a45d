// Stands in for the Unity engine so that the game's scripts build and run outside it: the frame
// state (input, screen, time, quitting) and the player loop that runs the frames.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Not Unity's API: runs frames as Unity's player loop does, for whoever drives the scene.
    /// </summary>
    public static class PlayerLoop
    {
        internal static readonly List<Object> pendingDestroys = new List<Object>();

        /// <summary>
        /// One frame on the active objects' enabled scripts: Awake and then Start for those not yet
        /// started, FixedUpdate while time runs, Update, then the frame's destroys. A script's
        /// exception is printed and the frame goes on.
        /// </summary>
        public static void RunFrame()
        {
            var scripts = GameObject.scene.SelectMany(item => item.GetComponents<MonoBehaviour>()).ToList();
            Call(scripts, "Awake", script => Once(ref script.awoken));
            Call(scripts, "Start", script => Once(ref script.started));
            if (Time.timeScale > 0)
            {
                Call(scripts, "FixedUpdate", script => true);
            }
            Call(scripts, "Update", script => true);

            foreach (var item in pendingDestroys.Where(item => !item.destroyed).ToList())
            {
                item.DestroyNow();
            }
            pendingDestroys.Clear();
            Input.EndFrame();
        }

        /// <summary>
        /// Empties the scene and sets the frame state back, so that a new scene starts from nothing.
        /// </summary>
        public static void Reset()
        {
            foreach (var item in GameObject.scene.ToList())
            {
                item.DestroyNow();
            }
            pendingDestroys.Clear();
            Input.mouseHeld = false;
            Input.EndFrame();
            Time.timeScale = 1;
            Time.fixedDeltaTime = 0.02f;
            Application.Reset();
        }

        static bool Once(ref bool done)
        {
            var first = !done;
            done = true;
            return first;
        }

        static void Call(List<MonoBehaviour> scripts, string method, Func<MonoBehaviour, bool> due)
        {
            foreach (var script in scripts)
            {
                if (script == null || !script.enabled || !script.gameObject.activeInHierarchy || !due(script))
                {
                    continue;
                }
                var handler = script.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                try
                {
                    handler?.Invoke(script, null);
                }
                catch (TargetInvocationException exception)
                {
                    Console.Error.WriteLine(exception.InnerException);
                }
            }
        }
    }

    /// <summary>
    /// The input of the current frame, set by whoever runs the frames: a press, a release, a key
    /// and the touches last one frame, a held button until it is released. There is one mouse
    /// button, the left.
    /// </summary>
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseDown;
        public static bool mouseHeld;
        public static bool mouseUp;
        public static KeyCode keyDown;
        public static Touch[] touches = new Touch[0];

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseDown;
        }

        public static bool GetMouseButton(int button)
        {
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return key != KeyCode.None && key == keyDown;
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        internal static void EndFrame()
        {
            mouseDown = false;
            mouseUp = false;
            keyDown = KeyCode.None;
            touches = new Touch[0];
        }
    }

    /// <summary>
    /// A finger on the screen, in pixels, and how far it moved this frame.
    /// </summary>
    public struct Touch
    {
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    /// <summary>
    /// Keys of the keyboard.
    /// </summary>
    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    /// <summary>
    /// The screen's size in pixels.
    /// </summary>
    public static class Screen
    {
        public static int width;
        public static int height;
    }

    /// <summary>
    /// How fast time runs, and the length of a fixed step.
    /// </summary>
    public static class Time
    {
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    /// <summary>
    /// The running program; Quit tells whoever runs the frames to stop.
    /// </summary>
    public static class Application
    {
        public static event Action quitting;

        public static void Quit()
        {
            quitting?.Invoke();
        }

        internal static void Reset()
        {
            quitting = null;
        }
    }
}
