/*
 * Owns the dots, a Windows Forms timer and the panel's event handlers. Each tick advances every
 * dot within the panel's current size, passing the last pointer position, and then requests a
 * repaint. Paint clears the panel, draws the dots, and draws fading lines between dots closer than
 * MaxDistance and from dots to the pointer. The mouse handlers set or clear _mousePosition, which
 * both Update and Paint read. Ticks, painting and mouse events all run on the UI thread.
 * The timer is disposed with the panel.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

public class ParticleSystem
{
    private readonly Timer _timer;
    private readonly List<Particle> _particles;
    private readonly Random _random;
    private readonly Panel _canvas;
    /// <summary>
    /// Null while the pointer is off the panel; then there is no push and no pointer lines.
    /// </summary>
    private PointF? _mousePosition;

    /// <summary>
    /// Line cutoff in pixels, also the scale for fading the lines.
    /// </summary>
    private const int MaxDistance = 100;

    public ParticleSystem(Panel canvas, int particleCount = 50)
    {
        _canvas = canvas;
        _particles = new List<Particle>();
        _random = new Random();

        // Dots are placed using the panel's size when the object is constructed.
        for (int i = 0; i < particleCount; i++)
        {
            _particles.Add(CreateRandomParticle());
        }

        _timer = new Timer
        {
            Interval = 16
        };
        _timer.Tick += OnTick;
        _timer.Start();

        _canvas.Paint += OnPaint;
        _canvas.MouseMove += OnMouseMove;
        _canvas.MouseLeave += OnMouseLeave;
        // A running timer would keep ticking, and keep this system and the panel alive, once the
        // panel is closed.
        _canvas.Disposed += (sender, e) => _timer.Dispose();
    }

    private Particle CreateRandomParticle()
    {
        float x = _random.Next(0, _canvas.Width);
        float y = _random.Next(0, _canvas.Height);
        // Each component falls in [-1, 1), so the starting speed is below about 1.42, under
        // MaxSpeed.
        float velocityX = (float)_random.NextDouble() * 2f - 1f;
        float velocityY = (float)_random.NextDouble() * 2f - 1f;
        return new Particle(x, y, velocityX, velocityY);
    }

    private void OnTick(object sender, EventArgs e)
    {
        // Rebuilt every tick so a resized panel changes where the dots bounce.
        Rectangle bounds = new Rectangle(0, 0, _canvas.Width, _canvas.Height);
        foreach (var particle in _particles)
        {
            particle.Update(bounds, _mousePosition);
        }
        // Queues a Paint instead of drawing at once.
        _canvas.Invalidate();
    }

    private void OnPaint(object sender, PaintEventArgs e)
    {
        e.Graphics.Clear(Color.FromArgb(255, 64, 0, 64)); // Dark purple background

        Color particleColor = Color.FromArgb(255, 200, 0, 200); // Magenta particles

        using (var brush = new SolidBrush(particleColor))
        {
            foreach (var particle in _particles)
            {
                // Offsetting by 2 centres the 4-pixel circle on the position.
                e.Graphics.FillEllipse(brush, particle.Position.X - 2, particle.Position.Y - 2, 4, 4);
            }
        }

        using (var pen = new Pen(particleColor, 1))
        {
            for (int i = 0; i < _particles.Count; i++)
            {
                // Starting at i + 1 checks each pair once: 50 dots give 1225 checks.
                for (int j = i + 1; j < _particles.Count; j++)
                {
                    float distance = Distance(_particles[i].Position, _particles[j].Position);
                    if (distance < MaxDistance)
                    {
                        // Opacity fades linearly with distance: 25 pixels gives 255 * 0.75 = 191
                        // after truncation. The single pen gets a new colour before each line.
                        int lineAlpha = (int)(255 * (1 - distance / MaxDistance));
                        pen.Color = Color.FromArgb(lineAlpha, 150, 0, 150); // Purple lines
                        e.Graphics.DrawLine(pen, _particles[i].Position, _particles[j].Position);
                    }
                }

                if (_mousePosition != null)
                {
                    float distanceToMouse = Distance(_particles[i].Position, _mousePosition.Value);
                    if (distanceToMouse < MaxDistance)
                    {
                        int lineAlpha = (int)(255 * (1 - distanceToMouse / MaxDistance));
                        pen.Color = Color.FromArgb(lineAlpha, 60, 179, 113); // Medium sea green lines
                        e.Graphics.DrawLine(pen, _particles[i].Position, _mousePosition.Value);
                    }
                }
            }
        }
    }

    private void OnMouseMove(object sender, MouseEventArgs e)
    {
        // Stored in panel client coordinates, the same space as the dot positions.
        _mousePosition = new PointF(e.X, e.Y);
    }

    private void OnMouseLeave(object sender, EventArgs e)
    {
        _mousePosition = null;
    }

    private static float Distance(PointF a, PointF b)
    {
        float dx = a.X - b.X;
        float dy = a.Y - b.Y;
        return (float)Math.Sqrt(dx * dx + dy * dy);
    }
}
