using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// Main controller object that acts as glue between object entities and physics conversions
/// </summary>
public class Controller2D : MonoBehaviour
{
    /// <summary>
    /// Touch zoom coefficient
    /// </summary>
    const float ZOOM_SPEED = 0.1f;

    #region Editor properties

    // Panel and buttons
    public SoundManager AudioManager;
    public Camera PrimaryCamera;
    public GameObject UpperPanel;
    public GameObject SidePanel;
    public GameObject MenuLogo;
    public GameObject MenuPlay;
    public Text StatusLabel;
    public Image PlayButton;
    public Sprite PlayIcon;
    public Sprite StopIcon;
    public Image DuplicateButton;
    public Sprite DuplicateIcon;
    public Sprite NoDuplicateIcon;

    // Entities and Interactions
    public List<Material> Materials;
    public Material SelectedObjectMaterial;
    public LayerMask SelectableLayers;

    public RectTransform SpringControls;
    public Image LockButton;
    public Sprite LockIcon;
    public Sprite UnlockIcon;
    public Image MotorControlButton;
    public Sprite MotorControlOnIcon;
    public Sprite MotorControlOffIcon;
    public Slider MassSlider;
    public Slider BounceSlider;
    public Slider FrictionSlider;
    public Slider TimeSlider;
    public Slider FrequencySlider;
    public Slider DampingSlider;
    #endregion

    #region Private members

    List<GameObject> objectPool;
    LineCollection lines;

    IEntity currentEntity;
    GameObject selectedObject;
    Material actualObjectMaterial;

    EntityType currentEntityType;
    Dictionary<EntityType, IEntity> entityFactories;

    List<GameObject> _remoteControlObjects;
    List<SpringJoint2D> _selectedObjectSprings;

    bool isCreating;
    bool isPhysicsPaused = true;
    bool isClearRequested;
    bool isMenuVisible;
    bool isExitRequested = false;
    bool isDuplicateMode;
    bool isTutorial;
    bool isOnPanel;
    bool isOverToolbar;
    bool isOverSidePanel;

    float currentTorque;
    bool isApplyingTorque = false;
    bool isForward;

    // For camera panning
    Vector3 startCameraPosition;
    Vector3 startScreenPosition;

    // For camera following
    Transform objectToFollow = null;

    // For detecting clicks or drags over menu/panel
    RectTransform upperPanelRect;
    RectTransform sidePanelRect;
    #endregion

    #region Public methods

    /// <summary>
    /// Reset all data structures
    /// </summary>
    void Start()
    {
        // Hide side panels
        SidePanel.SetActive(false);
        UpperPanel.SetActive(false);

        // Show menu before all
        isMenuVisible = true;

        // To detect clicks or drags over menu/panel
        upperPanelRect = UpperPanel.GetComponent<RectTransform>();
        sidePanelRect = SidePanel.GetComponent<RectTransform>();

        objectPool = new List<GameObject>();
        _remoteControlObjects = new List<GameObject>();
        _selectedObjectSprings = new List<SpringJoint2D>();

        // Set up line collection to handle line states
        lines = GetComponent<LineCollection>();

        // Set up entity collection to handle entity states
        currentEntityType = EntityType.Pan;

        // Start with simulation running
        TogglePhysics();

        // Set up entities
        entityFactories = new Dictionary<EntityType, IEntity>();
        // Pan, Explode, Edit and Tutorial map to null, so BeginCreate must never run in these
        // modes; HandleEntityCreation returns early for all four.
        entityFactories[EntityType.Pan] = null; // There's no entity for camera panning as it handles it internally right now
        entityFactories[EntityType.Freeform] = GetComponent<FreeformEntity>();
        entityFactories[EntityType.Circle] = GetComponent<CircleEntity>();
        entityFactories[EntityType.Rectangle] = GetComponent<SquareEntity>();
        entityFactories[EntityType.Joint] = GetComponent<JointEntity>();
        entityFactories[EntityType.Spring] = GetComponent<SpringEntity>();
        entityFactories[EntityType.Explode] = null; // There's no entity for for this interaction as it handles it internally right now
        entityFactories[EntityType.Edit] = null; // There's no entity for editing an object as it handles it internally right now
        entityFactories[EntityType.Tutorial] = null; // There's no entity for for this interaction as it handles it internally right now
    }

    void FixedUpdate()
    {
        // Torque is applied here in FixedUpdate because it is a physics force; while paused,
        // Update rotates the transform directly instead.
        if (IsTutorialEnabled())
        {
            return;
        }

        if (!isApplyingTorque)
            return;

        if (selectedObject == null)
            return;

        ApplySetTorqueTo(selectedObject.GetComponent<Rigidbody2D>());

        // Remote controlled objects receive the same torque as the selected one, but only while
        // some object is selected.
        foreach (GameObject obj in _remoteControlObjects)
        {
            ApplySetTorqueTo(obj.GetComponent<Rigidbody2D>());
        }
    }

    /// <summary>
    /// Handle general application state and return to invokeing code if track menu is visible
    /// or if mouse/touch is over main menu 
    /// </summary>
    void Update()
    {
        if (isMenuVisible)
        {
            return;
        }

        // Exit is handled before the tutorial check so Escape still works during the tutorial.
        HandleExit();

        if (IsTutorialEnabled())
        {
            return;
        }

        UpdateStatusLabel();
        HandleCameraFollow();

        // With time scale 0, FixedUpdate torque has no effect, so the selected object is turned 2
        // degrees per frame by hand.
        if (isPhysicsPaused && isApplyingTorque && selectedObject != null)
        {
            selectedObject.transform.Rotate(Vector3.forward, isForward ? 2 : -2);
        }
        
        if (IsOnMenu())
        {
            // Ends a drawing in progress when the pointer moves onto a panel, so no shape is left
            // half drawn and kinematic.
            if (isCreating)
                EndCreate(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
                
            return;
        }
        
        HandleEntityCreation();
        HandleCamera();
        HandleEntityEdit();
        HandleExplode();
    }

    /// <summary>
    /// Applies the torque to given body
    /// </summary>
    private void ApplySetTorqueTo(Rigidbody2D body)
    {
        body.AddTorque(isForward ? currentTorque : -currentTorque, ForceMode2D.Force);
    }

    /// <summary>
    /// Handles Escape key or 2 back keys on Windows Phone
    /// </summary>
    private void HandleExit()
    {
        // The first Escape only arms the request and shows a prompt; a second Escape quits.
        // Choosing a tool disarms it.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (!isExitRequested)
            {
                isExitRequested = true;
            }
            else
            {
                Application.Quit();
            }
        }
    }

    /// <summary>
    /// Handle camera following selected object, if any
    /// </summary>
    private void HandleCameraFollow()
    {
        if (objectToFollow == null)
            return;

        // Follow clamps to the same bounds as manual panning: x in -110 to 110, y in -1 to 100.
        var newPosition = new Vector3(
            Mathf.Clamp(objectToFollow.position.x, -110f, 110f),
            Mathf.Clamp(objectToFollow.position.y, -1f, 100f),
            PrimaryCamera.transform.position.z);
        PrimaryCamera.transform.position = newPosition;
    }
    #endregion

    #region Private methods

    void HandleCamera()
    {
        // Pan camera
        if (currentEntityType != EntityType.Pan)
            return;

        if (Input.GetMouseButtonDown((int)MouseClick.Left))
        {
            // Any new pan press stops following an object.
            objectToFollow = null;
            startScreenPosition = Input.mousePosition;
            startCameraPosition = PrimaryCamera.transform.position;
        }
            
        else if (Input.GetMouseButton((int)MouseClick.Left))
        {
            // Dragging moves the camera opposite to the pointer at 0.05 world units per pixel, so
            // a 100 pixel drag right moves the camera 5 units left.
            Vector3 currentPosition = (Input.mousePosition - startScreenPosition) * -0.05f;
			Vector3 newPosition = startCameraPosition + currentPosition;
			PrimaryCamera.transform.position = new Vector3(
                    Mathf.Clamp(newPosition.x, -110f, 110f),
                    Mathf.Clamp(newPosition.y, -1f, 100f),
                    newPosition.z);
        }

        HandleCameraZoom();
    }

    void HandleEntityCreation(bool useTouch = false)
    {
        // Don't manipulate entities if user is panning camera
        if (currentEntityType == EntityType.Pan || currentEntityType == EntityType.Edit || currentEntityType == EntityType.Explode || currentEntityType == EntityType.Tutorial)
            return;

        if (Input.GetMouseButtonDown((int)MouseClick.Left))
            BeginCreate(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
        else if (Input.GetMouseButtonUp((int)MouseClick.Left))
            EndCreate(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
        else if (Input.GetMouseButton((int)MouseClick.Left))
            DoCreate(new Vector2(Input.mousePosition.x, Input.mousePosition.y));
    }
    
    void HandleEntityEdit()
    {
        if (currentEntityType != EntityType.Edit)
            return;

        // To stop edit, just tap anywhere outside an object selection
        if (Input.GetMouseButtonDown((int)MouseClick.Left))
        {
            // In duplicate mode a tap places a copy at the tap point and keeps the current
            // selection.
            if (selectedObject != null && isDuplicateMode)
            {
                // Duplicate object
                var pos = PrimaryCamera.ScreenToWorldPoint(Input.mousePosition);
                var newObject = Instantiate(selectedObject, new Vector3(pos.x, pos.y), selectedObject.transform.rotation);
                // The copy would otherwise carry the highlight material of the selected original,
                // so it gets the stored original material.
                newObject.GetComponent<Renderer>().sharedMaterial = actualObjectMaterial;
                
                objectPool.Add(newObject);
            }
            else
            {
                if (selectedObject != null)
                {
                    // Restores the previous selection's own material before a new raycast may
                    // replace the selection.
                    selectedObject.GetComponent<Renderer>().material = actualObjectMaterial;
                }

                // A zero direction makes the ray test only the point under the pointer.
                var hit = Physics2D.Raycast(PrimaryCamera.ScreenToWorldPoint(Input.mousePosition), Vector2.zero, 50, SelectableLayers);

                if (hit.collider != null)
                {
                    selectedObject = hit.collider.gameObject;
                    var renderer = selectedObject.GetComponent<Renderer>();
                    actualObjectMaterial = renderer.material;
                    renderer.material = SelectedObjectMaterial;
                    SidePanel.SetActive(true);

                    var body = selectedObject.GetComponent<Rigidbody2D>();
                    MassSlider.value = Mathf.Round(body.mass);

                    PhysicsMaterial2D mat = selectedObject.GetComponent<Collider2D>().sharedMaterial;
                    // This assumes every selectable collider has a physics material; a null
                    // sharedMaterial would throw here.
                    FrictionSlider.value = mat.friction;
                    BounceSlider.value = mat.bounciness;
                    TimeSlider.value = Time.timeScale;

                    LockButton.sprite = body.isKinematic ? UnlockIcon : LockIcon;
                    MotorControlButton.sprite = _remoteControlObjects.Contains(selectedObject) ? MotorControlOffIcon : MotorControlOnIcon;

                    // Spring Controls
                    _selectedObjectSprings.Clear();
                    _selectedObjectSprings.AddRange(selectedObject.GetComponents<SpringJoint2D>());
                    
                    if (_selectedObjectSprings.Any())
                    {
                        SpringControls.gameObject.SetActive(true);
                        // Only the first spring seeds the sliders, but slider changes are written
                        // to every spring on the object.
                        var springJoint = _selectedObjectSprings.First();

                        // Initialize UI
                        FrequencySlider.value = springJoint.frequency;
                        DampingSlider.value = springJoint.dampingRatio;
                    }
                    else
                    {
                        SpringControls.gameObject.SetActive(false);
                    }
                }
                else
                {
                    selectedObject = null;
                    SidePanel.SetActive(false);
                    isOverSidePanel = false;
                }

                if (selectedObject == null)
                    return;

                // The drag origin is stored as the object position, reusing the camera start
                // field.
                startScreenPosition = Input.mousePosition;
                startCameraPosition = selectedObject.transform.position;
            }                      
        }
        else if (Input.GetMouseButton((int)MouseClick.Left))
        {
            if (selectedObject == null || isDuplicateMode)
                return;

            // Object drag maps 0.04 world units per pixel and has no sign flip, unlike camera
            // panning.
            Vector3 currentPosition = (Input.mousePosition - startScreenPosition) * 0.04f;
            Vector3 newPosition = startCameraPosition + currentPosition;

            // While paused, velocity would do nothing, so the object is moved directly.
            if (isPhysicsPaused)
            {
                // Direct move
                selectedObject.transform.position = newPosition;
            }
            else
            {
                var diff = newPosition - selectedObject.transform.position;
                // Velocity is four times the offset, so the object closes about the gap per
                // quarter second and slows as it nears the target.
                selectedObject.GetComponent<Rigidbody2D>().velocity = diff * 4;
            }
                
        }
    }

    void HandleExplode()
    {
        if (currentEntityType != EntityType.Explode)
        {
            return;
        }

        if (Input.GetMouseButtonDown((int)MouseClick.Left))
        {
            var mousePosition = PrimaryCamera.ScreenToWorldPoint(Input.mousePosition);
            var point = new Vector2(mousePosition.x, mousePosition.y);
            // Every selectable collider within 10 units of the tap receives an impulse.
            var colliders = Physics2D.OverlapCircleAll(point, 10, SelectableLayers);
            for (var i = 0; i < colliders.Length; i++)
            {
                var dirX = colliders[i].transform.position.x - point.x;
                var dirY = colliders[i].transform.position.y - point.y;
                var dir = new Vector2(dirX, dirY);
                var body = colliders[i].attachedRigidbody;
                // Impulse is 3000 divided by distance, so a body 2 units away gets 1500 and one 10
                // units away gets 300. A body at the exact tap point gives a zero distance and
                // direction.
                body.AddForce(
                    dir.normalized * 3000 / Vector2.Distance(colliders[i].transform.position, point), ForceMode2D.Impulse);
            }
        }
    }

    void BeginCreate(Vector2 screenPosition)
    {
        isCreating = true;
        // Picks a random material for each new shape; Materials must not be empty.
        var selectedMaterialIndex = Random.Range(0, Materials.Count);
        currentEntity.BeginDraw(screenPosition, Materials[selectedMaterialIndex]);
        AudioManager.PlaySound();
    }

    void DoCreate(Vector2 screenPosition)
    {
        if (!isCreating)
            return;

        currentEntity.DoDraw(screenPosition);
    }

    void EndCreate(Vector2 screenPosition)
    {              
        currentEntity.EndDraw(screenPosition);
        
        // Freeform shapes with fewer than three points create no object, so nothing is pooled.
        if (currentEntity.CreatedObject != null)
        {
            objectPool.Add(currentEntity.CreatedObject);
        }

        isCreating = false;
        AudioManager.PlaySound();
    }

    bool IsOnMenu()
    {
        // Panel bounds come from rect size times lossy scale, which gives the panel height and
        // width in screen pixels. The side panel counts only while something is selected.
        return (Input.mousePosition.y > Screen.height - upperPanelRect.rect.height * upperPanelRect.lossyScale.y) ||
            (selectedObject != null && (Input.mousePosition.x > Screen.width - sidePanelRect.rect.width * sidePanelRect.lossyScale.x));
    }

    void UpdateStatusLabel()
    {
        if (isExitRequested)
        {
            // The exit prompt takes priority over the clear prompt; in duplicate mode the label is
            // left unchanged.
            StatusLabel.text = "Press again to exit";
        }
        else if (isClearRequested)
        {
            StatusLabel.text = "Press again to clear";
        }
        else if (!isDuplicateMode)
        {
            StatusLabel.text = currentEntityType.ToString();
        }           
    }

    void HandleCameraZoom()
    {
		if (Input.touchCount == 2)
		{		
			// Store both touches.
			var touch0 = Input.GetTouch(0);
			var touch1 = Input.GetTouch(1);

			// Find the position in the previous frame of each touch.
			Vector2 touch0PrevPos = touch0.position - touch0.deltaPosition;
			Vector2 touch1PrevPos = touch1.position - touch1.deltaPosition;
					
			// Find the magnitude of the vector (the distance) between the touches in each frame.
			float prevTouchDeltaMag = (touch0PrevPos - touch1PrevPos).magnitude;
			float touchDeltaMag = (touch0.position - touch1.position).magnitude;

			// Find the difference in the distances between each frame.
			float deltaMagnitudeDiff = prevTouchDeltaMag - touchDeltaMag;
						
            // Change the orthographic size based on the change in distance between the touches.
			PrimaryCamera.orthographicSize += deltaMagnitudeDiff * ZOOM_SPEED;
			// Keep the orthographic size within the zoom limits.					
			PrimaryCamera.orthographicSize = Mathf.Clamp(PrimaryCamera.orthographicSize, 5.0f, 15.0f);
		}			
    }
    #endregion

    #region Interface methods

    /// <summary>
    /// Reset line field. Because its a shared field to origin of lines it must be cleared from
    /// memory
    /// </summary>
    public void ClearObjects()
    {
        if (IsTutorialEnabled())
            return;

        // Console app-esque clean
        if (!isClearRequested)
        {
            // Clearing needs two presses; the first only arms it and the label prompts the user.
            isClearRequested = true;
        }
        else
        {
            // Only pooled objects are destroyed; pool entries already destroyed are Unity null and
            // Destroy ignores them.
            foreach (var item in objectPool)
            {
                Destroy(item);
            }

            _remoteControlObjects.Clear();
            lines.Clear();
            selectedObject = null;
            SidePanel.SetActive(false);
            isOverSidePanel = false;
            isClearRequested = false;
        }
    }

    /// <summary>
    /// Tools panel item selection
    /// </summary>
    public void SetCurrentEntityType(int selectedEntity)
    {
        if (IsTutorialEnabled())
        {
            return;
        }

        // Choosing any tool cancels pending clear and exit requests.
        isClearRequested = false; // We need to be safe as user can cancel clear operation and its its own menu button
        isExitRequested = false; // We need to be safe as user can cancel exit operation in request via Escape
        
        if (selectedObject != null)
        {
            selectedObject.GetComponent<Renderer>().material = actualObjectMaterial;
        }
        if (isDuplicateMode)
        {
            ToggleDuplication();
        }

        currentEntityType = (EntityType) selectedEntity;

        // currentEntity may become null here for modes that do not create objects.
        currentEntity = entityFactories[currentEntityType];
        selectedObject = null;

        SidePanel.SetActive(false);
        isOverSidePanel = false;
    }

    /// <summary>
    /// Pauses or unpauses game
    /// </summary>
    public void TogglePhysics()
    {
        if (IsTutorialEnabled())
        {
            return;
        }

        isPhysicsPaused = !isPhysicsPaused;
        // Pausing sets time scale to 0; resuming always returns to 1, not to the slider value.
        SetTimeScale(isPhysicsPaused ? 0.0f : 1.0f);

        PlayButton.sprite = isPhysicsPaused ? PlayIcon : StopIcon;

        TimeSlider.value = Time.timeScale;
    }

    /// <summary>
    /// Selects current edit mode
    /// </summary>
    public void ToggleDuplication()
    {
        isDuplicateMode = !isDuplicateMode;
        DuplicateButton.sprite = isDuplicateMode ? NoDuplicateIcon : DuplicateIcon;
    }

    /// <summary>
    /// Delete selected object and hide edit panel
    /// </summary>
    public void DeleteSelectedObject()
    {
        if (selectedObject == null)
            return;

        // The object is removed from both lists before it is destroyed, so no stale reference
        // stays in the pool or the torque list.
        objectPool.Remove(selectedObject);        
        _remoteControlObjects.Remove(selectedObject);
        Destroy(selectedObject);

        // Deselect as current object does not exist anymore
        SidePanel.SetActive(false);
        isOverSidePanel = false;
    }

    /// <summary>
    /// Change mass on currently selected object
    /// <note>
    /// Due TouchScreenKeyboard absence on WP8 some sort of numeric control
    /// must be implemented (implemented a slider)
    /// </note>
    /// </summary>
    public void OnMassChange(float value)
    {
        if (selectedObject == null)
            return;

        selectedObject.GetComponent<Rigidbody2D>().mass = value;
    }

    public void OnTorqueChange(float value)
    {
        currentTorque = value;
    }

    /// <summary>
    /// Change bounce on currently selected object
    /// <note>
    /// Due TouchScreenKeyboard absence on WP8 some sort of numeric control
    /// must be implemented (implemented a slider)
    /// </note>
    /// </summary>
    public void OnBounceChange(float value)
    {
        SetPhysicsMaterialProperties(PhysicsMaterialProperty.Bounce, value);
    }

    /// <summary>
    /// Change friction on currently selected object
    /// <note>
    /// Due TouchScreenKeyboard absence on WP8 some sort of numeric control
    /// must be implemented (implemented a slider)
    /// </note>
    /// </summary>
    public void OnFrictionChange(float value)
    {
        SetPhysicsMaterialProperties(PhysicsMaterialProperty.Friction, value);
    }

    public void OnTimeChange(float value)
    {
        SetTimeScale(value);
    }

    public void OnFrequencyChange(float value)
    {
        if (selectedObject == null || !_selectedObjectSprings.Any())
            return;
        
        _selectedObjectSprings.ForEach(item => item.frequency = value);
    }

    public void OnDampingChange(float value)
    {
        if (selectedObject == null || !_selectedObjectSprings.Any())
            return;

        _selectedObjectSprings.ForEach(item => item.dampingRatio = value);
    }

    public void OnPanelEnter(int panelId)
    {
        SetPanelState(panelId, true);
    }

    public void OnPanelExit(int panelId)
    {
        SetPanelState(panelId, false);
    }

    /// <summary>
    /// Set interaction and panel state
    /// </summary>
    void SetPanelState(int panelId, bool isEnter)
    {
        // isOnPanel follows only the most recent enter or exit event, whichever panel it came
        // from.
        isOnPanel = isEnter;
        switch (panelId)
        {
            case 1: isOverToolbar = isEnter; break;
            case 2: isOverSidePanel = isEnter; break;
        }
    }

    /// <summary>
    /// Set bounds properties
    /// <note>This method is very specific</note>
    /// </summary>
    void SetPhysicsMaterialProperties(PhysicsMaterialProperty property, float value)
    {
        // The collider is turned off while its material changes, and each change builds a new
        // PhysicsMaterial2D so other colliders sharing the old one are not changed.
        var collider = selectedObject.GetComponent<Collider2D>();        
        collider.enabled = false;
        var physMaterial = new PhysicsMaterial2D();
        physMaterial.bounciness = property == PhysicsMaterialProperty.Bounce ? value : collider.sharedMaterial.bounciness;
        physMaterial.friction = property == PhysicsMaterialProperty.Friction ? value : collider.sharedMaterial.friction;
        collider.sharedMaterial = physMaterial;
        collider.enabled = true;
    }

    public void ToggleSelectedObjectStatic()
    {
        if (selectedObject == null)
            return;

        var body = selectedObject.GetComponent<Rigidbody2D>();
        body.isKinematic = !body.isKinematic;
        LockButton.sprite = body.isKinematic ? UnlockIcon : LockIcon;
    }

    public void ResetSelectedObjectAnchorAxis()
    {
        if (selectedObject == null)
            return;

        // Joints attached to the selected object get their anchors set back to its local origin,
        // and children are moved back to it.
        var joints = selectedObject.GetComponents<AnchoredJoint2D>();
        foreach (var item in joints)
        {
            item.anchor = Vector2.zero;
        }

        // Reset auxiliary objects
        for (int i = 0; i < selectedObject.transform.childCount; i++)
        {
            var child = selectedObject.transform.GetChild(i);
            child.localPosition = new Vector3(0, 0, child.localPosition.z);
        }
    }

    public void AddWheelTorque(bool forward)
    {
        isForward = forward;
        isApplyingTorque = true;
    }

    public void StopWheelTorque()
    {
        isApplyingTorque = false;
    }

    public void ClearAllJoints()
    {
        // There is no null check here, so this must only be called while an object is selected.
        var joints = selectedObject.GetComponents<AnchoredJoint2D>();
        foreach (var item in joints)
        {
            Destroy(item);
        }

        // Reset auxiliary objects
        for (int i = 0; i < selectedObject.transform.childCount; i++)
        {
            var child = selectedObject.transform.GetChild(i);
            // Only children whose name contains ".local" are removed with the joints.
            if (child.gameObject.name.Contains(".local"))
            {
                Destroy(child.gameObject);
            }
        }
    }

    public void FollowSelectedObject()
    {
        if (selectedObject == null)
            return;

        objectToFollow = selectedObject.transform;
    }

    public void ToggleRemoteControl()
    {
        if (selectedObject == null)
            return;

        if (_remoteControlObjects.Contains(selectedObject))
        {
            _remoteControlObjects.Remove(selectedObject);
            MotorControlButton.sprite = MotorControlOnIcon;
        }
        else
        {
            _remoteControlObjects.Add(selectedObject);
            MotorControlButton.sprite = MotorControlOffIcon;
        }
    }

    public void OnMenuPlay()
    {
        MenuLogo.SetActive(false);
        MenuPlay.SetActive(false);
        UpperPanel.SetActive(true);
        AudioManager.HideButtons();
        isMenuVisible = false;
    }

    public void ToggleTutorial()
    {
        // Turning the tutorial off leaves the mode as Tutorial, so no tool acts until another one
        // is picked.
        currentEntityType = EntityType.Tutorial;
        isTutorial = !isTutorial;
        if (isTutorial)
        {
            SidePanel.SetActive(true);
            // The tutorial stops time but does not change isPhysicsPaused or the play icon;
            // turning it off runs time again unless the game is paused.
            SetTimeScale(0.0f);
        }
        else
        {
            SidePanel.SetActive(false);
            isOverSidePanel = false;
            SetTimeScale(isPhysicsPaused ? 0.0f : 1.0f);
        }

        StatusLabel.text = "Tutorial " + (isTutorial ? "on" : "off");
    }

    private bool IsTutorialEnabled()
    {
        return (isTutorial);
    }

    private void SetTimeScale(float value)
    {
        Time.timeScale = value;
        // Fixed step scales with time scale, giving 0.02 at 1 and 0.01 at 0.5, so the number of
        // physics steps per real second stays the same; at 0 it becomes 0.
        Time.fixedDeltaTime = 0.02f*Time.timeScale;
    }

    enum PhysicsMaterialProperty
    {
        Bounce, Friction
    }
    #endregion
}
