using System.Collections.Generic;
using System.ComponentModel;

namespace umsr_port
{
    /// <summary>
    /// One channel of a pmBlock_Energy_Reset_In: the value of a source block (Ch, ValSel) it
    /// bills, its price per unit (Scale), and the live values the block reads for it.
    /// </summary>
    public class EnergyResetValue : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null) PropertyChanged(this, e);
        }

        private pmBlock owner;
        private int index;
        private byte _Ch = 255;
        private byte _ValSel;
        private bool _Use;
        private float _Scale = 1;
        private string _Name;
        private string _Format = "F2";
        private float _CurPower;
        private float _CurScaleEnergy;
        private float _PrevScaleEnergy;

        public EnergyResetValue(pmBlock owner, int index)
        {
            this.owner = owner;
            this.index = index;
        }

        /// <summary>
        /// Id of the source block; 255 is unconnected.
        /// </summary>
        public byte Ch { get { return _Ch; } set { if (_Ch != value) { _Ch = value; Edited("Ch"); OnPropertyChanged(new PropertyChangedEventArgs("ParameterOptionen")); } } }
        /// <summary>
        /// Value selector of the source block.
        /// </summary>
        public byte ValSel { get { return _ValSel; } set { if (_ValSel != value) { _ValSel = value; Edited("ValSel"); } } }
        public bool Use { get { return _Use; } set { if (_Use != value) { _Use = value; Edited("Use"); } } }
        /// <summary>
        /// Price of one unit of the source value.
        /// </summary>
        public float Scale { get { return _Scale; } set { if (_Scale != value) { _Scale = value; Edited("Scale"); } } }

        /// <summary>
        /// Channel title; without one the source block's name, else "Kanal n".
        /// </summary>
        public string Name
        {
            get
            {
                if (!string.IsNullOrEmpty(_Name)) return _Name;
                pmBlock src = SourceBlock;
                if (src != null) return src.NameIdText;
                return "Kanal " + (index + 1).ToString();
            }
            set { _Name = value; OnPropertyChanged(new PropertyChangedEventArgs("Name")); }
        }

        public string Format { get { return _Format; } set { _Format = value; OnPropertyChanged(new PropertyChangedEventArgs("Format")); } }

        /// <summary>
        /// The value selectors the source block offers.
        /// </summary>
        public Dictionary<byte, string> ParameterOptionen
        {
            get
            {
                pmBlock src = SourceBlock;
                if (src == null) return new Dictionary<byte, string>();
                return src.OptionalValueList;
            }
        }

        public float CurPower { get { return _CurPower; } set { if (_CurPower != value) { _CurPower = value; OnPropertyChanged(new PropertyChangedEventArgs("CurPower")); } } }
        /// <summary>
        /// Cost of the energy since the last reset pulse.
        /// </summary>
        public float CurScaleEnergy { get { return _CurScaleEnergy; } set { if (_CurScaleEnergy != value) { _CurScaleEnergy = value; OnPropertyChanged(new PropertyChangedEventArgs("CurScaleEnergy")); } } }
        /// <summary>
        /// Cost of the energy between the last two reset pulses.
        /// </summary>
        public float PrevScaleEnergy { get { return _PrevScaleEnergy; } set { if (_PrevScaleEnergy != value) { _PrevScaleEnergy = value; OnPropertyChanged(new PropertyChangedEventArgs("PrevScaleEnergy")); } } }

        private pmBlock SourceBlock
        {
            get
            {
                if (Ch >= pmBlockFactory.MAX_UMSRBLOCK_COUNT || owner == null || owner.pmSys == null || owner.pmSys.BlockList == null) return null;
                return owner.pmSys.BlockList[Ch];
            }
        }

        public void SetDefaults()
        {
            Ch = 255;
            ValSel = 0;
            Use = false;
            Scale = 1;
            Name = null;
            Format = "F2";
        }

        private void Edited(string name)
        {
            if (owner != null) owner.IsConfEdit = true;
            OnPropertyChanged(new PropertyChangedEventArgs(name));
            OnPropertyChanged(new PropertyChangedEventArgs("Name"));
        }
    }
}
