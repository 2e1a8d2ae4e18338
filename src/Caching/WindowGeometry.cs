using System.Drawing;
using System.Globalization;

namespace Caching
{
    /// <summary>
    /// The main window's size and location, saved as "x,y,width,height".
    /// </summary>
    internal class WindowGeometry
    {
        internal Size Size;
        internal Point Location;

        internal WindowGeometry(Size size, Point location)
        {
            Size = size;
            Location = location;
        }

        internal WindowGeometry(string text)
        {
            string[] parts = text.Split(',');
            Location = new Point(int.Parse(parts[0], CultureInfo.InvariantCulture), int.Parse(parts[1], CultureInfo.InvariantCulture));
            Size = new Size(int.Parse(parts[2], CultureInfo.InvariantCulture), int.Parse(parts[3], CultureInfo.InvariantCulture));
        }

        internal string Serialize()
        {
            return string.Join(",", Location.X, Location.Y, Size.Width, Size.Height);
        }
    }
}
