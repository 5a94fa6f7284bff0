namespace solrenix
{
    /// <summary>
    /// Settings for the whole run. RemoteConfig is set when the logger is connected to a device
    /// (TCP&lt;ip&gt; on the command line): LoggerConfig is then read from and written to the
    /// device's CONF/xlog.xml instead of the local xlogconfig.xml.
    /// </summary>
    public class globalsettings
    {
        private static globalsettings m_Instance;

        public bool RemoteConfig { get; set; }

        public static globalsettings getInstance()
        {
            if (m_Instance == null)
                m_Instance = new globalsettings();
            return m_Instance;
        }
    }
}
