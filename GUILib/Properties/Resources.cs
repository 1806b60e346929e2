using System.Drawing;

namespace GUILib.Properties
{
    /// <summary>
    /// Images of the views. The art is not part of the sources, so each is a blank 16×16
    /// placeholder, made once.
    /// </summary>
    internal static class Resources
    {
        private static Bitmap _addCircle;
        private static Bitmap _doNotDisturbOn;

        /// <summary>
        /// Mark of a message that can be opened.
        /// </summary>
        internal static Bitmap add_circle_16dp_46152F_FILL0_wght700_GRAD200_opsz20
        {
            get { return _addCircle ?? (_addCircle = new Bitmap(16, 16)); }
        }

        /// <summary>
        /// Mark of an opened message.
        /// </summary>
        internal static Bitmap do_not_disturb_on_16dp_46152F_FILL0_wght700_GRAD200_opsz20
        {
            get { return _doNotDisturbOn ?? (_doNotDisturbOn = new Bitmap(16, 16)); }
        }
    }
}
