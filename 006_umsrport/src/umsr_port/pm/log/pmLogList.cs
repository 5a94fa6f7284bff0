/*
 * Keeps 30 log configurations for the owning pmSystem, created with Ids 0 to 29 that match their
 * list positions. ReadAllLogConfigs refreshes every entry from the board, either by each entry's
 * own read or from one byte array passed to all of them.
 */
using System.Collections.Generic;
using umsr_port.system;
using umsr_port.pm;
using umsr_port;

namespace umsr_port.pm.log
{
    public class pmLogList : List<umsr_LogConfig>
    {
        public pmSystem pmSys { get; set; }

        public pmLogList(pmSystem sys)
        {
            pmSys = sys;

            // 30 Eintraege LogConfig erzeugen
            for (int i = 0; i < 30; i++)
            {
                this.Add(new umsr_LogConfig(sys) { Id = i });
            }
        }

        public void ReadAllLogConfigs()
        {
            foreach (umsr_LogConfig ent in this)
                ent.ReadConfigFromBoard();
        }
        public void ReadAllLogConfigs(byte[] ba)
        {
            foreach (umsr_LogConfig ent in this)
                ent.ReadConfigFromBoard(ba);
        }
    }
}
