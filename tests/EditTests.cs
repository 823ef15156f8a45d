using UnityEngine;
using Xunit;
using static Playing;

/// <summary>
/// The Edit tool and the side panel's commands on a selected body.
/// </summary>
public class EditTests
{
    [Fact]
    public void TapSelectsDragMovesAndEmptyTapDeselects()
    {
        var game = Start(TwoCircles);
        var body = Bodies()[0];
        var material = body.GetComponent<Renderer>().sharedMaterial;
        var controller = game.Play(Tap(200, 200), "drag 225 200").Scene.Controller;
        Assert.Same(controller.SelectedObjectMaterial, body.GetComponent<Renderer>().sharedMaterial);
        Assert.True(controller.SidePanel.activeSelf);
        Assert.False(controller.SpringControls.gameObject.activeSelf);
        Assert.Equal((30f, 0.4f), (controller.MassSlider.value, controller.FrictionSlider.value));
        // With time running, the drag gives the body a velocity of (4, 0) instead of moving it.
        Near(new Vector2(4, 0), body.velocity);
        Near(game.World(200, 200), body.transform.position);

        game.Play("up 225 200", "TogglePhysics", "down 200 200", "drag 225 200", "up 225 200");
        // Once TogglePhysics has stopped time, the same 25-pixel drag moves the body by 1 unit.
        Near(game.World(200, 200) + new Vector3(1, 0), body.transform.position);

        game.Play("down 400 100", "up 400 100");
        Assert.Same(material, body.GetComponent<Renderer>().sharedMaterial);
        Assert.False(controller.SidePanel.activeSelf);
    }

    [Fact]
    public void PropertiesChangeTheSelectedBodyOnly()
    {
        Start(TwoCircles, Tap(200, 200), "OnMassChange 12", "OnBounceChange 0.5", "OnFrictionChange 0.1", "OnTimeChange 0.5");
        var (selected, other) = (Bodies()[0], Bodies()[1]);
        Assert.Equal((12f, 30f), (selected.mass, other.mass));
        var material = selected.GetComponent<Collider2D>().sharedMaterial;
        Assert.Equal((0.5f, 0.1f), (material.bounciness, material.friction));
        // The other body keeps PhysicsMaterial2D's defaults, bounciness 0 and friction 0.4, so the
        // two bodies do not share one material.
        Assert.Equal((0f, 0.4f), (other.GetComponent<Collider2D>().sharedMaterial.bounciness, other.GetComponent<Collider2D>().sharedMaterial.friction));
        // OnTimeChange scales both values: 0.5 gives timeScale 0.5 and a fixed step of 0.02 × 0.5
        // = 0.01.
        Assert.Equal((0.5f, 0.01f), (Time.timeScale, Time.fixedDeltaTime));
    }

    [Fact]
    public void LockDuplicateAndDelete()
    {
        var game = Start("SetCurrentEntityType 2\ndown 200 200\ndrag 300 200\nup 300 200");
        var body = Bodies()[0];
        var material = body.GetComponent<Renderer>().sharedMaterial;
        var controller = game.Play(Tap(200, 200), "ToggleSelectedObjectStatic").Scene.Controller;
        Assert.True(body.isKinematic);
        Assert.Same(controller.UnlockIcon, controller.LockButton.sprite);
        game.Play("ToggleSelectedObjectStatic");
        Assert.False(body.isKinematic);
        Assert.Same(controller.LockIcon, controller.LockButton.sprite);

        game.Play("ToggleDuplication", "down 300 100", "up 300 100");
        Assert.Same(controller.NoDuplicateIcon, controller.DuplicateButton.sprite);
        var copy = Bodies()[1];
        Near(game.World(300, 100), copy.transform.position);
        // The copy carries the original's own material, not the selection material the original
        // shows.
        Assert.Same(material, copy.GetComponent<Renderer>().sharedMaterial);

        game.Play("ToggleDuplication", "DeleteSelectedObject");
        // DeleteSelectedObject removes the original, which is still selected, and leaves the copy.
        Assert.Same(copy, Assert.Single(Bodies()));
        Assert.False(controller.SidePanel.activeSelf);
    }

    [Fact]
    public void ResetAndClearTheSelectedBodysJoints()
    {
        var game = Start(TwoCircles, Draw(4, 205, 205, 500, 200), Draw(4, 500, 200, 195, 195), Tap(200, 200));
        var body = Bodies()[0];
        // The joints were drawn 5 pixels off the circle's centre, so the anchor starts away from
        // zero.
        Assert.NotEqual(Vector2.zero, body.GetComponent<AnchoredJoint2D>().anchor);
        game.Play("ResetSelectedObjectAnchorAxis");
        Near(Vector2.zero, body.GetComponent<AnchoredJoint2D>().anchor);
        Near(Vector2.zero, body.transform.GetChild(0).localPosition);
        Near(Vector2.zero, body.transform.GetChild(1).localPosition);

        game.Play("ClearAllJoints");
        Assert.Empty(body.GetComponents<AnchoredJoint2D>());
        // After clearing, no joints remain and one child is left, whose name ends in .remote.
        Assert.Equal(1, body.transform.childCount);
        Assert.EndsWith(".remote", body.transform.GetChild(0).gameObject.name);
    }

    [Fact]
    public void CameraFollowsTheSelectedBodyUntilAPanPress()
    {
        var game = Start("SetCurrentEntityType 2\ndown 200 200\ndrag 300 200\nup 300 200", Tap(200, 200), "FollowSelectedObject");
        var body = Bodies()[0];
        var camera = game.Scene.Camera.transform;
        Near(new Vector2(body.transform.position.x, -1), camera.position);

        game.Play("SetCurrentEntityType 0");
        body.transform.position = new Vector3(150, 20, 0);
        game.Play("frame 1");
        // Moved to x 150, the body pulls the camera only as far as x 110, the same horizontal
        // limit panning reaches.
        Near(new Vector2(110, 20), camera.position);

        game.Play("down 400 240", "up 400 240");
        body.transform.position = new Vector3(50, 30, 0);
        game.Play("frame 1");
        // A pan press ends following, so moving the body again leaves the camera where it was.
        Near(new Vector2(110, 20), camera.position);
    }

    [Fact]
    public void WheelTurnsSelectedAndRemoteBodiesWhileRunningAndRotatesWhilePaused()
    {
        var game = Start(TwoCircles, Tap(500, 200), "ToggleRemoteControl");
        Assert.Same(game.Scene.Controller.MotorControlOffIcon, game.Scene.Controller.MotorControlButton.sprite);
        game.Play("down 200 200", "up 200 200", "OnTorqueChange 60", "AddWheelTorque true");
        var (selected, remote) = (Bodies()[0], Bodies()[1]);
        // AddTorque with ForceMode2D.Force adds torque × fixedDeltaTime / mass, here 60 × 0.02 /
        // 30 = 0.04, for the selected and the remote body alike.
        Assert.Equal(60 * 0.02f / 30, selected.angularVelocity, 5);
        Assert.Equal(60 * 0.02f / 30, remote.angularVelocity, 5);

        game.Play("StopWheelTorque", "TogglePhysics", "AddWheelTorque false");
        Assert.Equal(60 * 0.02f / 30, selected.angularVelocity, 5);
        // With time stopped, the wheel turns the selected body directly by −2 degrees, read back
        // as 358; its angular velocity stays the same, and the remote body does not turn.
        Assert.Equal(358, selected.transform.rotation.eulerAngles.z, 3);
        Assert.Equal(0, remote.transform.rotation.eulerAngles.z);

        game.Play("StopWheelTorque");
        Assert.Equal(358, selected.transform.rotation.eulerAngles.z, 3);
    }
}
