// Stand-in for Melmedex.UI.Toolkit.Drawing of the maker's UI toolkit (Melmedex.UI.Toolkit.dll):
// the sizes, points, rectangles and fonts the GUI passes to its controls.
namespace Melmedex.UI.Toolkit.Drawing
{
    public struct Size
    {
        public int Width;
        public int Height;

        public Size(int width, int height)
        {
            Width = width;
            Height = height;
        }
    }

    public struct Point
    {
        public int X;
        public int Y;

        public Point(int x, int y)
        {
            X = x;
            Y = y;
        }
    }

    public struct Rectangle
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;

        public Rectangle(int x, int y, int width, int height)
        {
            X = x;
            Y = y;
            Width = width;
            Height = height;
        }
    }

    public enum FontStyle
    {
        Regular = 0,
        Bold = 1
    }

    public class Font
    {
        public string FamilyName { get; private set; }
        public float PointSize { get; private set; }
        public FontStyle Style { get; private set; }

        public Font(string familyName, float pointSize, FontStyle style)
        {
            FamilyName = familyName;
            PointSize = pointSize;
            Style = style;
        }
    }
}
