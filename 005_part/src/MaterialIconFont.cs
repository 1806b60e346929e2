using System.Drawing;

/// <summary>
/// The font of the icon glyphs on the views' buttons. The icon font is not part of the sources;
/// where it is not installed the system puts its default font in its place.
/// </summary>
public static class MaterialIconFont
{
    public const string FamilyName = "Material Symbols Outlined";

    public static Font Create(float size)
    {
        return new Font(FamilyName, size, FontStyle.Regular, GraphicsUnit.Point);
    }
}
