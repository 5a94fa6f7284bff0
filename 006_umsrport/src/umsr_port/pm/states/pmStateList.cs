using System;
using System.Collections.Generic;
using umsr_port.system;

namespace umsr_port.pm.states
{
    /// <summary>
    /// The device's states: index i holds state i (0..15, each with a 16-byte record at
    /// STATE_PARAMETER_Addr + i*16 and a name slot at STATE_META_PARAMETER_Addr + i*250), then the
    /// entry with Id 255, which stands for no state and has no record.
    /// </summary>
    public class pmStateList : List<StateConfig>
    {
        public const int STATE_COUNT = 16;

        public pmSystem pmSys { get; set; }

        public pmStateList(pmSystem sys)
        {
            pmSys = sys;
            for (int i = 0; i < STATE_COUNT; i++)
            {
                this.Add(new StateConfig(sys) { Id = (byte)i });
            }
            this.Add(new StateConfig(sys) { Id = 255 });
        }

        /// <summary>
        /// Takes the states from images already read: config is region "1" from address 0, meta
        /// region "5" from address 0 (a null meta leaves the names).
        /// </summary>
        public void ReadStateList(byte[] config, byte[] meta)
        {
            foreach (StateConfig sc in this)
            {
                if (sc.Id >= STATE_COUNT) continue;
                sc.ReadConfig(config, pmBlockFactory.STATE_PARAMETER_Addr);
                if (meta != null)
                    sc.ReadName(meta);
                sc.IsEdit = false;
            }
        }

        /// <summary>
        /// Reads the states' records and names from the device.
        /// </summary>
        public void ReadStateList()
        {
            byte[] config = pmSys.command.SystemBinReadConfig("1", pmBlockFactory.STATE_PARAMETER_Addr.ToString(), (STATE_COUNT * 16).ToString());
            int metalen = STATE_COUNT * pmBlockFactory.META_PARAMETER_PART_LEN;
            byte[] metapart = pmSys.command.SystemBinReadConfig("5", pmBlockFactory.STATE_META_PARAMETER_Addr.ToString(), metalen.ToString());
            // ReadName indexes the whole meta region, so the part is placed at its address.
            byte[] meta = null;
            if (metapart != null && metapart.Length >= metalen)
            {
                meta = new byte[pmBlockFactory.STATE_META_PARAMETER_Addr + metalen];
                Buffer.BlockCopy(metapart, 0, meta, (int)pmBlockFactory.STATE_META_PARAMETER_Addr, metalen);
            }
            foreach (StateConfig sc in this)
            {
                if (sc.Id >= STATE_COUNT) continue;
                sc.ReadConfig(config, 0);
                if (meta != null)
                    sc.ReadName(meta);
                sc.IsEdit = false;
            }
        }

        public void ClearStateDiagnosticsChange()
        {
            foreach (StateConfig sc in this)
                sc.ClearValues();
        }
    }
}
