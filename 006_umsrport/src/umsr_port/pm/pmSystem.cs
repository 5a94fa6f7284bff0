/*
 * Holds the host-side image of one connected board. The reading constructor pulls three binary
 * sections through pmCommand, hands them to the parameter, block, error, log and state lists to
 * parse, and can zip them with two remote files into a timestamped backup. SaveConfigToFile writes
 * the same kind of archive without building an object. RestoreSystem uploads such an archive's
 * entries back to the device. UpdateSystemState copies polled status into notifying properties,
 * and the SystemError and UserError setters fan their bits out to ErrorCodeList, so that list must
 * exist before either setter runs.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows;
using static umsr_port.umsr_data;
using umsr_port.pm.bl;
using umsr_port.pm.error;
using umsr_port.pm.log;
using umsr_port.pm.rfid;
using umsr_port.pm.states;
using umsr_port.converter;
using System.Text.RegularExpressions;

namespace umsr_port.pm
{
    public class pmSystem:INotifyPropertyChanged
    {
        /// <summary>
        /// One converter shared by every instance and by the static clock check in
        /// UpdateuMSRSystemDateTime.
        /// </summary>
        static uMSRTimeCodeConverter tc = new uMSRTimeCodeConverter();

        public pmInterface pminterface;
        public pmCommand command;
        public pmSystemStatus systemstatus;
        /// <summary>
        /// Built only after the three sections have been read, so it is still null if reading the
        /// configuration section fails and the constructor returns early.
        /// </summary>
        public RFIDDataList RFIDDataList;
        public pmBlockList BlockList;
        public pmUserErrorConfigList UserDefErrorList;
        public pmErrorCodeList ErrorCodeList;
        public pmLogList LogConfigList;
        public pmParameter Parameter;
        public pmStateList StateList;

        /// <summary>
        /// Raw bytes of section "1" (8100 bytes requested), kept after parsing; the backup archive
        /// stores it as fram.txt.
        /// </summary>
        public byte[] binConfigReadData;
        /// <summary>
        /// Raw bytes of section "5". The constructor sets it to null when fewer than 75750 bytes
        /// arrive, and the list readers then get null as their second argument.
        /// </summary>
        public byte[] binMetaReadData;
        /// <summary>
        /// Raw bytes of section "6" (25500 bytes requested), stored as ext.txt; it is not checked
        /// for length.
        /// </summary>
        public byte[] binExtReadData;

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Every property setter in this class sends its change through here, and SystemError also
        /// announces the properties derived from it.
        /// </summary>
        public virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, e);
        }

        public event Action LoadPortConfigs;

        /// <summary>
        /// Reads Parameter, so it works only on an object built by a reading constructor; the
        /// parameterless constructor leaves Parameter null.
        /// </summary>
        public string SystemName => Parameter.BoardName.Value + " / Id " + Parameter.BoardID.Value;

        /// <summary>
        /// Swaps each character that Windows forbids in file names for an underscore, so
        /// SystemIdentText can serve as both a folder name and a file name.
        /// </summary>
        string AdjustPath(string Input)
        {
            return Regex.Replace(Input, @"[\\/:*?""<>|]", "_");
        }
        public string SystemIdentText
        {
            get
            {
                // Example: BoardName "A/B", BoardID 3 and MAC "00_1A_2B" give
                // "umsr_A/B_3_id001A2B", which AdjustPath turns into "umsr_A_B_3_id001A2B". The
                // MAC underscores are removed before formatting, so they never add separators.
                string zwischen = string.Format("umsr_{0}_{1}_id{2}", Parameter.BoardName.Value, Parameter.BoardID.Value, Parameter.MacAdresse.Value.Replace("_", ""));
                return AdjustPath(zwischen);
            }
        }

        /// <summary>
        /// Stays "?" until the reading constructor asks the device for its version.
        /// </summary>
        public string FirmwareVersion = "?";
        public int FirmwareNr = 4;
        /// <summary>
        /// Builds an empty object: no interface, command, status or lists, so members that read
        /// Parameter or ErrorCodeList cannot be used on it.
        /// </summary>
        public pmSystem()
        {
        }
        /// <summary>
        /// Reads the whole system without a backup.
        /// </summary>
        public pmSystem(pmInterface ifa) : this(ifa, false)
        {
        }
        /// <summary>
        /// Optional command and status objects let a caller reuse an existing connection; when they
        /// are left null, new ones are built on the same interface. Reading runs in this order:
        /// status, firmware version, creating the lists, the three raw sections, parsing, an
        /// optional backup, and finally the error list.
        /// </summary>
        public pmSystem(pmInterface ifa, bool dobackup, pmCommand _com = null, umsr_port.pm.pmSystemStatus umsrstatus = null)
        {
            pminterface = ifa;

            if (_com != null)
                command = _com;
            else
                command = new pmCommand(pminterface);
            if (umsrstatus != null)
                systemstatus = umsrstatus;
            else
                systemstatus = new pmSystemStatus(command);

            // The status is refreshed before anything else is read, so the status object holds
            // current board data from the start.
            systemstatus.Update();
            Logging.getInstance().LogMsg("Abbild vom Gerät laden");
            Logging.getInstance().LogMsg("Status auslesen");
            // Stays true for the whole read. The early return and the backup failure path reset it
            // before leaving, and normal completion resets it at the end.
            IsInInitProcess = true;

            FirmwareVersion = command.SystemGetSoftwareVersion();
            // Split always yields at least one element, so TryParse always runs. "4.12.3" gives
            // FirmwareNr 4, and a text whose first part is not a number sets it to 0, because
            // TryParse writes 0 on failure.
            string[] versions = FirmwareVersion.Split('.');
            if ((versions != null) && (versions.Length > 0))
            {
                int.TryParse(versions[0], out FirmwareNr);
            }

            // Every list gets this object before any data exists; they are filled later from the
            // raw sections.
            BlockList = new pmBlockList(this);
            UserDefErrorList = new pmUserErrorConfigList(this);
            ErrorCodeList = new pmErrorCodeList(this);
            LogConfigList = new pmLogList(this);
            Parameter = new pmParameter(this);
            StateList = new pmStateList(this);

            // The expected size of section "5". It is used both as the read length and as the
            // minimum accepted length.
            int MetaReadSize = 75750;
            try
            {
                Logging.getInstance().LogMsg("Konfiguration auslesen");
                binConfigReadData = command.SystemBinReadConfig("1", "0", "8100");
                // Without the configuration section nothing can be parsed. The constructor returns
                // with the lists empty, no backup, and ErrorCodeList.InitErrorList never called.
                if (binConfigReadData == null)
                {
                    Logging.getInstance().LogError((string)Application.Current.TryFindResource("Text_pmSystem_170420_071427"));
                    IsInInitProcess = false;
                    return;
                }
                Logging.getInstance().LogMsg("Metadaten auslesen");
                binMetaReadData = command.SystemBinReadConfig("5", "0", MetaReadSize.ToString());
                // A short or missing meta read is only logged, not treated as fatal. The buffer is
                // cleared so that parsing and the backup run without meta data instead of on
                // partial bytes.
                if ((binMetaReadData == null) || (binMetaReadData.Length < MetaReadSize))
                {
                    Logging.getInstance().LogError((string)Application.Current.TryFindResource("Text_pmSystem_170420_071447"));
                    if (binMetaReadData != null) Logging.getInstance().LogError("Read DataSize: " + binMetaReadData.Length.ToString());
                    binMetaReadData = null;
                }
                Logging.getInstance().LogMsg("Extdaten auslesen");
                binExtReadData = command.SystemBinReadConfig("6", "0", "25500");
                RFIDDataList = new RFIDDataList(this);
            }
            catch (Exception ex)
            {
                Logging.getInstance().LogError("Read Settings: " + ex.ToString());
                throw;
            }
            if (binConfigReadData != null)
            {
                try
                {
                    // Parameters are parsed first, then blocks, user error configs, log configs
                    // and states from the same configuration bytes; the meta bytes go to the
                    // blocks, error configs and state list.
                    Parameter.UpdateAllParamFromByteArray(binConfigReadData);
                    BlockList.Init(binConfigReadData, binMetaReadData);
                    UserDefErrorList.ReadAllErrorConfigs(binConfigReadData, binMetaReadData);
                    LogConfigList.ReadAllLogConfigs(binConfigReadData);
                    StateList.ReadStateList(binConfigReadData, binMetaReadData);
                }
                catch (Exception ex)
                {
                    Logging.getInstance().LogError("Init Settings: " + ex.ToString());
                    throw;
                }
                if (dobackup)
                {
                    string backuppath = String.Format(@"{0}\Backup\{1}", Directory.GetCurrentDirectory(), SystemIdentText);
                    Logging.getInstance().LogMsg("BackUp erstellen: " + backuppath);
                    if (!Directory.Exists(backuppath))
                        Directory.CreateDirectory(backuppath);

                    string filename = string.Format(@"\{0}_{1}.zip", SystemIdentText, DateTime.Now.ToString("_yyyy_MM_dd_HH_mm_ss"));
                    try
                    {
                        // In Update mode ZipFile.Open creates the archive if the file does not
                        // exist.
                        using (ZipArchive archive = ZipFile.Open(backuppath + filename, ZipArchiveMode.Update))
                        {
                            if (binConfigReadData != null)
                            {
                                StreamWriter sw;
                                // Only the writer's BaseStream is used, so the raw bytes go into
                                // the entry unchanged despite the .txt name; disposing the writer
                                // closes the entry stream.
                                using (sw = new StreamWriter(archive.CreateEntry("fram.txt", CompressionLevel.Optimal).Open()))
                                {
                                    sw.BaseStream.Write(binConfigReadData, 0, binConfigReadData.Length);
                                }
                            }
                            if (binMetaReadData != null)
                            {
                                StreamWriter sw;
                                using (sw = new StreamWriter(archive.CreateEntry("meta.txt", CompressionLevel.Optimal).Open()))
                                {
                                    // Writes exactly MetaReadSize bytes. Shorter buffers were
                                    // already set to null, so a longer read is cut to 75750 bytes
                                    // here.
                                    sw.BaseStream.Write(binMetaReadData, 0, MetaReadSize);
                                }
                            }
                            if (binExtReadData != null)
                            {
                                StreamWriter sw;
                                using (sw = new StreamWriter(archive.CreateEntry("ext.txt", CompressionLevel.Optimal).Open()))
                                {
                                    sw.BaseStream.Write(binExtReadData, 0, binExtReadData.Length);
                                }
                            }
                            //Im Fehlerfall kann die Datei fehlen
                            byte[] daten = pminterface.ReadFile("CONF/dsb.bin", 0);
                            if (daten != null)
                            {
                                StreamWriter sw;
                                using (sw = new StreamWriter(archive.CreateEntry("dsb.txt", CompressionLevel.Optimal).Open()))
                                {
                                    sw.BaseStream.Write(daten, 0, daten.Length);
                                }
                            }
                            
                            //Im Fehlerfall kann die Datei fehlen
                            byte[] datenVV = pminterface.ReadFile("CONF/vv.bin", 0);
                            if (datenVV != null)
                            {
                                StreamWriter sw;
                                using (sw = new StreamWriter(archive.CreateEntry("vv.txt", CompressionLevel.Optimal).Open()))
                                {
                                    sw.BaseStream.Write(datenVV, 0, datenVV.Length);
                                }
                            }

                        }
                        Logging.getInstance().LogMsg("Bereit.");
                    }
                    catch (Exception)
                    {
                        IsInInitProcess = false;
                        throw;
                    }
                }
            }
            // Runs on every path that reaches the end, whether or not the configuration was parsed
            // or a backup was written.
            ErrorCodeList.InitErrorList();// wird einmal ganz am ende aufgerufen
            IsInInitProcess = false;
        }

        /// <summary>
        /// Builds a backup archive from a bare interface without creating a pmSystem, and adds
        /// rfid.xml as a sixth entry. Any exception, including a failed read, is shown in a message
        /// box and not passed to the caller.
        /// </summary>
        public static void SaveConfigToFile(pmInterface ifa, string filename)
        {
            try
            {
                var cmd = new pmCommand(ifa);
                // The pmCommand constructor already receives the interface; this line assigns the
                // same interface again.
                cmd.pminterface = ifa;
                byte[] fram = cmd.SystemBinReadConfig("1", "0", "8100");
                byte[] meta = cmd.SystemBinReadConfig("5", "0", "75750");
                byte[] ext = cmd.SystemBinReadConfig("6", "0", "25500");

                using (ZipArchive archive = ZipFile.Open(filename, ZipArchiveMode.Update))
                {
                    if (fram != null)
                    {
                        StreamWriter sw;
                        using (sw = new StreamWriter(archive.CreateEntry("fram.txt", CompressionLevel.Optimal).Open()))
                        {
                            sw.BaseStream.Write(fram, 0, fram.Length);
                        }
                    }
                    if (meta != null)
                    {
                        StreamWriter sw;
                        using (sw = new StreamWriter(archive.CreateEntry("meta.txt", CompressionLevel.Optimal).Open()))
                        {
                            // Unlike the constructor's backup, meta is written at whatever length
                            // the device returned, with no size check.
                            sw.BaseStream.Write(meta, 0, meta.Length);
                        }
                    }
                    if (ext != null)
                    {
                        StreamWriter sw;
                        using (sw = new StreamWriter(archive.CreateEntry("ext.txt", CompressionLevel.Optimal).Open()))
                        {
                            sw.BaseStream.Write(ext, 0, ext.Length);
                        }
                    }
                    //Im Fehlerfall kann die Datei fehlen

                    byte[] daten = ifa.ReadFile("CONF/dsb.bin", 0);
                    if (daten != null)
                    {
                        StreamWriter sw;
                        using (sw = new StreamWriter(archive.CreateEntry("dsb.txt", CompressionLevel.Optimal).Open()))
                        {
                            sw.BaseStream.Write(daten, 0, daten.Length);
                        }
                    }
                    //Im Fehlerfall kann die Datei fehlen
                    byte[] datenvv = ifa.ReadFile("CONF/vv.bin", 0);
                    if (datenvv != null)
                    {
                        StreamWriter sw;
                        using (sw = new StreamWriter(archive.CreateEntry("vv.txt", CompressionLevel.Optimal).Open()))
                        {
                            sw.BaseStream.Write(datenvv, 0, datenvv.Length);
                        }
                    }

                    //Im Fehlerfall kann die Datei fehlen
                    byte[] datenrfid = ifa.ReadFile("CONF/rfid.xml", 0);
                    if (datenrfid != null)
                    {
                        StreamWriter sw;
                        using (sw = new StreamWriter(archive.CreateEntry("rfid.txt", CompressionLevel.Optimal).Open()))
                        {
                            sw.BaseStream.Write(datenrfid, 0, datenrfid.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Starts true, so UpdateSystemState polls until a caller switches it off.
        /// </summary>
        bool _systemautoupdate = true;
        public bool SystemAutoUpdate
        {
            get { return _systemautoupdate; }
            set
            {
                // Returns early when the value does not change, so listeners only hear real
                // changes; the other setters use the same guard.
                if (_systemautoupdate == value) return;
                _systemautoupdate = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("SystemAutoUpdate"));
            }
        }


        public bool _isPowerOn = false;
        public bool IsPowerOn
        {
            get { return _isPowerOn; }
            set
            {
                if (_isPowerOn == value) return;
                _isPowerOn = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsPowerOn"));
            }
        }

        /// <summary>
        /// -1 marks that no state has been read yet; UpdateSystemState replaces it with the board's
        /// state.
        /// </summary>
        public int _state = -1;
        public int State
        {
            get { return _state; }
            set
            {
                if (_state == value) return;
                _state = value;
                this.OnPropertyChanged(new PropertyChangedEventArgs("State"));
            }
        }
        public bool IsInInitProcess;

        /// <summary>
        /// Sets the board clock to the PC time only when the board's time code and the PC's differ
        /// by more than maxdif. The difference is in the converter's time code units, and nothing
        /// happens if the reply is not a number.
        /// </summary>
        public static void UpdateuMSRSystemDateTime(pmInterface pmi, int maxdif)
        {

            if (pmi == null)
                return;

            pmCommand cmd = new pmCommand(pmi);
            long SystemTimeCode = 0;
            if (long.TryParse(cmd.SystemGetTimeCode(), out SystemTimeCode))
            {

                long pctimecode = tc.DateTimeToTimecode(DateTime.Now);
                if (Math.Abs(SystemTimeCode - pctimecode) > maxdif)
                {
                    DateTime dt = DateTime.Now;
                    // The year is sent as an offset from 2000 (2024 becomes "24"), and the weekday
                    // as .NET's DayOfWeek number, where Sunday is 0.
                    cmd.RTCSetdatetime((dt.Year - 2000).ToString(), dt.Month.ToString(), dt.Day.ToString(), ((int)dt.DayOfWeek).ToString(), dt.Hour.ToString(), dt.Minute.ToString(), dt.Second.ToString());
                }
            }
        }

        /// <summary>
        /// Does nothing while auto update is off or when the status refresh reports failure, so the
        /// properties keep their last values.
        /// </summary>
        public void UpdateSystemState()
        {
            if (!SystemAutoUpdate) return;
            if (!systemstatus.Update())
                return;

            // The error setters refresh the ErrorCodeList entries and raise their own change
            // events before State and IsPowerOn change.
            SystemError = systemstatus.SystemErrorCode;
            UserError = systemstatus.UserErrorCode;
            State = systemstatus.State;
            IsPowerOn = systemstatus.IsPowerOn;
            foreach (var item in StateList)
            {
                // Marks only the StateList entries whose Id matches the current state, and clears
                // the flag on all others.
                item.IsCurrentState = item.Id == (byte)State;
            }

            // A board clock more than 6 seconds off the PC clock is reset. This goes through
            // MainPMSystem's command, not this object's command field.
            if (Math.Abs((systemstatus.BoardTime - DateTime.Now).TotalSeconds) > 6.0)
            {
                DateTime dt = DateTime.Now;
                MainPMSystem.command.RTCSetdatetime((dt.Year - 2000).ToString(), dt.Month.ToString(), dt.Day.ToString(), ((int)dt.DayOfWeek).ToString(), dt.Hour.ToString(), dt.Minute.ToString(), dt.Second.ToString());
            }
        }

        /// <summary>
        /// Uploads the entries of a backup archive to the device. It does nothing if the file is
        /// missing. Entry names are matched case-insensitively and the first match is used, and
        /// each entry is optional.
        /// </summary>
        public void RestoreSystem(string filename, bool inklNetSettings)
        {
            if (File.Exists(filename))
            {
                // A directory listing that does not contain "CONF" followed by a newline counts as
                // missing, and /CONF is created before any file is written into it.
                if (command.FileGetDirList("root").ToUpper().IndexOf("CONF\n") < 0)
                {
                    command.FileCreateDir("/CONF");
                }
                using (ZipArchive archive = ZipFile.OpenRead(filename))
                {
                    var f = archive.Entries.Where(e => e.Name.ToUpper() == "FRAM.TXT").FirstOrDefault();
                    if (f != null)
                    {
                        using (var ds = f.Open())
                        {
                            using (var br = new BinaryReader(ds))
                            {
                                // The entry length is the uncompressed size, so the whole section
                                // is read into memory at once.
                                byte[] data = br.ReadBytes((int)f.Length);
                                // Before the upload, the listed Parameter entries of MainPMSystem
                                // write into data, so the restored block keeps the device's
                                // network settings (unless inklNetSettings is true) and always
                                // keeps its ADC and bandgap calibration values rather than those
                                // in the archive.
                                if (!inklNetSettings)
                                {
                                    MainPMSystem.Parameter.IPAdresse.WriteToByteArray(data);
                                    MainPMSystem.Parameter.SubNetMask.WriteToByteArray(data);
                                    MainPMSystem.Parameter.GtwAdresse.WriteToByteArray(data);
                                }
                                MainPMSystem.Parameter.wdBandgapVCC.WriteToByteArray(data);
                                MainPMSystem.Parameter.wdGainADCA.WriteToByteArray(data);
                                MainPMSystem.Parameter.wdGainADCB.WriteToByteArray(data);
                                MainPMSystem.Parameter.wdOffsetADCA.WriteToByteArray(data);
                                MainPMSystem.Parameter.wdOffsetADCB.WriteToByteArray(data);


                                MainPMSystem.command.SystemWriteConfig("1", "0", data.Length.ToString(), data);
                            }
                        }
                    }
                    f = archive.Entries.Where(e => e.Name.ToUpper() == "META.TXT").FirstOrDefault();
                    if (f != null)
                    {
                        using (var ds = f.Open())
                        {
                            using (var br = new BinaryReader(ds))
                            {
                                byte[] data = br.ReadBytes((int)f.Length);
                                MainPMSystem.command.SystemWriteConfig("5", "0", data.Length.ToString(), data);
                            }
                        }
                    }
                    f = archive.Entries.Where(e => e.Name.ToUpper() == "EXT.TXT").FirstOrDefault();
                    if (f != null)
                    {
                        using (var ds = f.Open())
                        {
                            using (var br = new BinaryReader(ds))
                            {
                                byte[] data = br.ReadBytes((int)f.Length);
                                MainPMSystem.command.SystemWriteConfig("6", "0", data.Length.ToString(), data);
                            }
                        }
                    }
                    f = archive.Entries.Where(e => e.Name.ToUpper() == "DSG.TXT").FirstOrDefault();
                    if (f != null)
                    {
                        // Any size reply other than the text of uint.MaxValue counts as an
                        // existing file, which is deleted before the new one is written; the same
                        // pattern holds for dsb.bin, vv.bin and rfid.xml.
                        if (command.FileGetFileSize("CONF/dsg.xml") != uint.MaxValue.ToString())
                        {
                            command.FileDeleteFile("CONF/dsg.xml");
                        }
                        using (var ds = f.Open())
                        {
                            using (var br = new BinaryReader(ds))
                            {
                                byte[] data = br.ReadBytes((int)f.Length);
                                MainPMSystem.pminterface.WriteByteArrayToRemoteFile(data, "CONF/dsg.xml", 0);
                            }
                        }
                    }
                    f = archive.Entries.Where(e => e.Name.ToUpper() == "DSB.TXT").FirstOrDefault();
                    if (f != null)
                    {
                        if (command.FileGetFileSize("CONF/dsb.bin") != uint.MaxValue.ToString())
                        {
                            command.FileDeleteFile("CONF/dsb.bin");
                        }
                        using (var ds = f.Open())
                        {
                            using (var br = new BinaryReader(ds))
                            {
                                byte[] data = br.ReadBytes((int)f.Length);
                                MainPMSystem.pminterface.WriteByteArrayToRemoteFile(data, "CONF/dsb.bin", 0);
                            }
                        }
                    }
                    f = archive.Entries.Where(e => e.Name.ToUpper() == "VV.TXT").FirstOrDefault();
                    if (f != null)
                    {
                        if (command.FileGetFileSize("CONF/vv.bin") != uint.MaxValue.ToString())
                        {
                            command.FileDeleteFile("CONF/vv.bin");
                        }
                        using (var ds = f.Open())
                        {
                            using (var br = new BinaryReader(ds))
                            {
                                byte[] data = br.ReadBytes((int)f.Length);
                                MainPMSystem.pminterface.WriteByteArrayToRemoteFile(data, "CONF/vv.bin", 0);
                            }
                        }
                    }

                    f = archive.Entries.Where(e => e.Name.ToUpper() == "RFID.TXT").FirstOrDefault();
                    if (f != null)
                    {
                        if (command.FileGetFileSize("CONF/rfid.xml") != uint.MaxValue.ToString())
                        {
                            command.FileDeleteFile("CONF/rfid.xml");
                        }
                        using (var ds = f.Open())
                        {
                            using (var br = new BinaryReader(ds))
                            {
                                byte[] data = br.ReadBytes((int)f.Length);
                                MainPMSystem.pminterface.WriteByteArrayToRemoteFile(data, "CONF/rfid.xml", 0);
                            }
                        }
                    }
                }
            }
        }
        uint _systemError = 0;
        public uint SystemError
        {
            get { return _systemError; }
            set
            {
                if (_systemError == value) return;
                _systemError = value;

                // Refreshes IsSet on ErrorCodeList entries 32 through 63, skipping 43 and 44.
                // Entries 0 to 31 belong to UserError.
                for (int i = 32; i < 64; i++)
                {
                    if (i != 43 && i != 44)
                        ErrorCodeList[i].IsSet = ((long)_systemError & (1 << i)) > 0 ? true : false;
                }

                this.OnPropertyChanged(new PropertyChangedEventArgs("SystemError"));
                // Every derived flag below depends on SystemError, so each gets a change event
                // whenever the error word changes.
                this.OnPropertyChanged(new PropertyChangedEventArgs("OverTemperatur"));
                this.OnPropertyChanged(new PropertyChangedEventArgs("OverCurrent"));
                this.OnPropertyChanged(new PropertyChangedEventArgs("OverCurrentWarn"));
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsWarn"));
                this.OnPropertyChanged(new PropertyChangedEventArgs("IsError"));
                this.OnPropertyChanged(new PropertyChangedEventArgs("FileSystemError"));
                this.OnPropertyChanged(new PropertyChangedEventArgs("OutOffMemoryError"));
                this.OnPropertyChanged(new PropertyChangedEventArgs("FuseCurrent"));

            }
        }

        /// <summary>
        /// Bits 0, 6, 8, 10, 11 and 13 count as errors, which gives the value 11585; every other
        /// set bit counts as a warning.
        /// </summary>
        uint SystemErrorMask = (uint)(1 << 0 | 1 << 6 | 1 << 8 | 1 << 10 | 1 << 11 | 1 << 13);//Kritischer Fehler
        public bool IsError => ((SystemError & SystemErrorMask) != 0);
        /// <summary>
        /// Example: SystemError 128 (bit 7 only) makes IsError false, IsWarn true and
        /// OverTemperatur true; adding bit 8 (value 384) also sets IsError and OverCurrent.
        /// </summary>
        public bool IsWarn => ((SystemError & (~SystemErrorMask)) != 0);

        public bool FuseCurrent => ((SystemError & (uint)(1 << 13)) != 0);

        public bool OverCurrent => ((SystemError & (uint)(1 << 8)) != 0);

        public bool FileSystemError => ((SystemError & (uint)(1 << 1 | 1 << 2 | 1 << 3 | 1 << 4 | 1 << 5)) != 0);
        public bool OutOffMemoryError => ((SystemError & (uint)(1 << 1 | 1 << 2 | 1 << 3 | 1 << 4 | 1 << 5)) != 0);

        public bool OverCurrentWarn => ((SystemError & (1 << 9)) != 0);
        public bool OverTemperatur => ((SystemError & (1 << 7)) != 0);

        public void QuitSystemErrors()
        {
            // The mask is sent as a decimal string, "11585", which clears only the error bits on
            // the device.
            command.ErrorClearSystemErrorBit(SystemErrorMask.ToString());
        }
        public void QuitSystemWarns()
        {
            // The inverted mask is sent as "4294955710", which clears every warning bit while
            // leaving the error bits set.
            command.ErrorClearSystemErrorBit((~SystemErrorMask).ToString());
        }
        public void QuitUserErrors()
        {
            // The user error word is split the same way, by pmErrorCodeList.UserErrorMask, into
            // errors and warnings.
            command.ErrorClearUserErrorBit(pmErrorCodeList.UserErrorMask.ToString());
        }
        public void QuitUserWarns()
        {
            command.ErrorClearUserErrorBit((~pmErrorCodeList.UserErrorMask).ToString());
        }

        uint _userError = 0;
        public uint UserError
        {
            get { return _userError; }
            set
            {
                if (_userError == value) return;
                _userError = value;

                // Refreshes IsSet on ErrorCodeList entries 0 through 31 from the user error word.
                for (int i = 0; i < 32; i++)
                {
                    ErrorCodeList[i].IsSet = ((long)_userError & (1 << i)) > 0 ? true : false;
                }

                this.OnPropertyChanged(new PropertyChangedEventArgs("UserError"));
            }
        }

    }
}
