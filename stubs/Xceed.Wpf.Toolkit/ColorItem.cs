// Stand-in for Xceed.Wpf.Toolkit (no package registry here serves it): a named colour of a colour
// picker palette.
using System.Windows.Media;

namespace Xceed.Wpf.Toolkit
{
    public class ColorItem
    {
        public ColorItem(Color? color, string name)
        {
            Color = color;
            Name = name;
        }

        public Color? Color { get; }

        /// <summary>
        /// Shown as the swatch's tool tip.
        /// </summary>
        public string Name { get; }
    }
}
