using System.Drawing;

namespace GraphControl.Properties
{
    /// <summary>
    /// Images of the graph view. The art is not part of the sources, so each is a blank 24×24
    /// placeholder, made once.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap _print;
        private static Bitmap _settings;

        /// <summary>
        /// Print button of the print preview.
        /// </summary>
        internal static Bitmap icon_print_24_24
        {
            get { return _print ?? (_print = new Bitmap(24, 24)); }
        }

        /// <summary>
        /// Printer settings button of the print preview.
        /// </summary>
        internal static Bitmap icon_settings_24x24
        {
            get { return _settings ?? (_settings = new Bitmap(24, 24)); }
        }
    }
}
