using System.Collections.ObjectModel;
using System.Windows.Media;

namespace drarotor
{
    /// <summary>
    /// The diagram lines of one log database, in column order.
    /// </summary>
    public class MDDiagramLines : ObservableCollection<MDDiagramLine>
    {
        // One colour per line id; ids past 30 start over (colors[id % 30]).
        public static Color[] colors = new Color[]
        {
            Colors.Blue, Colors.Red, Colors.Green, Colors.Orange, Colors.Purple,
            Colors.Brown, Colors.DarkCyan, Colors.Magenta, Colors.Olive, Colors.Navy,
            Colors.DarkRed, Colors.DarkGreen, Colors.DarkOrange, Colors.DarkViolet, Colors.SaddleBrown,
            Colors.Teal, Colors.DeepPink, Colors.DarkKhaki, Colors.SteelBlue, Colors.Crimson,
            Colors.SeaGreen, Colors.Chocolate, Colors.Indigo, Colors.CadetBlue, Colors.Maroon,
            Colors.OliveDrab, Colors.RoyalBlue, Colors.Tomato, Colors.DarkSlateGray, Colors.Goldenrod
        };

        /// <summary>
        /// Takes each line's graph off the plotter it was added to.
        /// </summary>
        public void RemoveAllDiagramLines()
        {
            foreach (MDDiagramLine dline in this)
            {
                if (dline.Diagram != null && dline.Line != null)
                    dline.Diagram.Children.Remove(dline.Line);
            }
        }
    }
}
