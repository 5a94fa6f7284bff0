using System.Collections.Generic;

namespace drarotor
{
    /// <summary>
    /// A node of the line trees: a group name and the lines in that group.
    /// </summary>
    public class DiagrammLineKategorie
    {
        public string Name { get; set; }

        public List<MDDiagramLine> Members { get; set; } = new List<MDDiagramLine>();
    }
}
