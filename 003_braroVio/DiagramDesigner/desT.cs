using System;
using System.Windows;
using System.Xml.Serialization;

namespace DiagramDesigner
{
    /// <summary>
    /// Layout of one title of the diagram: its text, font size, position and border size. Item is
    /// the canvas element of the title while the diagram is open.
    /// </summary>
    [Serializable]
    public class desT
    {
        public string Text { get; set; } = "";
        public Point pos { get; set; } = new Point(-1, -1);
        public Size bordersize { get; set; } = new Size(0, 0);
        public double Size { get; set; } = 16;

        [XmlIgnore]
        public FrameworkElement Item { get; set; }
    }
}
