using System.Collections.Generic;
using System.Drawing;

/// <summary>
/// The font of the icon glyphs on the views' buttons, made once per size and shared by every
/// button. The icon font is not part of the sources; where it is not installed the system puts
/// its default font in its place.
/// </summary>
public static class MaterialIconFont
{
    public const string FamilyName = "Material Symbols Outlined";

    private static readonly Dictionary<float, Font> _fonts = new Dictionary<float, Font>();

    public static Font Create(float size)
    {
        Font font;
        if (!_fonts.TryGetValue(size, out font))
        {
            font = new Font(FamilyName, size, FontStyle.Regular, GraphicsUnit.Point);
            _fonts[size] = font;
        }
        return font;
    }
}
