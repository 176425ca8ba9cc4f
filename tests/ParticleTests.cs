/*
 * The rules the jobs rest on, one dot at a time: the bounce at the edges, the push from the
 * pointer and the speed cap.
 */
using System.Drawing;
using Xunit;

public class ParticleTests
{
    private static readonly Rectangle Bounds = new Rectangle(0, 0, 800, 600);

    [Fact]
    public void EdgesReverseOnlyTheVelocityComponentThatCrossedThem()
    {
        var right = new Particle(799.5f, 300, 1, 0.5f);
        right.Update(Bounds, null);
        Assert.Equal(new PointF(-1, 0.5f), right.Velocity);

        var top = new Particle(300, 0.5f, 0.5f, -1);
        top.Update(Bounds, null);
        Assert.Equal(new PointF(0.5f, 1), top.Velocity);

        var inside = new Particle(300, 300, 1, -1);
        inside.Update(Bounds, null);
        Assert.Equal(new PointF(1, -1), inside.Velocity);
        Assert.Equal(new PointF(301, 299), inside.Position);

        // A dot left beyond the right edge by a smaller panel, already heading back, keeps going.
        var outside = new Particle(900, 300, -1, 0);
        outside.Update(Bounds, null);
        Assert.Equal(new PointF(-1, 0), outside.Velocity);
    }

    [Fact]
    public void PointerPushesAwayInsideTheRadiusOnly()
    {
        // 50 pixels away the push is 1 * (1 - 50 / 200) = 0.75, along the line from the pointer.
        var near = new Particle(150, 100, 0, 0);
        near.Update(Bounds, new PointF(100, 100));
        Assert.Equal(new PointF(0.75f, 0), near.Velocity);

        var far = new Particle(350, 100, 0, 0);
        far.Update(Bounds, new PointF(100, 100));
        Assert.Equal(new PointF(0, 0), far.Velocity);

        var under = new Particle(100, 100, 0, 0);
        under.Update(Bounds, new PointF(100, 100));
        Assert.Equal(new PointF(0, 0), under.Velocity);
    }

    [Fact]
    public void SpeedIsCappedAtTwoKeepingTheDirection()
    {
        Assert.Equal(new PointF(1.2f, 1.6f), new Particle(300, 300, 3, 4).Velocity);

        var pushed = new Particle(148, 100, 2, 0);
        pushed.Update(Bounds, new PointF(100, 100));
        Assert.Equal(new PointF(2, 0), pushed.Velocity);
    }
}
