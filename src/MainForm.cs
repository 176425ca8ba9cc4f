/*
 * The program's window and its start. A panel fills the client area, and the ParticleSystem is made
 * on it once the client size is set, since it places the dots from the panel's size. Main runs the
 * form.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

public class MainForm : Form
{
    public readonly Panel Canvas;

    public MainForm()
    {
        Text = "Particles";
        ClientSize = new Size(800, 600);
        Canvas = new Panel { Dock = DockStyle.Fill };
        Controls.Add(Canvas);
        new ParticleSystem(Canvas);
    }

    [STAThread]
    public static void Main()
    {
        Application.Run(new MainForm());
    }
}
