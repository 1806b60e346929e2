using System;
using System.Windows.Forms;

namespace MainProgram
{
    /// <summary>
    /// Starts the program: the main window, optionally with a configuration file to open.
    /// </summary>
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            log4net.Config.BasicConfigurator.Configure();
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new MainForm(args.Length > 0 ? args[0] : null));
        }
    }
}
