// The device licence list. No licence source exists in this repository, so the list is
// empty and every device shows "no license available" (ComInfo.ValidateLizence). The licence
// check stays in force: nothing is added to the list and no key is made here.
using System.Collections.Generic;

namespace umsr_port.system
{
    /// <summary>
    /// The licences known for devices, looked up by device serial number.
    /// </summary>
    public class DevManager
    {
        private static DevManager instance;

        public List<DeviceLicense> Devlist { get; } = new List<DeviceLicense>();

        public static DevManager getInstance()
        {
            if (instance == null)
                instance = new DevManager();
            return instance;
        }
    }

    /// <summary>
    /// One device licence: the device serial number, the licence text and whether its signature
    /// is valid.
    /// </summary>
    public class DeviceLicense
    {
        public uint DevID_UINT { get; set; }
        public string LicenseFullTxt { get; set; }
        public bool IsValidsignature { get; set; }
    }
}
