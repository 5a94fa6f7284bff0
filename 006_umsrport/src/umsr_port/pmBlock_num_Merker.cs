/*
 * A numeric memory block with a settable value, kept on the device as an 8-byte configuration
 * record: function byte, parameter bitfield, input channel, value select, then a 4-byte float.
 * ReadParameter fetches that record through pmSys.command and hands it to InitParameter; both
 * WriteParameter overloads build the same layout, either sending it to the device or copying it
 * into a caller's image. UpdateValues reads the live value into Wert, which drives WertText and
 * the bindings in uiElement. The configuration setters raise IsConfEdit, and reading or writing
 * the record clears it again.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Imaging;
using umsr_port.pm;

namespace umsr_port
{
    /// <summary>
    /// numerischer Istwert-Merker, Wert ist einstellbar
    /// </summary>
    public class pmBlock_num_Merker : pmBlock
    {
        /// <summary>
        /// Id keeps whatever the base class starts it with; only the function code and the metadata
        /// defaults are set here.
        /// </summary>
        public pmBlock_num_Merker()
        {
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        public pmBlock_num_Merker(byte id)
        {
            this.Id = id;
            BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER;
            HasNumericValues = true;
            SetDefaultMetaInfo();
        }

        /// <summary>
        /// BlockFunction comes from ba[0] inside InitParameter, so it is not assigned directly. A
        /// record shorter than 8 bytes throws.
        /// </summary>
        public pmBlock_num_Merker(byte id, byte[] ba)
        {
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// Only this constructor sets pmSys, which ReadParameter, WriteParameter() and UpdateValues
        /// dereference.
        /// </summary>
        public pmBlock_num_Merker(pmSystem sys, byte id, byte[] ba)
        {
            pmSys = sys;
            HasNumericValues = true;
            SetDefaultMetaInfo();
            InitParameter(id, ba);
        }

        /// <summary>
        /// A new BitmapImage is created on every get.
        /// </summary>
        public override BitmapImage Symbol
        {
            get { return new BitmapImage(new Uri("pack://application:,,,/umsr_port;component/img/const.png")); }
        }

        // Eingang Kanalnummer
        private byte _ch_in = 255;
        /// <summary>
        /// The initial 255 matches SetDefault's 0xFF. uiElement builds its panel only while ch_in
        /// is 255.
        /// </summary>
        public byte ch_in
        {
            get { return _ch_in; }
            set
            {
                // The equality guard keeps an unchanged assignment from marking the configuration
                // as edited. Because InitParameter loads through these setters, loading a record
                // sets IsConfEdit until the caller clears it.
                if (_ch_in == value) return;
                IsConfEdit = true;
                _ch_in = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(ch_in)));
            }
        }
        private byte _ch_in_valsel;
        public byte ch_in_valsel
        {
            get { return _ch_in_valsel; }
            set
            {
                if (_ch_in_valsel == value) return;
                IsConfEdit = true;
                _ch_in_valsel = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(ch_in_valsel)));
            }
        }
        // der einstellbare Wert
        private float _value;
        public float value
        {
            get { return _value; }
            set
            {
                if (_value == value) return;
                IsConfEdit = true;
                _value = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(value)));
            }
        }

        public override List<pmBlockParamDesc> GetParamOptionList()
        {
            return new List<pmBlockParamDesc>();
        }

        /// <summary>
        /// initialize paạrameters from inital parametersl
        /// </summary>
        /// <param name="id"></param>
        /// <param name="ba"></param>
        public override void InitParameter(byte id, byte[] ba)
        {
            // Needs at least 8 bytes. Example: {fn, 0x80, 5, 0, b4..b7} gives IsConst true, ch_in
            // 5, ch_in_valsel 0, and value from bytes 4–7 in the machine's byte order, since
            // BitConverter is used.
            if (ba == null || ba.Length < 8 ||id<0||id>255)
                throw new Exception("Parameter error!");
            this.Id = id;
            BlockFunction = (BLOCK_FUNCTION)ba[0];
            param = ba[1];
            ch_in = ba[2];
            ch_in_valsel = ba[3];
            value = BitConverter.ToSingle(ba, 4);
            InitExtValues();
        }

        /// <summary>
        /// The array is ignored; this only resets the edit flag.
        /// </summary>
        public override void InitExtParameter(byte[] ba)
        {
            IsConfEdit = false;
        }

        /// <summary>
        /// set default values
        /// </summary>
        public override void SetDefault()
        {
            // The values go through the property setters, so any field that actually changes sets
            // IsConfEdit.
            ch_in = 0xFF;
            ch_in_valsel = 0;
            value = 0;
        }

        /// <summary>
        /// true if the block input is linked to block id
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override bool IfChannelLinkTo(byte id)
        {
            // Only the single input is compared. With the default ch_in of 255, a call with 255
            // returns true.
            if (ch_in == id) return true;
            return false;
        }

        /// <summary>
        /// link block input indexin to block output
        /// </summary>
        /// <param name="indexin"></param>
        /// <param name="blocknummer"></param>
        /// <param name="wertauswahl"></param>
        public override void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl)
        {
            // If the extension handles the link, the method returns without writing anything.
            // Otherwise only index 0 changes the input, but every other index still reaches
            // WriteParameter and sends the unchanged record.
            if (SetInToBlock_Ext(indexin, blocknummer, wertauswahl)) return;
            if (indexin == 0)
            {
                ch_in = blocknummer;
                ch_in_valsel = wertauswahl;
            }
            WriteParameter();
        }

        /// <summary>
        /// The list is built anew from the current ch_in and ch_in_valsel on each get, so nothing
        /// assigned to the property is kept.
        /// </summary>
        public override List<pmBlockIODesc> IODescList
        {
            get
            {
                // A non-null list from Get_Ext_IODescList takes precedence over the entries built
                // below.
                List<pmBlockIODesc> l = Get_Ext_IODescList();
                if (l != null) return l;
                else l = new List<pmBlockIODesc>();
                // bei diesem Block nur ein Eingang, zuätzlicher Eingang für Code-Python-Wert
                l.Add(new pmBlockIODesc()
                {
                    IsDigital = false,
                    IsIn = true,
                    Ch = ch_in,
                    ChSel = ch_in_valsel,
                    Label = "ch_in",
                    Desc = "Kanalnummer einer numerischen Quelle, oder 0 wenn dieser Merker nur über Aktionen gesetzt wird.",
                    InIndex = 0
                }
                );
                l.Add(new pmBlockIODesc()
                {
                    IsDigital = false,
                    IsIn = false,
                    Ch = 255,
                    ChSel = 0,
                    Label = "Wert",
                    Desc = "Hauptwert, Wertauswahl 0",
                    IsCodeVal = false
                }
                );
                return l;
            }
            set { }
        }

        /// <summary>
        /// initialize parameters from system
        /// </summary>
        public override void ReadParameter()
        {
            // The device address comes from Id. Eight bytes are read with "1" as the first
            // argument, matching the 8-byte record.
            uint configAddress = pmBlockFactory.GetConfigAddresFromId(Id);
            byte[] ba = pmSys.command.SystemBinReadConfig("1", configAddress.ToString(), (8).ToString());
            InitParameter(Id, ba);
            // This must follow InitParameter, because its setters set IsConfEdit while loading.
            IsConfEdit = false;
        }

        /// <summary>
        /// write parameters to system
        /// </summary>
        public override void WriteParameter()
        {
            // Mirrors InitParameter's layout. For example, value 1.5f puts 00 00 C0 3F into bytes
            // 4–7 on a little-endian machine.
            byte[] ba = new byte[8];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            ba[2] = ch_in;
            ba[3] = ch_in_valsel;
            Buffer.BlockCopy(BitConverter.GetBytes(value), 0, ba, 4, 4);

            uint configAddress = pmBlockFactory.GetConfigAddresFromId(Id);
            // The block's own record is written first, then the flag is cleared, then the
            // extension parameters are written and UpdateConfig runs.
            pmSys.command.SystemWriteConfig("1", configAddress.ToString(), (8).ToString(), ba);
            IsConfEdit = false;
            WriteExtParameter();
            UpdateConfig();
        }

        /// <summary>
        /// This variant writes into an in-memory image instead of the device. destarray must hold
        /// at least configAddress + 8 bytes, or Buffer.BlockCopy throws. Unlike the other overload,
        /// it does not call UpdateConfig.
        /// </summary>
        public override void WriteParameter(byte[] destarray)
        {
            byte[] ba = new byte[8];
            ba[0] = (byte)BlockFunction;
            ba[1] = param;
            ba[2] = ch_in;
            ba[3] = ch_in_valsel;
            Buffer.BlockCopy(BitConverter.GetBytes(value), 0, ba, 4, 4);

            uint configAddress = pmBlockFactory.GetConfigAddresFromId(Id);
            Buffer.BlockCopy(ba, 0, destarray, (int)configAddress, 8);
            IsConfEdit = false;
            WriteExtParameter();
        }

        /// <summary>
        /// ValueSelect index (i.e. for cuFormula)
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public override double GetlOutValueByIndex(int index)
        {
            // Only selector 0 yields the float Wert, widened to double; every other index returns
            // 0.0.
            if (index == 0) return Wert;
            return 0.0;
        }

        // der aktuelle Wert
        private float _Wert;
        /// <summary>
        /// This is the live value, not configuration, so it does not touch IsConfEdit. It also
        /// notifies WertText so the bound status text refreshes.
        /// </summary>
        public float Wert
        {
            get { return _Wert; }
            set
            {
                if (_Wert == value) return;
                _Wert = value;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(Wert)));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs(nameof(WertText)));
            }
        }

        /// <summary>
        /// read current values from system
        /// </summary>
        public override void UpdateValues()
        {
            // With u = 1 the request becomes {0x01, 0x00, Id, 0}: u split into low and high bytes,
            // then the block id, then the start byte.
            byte[] baVal = new byte[4];
            ushort u = 1;
            baVal[0] = (byte)u;
            baVal[1] = (byte)(u >> 8);
            baVal[2] = Id;
            baVal[3] = 0; // das erste angeforderte Byte
            byte[] da = pmSys.command.SystemReadValues(baVal, 4);
            // Any reply shorter than 4 bytes throws; otherwise only its first 4 bytes are read as
            // the float.
            if (da == null || da.Length < 4) throw new Exception("Fehlerhaftes Ergebnis bei UpdateValues");
            this.Wert = BitConverter.ToSingle(da, 0);
            UpdateValuesExt();
        }

        /// <summary>
        /// StatusLine text
        /// </summary>
        public string WertText
        {
            // Example: Format "F2", Wert 3.14159 and Unit "V" give "3.14 V".
            get
            {
                // Format and Unit come from the base block; the Wert setter raises the change
                // notification for WertText.
                return Wert.ToString(Format) + " " + Unit;
            }
        }

        #region Param-Bitfield1

        /// <summary>
        /// This mask is bit 7 of param. With param 0x81, IsConst is true; clearing it gives 0x81
        /// &amp; 0x7F = 0x01.
        /// </summary>
        private byte IsConst_BM = 0x80;
        public bool IsConst
        {
            get { return (param & IsConst_BM) != 0; }
            set
            {
                // There is no equality guard here, so every assignment sets IsConfEdit and
                // notifies. CanValueEdit is the inverse bit and is notified alongside.
                if (value) param |= IsConst_BM;
                else param &= (Byte)~IsConst_BM;
                IsConfEdit = true;
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("IsConst"));
                OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("CanValueEdit"));
            }
        }
        public bool CanValueEdit
        {
            get { return (param & IsConst_BM) == 0; }
        }
        #endregion
        /// <summary>
        /// beschreibt den Block mit seinen externen Eingängen
        /// </summary>
        public override List<pmBlockIODesc> Get_Ext_IODescList()
        {
            // bei diesem Block nur ein Eingang, der sofort getrackt wird, zuätzlicher Eingang für Code-Python-Wert
            var l = new List<pmBlockIODesc>()
            {
                new pmBlockIODesc()
                {
                    // TryFindResource returns null for a missing key, and the `as string` cast
                    // then leaves Label or Desc null instead of throwing.
                    IsDigital = false,
                    IsIn = true,
                    Ch = ch_in,
                    ChSel = ch_in_valsel,
                    Label = Application.Current.TryFindResource("Text_pmBlock_num_Merker_Ext_170416_081307") as string,
                    Desc = Application.Current.TryFindResource("Text_pmBlock_num_Merker_Ext_170416_081317") as string,
                    InIndex = 0
                }
                ,
                new pmBlockIODesc()
                {
                    IsDigital = false,
                    IsIn = false,
                    Ch = 255,
                    ChSel = 0,
                    Label = Application.Current.TryFindResource("Text_pmBlock_num_Merker_Ext_170416_081325") as string,
                    Desc = Application.Current.TryFindResource("Text_pmBlock_num_Merker_Ext_170416_081334") as string,
                    IsCodeVal = false
                }
            };
            return l;
        }

        /// <summary>
        /// Element for right side visualisation view
        /// </summary>
        public override UIElement uiElement
        {
            get
            {
                // The panel exists only while ch_in is 255. With any other input the property
                // returns null.
                if (ch_in != 255)
                    return null;
                // A failed device read is swallowed, so the panel still builds and shows the last
                // Wert. Each get issues a fresh read and builds a new panel.
                try
                {
                    UpdateValues();
                }
                catch (Exception)
                {
                }

                StackPanel sp = new StackPanel()
                {
                    Orientation = Orientation.Vertical,
                    Margin = new Thickness(10, 0, 10, 0),
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                TextBlock tb = new TextBlock();
                tb.FontSize = 11;
                tb.FontWeight = FontWeights.Normal;
                // Both text blocks bind to this block as source, so later Label changes and
                // Wert-driven WertText changes show up without rebuilding the panel.
                Binding b = new Binding(nameof(Label));
                b.Source = this;
                tb.SetBinding(TextBlock.TextProperty, b);
                // Hit testing is turned off on both text blocks.
                tb.IsHitTestVisible = false;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                sp.Children.Add(tb);
                tb = new TextBlock();
                tb.FontSize = 13;
                tb.FontWeight = FontWeights.Bold;
                b = new Binding(nameof(WertText));
                b.Source = this;
                tb.SetBinding(TextBlock.TextProperty, b);
                tb.IsHitTestVisible = false;
                tb.HorizontalAlignment = HorizontalAlignment.Center;
                sp.Children.Add(tb);
                return sp;
            }
        }
    }
}
