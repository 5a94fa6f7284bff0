using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using umsr_port.pm;
using umsr_port.system;

namespace umsr_port
{
    /// <summary>
    /// Base of every function block. A block owns three device areas: its configuration record in
    /// region "1" (at pmBlockFactory.GetConfigAddresFromId, byte 0 function, byte 1 param; the
    /// subclasses read and write it), a 250-byte meta slot in region "5" at Id*250 (Label, Unit,
    /// Format, Kategory, Desc, Modul; handled here) and a 100-byte ext slot in region "6" at
    /// Id*100 (subclass values beyond the record).
    /// </summary>
    public abstract class pmBlock : INotifyPropertyChanged
    {
        /// <summary>
        /// Value selector of the digital value of a block (the ChSel band 200..204 answers one
        /// byte, see pmBlockFactory.BLOCK_IO_SELECTION.BLOCK_IO_DIGITAL).
        /// </summary>
        public enum IOValSel : byte
        {
            Normal = 201,
        }

        /// <summary>
        /// Port functions of a block; None is the unwired slot.
        /// </summary>
        public static class PortFunction
        {
            public const BLOCK_FUNCTION None = BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION;
        }

        /// <summary>
        /// Size of one meta slot in region "5".
        /// </summary>
        private const int META_SLOT_SIZE = 250;
        /// <summary>
        /// Size of one ext slot in region "6".
        /// </summary>
        private const int EXT_SLOT_SIZE = 100;

        // Meta slot layout: byte 0 Modul, then fixed text fields, each UTF-8, NUL-terminated and
        // zero-padded (as StateConfig stores its name). A slot of only 0x00 or only 0xFF holds no
        // meta data, and the defaults stay.
        private const int META_MODUL_POS = 0;
        private const int META_LABEL_POS = 1, META_LABEL_LEN = 48;
        private const int META_UNIT_POS = 49, META_UNIT_LEN = 16;
        private const int META_FORMAT_POS = 65, META_FORMAT_LEN = 16;
        private const int META_KATEGORY_POS = 81, META_KATEGORY_LEN = 48;
        private const int META_DESC_POS = 129, META_DESC_LEN = 121;

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, e);
        }

        public void OnPropertyChanged(string name)
        {
            OnPropertyChanged(new PropertyChangedEventArgs(name));
        }

        protected pmBlock()
        {
        }

        #region abstract members
        public abstract void InitParameter(byte id, byte[] ba);
        public abstract void InitExtParameter(byte[] ba);
        public abstract void SetDefault();
        public abstract bool IfChannelLinkTo(byte id);
        public abstract void SetInToBlock(int indexin, byte blocknummer, byte wertauswahl);
        public abstract void ReadParameter();
        public abstract void WriteParameter();
        public abstract void WriteParameter(byte[] destarray);
        public abstract double GetlOutValueByIndex(int index);
        public abstract void UpdateValues();
        public abstract BitmapImage Symbol { get; }
        public abstract List<pmBlockParamDesc> GetParamOptionList();
        public abstract List<pmBlockIODesc> IODescList { get; set; }
        #endregion

        #region virtual members
        /// <summary>
        /// The extension's IO list; null lets the block's own list apply.
        /// </summary>
        public virtual List<pmBlockIODesc> Get_Ext_IODescList()
        {
            return null;
        }

        /// <summary>
        /// Bit 3 of param, as in every block's record.
        /// </summary>
        public virtual bool IsSet
        {
            get { return (param & 0x08) != 0; }
            set
            {
                if (value)
                    param |= 0x08;
                else
                    param &= 0xF7;
                OnPropertyChanged("IsSet");
            }
        }

        /// <summary>
        /// Sub-function; a block without sub-functions has none (0), and setting it changes nothing.
        /// </summary>
        public virtual byte Function
        {
            get { return 0; }
            set { }
        }

        public virtual string FunctText
        {
            get { return Application.Current.TryFindResource("NAME_KEY_" + ((int)BlockFunction).ToString()) as string; }
        }

        public virtual string ShortFunctText
        {
            get { return ""; }
        }

        /// <summary>
        /// Sub-function code → name; null when the block has no sub-functions.
        /// </summary>
        public virtual Dictionary<byte, string> GetSubFunction()
        {
            return null;
        }

        public virtual UIElement uiElement
        {
            get { return null; }
        }

        public virtual void InitExtValues()
        {
        }

        public virtual void WriteExtParameter()
        {
        }

        public virtual void UpdateValuesExt()
        {
        }

        /// <summary>
        /// True when the extension has handled the link (then the block writes nothing).
        /// </summary>
        public virtual bool SetInToBlock_Ext(int indexin, byte blocknummer, byte wertauswahl)
        {
            return false;
        }
        #endregion

        #region properties
        private byte _Id;
        public byte Id
        {
            get { return _Id; }
            set
            {
                if (_Id == value) return;
                _Id = value;
                OnPropertyChanged("Id");
                OnPropertyChanged("IdText");
                OnPropertyChanged("NameIdText");
            }
        }

        private byte _param;
        /// <summary>
        /// Flag byte of the record (byte 1). A change is a configuration edit.
        /// </summary>
        public byte param
        {
            get { return _param; }
            set
            {
                if (_param == value) return;
                _param = value;
                IsConfEdit = true;
            }
        }

        private BLOCK_FUNCTION _BlockFunction = BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION;
        public BLOCK_FUNCTION BlockFunction
        {
            get { return _BlockFunction; }
            set
            {
                if (_BlockFunction == value) return;
                _BlockFunction = value;
                OnPropertyChanged("BlockFunction");
                OnPropertyChanged("FunctText");
                OnPropertyChanged("Symbol");
            }
        }

        private bool _HasNumericValues;
        public bool HasNumericValues
        {
            get { return _HasNumericValues; }
            set { _HasNumericValues = value; OnPropertyChanged("HasNumericValues"); }
        }

        private bool _HasDigitalValues;
        public bool HasDigitalValues
        {
            get { return _HasDigitalValues; }
            set { _HasDigitalValues = value; OnPropertyChanged("HasDigitalValues"); }
        }

        private pmSystem _pmSys;
        /// <summary>
        /// Where no system was set, as for a block the program creates, the main system.
        /// </summary>
        public pmSystem pmSys
        {
            get { return _pmSys ?? umsr_data.MainPMSystem; }
            set { _pmSys = value; }
        }

        private bool _IsConfEdit;
        public bool IsConfEdit
        {
            get { return _IsConfEdit; }
            set
            {
                if (_IsConfEdit == value) return;
                _IsConfEdit = value;
                OnPropertyChanged("IsConfEdit");
            }
        }

        private bool _IsSelected;
        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (_IsSelected == value) return;
                _IsSelected = value;
                OnPropertyChanged("IsSelected");
            }
        }

        private string _Label = "";
        public string Label
        {
            get { return _Label; }
            set
            {
                if (_Label == value) return;
                _Label = value;
                IsConfEdit = true;
                OnPropertyChanged("Label");
                OnPropertyChanged("NameIdText");
            }
        }

        private string _Unit = "";
        public string Unit
        {
            get { return _Unit; }
            set
            {
                if (_Unit == value) return;
                _Unit = value;
                IsConfEdit = true;
                OnPropertyChanged("Unit");
            }
        }

        private string _Format = "";
        /// <summary>
        /// Numeric format string of the block's values, e.g. "F5".
        /// </summary>
        public string Format
        {
            get { return _Format; }
            set
            {
                if (_Format == value) return;
                _Format = value;
                IsConfEdit = true;
                OnPropertyChanged("Format");
            }
        }

        private string _Kategory = "";
        public string Kategory
        {
            get { return _Kategory; }
            set
            {
                if (_Kategory == value) return;
                _Kategory = value;
                IsConfEdit = true;
                OnPropertyChanged("Kategory");
            }
        }

        private string _Desc = "";
        public string Desc
        {
            get { return _Desc; }
            set
            {
                if (_Desc == value) return;
                _Desc = value;
                IsConfEdit = true;
                OnPropertyChanged("Desc");
            }
        }

        private PORTMODUL _Modul = PORTMODUL.MODUL_ND;
        public PORTMODUL Modul
        {
            get { return _Modul; }
            set
            {
                if (_Modul == value) return;
                _Modul = value;
                IsConfEdit = true;
                OnPropertyChanged("Modul");
            }
        }

        public string IdText
        {
            get { return Id.ToString(); }
        }

        /// <summary>
        /// Id with the short function text, then the label, e.g. "12-DI Pumpe".
        /// </summary>
        public string NameIdText
        {
            get { return IdText + ShortFunctText + " " + Label; }
        }

        /// <summary>
        /// The block's output values: value selector (ChSel) → label.
        /// </summary>
        public Dictionary<byte, string> OptionalValueList
        {
            get
            {
                Dictionary<byte, string> res = new Dictionary<byte, string>();
                List<pmBlockIODesc> list = IODescList;
                if (list == null) return res;
                foreach (var d in list.Where(d => !d.IsIn))
                    res[d.ChSel] = d.Label;
                return res;
            }
        }

        public Dictionary<byte, string> SubFunctionList
        {
            get { return GetSubFunction(); }
        }

        /// <summary>
        /// Texts of the functions this block's port can take (as BlockfunktionToTextConverter
        /// shows them): a real IO port takes every real IO function of the catalog, an internal
        /// block none.
        /// </summary>
        public IEnumerable<string> PortFunktionList
        {
            get
            {
                if (Id >= pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT)
                    return new List<string>();
                umsr_port.converter.BlockfunktionToTextConverter convert = new umsr_port.converter.BlockfunktionToTextConverter();
                return pmBlockFactory.GetBlockOption().Where(o => o.IsRealIO).Select(o => convert.TextConvert((BLOCK_FUNCTION)o.Func)).Distinct().ToList();
            }
        }
        #endregion

        #region meta data (region "5")
        /// <summary>
        /// Default meta data; needs neither pmSys nor the function.
        /// </summary>
        public void SetDefaultMetaInfo()
        {
            _Label = "";
            _Unit = "";
            _Format = "";
            _Kategory = "";
            _Desc = "";
            _Modul = PORTMODUL.MODUL_ND;
            OnPropertyChanged("Label");
            OnPropertyChanged("Unit");
            OnPropertyChanged("Format");
            OnPropertyChanged("Kategory");
            OnPropertyChanged("Desc");
            OnPropertyChanged("Modul");
            OnPropertyChanged("NameIdText");
        }

        /// <summary>
        /// Fills the meta data from a 250-byte slot.
        /// </summary>
        public void InitMetaDate(byte[] ba)
        {
            if (ba == null || ba.Length < META_SLOT_SIZE) return;
            bool empty00 = true, emptyFF = true;
            for (int i = 0; i < META_SLOT_SIZE; i++)
            {
                if (ba[i] != 0x00) empty00 = false;
                if (ba[i] != 0xFF) emptyFF = false;
            }
            if (empty00 || emptyFF) return;

            Modul = (PORTMODUL)ba[META_MODUL_POS];
            Label = ReadMetaText(ba, META_LABEL_POS, META_LABEL_LEN);
            Unit = ReadMetaText(ba, META_UNIT_POS, META_UNIT_LEN);
            Format = ReadMetaText(ba, META_FORMAT_POS, META_FORMAT_LEN);
            Kategory = ReadMetaText(ba, META_KATEGORY_POS, META_KATEGORY_LEN);
            Desc = ReadMetaText(ba, META_DESC_POS, META_DESC_LEN);
        }

        /// <summary>
        /// The 250-byte slot of the meta data, in the layout InitMetaDate reads.
        /// </summary>
        private byte[] GetMetaSlot()
        {
            byte[] ba = new byte[META_SLOT_SIZE];
            ba[META_MODUL_POS] = (byte)Modul;
            WriteMetaText(ba, META_LABEL_POS, META_LABEL_LEN, Label);
            WriteMetaText(ba, META_UNIT_POS, META_UNIT_LEN, Unit);
            WriteMetaText(ba, META_FORMAT_POS, META_FORMAT_LEN, Format);
            WriteMetaText(ba, META_KATEGORY_POS, META_KATEGORY_LEN, Kategory);
            WriteMetaText(ba, META_DESC_POS, META_DESC_LEN, Desc);
            return ba;
        }

        private static string ReadMetaText(byte[] ba, int pos, int len)
        {
            int n = 0;
            while (n < len && ba[pos + n] != 0) n++;
            return Encoding.UTF8.GetString(ba, pos, n);
        }

        /// <summary>
        /// Writes text NUL-terminated into its field; a longer text is cut at a whole character.
        /// </summary>
        private static void WriteMetaText(byte[] ba, int pos, int len, string text)
        {
            if (string.IsNullOrEmpty(text)) return;
            byte[] tb = Encoding.UTF8.GetBytes(text);
            int n = tb.Length;
            if (n > len - 1)
            {
                n = len - 1;
                // Never cut inside a multi-byte character (continuation bytes are 10xxxxxx).
                while (n > 0 && (tb[n] & 0xC0) == 0x80) n--;
            }
            Buffer.BlockCopy(tb, 0, ba, pos, n);
        }

        public void ReadMetaParameter()
        {
            byte[] ba = pmSys.command.SystemBinReadConfig("5", (Id * META_SLOT_SIZE).ToString(), META_SLOT_SIZE.ToString());
            // Reading is not an edit.
            bool edit = IsConfEdit;
            InitMetaDate(ba);
            IsConfEdit = edit;
        }

        public void WriteMetaParameter()
        {
            pmSys.command.SystemWriteConfig("5", (Id * META_SLOT_SIZE).ToString(), META_SLOT_SIZE.ToString(), GetMetaSlot());
        }

        /// <summary>
        /// Copies the meta slot into a full meta image at Id*250.
        /// </summary>
        public void WriteMetaParameter(byte[] dest)
        {
            Buffer.BlockCopy(GetMetaSlot(), 0, dest, Id * META_SLOT_SIZE, META_SLOT_SIZE);
        }

        public void CopyMetaDataFromBlock(pmBlock src)
        {
            if (src == null) return;
            Label = src.Label;
            Unit = src.Unit;
            Format = src.Format;
            Kategory = src.Kategory;
            Desc = src.Desc;
            Modul = src.Modul;
        }
        #endregion

        #region ext data (region "6")
        /// <summary>
        /// Reads len bytes of the block's ext slot: sliced from the bulk image while the system
        /// initialises, else read from the device. Null when the read fails.
        /// </summary>
        protected byte[] ReadExtData(int len)
        {
            if (pmSys.IsInInitProcess && pmSys.binExtReadData != null)
            {
                if (pmSys.binExtReadData.Length < EXT_SLOT_SIZE * Id + len) return null;
                byte[] ba = new byte[len];
                Buffer.BlockCopy(pmSys.binExtReadData, EXT_SLOT_SIZE * Id, ba, 0, len);
                return ba;
            }
            return pmSys.command.SystemBinReadConfig("6", (EXT_SLOT_SIZE * Id).ToString(), len.ToString());
        }

        /// <summary>
        /// Writes the bytes to the start of the block's ext slot.
        /// </summary>
        protected void WriteExtData(byte[] ba)
        {
            pmSys.command.SystemWriteConfig("6", (EXT_SLOT_SIZE * Id).ToString(), ba.Length.ToString(), ba);
        }
        #endregion

        #region device
        /// <summary>
        /// Tells the device to reload this block (update type 0: blocks).
        /// </summary>
        public void UpdateConfig()
        {
            pmSys.command.SystemUpdateConfig("0", Id.ToString());
        }

        public void BlockSet()
        {
            pmSys.command.BlockSet(Id.ToString());
        }

        public void BlockClear()
        {
            pmSys.command.BlockClr(Id.ToString());
        }

        public void BlockReset()
        {
            pmSys.command.BlockReset(Id.ToString());
        }

        /// <summary>
        /// Reads values of this block: the request is [count lo, count hi, (Id, ChSel)…]; the
        /// reply holds resultcount bytes (a float for ChSel below 100, a uint32 for 100..199, a
        /// byte for 200..204). Null when the reply is missing or short.
        /// </summary>
        protected byte[] ReadValues(int resultcount, params byte[] chsel)
        {
            byte[] req = new byte[2 + 2 * chsel.Length];
            req[0] = (byte)chsel.Length;
            req[1] = (byte)(chsel.Length >> 8);
            for (int i = 0; i < chsel.Length; i++)
            {
                req[2 + 2 * i] = Id;
                req[3 + 2 * i] = chsel[i];
            }
            byte[] res = pmSys.command.SystemReadValues(req, resultcount);
            if (res == null || res.Length < resultcount) return null;
            return res;
        }
        #endregion
    }
}
