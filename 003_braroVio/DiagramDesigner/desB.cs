using System;
using System.Windows;
using System.Xml.Serialization;

namespace DiagramDesigner
{
    /// <summary>
    /// Layout of one block or error slot of the diagram: position, size and whether the label is
    /// shown. Item is the canvas element of the slot while the diagram is open.
    /// </summary>
    [Serializable]
    public class desB
    {
        public Point pos { get; set; } = new Point(-1, -1);
        public Size bs { get; set; } = new Size(0, 0);
        public bool sl { get; set; }

        [XmlIgnore]
        public FrameworkElement Item { get; set; }
    }
}
