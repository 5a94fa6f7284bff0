/*
 * Flattens the optional values of every block whose port function is not None into one list, with
 * one entry per value. Nr is a running index across all blocks, so blocks with 2 and 3 values give
 * Nr 0 to 4. Blocks without optional values add nothing, and a null system yields an empty list.
 */
using System.Collections.Generic;
using System.Linq;
using umsr_port.pm;

namespace umsr_port.Controls
{
    public class PortOptionsEntryList : List<PortOptionsEntry>
    {
        public PortOptionsEntryList(pmSystem pmsys)
        {
            if (pmsys == null)
            {
                return;
            }

            var curIndex = 0;
            var blks = pmsys.BlockList.Where(b => b.BlockFunction != pmBlock.PortFunction.None);

            foreach (var blk in blks)
            {                
                var subIndex = 0;
                if (((blk.OptionalValueList != null) && (blk.OptionalValueList.Count > 0)))
                {
                    foreach (var vk in blk.OptionalValueList)
                    {
                        this.Add(new PortOptionsEntry() { block = blk, PortType = blk.FunctText, Nr = curIndex, Label = blk.NameIdText, PortID = blk.Id, Value = vk.Value, ValueID = vk.Key });
                        subIndex++;
                        curIndex++;
                    }
                }
            }


        }
    }
 
}
