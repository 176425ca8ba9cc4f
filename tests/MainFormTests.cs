/*
 * One test a job, through the program's own window: each shows the form under Xvfb, lets its timer
 * run, and reads the painted panel. The form is placed away from Xvfb's pointer, so only the
 * pointer events a test raises reach the panel. Dots are magenta, lines over the background are
 * purple, and only the lines to the pointer have any green in them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

public class MainFormTests
{
    private static MainForm ShowForm()
    {
        var form = new MainForm { StartPosition = FormStartPosition.Manual, Location = new Point(700, 0) };
        form.Show();
        Pump(300);
        return form;
    }

    private static void Pump(int milliseconds)
    {
        var clock = Stopwatch.StartNew();
        while (clock.ElapsedMilliseconds < milliseconds)
        {
            Application.DoEvents();
            System.Threading.Thread.Sleep(1);
        }
    }

    private static Bitmap Snapshot(Control panel)
    {
        var picture = new Bitmap(panel.Width, panel.Height);
        panel.DrawToBitmap(picture, new Rectangle(0, 0, panel.Width, panel.Height));
        return picture;
    }

    /// <summary>
    /// Lists the pixels of the picture whose colour passes the test.
    /// </summary>
    private static List<Point> Find(Bitmap picture, Func<Color, bool> test)
    {
        var found = new List<Point>();
        for (int x = 0; x < picture.Width; x++)
        {
            for (int y = 0; y < picture.Height; y++)
            {
                if (test(picture.GetPixel(x, y)))
                {
                    found.Add(new Point(x, y));
                }
            }
        }
        return found;
    }

    /// <summary>
    /// Magenta, or a purple line drawn over magenta; lines over the background stay below 150.
    /// </summary>
    private static bool IsDot(Color c)
    {
        return c.G == 0 && c.R == c.B && c.R >= 150;
    }

    /// <summary>
    /// Counts the groups of touching pixels, one a dot unless dots overlap.
    /// </summary>
    private static int Groups(List<Point> pixels)
    {
        var left = new HashSet<Point>(pixels);
        int groups = 0;
        while (left.Count > 0)
        {
            groups++;
            var reached = new Stack<Point>();
            reached.Push(left.First());
            left.Remove(reached.Peek());
            while (reached.Count > 0)
            {
                Point p = reached.Pop();
                foreach (var next in new[] { new Point(p.X + 1, p.Y), new Point(p.X - 1, p.Y), new Point(p.X, p.Y + 1), new Point(p.X, p.Y - 1) })
                {
                    if (left.Remove(next))
                    {
                        reached.Push(next);
                    }
                }
            }
        }
        return groups;
    }

    private static bool IsGreen(Color c)
    {
        return c.G > 0;
    }

    private static void RaisePointer(Control panel, string handler, EventArgs e)
    {
        typeof(Control).GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(panel, new object[] { e });
    }

    [Fact]
    public void WindowShowsDotsSpreadOverThePanelJoinedByFadingLinesAndMovesThem()
    {
        using (var form = ShowForm())
        {
            Bitmap picture = Snapshot(form.Canvas);
            int background = Find(picture, c => c == Color.FromArgb(64, 0, 64)).Count;
            Assert.True(background > picture.Width * picture.Height * 9 / 10);
            List<Point> dots = Find(picture, IsDot);
            Assert.InRange(Groups(dots), 45, 55);
            foreach (var quarter in new[] { new Point(0, 0), new Point(400, 0), new Point(0, 300), new Point(400, 300) })
            {
                Assert.Contains(dots, dot => new Rectangle(quarter, new Size(400, 300)).Contains(dot));
            }
            Assert.NotEmpty(Find(picture, c => c.G == 0 && c.R == c.B && c.R > 64 && c.R < 150));

            Pump(200);
            Assert.NotEqual(dots, Find(Snapshot(form.Canvas), IsDot));
        }
    }

    [Fact]
    public void DotsBounceAtTheEdgesOfTheResizedPanel()
    {
        using (var form = ShowForm())
        {
            form.ClientSize = new Size(1000, 800);
            // Dots start within 800 x 600; with the new edges some soon pass the old ones.
            var clock = Stopwatch.StartNew();
            while (!Find(Snapshot(form.Canvas), IsDot).Any(dot => dot.X > 802 || dot.Y > 602))
            {
                Assert.True(clock.ElapsedMilliseconds < 20000);
                Pump(200);
            }
        }
    }

    [Fact]
    public void PointerDrawsGreenLinesUntilItLeavesAndPushesDotsAway()
    {
        using (var form = ShowForm())
        {
            Bitmap picture = Snapshot(form.Canvas);
            Assert.Empty(Find(picture, IsGreen));
            Point pointer = Find(picture, IsDot).First(dot => dot.X > 150 && dot.X < 650 && dot.Y > 150 && dot.Y < 450);
            var move = new MouseEventArgs(MouseButtons.None, 0, pointer.X, pointer.Y, 0);
            RaisePointer(form.Canvas, "OnMouseMove", move);
            Pump(100);
            Assert.NotEmpty(Find(Snapshot(form.Canvas), IsGreen));

            RaisePointer(form.Canvas, "OnMouseLeave", EventArgs.Empty);
            Pump(100);
            Assert.Empty(Find(Snapshot(form.Canvas), IsGreen));

            // Without the push, about five dots would lie within 120 pixels of the pointer.
            RaisePointer(form.Canvas, "OnMouseMove", move);
            Pump(2500);
            Assert.DoesNotContain(Find(Snapshot(form.Canvas), IsDot), dot => Math.Pow(dot.X - pointer.X, 2) + Math.Pow(dot.Y - pointer.Y, 2) < 120 * 120);
        }
    }
}
