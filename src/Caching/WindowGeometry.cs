using System.Drawing;
using System.Globalization;

namespace Caching
{
    /// <summary>
    /// The main window's size and location, saved as "x,y,width,height".
    /// </summary>
    internal class ee
    {
        internal Size Size;
        internal Point bcf;

        internal ee(Size size, Point location)
        {
            Size = size;
            bcf = location;
        }

        internal ee(string text)
        {
            string[] parts = text.Split(',');
            bcf = new Point(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture));
            Size = new Size(int.Parse(parts[2], CultureInfo.InvariantCulture), int.Parse(parts[3], CultureInfo.InvariantCulture));
        }

        internal string bci()
        {
            return string.Join(",", bcf.X, bcf.Y, Size.Width, Size.Height);
        }
    }
}
