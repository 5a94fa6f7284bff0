/*
 * Fixed list of 32 user error configurations, with ids 0 to 31, all tied to one pmSystem. One
 * overload of ReadAllErrorConfigs reads each config and the metadata block from the board. The
 * other parses buffers the caller supplies. The metadata area is divided into fixed
 * META_PARAMETER_PART_LEN slots, one per id. Each slot is decoded as UTF-8 and cut at the first
 * NUL to give the entry's Hinweis text.
 */
using System;
using System.Collections.Generic;
using System.Text;

namespace umsr_port.pm.error
{
    public class pmUserErrorConfigList : List<pmUserErrorConfig>
    {
        public pmSystem pmSys { get; set; }
        public pmUserErrorConfigList(pmSystem sys)
        {
            pmSys = sys;
            for (int i = 0; i < 32; i++)
            {
                this.Add(new pmUserErrorConfig(sys) { Id = i });
            }
        }

        public void ReadAllErrorConfigs()
        {
            foreach (pmUserErrorConfig uec in this)
            {
                uec.ReadConfigFromBoard();
            }
            uint ba_addr = pmBlockFactory.ERROR_META_PARAMETER_Addr;
            // Requests exactly 32 slots starting at ERROR_META_PARAMETER_Addr.
            int ba_len = pmBlockFactory.META_PARAMETER_PART_LEN * 32;
            byte[] meta_ba = pmSys.command.SystemBinReadConfig("5", ba_addr.ToString(), ba_len.ToString());
            // The returned buffer begins at the first slot, so offsets restart at 0: slot i starts
            // at i*L and needs a length of at least L*(i+1), where L is META_PARAMETER_PART_LEN.
            ba_addr = 0;
            for (int i = 0; i < 32; i++)
            {
                if (meta_ba.Length >= ba_addr + pmBlockFactory.META_PARAMETER_PART_LEN * (i + 1))
                {
                    string txt = Encoding.UTF8.GetString(meta_ba, (int)ba_addr + i * pmBlockFactory.META_PARAMETER_PART_LEN, (int)pmBlockFactory.META_PARAMETER_PART_LEN);
                    int ind = txt.IndexOf((char) 0);
                    if (ind >= 0)
                        txt = txt.Substring(0, ind);
                    this[i].Hinweis = txt;
                    // Only entries whose slot was read have IsEdit cleared; entries marked "?"
                    // keep their current IsEdit.
                    this[i].IsEdit = false;
                }
                else
                {
                    // A short buffer leaves later ids with "?" as their text.
                    this[i].Hinweis = "?";
                }
            }
        }

        public void ReadAllErrorConfigs(byte[] config_ba, byte[] meta_ba)
        {
            foreach (pmUserErrorConfig uec in this)
            {
                uec.ReadConfigFromBoard(config_ba);
            }
            // Here the offset stays at ERROR_META_PARAMETER_Addr, so slot i is read from that
            // address plus i*L within meta_ba.
            uint ba_addr = pmBlockFactory.ERROR_META_PARAMETER_Addr;

            for (int i = 0; i < 32; i++)
            {
                // A null meta_ba marks all 32 entries with "?".
                if ((meta_ba != null) && (meta_ba.Length >= ba_addr + pmBlockFactory.META_PARAMETER_PART_LEN * (i + 1)))
                {
                    string txt = Encoding.UTF8.GetString(meta_ba, (int)ba_addr + i * pmBlockFactory.META_PARAMETER_PART_LEN, (int)pmBlockFactory.META_PARAMETER_PART_LEN);
                    int ind = txt.IndexOf((char)0);
                    if (ind >= 0)
                        txt = txt.Substring(0, ind);
                    this[i].Hinweis = txt;
                    this[i].IsEdit = false;
                }
                else
                {
                    this[i].Hinweis = "?";
                }
            }
        }
    }
}
