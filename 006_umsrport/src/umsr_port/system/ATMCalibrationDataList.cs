using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Xml.Serialization;

namespace umsr_port.system
{
    /// <summary>
    /// The stored calibration sets of ATM90 sensors (one per sensor type), edited in
    /// ATM90e36CalibrationValueWindow and offered by the ATM90 editor. Kept in the working
    /// directory, as umsr_data keeps its settings.
    /// </summary>
    public class ATMCalibrationDataList
    {
        /// <summary>
        /// Relative path, so it resolves against the process's current working directory.
        /// </summary>
        public static string filename = "ATMCalibrationData.xml";

        private static ATMCalibrationDataList m_Instance;

        public ObservableCollection<ATMCalibrationDS> dadalist = new ObservableCollection<ATMCalibrationDS>();

        /// <summary>
        /// The file is read when the instance is first created; a missing file gives an empty
        /// list.
        /// </summary>
        public static ATMCalibrationDataList getInstance()
        {
            if (m_Instance == null)
                m_Instance = Load(filename);
            return m_Instance;
        }

        public static ATMCalibrationDataList Load(string path)
        {
            if (File.Exists(path))
            {
                XmlSerializer ser = new XmlSerializer(typeof(ATMCalibrationDataList));
                using (StreamReader reader = new StreamReader(path))
                {
                    return (ATMCalibrationDataList)ser.Deserialize(reader);
                }
            }
            return new ATMCalibrationDataList();
        }

        public void Save()
        {
            Save(filename);
        }

        public void Save(string path)
        {
            XmlSerializer ser = new XmlSerializer(typeof(ATMCalibrationDataList));
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                ser.Serialize(stream, this);
            }
        }
    }

    /// <summary>
    /// One calibration set of the ATM90E36: its 30 calibration registers and the current factor of
    /// the sensor. GetBytes gives the 60-byte image the device keeps in the ATM90 block's ext slot
    /// (region "6" at 100*Id): first the gains UA, UB, UC, IA, IB, IC, IN (the order in which
    /// ATM90CalibrationWindow stores single gains at +0..+12), then PLconstH, PLconstL, MMode0,
    /// MMode1, then the registers 0x41..0x4C and the offsets UA, IA, UB, IB, UC, IC, IN, each a
    /// 16-bit word in the machine's byte order.
    /// </summary>
    public class ATMCalibrationDS
    {
        public const int ByteLength = 60;

        public string Titel { get; set; } = "";
        public int version { get; set; } = 1;
        /// <summary>
        /// Ratio of the current transformer.
        /// </summary>
        public double currentRatio { get; set; } = 1;
        /// <summary>
        /// Factor by which the raw currents and powers are scaled (the block's calcfactor).
        /// </summary>
        public double currentfactor { get; set; } = 1;

        [XmlIgnore]
        public double CurrentFactor
        {
            get { return currentfactor; }
            set { currentfactor = value; }
        }

        // Chip defaults: gains 0xCE40 (voltage) and 0x7530 (current), as ATM90CalibrationWindow
        // resets them; PLconst 0x0861C468 and MMode0 0x0087 as after a chip reset.
        public ushort atm90_Gain_UA { get; set; } = 0xCE40;
        public ushort atm90_Gain_UB { get; set; } = 0xCE40;
        public ushort atm90_Gain_UC { get; set; } = 0xCE40;
        public ushort atm90_Gain_IA { get; set; } = 0x7530;
        public ushort atm90_Gain_IB { get; set; } = 0x7530;
        public ushort atm90_Gain_IC { get; set; } = 0x7530;
        public ushort atm90_Gain_IN { get; set; } = 0x7530;
        public ushort atm90_PLConstH { get; set; } = 0x0861;
        public ushort atm90_PLConstL { get; set; } = 0xC468;
        public ushort atm90_MMode0 { get; set; } = 0x0087;
        public ushort atm90_MMode1 { get; set; }
        public ushort atm90_PoffsetA_41H { get; set; }
        public ushort atm90_QoffsetA_42H { get; set; }
        public ushort atm90_POffsetB_43H { get; set; }
        public ushort atm90_QOffsetB_44H { get; set; }
        public ushort atm90_POffsetC_45H { get; set; }
        public ushort atm90_QOffsetC_46H { get; set; }
        public ushort atm90_GainA_47H { get; set; }
        public ushort atm90_PhiA_48H { get; set; }
        public ushort atm90_GainB_49H { get; set; }
        public ushort atm90_PhiB_4AH { get; set; }
        public ushort atm90_GainC_4BH { get; set; }
        public ushort atm90_PhiC_4CH { get; set; }
        public ushort atm90_Offset_UA { get; set; }
        public ushort atm90_Offset_IA { get; set; }
        public ushort atm90_Offset_UB { get; set; }
        public ushort atm90_Offset_IB { get; set; }
        public ushort atm90_Offset_UC { get; set; }
        public ushort atm90_Offset_IC { get; set; }
        public ushort atm90_Offset_IN { get; set; }

        public ATMCalibrationDS()
        {
        }

        /// <summary>
        /// Builds the set from a 60-byte image in the layout GetBytes writes.
        /// </summary>
        public ATMCalibrationDS(byte[] ba)
        {
            if (ba == null || ba.Length < ByteLength) throw new Exception("Parameter error!");
            ushort[] w = new ushort[ByteLength / 2];
            Buffer.BlockCopy(ba, 0, w, 0, ByteLength);
            int i = 0;
            atm90_Gain_UA = w[i++]; atm90_Gain_UB = w[i++]; atm90_Gain_UC = w[i++];
            atm90_Gain_IA = w[i++]; atm90_Gain_IB = w[i++]; atm90_Gain_IC = w[i++]; atm90_Gain_IN = w[i++];
            atm90_PLConstH = w[i++]; atm90_PLConstL = w[i++]; atm90_MMode0 = w[i++]; atm90_MMode1 = w[i++];
            atm90_PoffsetA_41H = w[i++]; atm90_QoffsetA_42H = w[i++]; atm90_POffsetB_43H = w[i++];
            atm90_QOffsetB_44H = w[i++]; atm90_POffsetC_45H = w[i++]; atm90_QOffsetC_46H = w[i++];
            atm90_GainA_47H = w[i++]; atm90_PhiA_48H = w[i++]; atm90_GainB_49H = w[i++];
            atm90_PhiB_4AH = w[i++]; atm90_GainC_4BH = w[i++]; atm90_PhiC_4CH = w[i++];
            atm90_Offset_UA = w[i++]; atm90_Offset_IA = w[i++]; atm90_Offset_UB = w[i++];
            atm90_Offset_IB = w[i++]; atm90_Offset_UC = w[i++]; atm90_Offset_IC = w[i++]; atm90_Offset_IN = w[i++];
        }

        /// <summary>
        /// The 60-byte image (layout in the class summary).
        /// </summary>
        public byte[] GetBytes()
        {
            ushort[] w = new ushort[]
            {
                atm90_Gain_UA, atm90_Gain_UB, atm90_Gain_UC,
                atm90_Gain_IA, atm90_Gain_IB, atm90_Gain_IC, atm90_Gain_IN,
                atm90_PLConstH, atm90_PLConstL, atm90_MMode0, atm90_MMode1,
                atm90_PoffsetA_41H, atm90_QoffsetA_42H, atm90_POffsetB_43H,
                atm90_QOffsetB_44H, atm90_POffsetC_45H, atm90_QOffsetC_46H,
                atm90_GainA_47H, atm90_PhiA_48H, atm90_GainB_49H,
                atm90_PhiB_4AH, atm90_GainC_4BH, atm90_PhiC_4CH,
                atm90_Offset_UA, atm90_Offset_IA, atm90_Offset_UB,
                atm90_Offset_IB, atm90_Offset_UC, atm90_Offset_IC, atm90_Offset_IN,
            };
            byte[] ba = new byte[ByteLength];
            Buffer.BlockCopy(w, 0, ba, 0, ByteLength);
            return ba;
        }

        /// <summary>
        /// The set's title in the sensor list.
        /// </summary>
        public override string ToString()
        {
            return Titel;
        }
    }
}
