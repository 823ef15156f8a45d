// Stands in for the Unity engine so that the game's scripts build and run outside it: the camera,
// what renders (kept as plain data, nothing is drawn) and audio (nothing is heard).
using System;

namespace UnityEngine
{
    /// <summary>
    /// An orthographic camera looking down z.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        /// <summary>
        /// The screen's centre is the camera's x and y, its height spans twice orthographicSize,
        /// and z is the camera's z plus the given one.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var unitsPerPixel = 2 * orthographicSize / Screen.height;
            var centre = transform.position;
            return new Vector3(
                centre.x + (position.x - Screen.width / 2f) * unitsPerPixel,
                centre.y + (position.y - Screen.height / 2f) * unitsPerPixel,
                centre.z + position.z);
        }
    }

    /// <summary>
    /// A named look for what renders.
    /// </summary>
    public class Material : Object
    {
    }

    /// <summary>
    /// Shows an object with a material.
    /// </summary>
    public class Renderer : Component
    {
        public Material sharedMaterial;
        public bool enabled = true;

        public Material material
        {
            get { return sharedMaterial; }
            set { sharedMaterial = value; }
        }
    }

    /// <summary>
    /// Renders the mesh of the object's MeshFilter.
    /// </summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>
    /// Holds an object's mesh.
    /// </summary>
    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    /// <summary>
    /// Vertices and the triangles over them, three vertex indices a triangle.
    /// </summary>
    public class Mesh : Object
    {
        public Vector3[] vertices;
        public int[] triangles;
    }

    /// <summary>
    /// A line through a list of points.
    /// </summary>
    public class LineRenderer : Renderer
    {
        Vector3[] positions = new Vector3[0];

        public int positionCount
        {
            get { return positions.Length; }
        }

        public void SetVertexCount(int count)
        {
            Array.Resize(ref positions, count);
        }

        public void SetPosition(int index, Vector3 position)
        {
            positions[index] = position;
        }

        public Vector3 GetPosition(int index)
        {
            return positions[index];
        }
    }

    /// <summary>
    /// Shows a sprite.
    /// </summary>
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;

        /// <summary>
        /// The sprite's bounds, scaled and moved by the transform.
        /// </summary>
        public Bounds bounds
        {
            get { return new Bounds(transform.TransformPoint(sprite.bounds.center), Vector3.Scale(sprite.bounds.size, transform.lossyScale)); }
        }
    }

    /// <summary>
    /// A blank placeholder picture: a name and its bounds about its pivot.
    /// </summary>
    public class Sprite : Object
    {
        public Bounds bounds;
    }

    /// <summary>
    /// Where a sprite's pivot lies.
    /// </summary>
    public enum SpriteAlignment
    {
        Center, TopLeft, TopCenter, TopRight, LeftCenter, RightCenter, BottomLeft, BottomCenter, BottomRight, Custom
    }

    /// <summary>
    /// Plays a clip; nothing is heard, and playCount, the stand-in's own record, counts the plays.
    /// </summary>
    public class AudioSource : Behaviour
    {
        bool paused;

        public bool isPlaying { get; private set; }

        public int playCount { get; private set; }

        public void Play()
        {
            isPlaying = true;
            paused = false;
            playCount++;
        }

        public void Pause()
        {
            paused = paused || isPlaying;
            isPlaying = false;
        }

        public void UnPause()
        {
            isPlaying = isPlaying || paused;
            paused = false;
        }
    }
}
