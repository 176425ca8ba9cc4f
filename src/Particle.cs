/*
 * Moves one dot per animation step. Update adds the velocity to the position and reverses a
 * velocity component when the dot reaches or lies beyond an edge of the given bounds while moving
 * outward, so a dot left outside by smaller bounds comes back. When a pointer position is
 * given, it then pushes the dot away from it, harder the closer it is. Finally it caps the speed.
 */
using System;
using System.Drawing;

public class Particle
{
    public PointF Position;
    public PointF Velocity;

    /// <summary>
    /// Upper limit on speed in pixels per step; capping keeps the direction.
    /// </summary>
    private const float MaxSpeed = 2.0f;

    public Particle(float x, float y, float velocityX, float velocityY)
    {
        Position = new PointF(x, y);
        Velocity = new PointF(velocityX, velocityY);
        // Starting velocities get the same cap, so speed never exceeds MaxSpeed.
        ClampVelocity();
    }

    public void Update(Rectangle bounds, PointF? mousePosition, float interactionRadius = 200, float repelStrength = 1.0f)
    {
        // Update position
        Position = new PointF(Position.X + Velocity.X, Position.Y + Velocity.Y);

        // Check horizontal boundaries
        if ((Position.X <= bounds.Left && Velocity.X < 0) || (Position.X >= bounds.Right && Velocity.X > 0))
        {
            Velocity = new PointF(-Velocity.X, Velocity.Y);
        }

        // Check vertical boundaries
        if ((Position.Y <= bounds.Top && Velocity.Y < 0) || (Position.Y >= bounds.Bottom && Velocity.Y > 0))
        {
            Velocity = new PointF(Velocity.X, -Velocity.Y);
        }

        // Repel from mouse position
        if (mousePosition != null)
        {
            float distanceX = Position.X - mousePosition.Value.X;
            float distanceY = Position.Y - mousePosition.Value.Y;
            float distance = (float)Math.Sqrt(distanceX * distanceX + distanceY * distanceY);

            if (distance < interactionRadius && distance > 0)
            {
                // The push falls linearly from repelStrength at the pointer to zero at
                // interactionRadius. With the defaults, a dot 50 away gets 1 * (1 - 50/200) = 0.75
                // added along the unit vector pointing away from the pointer. The distance > 0
                // check avoids dividing by zero.
                float repelFactor = repelStrength * (1 - distance / interactionRadius);
                Velocity = new PointF(Velocity.X + repelFactor * distanceX / distance,
                                     Velocity.Y + repelFactor * distanceY / distance);
            }
        }

        ClampVelocity();
    }

    private void ClampVelocity()
    {
        float speed = (float)Math.Sqrt(Velocity.X * Velocity.X + Velocity.Y * Velocity.Y);
        if (speed > MaxSpeed)
        {
            // Example: velocity (3, 4) has speed 5, ratio 0.4, giving (1.2, 1.6).
            float ratio = MaxSpeed / speed;
            Velocity = new PointF(Velocity.X * ratio, Velocity.Y * ratio);
        }
    }
}
