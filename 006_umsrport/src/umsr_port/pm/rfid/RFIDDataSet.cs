namespace umsr_port.pm.rfid
{
    /// <summary>
    /// One RFID card of the device's card list (CONF/rfid.xml): its code, as pmBlock_RFID reads
    /// it, and a name.
    /// </summary>
    public class RFIDDataSet
    {
        public uint Code { get; set; }
        public string Name { get; set; }
    }
}
