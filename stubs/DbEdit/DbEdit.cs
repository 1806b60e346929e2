// Stand-in for the external database editor (a separate Windows program) that the database
// dialog's Edit button starts with a database file: it opens the file it is given and shows its
// text, read-only.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace DbEdit
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Form window = new Form();
            window.ClientSize = new Size(800, 600);
            TextBox text = new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, WordWrap = false, Dock = DockStyle.Fill, Font = new Font(FontFamily.GenericMonospace, 9) };
            window.Controls.Add(text);
            if (args.Length == 0)
            {
                window.Text = "Database Editor";
            }
            else
            {
                window.Text = Path.GetFileName(args[0]) + " - Database Editor";
                try
                {
                    text.Text = File.ReadAllText(args[0]).Replace("\r\n", "\n").Replace("\n", Environment.NewLine);
                }
                catch (Exception ex)
                {
                    text.Text = "Cannot open " + args[0] + ": " + ex.Message;
                }
            }
            Application.Run(window);
        }
    }
}
