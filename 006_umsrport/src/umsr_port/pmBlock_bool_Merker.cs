/*
 * Models a boolean marker block whose 8-byte configuration record holds the function code, an
 * option byte in the inherited param, the source input block ch_in, a 32-bit counter at offsets 3
 * to 6 and a reset input block chreset. InitParameter and ReadParameter load the record, and the
 * WriteParameter overloads write it to the device or into an image array. UpdateValues polls a
 * float Count and status bits, and each bool property is one bit of param. While ch_in is 255,
 * uiElement offers a checkbox whose clicks toggle IsSet, call BlockSet or BlockClear and then
 * refresh from the device.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// Takes param, Id, BlockFunction, IsConfEdit, pmSys and the BlockSet and BlockClear calls from
    /// pmBlock.
    /// </summary>
    public class pmBlock_bool_Merker : pmBlock
    {
        /// <summary>
        /// Counter kept in the record as four bytes at offsets 3 to 6; SetDefault resets it to 0.
        /// </summary>
        private UInt32 _counter;
        /// <summary>
        /// Live float from bytes 0 to 3 of the UpdateValues reply, reported as output index 0.
        /// </summary>
        private float _Count;
        /// <summary>
        /// Source input block. 255 means no source, which is the case where uiElement offers a
        /// manual checkbox.
        /// </summary>
        private byte _ch_in = 255;
        /// <summary>
        /// Reset input block, 255 by default. IfChannelLinkTo checks it, and input index 1 sets it.
        /// </summary>
        private byte _chreset = 255;
        /// <summary>
        /// Option bit masks from bit 0 to bit 7 in the order of GetParamOptionList; for example
        /// param 0x88 means IsSet and ImpulseOnly are on and all other options off.
        /// </summary>
        private byte Invertieren_BM = 1;
        private byte Interrupt_BM = 2;
        private byte RisingEdge_BM = 4;
        private byte IsSet_BM = 8;
        private byte StartState_BM = 16;
        private byte SaveState_BM = 32;
        private byte SaveCounter_BM = 64;
        private byte ImpulseOnly_BM = 128;

        /// <summary>
        /// Creates a marker with the fixed function code; Id keeps its default until assigned.
        /// </summary>
        public pmBlock_bool_Merker()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        public pmBlock_bool_Merker(byte id)
        {
            this.Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }
        /// <summary>
        /// Loads from a record of at least 8 bytes, taking BlockFunction from ba[0]. Both value
        /// flags are set because the block has an IsSet output as well as a Count value.
        /// </summary>
        public pmBlock_bool_Merker(byte id, byte[] ba)
        {
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }
        /// <summary>
        /// Stores the system link before loading, so later device reads and writes have a target.
        /// </summary>
        public pmBlock_bool_Merker(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasDigitalValues = true;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }


        /// <summary>
        /// Each access creates a new BitmapImage from the packed application resource.
        /// </summary>
        public override BitmapImage Symbol
        {
            get
            {
                return new System.Windows.Media.Imaging.BitmapImage(
                    new System.Uri("pack://application:,,,/umsr_port;component/img_block/boolmerker.png")
                    );
            }
        }

        public byte ch_in
        {
            get { return _ch_in; }
            // Equal values are ignored; a change marks the configuration edited and then notifies.
            set
            {
                if (_ch_in == value)
                    return;
                IsConfEdit = true;
                _ch_in = value; OnPropertyChanged(new PropertyChangedEventArgs("ch_in"));
            }
        }
        /// <summary>
        /// Changing the counter marks the configuration edited. Because InitParameter also loads it
        /// through this setter, a loaded value that differs from the current one sets the flag too.
        /// </summary>
        public UInt32 counter
        {
            get { return _counter; }
            set
            {
                if (_counter == value)
                    return;
                IsConfEdit = true;
                _counter = value; OnPropertyChanged(new PropertyChangedEventArgs("counter"));
            }
        }
        public byte chreset
        {
            get { return _chreset; }
            set
            {
                if (_chreset == value)
                    return;
                IsConfEdit = true;
                _chreset = value; OnPropertyChanged(new PropertyChangedEventArgs("chreset"));
            }
        }


        /// <summary>
        /// Describes each option bit as a single-bit field at the position of the matching mask.
        /// </summary>
        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            return new List<pmBlockParamDesc>()
            {
                new pmBlockParamDesc(){ BitPos=0,BitCount=1, Label="Invertieren",Desc="", },
                new pmBlockParamDesc(){ BitPos=1,BitCount=1, Label="Interrupt",Desc="", },
                new pmBlockParamDesc(){ BitPos=2,BitCount=1, Label="RisingEdge",Desc="", },
                new pmBlockParamDesc(){ BitPos=3,BitCount=1, Label="IsSet",Desc="", },
                new pmBlockParamDesc(){ BitPos=4,BitCount=1, Label="StartState",Desc="", },
                new pmBlockParamDesc(){ BitPos=5,BitCount=1, Label="SaveState",Desc="", },
                new pmBlockParamDesc(){ BitPos=6,BitCount=1, Label="SaveCounter",Desc="", },
                new pmBlockParamDesc(){ BitPos=7,BitCount=1, Label="ImpulseOnly",Desc="", },
            };
        }

        /// <summary>
        /// Bit 0 of param. The setter notifies even if the bit is unchanged, and the device sees
        /// the new byte only when WriteParameter runs.
        /// </summary>
        public bool Invertieren
        {
            get
            {
                return (param & Invertieren_BM) > 0;
            }
            set
            {
                if (value) param |= Invertieren_BM;
                else param &= (byte)(~Invertieren_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            }
        }
        public bool Interrupt
        {
            get
            {
                return (param & Interrupt_BM) > 0;
            }
            set
            {
                if (value) param |= Interrupt_BM;
                else param &= (byte)(~Interrupt_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            }
        }
        public bool RisingEdge
        {
            get
            {
                return (param & RisingEdge_BM) > 0;
            }
            set
            {
                if (value) param |= RisingEdge_BM;
                else param &= (byte)(~RisingEdge_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            }
        }
        /// <summary>
        /// Overrides the base flag with bit 3 of param; both UpdateValues and the checkbox click
        /// write it.
        /// </summary>
        public override bool IsSet
        {
            get
            {
                return (param & IsSet_BM) > 0;
            }
            set
            {
                if (value) param |= IsSet_BM;
                else param &= (byte)(~IsSet_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            }
        }
        public bool StartState
        {
            get
            {
                return (param & StartState_BM) > 0;
            }
            set
            {
                if (value) param |= StartState_BM;
                else param &= (byte)(~StartState_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("StartState"));
            }
        }
        public bool SaveState
        {
            get
            {
                return (param & SaveState_BM) > 0;
            }
            set
            {
                if (value) param |= SaveState_BM;
                else param &= (byte)(~SaveState_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("SaveState"));
            }
        }
        public bool SaveCounter
        {
            get
            {
                return (param & SaveCounter_BM) > 0;
            }
            set
            {
                if (value) param |= SaveCounter_BM;
                else param &= (byte)(~SaveCounter_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("SaveCounter"));
            }
        }
        /// <summary>
        /// Bit 7 of param; uiElement reads it to choose the rounded push-button template.
        /// </summary>
        public bool ImpulseOnly
        {
            get
            {
                return (param & ImpulseOnly_BM) > 0;
            }
            set
            {
                if (value) param |= ImpulseOnly_BM;
                else param &= (byte)(~ImpulseOnly_BM);
                OnPropertyChanged(new PropertyChangedEventArgs("ImpulseOnly"));
            }
        }

        /// <summary>
        /// Requires at least 8 bytes. Loads param directly and raises notifications for all eight
        /// bit properties by hand, then sets ch_in, the counter and chreset through their setters.
        /// The counter is decoded by BitConverter in the machine's byte order, so bytes E8 03 00 00
        /// give 1000 on a little-endian host.
        /// </summary>
        public override void InitParameter(byte id, byte[] ba)
        {
            if (ba == null || ba.Length < 8 || id < 0 || id > 255)
                throw new Exception("Parameter error!");
            Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            OnPropertyChanged(new PropertyChangedEventArgs("Invertieren"));
            OnPropertyChanged(new PropertyChangedEventArgs("Interrupt"));
            OnPropertyChanged(new PropertyChangedEventArgs("RisingEdge"));
            OnPropertyChanged(new PropertyChangedEventArgs("IsSet"));
            OnPropertyChanged(new PropertyChangedEventArgs("StartState"));
            OnPropertyChanged(new PropertyChangedEventArgs("SaveState"));
            OnPropertyChanged(new PropertyChangedEventArgs("SaveCounter"));
            OnPropertyChanged(new PropertyChangedEventArgs("ImpulseOnly"));
            ch_in = (ba[2]);
            counter = BitConverter.ToUInt32(ba, 3);
            chreset = (ba[7]);
            InitExtValues();
        }
        /// <summary>
        /// Only clears the edited flag; nothing is read from ba.
        /// </summary>
        public override void InitExtParameter(byte[] ba)
        {
            this.IsConfEdit = false;
        }
        /// <summary>
        /// Unlinks both inputs and zeroes the counter; each actual change marks the block edited.
        /// </summary>
        public override void SetDefault()
        {
            ch_in = 255;
            counter = 0;
            chreset = 255;
        }

        /// <summary>
        /// True when either the source input or the reset input refers to block id.
        /// </summary>
        public override bool IfChannelLinkTo(byte id)
        {
            if (ch_in == id) return true;
            if (chreset == id) return true;
            return false;
        }
        /// <summary>
        /// The extension handler may take the input first. Otherwise index 0 sets ch_in and index 1
        /// sets chreset, and the record is written to the device for every index that reaches the
        /// switch, including unknown ones.
        /// </summary>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl))
                return;
            switch (indexin)
            {
                case 0:
                    ch_in = blocknummer;
                    break;
                case 1:
                    chreset = blocknummer;
                    break;
            }
            WriteParameter();
        }
       public override List<pmBlockIODesc> IODescList
        {
            // Returns the list from Get_Ext_IODescList whenever that is not null; the setter
            // discards assignments.
            get
            {
                List<pmBlockIODesc> b = Get_Ext_IODescList();
                if (b != null) return b;

                // The InIndex values 0 for ch_in and 1 for chreset line up with the cases in
                // SetInToBlock, and selector 201 on IsSet matches GetlOutValueByIndex.
                b = new List<pmBlockIODesc>();
                b.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_in, ChSel = 201, InIndex = 0, Label = "ch_in", Desc = "Kanalnummer einer boolschen Quelle, oder 0 wenn dieser Merker nur über Aktionen gesetzt wird." });
                b.Add(new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, InIndex = 1, Label = "chreset", Desc = "" });
                b.Add(new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201, Label = "IsSet", Desc = "dig. Ausgang gesetzt" });
                b.Add(new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0, Label = "Count", Desc = "Hauptwert, Wertauswahl 0", IsCodeVal = false });
                return b;
            }
            set { }
        }

        /// <summary>
        /// Reads 8 bytes at the block's configuration address and loads them. IsConfEdit is cleared
        /// afterwards since the setters in InitParameter may have set it.
        /// </summary>
        public override void ReadParameter()
        {
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);

            byte[] ar = pmSys.command.SystemBinReadConfig("1", addr.ToString(), "8");
            InitParameter(Id, ar);
            IsConfEdit = false;
        }


        /// <summary>
        /// Mirrors the layout InitParameter reads: function, param, ch_in, the counter bytes from
        /// BitConverter.GetBytes at 3 to 6, and chreset at 7. After the device write the edited
        /// flag is cleared, then the extension data and UpdateConfig follow.
        /// </summary>
        public override void WriteParameter()
        {
            byte[] ar = new byte[8];
            ar[0] = (byte)BlockFunction;
            ar[1] = param;
            ar[2] = ch_in;
            Buffer.BlockCopy(BitConverter.GetBytes(counter), 0, ar, 3, 4);
            ar[7] = chreset;
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            pmSys.command.SystemWriteConfig("1", addr.ToString(), "8", ar);
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }
         /// <summary>
         /// Copies the same 8 bytes into the caller's image at the block's address instead of
         /// sending them. destarray needs addr + 8 bytes or Buffer.BlockCopy throws, and
         /// UpdateConfig is not called.
         /// </summary>
         public override void WriteParameter(byte[] destarray)
        {
           byte[] ar = new byte[8];
            ar[0] = (byte)BlockFunction;
            ar[1] = param;
            ar[2] = ch_in;
            Buffer.BlockCopy(BitConverter.GetBytes(counter), 0, ar, 3, 4);
            ar[7] = chreset;
            uint addr = pmBlockFactory.GetConfigAddresFromId(Id);
            Buffer.BlockCopy(ar, 0, destarray, (int)addr, 8);
            IsConfEdit = false;
            WriteExtParameter();
         }
        /// <summary>
        /// Maps selectors to values: 0 gives Count, 201 gives IsSet as 1 or 0, and any other index
        /// gives 0.
        /// </summary>
        public override double GetlOutValueByIndex(int index)
        {
            switch (index)
            {
                case 0:
                    return Count;
                case 201:
                    return IsSet ? 1 : 0;
            }
            return 0;
        }

        /// <summary>
        /// Notifies only on a real change and does not mark the configuration edited, since it is a
        /// polled value.
        /// </summary>
        public float Count
        {
            get { return _Count; }
            set
            {
                if (_Count == value)
                    return;
                _Count = value; OnPropertyChanged(new PropertyChangedEventArgs("Count"));
            }
        }
 /// <summary>
 /// Sends a 6-byte request: a 16-bit count of 2, low byte first, then the pairs (Id, 0) and (Id,
 /// 200). The reply must have at least 5 bytes. Bytes 0 to 3 are read as a float into Count, and
 /// byte 4 supplies the status bits.
 /// </summary>
 public override void UpdateValues()
        {
               byte[] ar = new byte[6];
            UInt16 ech = 2;
            ar[0] = (byte)(ech);
            ar[1] = (byte)(ech >> 8);
            ar[2] = this.Id;
            ar[3] = 0;
            ar[4] = this.Id;
            ar[5] = 200;
            byte[] ba = pmSys.command.SystemReadValues(ar,5);
            if (ba == null || ba.Length < 5)
                throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            Count = BitConverter.ToSingle(ba, 0);

            // Writing the status bits changes param, so the edited flag is saved and restored
            // around them to keep a live refresh from altering the edit state.
            bool bm = IsConfEdit;
            // Example: bits 0x0C sets RisingEdge and IsSet and clears Interrupt; the other bits of
            // param keep their configured values.
            byte bits = ba[4];
            IsSet = (bits & IsSet_BM) > 0;
            Interrupt = ( bits & Interrupt_BM) > 0;
            RisingEdge = (bits & RisingEdge_BM) > 0;
            IsSet = (bits & IsSet_BM) > 0;

            IsConfEdit = bm;
            UpdateValuesExt();
        }

        /// <summary>
        /// Builds the same four descriptors as the fallback list, with labels and descriptions
        /// looked up as application resources. TryFindResource returns null for a missing key,
        /// which leaves that text null; Application.Current must exist.
        /// </summary>
        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {
            return new List<pmBlockIODesc>()
            {
                new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = ch_in, ChSel = 201, InIndex = 0,Label=(string)Application.Current.TryFindResource("Text_pmBlock_bool_Merker_Ext_170416_070840"), Desc=(string)Application.Current.TryFindResource("Text_pmBlock_bool_Merker_Ext_170416_070855") },
                new pmBlockIODesc() { IsDigital = true, IsIn = true, Ch = chreset, ChSel = 201, InIndex = 1, Label=(string)Application.Current.TryFindResource("Text_pmBlock_bool_Merker_Ext_170416_070905"), Desc=(string)Application.Current.TryFindResource("Text_pmBlock_bool_Merker_Ext_170416_070917") },
                new pmBlockIODesc() { IsDigital = true, IsIn = false, Ch = 255, ChSel = 201,Label=(string)Application.Current.TryFindResource("Text_pmBlock_bool_Merker_Ext_170416_070926"), Desc=(string)Application.Current.TryFindResource("Text_pmBlock_bool_Merker_Ext_170416_070936")},
                new pmBlockIODesc() { IsDigital = false, IsIn = false, Ch = 255, ChSel = 0,Label=(string)Application.Current.TryFindResource("Text_pmBlock_bool_Merker_Ext_170416_070944"),Desc=(string)Application.Current.TryFindResource("Text_pmBlock_bool_Merker_Ext_170416_070954"),IsCodeVal=false},
           };
        }

        /// <summary>
        /// Returns no control while ch_in links a source, because that input then drives the
        /// marker. Otherwise it refreshes the values and returns a new checkbox, drawn above other
        /// elements at z-index 60.
        /// </summary>
        public override System.Windows.UIElement uiElement
        {
            get
            {
                if (ch_in != 255)
                    return null;
                // Polling errors are swallowed, so a checkbox is still built from the last known
                // state when the device cannot be read.
                try
                {
                    UpdateValues();
                }
                catch (Exception) { }

                CheckBox cb = new CheckBox() { FontSize = 14, FontWeight = FontWeights.Bold, HorizontalContentAlignment = HorizontalAlignment.Center, HorizontalAlignment = HorizontalAlignment.Stretch, VerticalAlignment = VerticalAlignment.Stretch };
                Panel.SetZIndex(cb, 60);
                string st = "";
                // ImpulseOnly selects a rounded template that also turns green while pressed. The
                // other template has square corners and shows only the checked state and the hover
                // border.
                if (ImpulseOnly)
                    st = "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                        " TargetType =\"CheckBox\"> " +
                        "<Border Name = \"Border\"   Height = \"40\" CornerRadius = \"25\"   " +
                        " BorderThickness = \"2\" Background = \"{TemplateBinding Background}\" >" +
                        "<ContentPresenter  Margin = \"10,2\"  VerticalAlignment = \"Center\"   " +
                        " HorizontalAlignment = \"Center\" /> " +
                        "</Border >" +
                        "<ControlTemplate.Triggers >" +
                        "<Trigger  Property = \"IsChecked\" Value = \"true\" >" +
                        "<Setter  TargetName = \"Border\" Property = \"Background\" Value = \"#FF18C31F\" />" +
                        "<Setter  TargetName = \"Border\" Property = \"BorderBrush\" Value = \"Black\" />       " +
                        "</Trigger >" +
                        "<Trigger  Property = \"IsChecked\" Value = \"false\" >" +
                        "<Setter TargetName = \"Border\" Property = \"Background\" Value = \"#FFE2E2E2\" />" +
                        "<Setter TargetName = \"Border\" Property = \"BorderBrush\" Value = \"Black\" />           " +
                        "</Trigger >" +
                        " <Trigger  Property = \"IsMouseOver\" Value = \"true\" >" +
                        "<Setter TargetName = \"Border\" Property = \"BorderBrush\" Value = \"Orange\" />        " +
                        "</Trigger >" +
                        "  <Trigger  Property = \"IsPressed\" Value = \"true\" >" +
                        "<Setter  TargetName = \"Border\" Property = \"Background\" Value = \"#FF18C31F\" />            " +
                        " </Trigger >   " +
                        "</ControlTemplate.Triggers >" +
                        "</ControlTemplate>";
                else
                    st = "<ControlTemplate xmlns='http://schemas.microsoft.com/winfx/2006/xaml/presentation' " +
                        " TargetType =\"CheckBox\"> " +
                        "<Border Name = \"Border\"   Height = \"40\" CornerRadius = \"2\"   " +
                        " BorderThickness = \"1\" Background = \"{TemplateBinding Background}\" >" +
                        "<ContentPresenter  Margin = \"10,2\"  VerticalAlignment = \"Center\"   " +
                        " HorizontalAlignment = \"Center\" /> " +
                        "</Border >" +
                        "<ControlTemplate.Triggers >" +
                        "<Trigger  Property = \"IsChecked\" Value = \"true\" >" +
                        "<Setter  TargetName = \"Border\" Property = \"Background\" Value = \"#FF18C31F\" />" +
                        "<Setter  TargetName = \"Border\" Property = \"BorderBrush\" Value = \"Black\" />       " +
                        "</Trigger >" +
                        "<Trigger  Property = \"IsChecked\" Value = \"false\" >" +
                        "<Setter TargetName = \"Border\" Property = \"Background\" Value = \"#FFE2E2E2\" />" +
                        "<Setter TargetName = \"Border\" Property = \"BorderBrush\" Value = \"Black\" />           " +
                        "</Trigger >" +
                        " <Trigger  Property = \"IsMouseOver\" Value = \"true\" >" +
                        "<Setter TargetName = \"Border\" Property = \"BorderBrush\" Value = \"Orange\" />        " +
                        "</Trigger >   " +
                        "</ControlTemplate.Triggers >" +
                        "</ControlTemplate>";
                // The XAML string is parsed on every access, so each returned checkbox gets its
                // own template instance.
                cb.Template = (ControlTemplate)System.Windows.Markup.XamlReader.Parse(st);
                // IsChecked follows IsSet one way. The checkbox shows the block state without
                // writing it back, and state changes go through Cb_Click.
                System.Windows.Data.Binding b = new System.Windows.Data.Binding();
                b.Source = this;
                b.Path = new System.Windows.PropertyPath("IsSet");
                b.Mode = System.Windows.Data.BindingMode.OneWay;
                b.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                cb.SetBinding(CheckBox.IsCheckedProperty, b);
                // Content is bound one way to the block's Label property, so the caption follows
                // it.
                b = new System.Windows.Data.Binding();
                b.Source = this;
                b.Path = new System.Windows.PropertyPath("Label");
                b.Mode = System.Windows.Data.BindingMode.OneWay;
                b.UpdateSourceTrigger = System.Windows.Data.UpdateSourceTrigger.PropertyChanged;
                cb.SetBinding(CheckBox.ContentProperty, b);
                // A handler is attached to each newly created checkbox.
                cb.Click += Cb_Click;
                return cb;

            }
        }

        /// <summary>
        /// Toggles IsSet locally, then calls BlockSet or BlockClear to match the new state. The
        /// edited flag is cleared because toggling param here is a state change, not a
        /// configuration edit. The event is marked handled, and UpdateValues then reloads the
        /// device's actual bits, which may overwrite the local toggle.
        /// </summary>
        private void Cb_Click(object sender, RoutedEventArgs e)
        {
            IsSet = !IsSet;
            if (IsSet)
                this.BlockSet();
            else
                this.BlockClear();
            IsConfEdit = false;
            e.Handled = true;
            UpdateValues();
        }
    }
}
