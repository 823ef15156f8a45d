/*
 * Sets up, in its constructor and in a fixed order, everything the game's scripts expect to find.
 * It makes an 800 by 480 screen and a camera, then the line and body prefabs under an inactive
 * root, then six tool scripts on one controller object, wired to the camera, the prefabs and the
 * selectable mask. After that come the UI, the sound manager, the icon placeholders and the
 * ground. Every prefab goes through Body and every UI object through Item, which also records it
 * in Ui so the state printout lists UI objects in the order made.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds in code the scene that Unity would load: the camera, the controller object and its
/// tools, the UI, the sound, the prefabs and the ground, with every public field that the scripts
/// read filled in.
/// </summary>
public class GameScene
{
    /// <summary>
    /// The layer of the bodies that taps, joints and explosions pick.
    /// </summary>
    public const int SelectableLayer = 8;

    public readonly Camera Camera;
    public readonly Controller2D Controller;
    public readonly SoundManager Sound;
    public readonly GameObject Ground;
    public readonly List<GameObject> Ui = new List<GameObject>();

    public GameScene()
    {
        PlayerLoop.Reset();
        // At orthographic size 10 the camera shows 20 units from bottom to top, so at 800 by 480
        // pixels it shows 20 × 800 / 480 ≈ 33.3 units across, 24 pixels a unit.
        Screen.width = 800;
        Screen.height = 480;

        Camera = new GameObject("Main Camera").AddComponent<Camera>();
        Camera.transform.position = new Vector3(0, 0, -10);
        Camera.orthographicSize = 10;

        // Prefabs stay under an inactive root, so that only their copies are updated and found.
        var prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        var line = new GameObject("Line");
        line.AddComponent<LineRenderer>();
        line.transform.parent = prefabs.transform;
        var circle = Body<CircleCollider2D>("Circle", prefabs);
        var square = Body<BoxCollider2D>("Square", prefabs);
        square.AddComponent<MeshFilter>();
        var polygon = Body<PolygonCollider2D>("FreePolygon", prefabs);
        polygon.AddComponent<MeshFilter>();

        var controllerObject = new GameObject("Controller");
        Controller = controllerObject.AddComponent<Controller2D>();
        var lines = controllerObject.AddComponent<LineCollection>();
        var freeform = controllerObject.AddComponent<FreeformEntity>();
        var circles = controllerObject.AddComponent<CircleEntity>();
        var squares = controllerObject.AddComponent<SquareEntity>();
        var joints = controllerObject.AddComponent<JointEntity>();
        var springs = controllerObject.AddComponent<SpringEntity>();
        // Only bit 8 is set, giving 256; the controller and the joint and spring tools share this
        // one mask.
        LayerMask selectable = 1 << SelectableLayer;

        lines.LinePrefab = line;
        lines.JointMaterial = new Material { name = "Joint" };
        lines.SpringMaterial = new Material { name = "Spring" };
        freeform.PrimaryCamera = Camera;
        freeform.LinePrefab = line;
        freeform.FreePolygonPrefab = polygon;
        circles.PrimaryCamera = Camera;
        circles.CirclePrefab = circle;
        squares.PrimaryCamera = Camera;
        squares.SquarePrefab = square;
        joints.PrimaryCamera = Camera;
        joints.LinePrefab = line;
        joints.SelectableLayers = selectable;
        springs.PrimaryCamera = Camera;
        springs.LinePrefab = line;
        springs.SelectableLayers = selectable;

        Controller.PrimaryCamera = Camera;
        Controller.SelectableLayers = selectable;
        Controller.Materials = new List<Material>
        {
            new Material { name = "Red" }, new Material { name = "Green" }, new Material { name = "Blue" }, new Material { name = "Yellow" }
        };
        Controller.SelectedObjectMaterial = new Material { name = "Selected" };

        var canvas = new GameObject("Canvas");
        // The two panels are the only items given a size, 800 by 80 and 200 by 400 pixels, and the
        // rest get a zero rectangle. The Controller holds the panels as GameObjects, hence
        // .gameObject on the RectTransform that Item returns.
        Controller.UpperPanel = Item<RectTransform>("UpperPanel", canvas, 800, 80).gameObject;
        Controller.SidePanel = Item<RectTransform>("SidePanel", canvas, 200, 400).gameObject;
        Controller.MenuLogo = Item<Image>("MenuLogo", canvas).gameObject;
        Controller.MenuPlay = Item<Image>("MenuPlay", canvas).gameObject;
        Controller.StatusLabel = Item<Text>("StatusLabel", Controller.UpperPanel);
        Controller.PlayButton = Item<Image>("PlayButton", Controller.UpperPanel);
        Controller.DuplicateButton = Item<Image>("DuplicateButton", Controller.SidePanel);
        Controller.LockButton = Item<Image>("LockButton", Controller.SidePanel);
        Controller.MotorControlButton = Item<Image>("MotorControlButton", Controller.SidePanel);
        Controller.MassSlider = Item<Slider>("MassSlider", Controller.SidePanel);
        Controller.BounceSlider = Item<Slider>("BounceSlider", Controller.SidePanel);
        Controller.FrictionSlider = Item<Slider>("FrictionSlider", Controller.SidePanel);
        Controller.TimeSlider = Item<Slider>("TimeSlider", Controller.SidePanel);
        Controller.SpringControls = Item<RectTransform>("SpringControls", Controller.SidePanel);
        // Since activeInHierarchy walks up the parents, hiding SpringControls hides these two
        // sliders, and hiding SidePanel hides everything built under it.
        Controller.FrequencySlider = Item<Slider>("FrequencySlider", Controller.SpringControls.gameObject);
        Controller.DampingSlider = Item<Slider>("DampingSlider", Controller.SpringControls.gameObject);

        var soundObject = new GameObject("SoundManager");
        Sound = soundObject.AddComponent<SoundManager>();
        Sound.Music = soundObject.AddComponent<AudioSource>();
        Sound.Sound = soundObject.AddComponent<AudioSource>();
        Sound.Music.Play(); // as Unity's play-on-awake does
        Sound.MusicButton = Item<Image>("MusicButton", canvas);
        Sound.SoundButton = Item<Image>("SoundButton", canvas);
        Controller.AudioManager = Sound;

        // A blank placeholder for every icon, named after its field.
        foreach (var script in new MonoBehaviour[] { Controller, Sound })
        {
            // GetFields lists public fields only, and each one of type Sprite gets a new Sprite
            // named after the field, so a field NoMusicIcon shows in the printout as icon
            // NoMusicIcon. The three assignments below read these sprites, so they must follow
            // this loop.
            foreach (var field in script.GetType().GetFields())
            {
                if (field.FieldType == typeof(Sprite))
                {
                    field.SetValue(script, new Sprite { name = field.Name });
                }
            }
        }
        Sound.MusicButton.sprite = Sound.NoMusicIcon;
        Sound.SoundButton.sprite = Sound.NoSoundIcon;
        Controller.DuplicateButton.sprite = Controller.DuplicateIcon;

        Ground = new GameObject("Ground");
        // The sprite's bounds are 1 by 1, so at this scale the ground covers x from -20 to 20 and
        // y from -9 to -7, just above the bottom of the camera's view at y = -10.
        Ground.transform.position = new Vector3(0, -8, 0);
        Ground.transform.localScale = new Vector3(40, 2, 1);
        Ground.AddComponent<SpriteRenderer>().sprite = new Sprite { name = "Ground", bounds = new Bounds(Vector3.zero, new Vector3(1, 1, 0)) };
        // The ground has no Rigidbody2D, so the printout's body list leaves it out, and it stays
        // on layer 0, outside the selectable mask.
        Ground.AddComponent<BoxCollider2D>();
        Ground.AddComponent<RepeatSpriteBoundary>();
    }

    /// <summary>
    /// A body prefab on the selectable layer, its collider with a physics material of its own.
    /// </summary>
    static GameObject Body<TCollider>(string name, GameObject prefabs) where TCollider : Collider2D, new()
    {
        var body = new GameObject(name) { layer = SelectableLayer };
        body.AddComponent<MeshRenderer>();
        // Each prefab gets a PhysicsMaterial2D of its own, named like the prefab, rather than one
        // shared by all three.
        body.AddComponent<TCollider>().sharedMaterial = new PhysicsMaterial2D { name = name };
        body.AddComponent<Rigidbody2D>();
        body.transform.parent = prefabs.transform;
        return body;
    }

    /// <summary>
    /// A UI object with a rectangle of the given size in pixels.
    /// </summary>
    T Item<T>(string name, GameObject parent, float width = 0, float height = 0) where T : Component, new()
    {
        var item = new GameObject(name);
        // Adding a RectTransform replaces the plain Transform, so it must come before the parent
        // is set; otherwise the discarded Transform would stay in the parent's list of children.
        item.AddComponent<RectTransform>().rect = new Rect(0, 0, width, height);
        item.transform.parent = parent.transform;
        Ui.Add(item);
        // For T = RectTransform the component already exists and is returned, since adding a
        // second one would replace the first and lose the rectangle; any other T is added beside
        // it.
        return item.GetComponent<T>() ?? item.AddComponent<T>();
    }
}
