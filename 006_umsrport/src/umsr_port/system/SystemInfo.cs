/*
 * Gathers device, firmware and network facts for display. The first constructor takes a pmSystem,
 * and the parameterless one uses umsr_data.MainPMSystem. InitSystem copies values already held in
 * pmSys.Parameter and then calls UpdateValues, which queries the device for the current time,
 * start data, free memory and firmware version. Every value is kept as a string in a plain
 * auto-property that raises no PropertyChanged, so values assigned after construction are not
 * reported to bindings.
 */
using System;
using System.ComponentModel;
using umsr_port.pm;
using umsr_port.converter;
using System.Windows;

namespace umsr_port.system
{
    public class SystemInfo : INotifyPropertyChanged
    {
        #region Variables
        pmSystem pmSys;
        #endregion
        #region OnPropertyChanged und Events
        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }
        #endregion OnPropertyChanged und Events
        uMSRTimeCodeConverter tcc = new uMSRTimeCodeConverter();

        // Konstruktor
        public SystemInfo(pmSystem _pmSys)
        {
            pmSys = _pmSys;
            InitSystem();
        }
        public SystemInfo()
        {
            pmSys = umsr_data.MainPMSystem;
            InitSystem();
        }

        private void InitSystem()
        {

            UpdateFirmwareTime = tcc.GetTextFromStrTimeCode(pmSys.Parameter.InstallTime.Value);
            Support = pmSys.Parameter.FirmaWeb.Value;
            // Removes ";" from the stored serial number, turns "_" into "." in the IP, subnet and
            // gateway addresses, and turns "_" into a space in the MAC address.
            UserSerialNr = pmSys.Parameter.Seriennummer.Value.Replace(";", "");
            BoardName = pmSys.Parameter.BoardName.Value;
            Boardid = pmSys.Parameter.BoardID.Value;
            MemUse = pmSys.Parameter.MemoryUse.Value;
            IPAddr = pmSys.Parameter.IPAdresse.Value.Replace("_", ".");
            SubNet = pmSys.Parameter.SubNetMask.Value.Replace("_",".");
            GTW = pmSys.Parameter.GtwAdresse.Value.Replace("_",".");
            MACAddr = pmSys.Parameter.MacAdresse.Value.Replace("_", " ");

            UpdateValues();
        }
        private void UpdateValues()
        {
            CurrentTime = tcc.GetTextFromStrTimeCode(pmSys.command.SystemGetTimeCode());
            // The reply is split at tabs and used only if it has at least three fields; field 0 is
            // the start time code and field 1 the reset cause.
            var values = pmSys.command.SystemGetallsysteminfos().Split('\t');
            if (values.Length >= 3)
            {

                StartTime = tcc.GetTextFromStrTimeCode(values[0]);
                Byte resetReason = 0;
                if (Byte.TryParse(values[1], out resetReason))
                {
                    // The reset cause is a bit mask, and each set bit appends its label: 10 (8 +
                    // 2) gives "Watchdog Reset External Reset ". If field 1 does not parse as a
                    // byte, StartBy keeps its previous value.
                    StartBy = "";
                    if ((resetReason & 32) > 0) StartBy += "Software Reset ";
                    if ((resetReason & 16) > 0) StartBy += "Program Reset ";
                    if ((resetReason & 8) > 0) StartBy += "Watchdog Reset ";
                    if ((resetReason & 4) > 0) StartBy += "Brownout Reset ";
                    if ((resetReason & 2) > 0) StartBy += "External Reset ";
                    if ((resetReason & 1) > 0) StartBy += "Power On Reset ";
                }
                SystemSerialNr = pmSys.systemstatus.SerialNumber.ToString();
            }
            FreeMem = pmSys.command.SystemGetFreeMem();
            FirmwareVersion = pmSys.command.SystemGetSoftwareVersion();
            SoftwareVersion = umsr_data.getInstance().CurrentSoftwareVersion;
        }

        #region values
        public string CurrentTime { get; set; }
        public string StartTime { get; set; }
        public string UpdateFirmwareTime{ get; set; }
        public string FirmwareVersion { get; set; }
        public string SoftwareVersion { get; set; }
        public string StartBy { get; set; }
        public string SystemSerialNr { get; set; }
        public string Version { get; set; }
        public string Support { get; set; }
        public string UserSerialNr { get; set; }
        public string BoardName { get; set; }
        public string Boardid { get; set; }
        public string MemUse { get; set; }
        public string FreeMem { get; set; }
        public string IPAddr { get; set; }
        public string SubNet { get; set; }
        public string GTW { get; set; }
        public string MACAddr { get; set; }

        #endregion
    }
}
