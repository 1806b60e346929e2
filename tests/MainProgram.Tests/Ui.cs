using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;

namespace MainProgram.Tests
{
    internal static class Ui
    {
        /// <summary>
        /// Runs the message loop until done is true or the time is up.
        /// </summary>
        public static void Pump(Func<bool> done, int timeoutMs = 10000)
        {
            Stopwatch watch = Stopwatch.StartNew();
            while (!done() && watch.ElapsedMilliseconds < timeoutMs)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }
    }
}
