using System.Drawing;

namespace GUILib
{
    /// <summary>
    /// The colours of the modern look, as colours and as brushes for owner-drawn rows.
    /// </summary>
    public static class ModernColors
    {
        /// <summary>
        /// The colours are plain values. Only the brushes below hold drawing objects.
        /// </summary>
        public static readonly Color Blue = Color.FromArgb(0, 120, 215);
        public static readonly Color LightGray = Color.FromArgb(235, 235, 235);
        public static readonly Color Red = Color.FromArgb(196, 43, 28);
        public static readonly Color SoftBlack = Color.FromArgb(40, 40, 40);

        /// <summary>
        /// The brushes are static and shared by every view that uses them. Disposing one would
        /// break all of its users.
        /// </summary>
        public static readonly Brush DataRowDefaultColor = new SolidBrush(Color.White);
        public static readonly Brush DataRowAlternativeColor = new SolidBrush(Color.FromArgb(245, 248, 252));
        public static readonly Brush DataDropdownRowDefaultColor = new SolidBrush(Color.FromArgb(232, 232, 232));
        public static readonly Brush DataDropdownRowAlternativeColor = new SolidBrush(Color.FromArgb(242, 242, 242));
        /// <summary>
        /// Used for highlighted rows in the trace view.
        /// </summary>
        public static readonly Brush DataRowHiglightColor = new SolidBrush(Color.FromArgb(204, 228, 247));
    }
}
