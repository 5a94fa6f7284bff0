/*
 * Holds one table of ATM90E36 register descriptions, shared by the whole program as a single
 * cached instance. getInstance builds the table on its first call, either by deserialising the XML
 * file or, when that file does not exist, by calling CreateDefault. Each entry's pmSys starts out
 * null, so SetSystem must run before any entry's ReadRegisterValue or WriteRegisterValue, which
 * dereference pmSys.command. Because the instance is shared, the system set by the most recent
 * SetSystem call is the one every block's registers use. Edits to the table reach disk only
 * through Save.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using umsr_port.pm;
using umsr_port.system;

namespace umsr_port.pmsystem
{
    /// <summary>
    /// The register table of the ATM90E36 energy-metering chip that an ATM90 input block reads
    /// over its external SPI bus. The table is kept in the working directory (as umsr_data keeps
    /// its settings); without that file it starts from the chip's register map below. All ATM90
    /// blocks share the one table.
    /// </summary>
    public class RegisterList : List<ICRegDesc>
    {
        /// <summary>
        /// This is a relative path, so it resolves against the process's current directory at the
        /// moment it is used. It is public and mutable: changing it before the first getInstance
        /// call changes which file is read, and changing it later changes where the parameterless
        /// Save writes.
        /// </summary>
        public static string filename = "ATM90E36RegisterList.xml";

        /// <summary>
        /// Once set, this is never cleared in this class, so the table is read from disk at most
        /// once per process. A file edited afterwards is not picked up.
        /// </summary>
        private static RegisterList m_Instance;

        /// <summary>
        /// The table is read from the file when it is first needed; a missing file gives the
        /// chip's register map.
        /// </summary>
        public static RegisterList getInstance()
        {
            // If Load throws (an unreadable file, or XML that XmlSerializer rejects), the
            // exception passes to the caller before the assignment happens. The field stays null,
            // and the next call tries to load again.
            if (m_Instance == null)
                m_Instance = Load(filename);
            return m_Instance;
        }

        /// <summary>
        /// The registers, as RegisterListCtrl filters them by group.
        /// </summary>
        public List<ICRegDesc> register
        {
            // This returns the list itself, not a copy, so filtering or editing through it changes
            // the shared table.
            get { return this; }
        }

        /// <summary>
        /// Lets every register read and write through the given system's command.
        /// </summary>
        public void SetSystem(pmSystem sys)
        {
            // Every entry gets the same system. Calling this again for another block's system
            // redirects all registers, including those another view is currently showing.
            foreach (ICRegDesc rd in this)
                rd.pmSys = sys;
        }

        public static RegisterList Load(string path)
        {
            // A missing file falls back to the built-in map. That map is not written to disk here;
            // the file appears only after Save is called.
            if (File.Exists(path))
            {
                // A class derived from List<ICRegDesc> is serialised as its items. ICRegDesc's
                // [XmlIgnore] live-view members and its get-only properties are skipped, so only
                // the stored description round-trips.
                XmlSerializer ser = new XmlSerializer(typeof(RegisterList));
                using (StreamReader reader = new StreamReader(path))
                {
                    // Fields absent from the XML keep their initialiser values. For example, a
                    // missing scale stays 1.
                    return (RegisterList)ser.Deserialize(reader);
                }
            }
            return CreateDefault();
        }

        public void Save()
        {
            Save(filename);
        }

        public void Save(string path)
        {
            XmlSerializer ser = new XmlSerializer(typeof(RegisterList));
            // FileMode.Create truncates an existing file, so a shorter table leaves no stale bytes
            // from an earlier, longer one.
            using (FileStream stream = new FileStream(path, FileMode.Create))
            {
                ser.Serialize(stream, this);
            }
        }

        /// <summary>
        /// Adds one register description. The name also serves as bezeichnung. By default a
        /// register is writable, unsigned, unscaled and has no unit. adresse_text is always two hex
        /// digits with a "0x" prefix, so 0x07 gives "0x07" and 0x61 gives "0x61".
        /// </summary>
        private void R(int addr, string name, string gruppe, string beschreibung, string einheit = "", double scale = 1, bool readOnly = false, bool complement = false, bool bitfield = false, bool clearOnly = false)
        {
            Add(new ICRegDesc()
            {
                adresse = addr,
                adresse_text = "0x" + addr.ToString("X2"),
                name = name,
                bezeichnung = name,
                gruppe = gruppe,
                beschreibung = beschreibung,
                einheit = einheit,
                scale = scale,
                readOnly = readOnly,
                Complement = complement,
                isBitFild = bitfield,
                ClearOnly = clearOnly,
            });
        }

        /// <summary>
        /// The register map of the ATM90E36 (addresses as the chip numbers them; the scales are
        /// those the ATM90 views use, e.g. 0.01 V per UrmsA step, 0.001 A per IrmsA step).
        /// </summary>
        public static RegisterList CreateDefault()
        {
            // Registers appear in the list in the order they are added here. Addresses that are
            // never added, such as 0x05, 0x06, 0xF0 and 0xF4, have no entry.
            RegisterList l = new RegisterList();
            const string st = "Status";
            // A bit-field register is shown and entered as four hex digits, and its scale is never
            // applied.
            l.R(0x00, "SoftReset", st, "Software reset", bitfield: true);
            l.R(0x01, "SysStatus0", st, "System status 0", bitfield: true, clearOnly: true);
            l.R(0x02, "SysStatus1", st, "System status 1", bitfield: true, clearOnly: true);
            l.R(0x03, "FuncEn0", st, "Function enable 0", bitfield: true);
            l.R(0x04, "FuncEn1", st, "Function enable 1", bitfield: true);
            l.R(0x07, "ZXConfig", st, "Zero-crossing configuration", bitfield: true);
            l.R(0x08, "SagTh", st, "Voltage sag threshold");
            l.R(0x09, "PhaseLossTh", st, "Voltage phase-loss threshold");
            l.R(0x0A, "INWarnTh0", st, "N line current warning threshold (calculated)");
            l.R(0x0B, "INWarnTh1", st, "N line current warning threshold (sampled)");
            l.R(0x0C, "THDNUTh", st, "Voltage THD+N warning threshold");
            l.R(0x0D, "THDNITh", st, "Current THD+N warning threshold");
            l.R(0x0E, "DMACtrl", st, "DMA control", bitfield: true);
            // readOnly makes WriteRegisterValue return without sending anything to the chip.
            l.R(0x0F, "LastSPIData", st, "Last SPI read/write data", readOnly: true);

            const string cf = "Konfiguration";
            l.R(0x30, "ConfigStart", cf, "Configuration start", bitfield: true);
            l.R(0x31, "PLconstH", cf, "PL constant, high word");
            l.R(0x32, "PLconstL", cf, "PL constant, low word");
            l.R(0x33, "MMode0", cf, "Metering mode 0", bitfield: true);
            l.R(0x34, "MMode1", cf, "Metering mode 1 (PGA gains)", bitfield: true);
            l.R(0x35, "PStartTh", cf, "Active start-up power threshold");
            l.R(0x36, "QStartTh", cf, "Reactive start-up power threshold");
            l.R(0x37, "SStartTh", cf, "Apparent start-up power threshold");
            l.R(0x38, "PPhaseTh", cf, "Active phase threshold");
            l.R(0x39, "QPhaseTh", cf, "Reactive phase threshold");
            l.R(0x3A, "SPhaseTh", cf, "Apparent phase threshold");
            l.R(0x3B, "CSZero", cf, "Checksum 0", bitfield: true);

            const string cal = "Kalibrierung";
            l.R(0x40, "CalStart", cal, "Calibration start", bitfield: true);
            // Two's-complement offsets are read as signed values, so raw 0xFF9C is shown as -100.
            // Entering -100 writes 0xFF9C back.
            l.R(0x41, "PoffsetA", cal, "Active power offset, phase A", complement: true);
            l.R(0x42, "QoffsetA", cal, "Reactive power offset, phase A", complement: true);
            l.R(0x43, "PoffsetB", cal, "Active power offset, phase B", complement: true);
            l.R(0x44, "QoffsetB", cal, "Reactive power offset, phase B", complement: true);
            l.R(0x45, "PoffsetC", cal, "Active power offset, phase C", complement: true);
            l.R(0x46, "QoffsetC", cal, "Reactive power offset, phase C", complement: true);
            l.R(0x47, "GainA", cal, "Active/reactive energy gain, phase A");
            l.R(0x48, "PhiA", cal, "Phase angle calibration, phase A");
            l.R(0x49, "GainB", cal, "Active/reactive energy gain, phase B");
            l.R(0x4A, "PhiB", cal, "Phase angle calibration, phase B");
            l.R(0x4B, "GainC", cal, "Active/reactive energy gain, phase C");
            l.R(0x4C, "PhiC", cal, "Phase angle calibration, phase C");
            l.R(0x4D, "CSOne", cal, "Checksum 1", bitfield: true);

            const string hc = "Grundwellen-/Oberwellenkalibrierung";
            l.R(0x50, "HarmStart", hc, "Harmonic calibration start", bitfield: true);
            l.R(0x51, "POffsetAF", hc, "Fundamental active power offset, phase A", complement: true);
            l.R(0x52, "POffsetBF", hc, "Fundamental active power offset, phase B", complement: true);
            l.R(0x53, "POffsetCF", hc, "Fundamental active power offset, phase C", complement: true);
            l.R(0x54, "PGainAF", hc, "Fundamental active power gain, phase A");
            l.R(0x55, "PGainBF", hc, "Fundamental active power gain, phase B");
            l.R(0x56, "PGainCF", hc, "Fundamental active power gain, phase C");
            l.R(0x57, "CSTwo", hc, "Checksum 2", bitfield: true);

            const string mc = "Messwertkalibrierung";
            l.R(0x60, "AdjStart", mc, "Measurement calibration start", bitfield: true);
            l.R(0x61, "UgainA", mc, "Voltage rms gain, phase A");
            l.R(0x62, "IgainA", mc, "Current rms gain, phase A");
            l.R(0x63, "UoffsetA", mc, "Voltage offset, phase A", complement: true);
            l.R(0x64, "IoffsetA", mc, "Current offset, phase A", complement: true);
            l.R(0x65, "UgainB", mc, "Voltage rms gain, phase B");
            l.R(0x66, "IgainB", mc, "Current rms gain, phase B");
            l.R(0x67, "UoffsetB", mc, "Voltage offset, phase B", complement: true);
            l.R(0x68, "IoffsetB", mc, "Current offset, phase B", complement: true);
            l.R(0x69, "UgainC", mc, "Voltage rms gain, phase C");
            l.R(0x6A, "IgainC", mc, "Current rms gain, phase C");
            l.R(0x6B, "UoffsetC", mc, "Voltage offset, phase C", complement: true);
            l.R(0x6C, "IoffsetC", mc, "Current offset, phase C", complement: true);
            l.R(0x6D, "IgainN", mc, "Current rms gain, N line");
            l.R(0x6E, "IoffsetN", mc, "Current offset, N line", complement: true);
            l.R(0x6F, "CSThree", mc, "Checksum 3", bitfield: true);

            const string en = "Energie";
            string[] ph = { "T", "A", "B", "C" };
            string[] phtext = { "total", "phase A", "phase B", "phase C" };
            // Each group of four consecutive addresses covers T, A, B and C. For example, i = 2
            // adds 0x82 APenergyB, 0x86 ANenergyB, 0x8A RPenergyB and 0x8E RNenergyB.
            for (int i = 0; i < 4; i++)
            {
                // Energy registers are both readOnly and clearOnly. WriteRegisterValue checks
                // readOnly first, so it sends nothing to them.
                l.R(0x80 + i, "APenergy" + ph[i], en, "Forward active energy, " + phtext[i], readOnly: true, clearOnly: true);
                l.R(0x84 + i, "ANenergy" + ph[i], en, "Reverse active energy, " + phtext[i], readOnly: true, clearOnly: true);
                l.R(0x88 + i, "RPenergy" + ph[i], en, "Forward reactive energy, " + phtext[i], readOnly: true, clearOnly: true);
                l.R(0x8C + i, "RNenergy" + ph[i], en, "Reverse reactive energy, " + phtext[i], readOnly: true, clearOnly: true);
            }
            l.R(0x90, "SAenergyT", en, "Arithmetic sum apparent energy", readOnly: true, clearOnly: true);
            l.R(0x91, "SenergyA", en, "Apparent energy, phase A", readOnly: true, clearOnly: true);
            l.R(0x92, "SenergyB", en, "Apparent energy, phase B", readOnly: true, clearOnly: true);
            l.R(0x93, "SenergyC", en, "Apparent energy, phase C", readOnly: true, clearOnly: true);
            l.R(0x94, "SVenergyT", en, "Vector sum apparent energy", readOnly: true, clearOnly: true);
            l.R(0x95, "EnStatus0", en, "Metering status 0", readOnly: true, bitfield: true);
            l.R(0x96, "EnStatus1", en, "Metering status 1", readOnly: true, bitfield: true);

            const string fe = "Grundwellen-/Oberwellenenergie";
            for (int i = 0; i < 4; i++)
            {
                // Names ending in F are fundamental energy and names ending in H are harmonic
                // energy, laid out in the same T, A, B, C pattern within 0xA0 to 0xAF.
                l.R(0xA0 + i, "APenergy" + ph[i] + "F", fe, "Forward active fundamental energy, " + phtext[i], readOnly: true, clearOnly: true);
                l.R(0xA4 + i, "ANenergy" + ph[i] + "F", fe, "Reverse active fundamental energy, " + phtext[i], readOnly: true, clearOnly: true);
                l.R(0xA8 + i, "APenergy" + ph[i] + "H", fe, "Forward active harmonic energy, " + phtext[i], readOnly: true, clearOnly: true);
                l.R(0xAC + i, "ANenergy" + ph[i] + "H", fe, "Reverse active harmonic energy, " + phtext[i], readOnly: true, clearOnly: true);
            }

            const string pw = "Leistung";
            for (int i = 0; i < 4; i++)
            {
                // The total is counted in steps of 4 (pdataentry multiplies it by 4).
                double ps = i == 0 ? 0.004 : 0.001;
                // These registers are signed and scaled. Raw 250 on phase A stands for 0.25 kW,
                // and raw 0xFF9C (-100) on the total stands for -0.4 kW, because the total's step
                // is 0.004.
                l.R(0xB0 + i, "Pmean" + ph[i], pw, "Active power, " + phtext[i], "kW", ps, readOnly: true, complement: true);
                l.R(0xB4 + i, "Qmean" + ph[i], pw, "Reactive power, " + phtext[i], "kvar", ps, readOnly: true, complement: true);
                l.R(0xB8 + i, "Smean" + ph[i], pw, "Apparent power, " + phtext[i], "kVA", ps, readOnly: true, complement: true);
                // The power factor has no unit, so WertEinheitformat shows the bare number. Raw
                // 1000 gives 1, and raw 0xFE0C (-500) gives -0.5.
                l.R(0xBC + i, "PFmean" + ph[i], pw, "Power factor, " + phtext[i], "", 0.001, readOnly: true, complement: true);
            }

            const string rms = "Grundwellen-/Oberwellenleistung, Effektivwerte";
            for (int i = 0; i < 4; i++)
            {
                // The same step rule as the power loop above applies: the total uses 0.004 kW per
                // step and each phase uses 0.001 kW.
                double ps = i == 0 ? 0.004 : 0.001;
                l.R(0xD0 + i, "Pmean" + ph[i] + "F", rms, "Active fundamental power, " + phtext[i], "kW", ps, readOnly: true, complement: true);
                l.R(0xD4 + i, "Pmean" + ph[i] + "H", rms, "Active harmonic power, " + phtext[i], "kW", ps, readOnly: true, complement: true);
            }
            l.R(0xD8, "IrmsN1", rms, "N line current rms (sampled)", "A", 0.001, readOnly: true);
            // Raw 23012 gives "230.12 V". Parsing "230.12" divides by 0.01 and rounds, giving
            // 23012 again.
            l.R(0xD9, "UrmsA", rms, "Voltage rms, phase A", "V", 0.01, readOnly: true);
            l.R(0xDA, "UrmsB", rms, "Voltage rms, phase B", "V", 0.01, readOnly: true);
            l.R(0xDB, "UrmsC", rms, "Voltage rms, phase C", "V", 0.01, readOnly: true);
            l.R(0xDC, "IrmsN0", rms, "N line current rms (calculated)", "A", 0.001, readOnly: true);
            // The current registers are unsigned, with 0.001 A per step, so raw 5000 is 5 A.
            l.R(0xDD, "IrmsA", rms, "Current rms, phase A", "A", 0.001, readOnly: true);
            l.R(0xDE, "IrmsB", rms, "Current rms, phase B", "A", 0.001, readOnly: true);
            l.R(0xDF, "IrmsC", rms, "Current rms, phase C", "A", 0.001, readOnly: true);

            const string th = "THD+N, Frequenz, Winkel, Temperatur";
            // THD+N values are unsigned at 0.01 % per step, so raw 350 is 3.5 %.
            l.R(0xF1, "THDNUA", th, "Voltage THD+N, phase A", "%", 0.01, readOnly: true);
            l.R(0xF2, "THDNUB", th, "Voltage THD+N, phase B", "%", 0.01, readOnly: true);
            l.R(0xF3, "THDNUC", th, "Voltage THD+N, phase C", "%", 0.01, readOnly: true);
            l.R(0xF5, "THDNIA", th, "Current THD+N, phase A", "%", 0.01, readOnly: true);
            l.R(0xF6, "THDNIB", th, "Current THD+N, phase B", "%", 0.01, readOnly: true);
            l.R(0xF7, "THDNIC", th, "Current THD+N, phase C", "%", 0.01, readOnly: true);
            l.R(0xF8, "Freq", th, "Frequency", "Hz", 0.01, readOnly: true);
            // Angles are signed with 0.1° per step, so raw 0xFF9C (-100) is -10°.
            l.R(0xF9, "PAngleA", th, "Mean phase angle, phase A", "°", 0.1, readOnly: true, complement: true);
            l.R(0xFA, "PAngleB", th, "Mean phase angle, phase B", "°", 0.1, readOnly: true, complement: true);
            l.R(0xFB, "PAngleC", th, "Mean phase angle, phase C", "°", 0.1, readOnly: true, complement: true);
            // Temperature is signed with one °C per step, so raw 0xFFFB reads as -5 °C.
            l.R(0xFC, "Temp", th, "Chip temperature", "°C", 1, readOnly: true, complement: true);
            l.R(0xFD, "UangleA", th, "Voltage phase angle, phase A", "°", 0.1, readOnly: true, complement: true);
            l.R(0xFE, "UangleB", th, "Voltage phase angle, phase B", "°", 0.1, readOnly: true, complement: true);
            l.R(0xFF, "UangleC", th, "Voltage phase angle, phase C", "°", 0.1, readOnly: true, complement: true);
            return l;
        }
    }
}
