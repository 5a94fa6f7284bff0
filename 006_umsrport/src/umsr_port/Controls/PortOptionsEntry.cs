/*
 * Row model for one port value that holds block, port and value identifiers and derives a type
 * name and a 16-bit code from them. Only IsSelected raises PropertyChanged, and the other setters
 * send no notification.
 */
using umsr_port.pm;
using System.ComponentModel;

namespace umsr_port.Controls
{
	public class PortOptionsEntry : INotifyPropertyChanged
	{

		public pmBlock block { get; set; }

		int _nr;
		public int Nr { get { return _nr; } set { _nr = value; } }

		//Identifier
		string _portType;
		public string PortType { get { return _portType; } set { _portType = value; } }
		string _label;
		public string Label { get { return _label; } set { _label = value; } }
		byte _portid;
		public byte PortID { get { return _portid; } set { _portid = value; } }

		//value
		string _val;
		public string Value { get { return _val; } set { _val = value; } }
		byte _valid;
		public byte ValueID { get { return _valid; } set { _valid = value; } }

		public string ValueTypText
		{
			get
			{
				// ValueID ranges pick the type: 0–99 is float, 100–199 is uint32, 200–204 is
				// uint8, and 205 or more gives "?". For example, 150 yields uint32.
				if (ValueID < 100) return "float";
				else if (ValueID < 200) return "uint32";
				else if (ValueID < 205) return "uint8";
				else return "?";
			}
		}


		public ushort Code
		{
			get
			{
				// PortID fills the high byte and ValueID the low byte. For example, PortID 3 with
				// ValueID 201 gives 0x03C9, which is 969.
				return (ushort)((PortID << 8) | (ValueID & 0xFF));
			}
		}


		bool _issel;
		public bool IsSelected
		{
			get { return _issel; }
			set
			{
				_issel = value;
				OnPropertyChanged(nameof(IsSelected));
			}
		}

		#region INotifyPropertyChanged mem

		public event PropertyChangedEventHandler PropertyChanged;

		public virtual void OnPropertyChanged(string e)
		{
			if (PropertyChanged != null)
				PropertyChanged(this, new PropertyChangedEventArgs(e));
		}

		#endregion
	}
}
