using System.Linq;
using UnityEngine;
using Xunit;
using static Playing;

/// <summary>
/// The drawing tools, the joint lines and the panels that stop them, played as the program plays.
/// </summary>
public class DrawingTests
{
    [Fact]
    public void CircleIsPlacedAtThePressScaledByTheDragThenMadeDynamic()
    {
        // The drag from (200, 200) to (260, 280) is 100 pixels long, a 3-4-5 triangle, and the
        // circle's scale is 1 at that length.
        var game = Start("SetCurrentEntityType 2", "down 200 200", "drag 260 280");
        var body = Assert.Single(Bodies());
        Near(game.World(200, 200), body.transform.position);
        Assert.Equal(1f, body.transform.localScale.x, 3);
        Assert.True(body.isKinematic);

        game.Play("up 260 280");
        Assert.False(body.isKinematic);
        Assert.Equal(30, body.mass);
        Assert.Contains(body.GetComponent<Renderer>().sharedMaterial, game.Scene.Controller.Materials);
        // AudioSource.playCount counts Play calls, so one finished drawing has played twice; after
        // ToggleSound the next drawing must add none.
        Assert.Equal(2, game.Scene.Sound.Sound.playCount);

        game.Play("ToggleSound", Draw(2, 500, 200, 550, 200));
        Assert.Equal(2, Bodies().Length);
        Assert.Equal(2, game.Scene.Sound.Sound.playCount);
    }

    [Fact]
    public void BoxHasATwoTriangleQuadScaledOnEachAxis()
    {
        var game = Start(Draw(3, 200, 200, 300, 250));
        var body = Assert.Single(Bodies());
        Near(game.World(200, 200), body.transform.position);
        // The 100 by 50 pixel drag gives a scale of 3 by 1.5, each axis on its own.
        Near(new Vector2(3, 1.5f), body.transform.localScale);
        Assert.Equal(30, body.mass);
        var mesh = body.GetComponent<MeshFilter>().mesh;
        Near(new Vector2(-0.5f, 0.5f), mesh.vertices[0]);
        Near(new Vector2(0.5f, -0.5f), mesh.vertices[2]);
        // Two triangles over four corners use six indices, so two of the corners are shared along
        // a diagonal.
        Assert.Equal(new[] { 0, 1, 2, 3 }, mesh.triangles.Distinct().OrderBy(i => i));
        Assert.Equal(6, mesh.triangles.Length);
    }

    [Fact]
    public void FreeformStrokeBecomesAPolygonAtItsFirstPoint()
    {
        var game = Start("SetCurrentEntityType 1", "down 100 300", "drag 200 300", "drag 200 350", "up 100 350");
        var body = Assert.Single(Bodies());
        var first = game.World(100, 300);
        Near(first, body.transform.position);
        var path = body.GetComponent<PolygonCollider2D>().points;
        // Each point of the stroke is stored relative to the first, so path[2] is the third point
        // minus the body's position.
        Assert.Equal(4, path.Length);
        Near((Vector2)game.World(200, 350) - (Vector2)first, path[2]);
        Assert.Equal(4, body.mass);
        Assert.Equal(6, body.GetComponent<MeshFilter>().mesh.triangles.Length);
        Assert.Empty(Lines());

        // A stroke that runs along one horizontal line leaves no new body and no leftover line.
        game.Play("down 500 100", "drag 550 100", "up 550 100");
        Assert.Single(Bodies());
        Assert.Empty(Lines());
    }

    [Fact]
    public void JointLinksTwoBodiesInTheirLocalSpaceOrPinsToTheWorld()
    {
        var game = Start(Draw(2, 200, 200, 400, 200), Draw(2, 500, 200, 600, 200), Draw(4, 205, 200, 510, 205));
        var (a, b) = (Bodies()[0], Bodies()[1]);
        var joint = Assert.Single(a.GetComponents<DistanceJoint2D>());
        var start = game.World(205, 200);
        var end = game.World(510, 205);
        Assert.Same(b, joint.connectedBody);
        // The first circle came from a 200-pixel drag, twice the 100 pixels that give scale 1, so
        // its local anchor is the world offset halved; the second circle's 100-pixel drag leaves
        // its offset as it is.
        Near(new Vector2((start.x - a.transform.position.x) / 2, 0), joint.anchor);
        Near(end - b.transform.position, joint.connectedAnchor);
        Assert.Equal(Vector2.Distance(start, end), joint.distance, 3);
        Assert.Same(game.Scene.Controller.GetComponent<LineCollection>().JointMaterial, Assert.Single(Lines()).sharedMaterial);

        // The first line starts on the first circle and ends on empty space, so it pins to that
        // world point; the second starts on nothing, and the counts below show that it adds no
        // joint.
        game.Play(Draw(4, 195, 200, 300, 350), Draw(4, 600, 100, 200, 200));
        var pin = a.GetComponents<DistanceJoint2D>()[1];
        Assert.Null(pin.connectedBody);
        Near(game.World(300, 350), pin.connectedAnchor);
        Assert.Equal(2, Bodies().Sum(body => body.GetComponents<AnchoredJoint2D>().Length));
        Assert.Equal(2, Lines().Length);
    }

    [Fact]
    public void SpringsAreSoftAndTheirSlidersChangeEverySpringOfTheBody()
    {
        var game = Start(TwoCircles, Draw(5, 205, 200, 505, 200), Draw(5, 195, 200, 495, 200));
        var springs = Bodies()[0].GetComponents<SpringJoint2D>();
        Assert.Equal(2, springs.Length);
        Assert.All(springs, spring => Assert.Same(Bodies()[1], spring.connectedBody));
        // Both strokes start on the first circle and end on the second, and each spring gets
        // damping 0.6 and frequency 1.5.
        Assert.All(springs, spring => Assert.Equal((0.6f, 1.5f), (spring.dampingRatio, spring.frequency)));
        Assert.All(Lines(), line => Assert.Same(game.Scene.Controller.GetComponent<LineCollection>().SpringMaterial, line.sharedMaterial));

        var controller = game.Play(Tap(500, 200), "down 200 200", "up 200 200").Scene.Controller;
        Assert.True(controller.SpringControls.gameObject.activeSelf);
        Assert.Equal((1.5f, 0.6f), (controller.FrequencySlider.value, controller.DampingSlider.value));
        game.Play("OnFrequencyChange 3", "OnDampingChange 0.2");
        Assert.All(springs, spring => Assert.Equal((0.2f, 3f), (spring.dampingRatio, spring.frequency)));
    }

    [Fact]
    public void JointLineFollowsItsAnchorsAndGoesWithItsBody()
    {
        var game = Start(TwoCircles, Draw(4, 205, 200, 500, 200));
        var before = Lines()[0].GetPosition(0);
        game.Play("TogglePhysics", Tap(200, 200), "down 200 200", "drag 250 200", "up 250 200");
        Near(before + new Vector3(2, 0), Lines()[0].GetPosition(0));

        // Deleting the second body also removes the joint line; the extra frame lets destroys
        // queued during the frame run at its end, as RunFrame does.
        game.Play("down 500 200", "up 500 200", "DeleteSelectedObject", "frame 1");
        Assert.Single(Bodies());
        Assert.Empty(Lines());
    }

    [Fact]
    public void PanelsEndADrawingAndStartNone()
    {
        var game = Start("SetCurrentEntityType 2", "down 200 200", "drag 300 200", "drag 300 450", "up 300 450");
        var body = Assert.Single(Bodies());
        Assert.False(body.isKinematic);
        // The drag passes (300, 200), which gives scale 1, and then ends on a panel; the circle
        // keeps that scale and is released as a dynamic body.
        Assert.Equal(1f, body.transform.localScale.x, 3);

        game.Play("down 300 450", "drag 300 300", "up 300 300");
        Assert.Single(Bodies());

        var controller = game.Play(Tap(200, 200), "down 700 200", "up 700 200").Scene.Controller;
        // A press at x 700 lands on the side panel, so the selection and its material stay.
        Assert.True(controller.SidePanel.activeSelf);
        Assert.Same(controller.SelectedObjectMaterial, body.GetComponent<Renderer>().sharedMaterial);
    }
}
