using System.Windows.Media;
using System.Xml.Serialization;

namespace umsr_port.Controls.ValueShowCtrl
{
    /// <summary>
    /// One numeric value on a panel: block ChId, value Param (below 100 float, below 200 u32,
    /// 201 bool). Each new value goes to its statistics and, when asked, to its diagram line.
    /// </summary>
    public class AnalogValueProperty : ValueVisualItem
    {
        byte _param;
        public byte Param { get { return _param; } set { _param = value; OnPropertyChanged("Param"); } }
        string _format;
        public string Format { get { return _format; } set { _format = value; OnPropertyChanged("Format"); } }
        string _unit;
        public string Unit { get { return _unit; } set { _unit = value; OnPropertyChanged("Unit"); } }
        bool _maintain;
        public bool Maintain { get { return _maintain; } set { _maintain = value; OnPropertyChanged("Maintain"); } }
        Color _background = Colors.Black;
        public Color Background { get { return _background; } set { _background = value; OnPropertyChanged("Background"); } }
        double _linesize = 1;
        public double Linesize { get { return _linesize; } set { _linesize = value; OnPropertyChanged("Linesize"); } }
        ShowAsEnums _showAs = ShowAsEnums.Nur_Wert;
        public ShowAsEnums ShowAs { get { return _showAs; } set { _showAs = value; OnPropertyChanged("ShowAs"); } }

        double _value;
        [XmlIgnore]
        public double Value { get { return _value; } set { _value = value; OnPropertyChanged("Value"); } }

        /// <summary>
        /// The diagram line the panel view gives this value, or null.
        /// </summary>
        [XmlIgnore]
        public DiagramLine dl { get; set; }

        [XmlIgnore]
        public MeasureValueStatisticSet StatData { get; } = new MeasureValueStatisticSet();

        public void UpdateValue(double v, bool addDiagramPoint)
        {
            Value = v;
            StatData.Value = v;
            if (addDiagramPoint && dl != null)
                dl.AddPoint(v);
        }

        public void ClearDiagrammLine()
        {
            if (dl != null)
                dl.ClearPoints();
        }
    }
}
