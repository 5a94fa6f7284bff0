/*
 * Holds an ordered, growable collection of DiagramLine items. Adding, removing, indexing and
 * enumerating all come from the inherited List<DiagramLine>. A static palette of colors is
 * attached to the type and shared by every instance.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace umsr_port.Controls.Diagram
{
    /// <summary>
    /// Represents a list of DiagramLines
    /// </summary>
    public class DiagramLineList : List<DiagramLine>
    {
        /// <summary>
        /// Creates an empty list with the base list's default capacity.
        /// </summary>
        public DiagramLineList()
        {

        }

        /// <summary>
        /// One array shared by all instances, with 30 entries, so valid indexes run from 0 to 29.
        /// Because the field is public and not readonly, any code can replace the array or change
        /// its entries.
        /// </summary>
        public static Color[] colors = new Color[]
        {
            Colors.Black,
            Colors.Blue,
            Colors.Crimson,
            Colors.DarkCyan,
            Colors.DarkGreen,
            Colors.BlueViolet,
            Colors.Brown,
            Colors.Green,
            Colors.Gray,
            Colors.Maroon,
            Colors.SteelBlue,
            Colors.Red,
            Colors.Teal,
            Colors.YellowGreen,
            Colors.LightSalmon,
            Colors.Magenta,
            Colors.Goldenrod,
            Colors.IndianRed,
            Colors.MediumSpringGreen,
            Colors.MediumSlateBlue,
            Colors.DarkOrchid,
            Colors.DarkOrange,
            Colors.DarkKhaki,
            Colors.DarkMagenta,
            Colors.Coral,
            Colors.Chocolate,
            Colors.DimGray,
            Colors.Lime,
            Colors.Indigo,
            Colors.IndianRed,
        };
    }
}
