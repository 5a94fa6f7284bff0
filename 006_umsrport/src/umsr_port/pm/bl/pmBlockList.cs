/*
 * Holds the device's function blocks in a list whose position equals the block id. Blocks are read
 * from the device and changes are written back through pmSys.command. Init rebuilds the list from
 * a binary config area and a metadata area and then appends one placeholder block with id 0xff.
 * ClearConfig, ClearBlock and SwapBlockPosition replace blocks and write them to the device.
 * UpdateMerkerValues fetches current values for all Merker blocks in a single request and copies
 * them into those blocks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace umsr_port.pm.bl
{
    public class pmBlockList : List<pmBlock>
    {
        /// <summary>
        /// pmSystem Referenz
        /// </summary>
        private pmSystem pmSys { get; set; }

        /// <summary>
        /// Raised by ClearBlock, and therefore also by SwapBlockPosition when either of its entries
        /// is null; Init and ClearConfig do not raise it.
        /// </summary>
        public event Action BlocklistChangeEvent;

        private void OnBlocklistChangeEvent()
        {
            if (BlocklistChangeEvent != null)
                BlocklistChangeEvent();
        }

        /// <summary>
        /// Konstruktor
        /// </summary>
        /// <param name="sys">pmSystem Referenz</param>
        public pmBlockList(pmSystem sys) : base()
        {
            pmSys = sys;
        }

        /// <summary>
        /// Liest alle Bausteine vom Gerät und erstellt die Klassen neu
        /// </summary>
        public void Init()
        {
            this.Clear();
            var ba = pmSys.command.SystemBinReadConfig("1", "0", "8100");
            var metadata = pmSys.command.SystemBinReadConfig("5", "0", "63750");

            this.Init(ba, metadata);
        }

        public void Init(byte[] ba, byte[] metadata)
        {
            this.Clear();
            // The scratch buffer has the larger of the two block config sizes, so it can hold
            // either kind of block.
            byte[] bconf = new byte[pmBlockFactory.UMSR_REALIOBLOCK_CONFIGSIZE > pmBlockFactory.UMSR_INTERNBLOCK_CONFIGSIZE ? pmBlockFactory.UMSR_REALIOBLOCK_CONFIGSIZE : pmBlockFactory.UMSR_INTERNBLOCK_CONFIGSIZE];
            byte[] metabConf = new byte[pmBlockFactory.META_PARAMETER_PART_LEN];
            int offset = 0;
            // Blocks lie back to back in ba: the first MAX_UMSR_REALIOBLOCK_COUNT blocks take
            // UMSR_REALIOBLOCK_CONFIGSIZE bytes each and the rest take
            // UMSR_INTERNBLOCK_CONFIGSIZE, so offset is the running sum of the earlier sizes. ba
            // must hold all of them, or Array.Copy throws.
            for (byte i = 0; i < pmBlockFactory.MAX_UMSRBLOCK_COUNT; i++)
            {
                var size = pmBlockFactory.UMSR_INTERNBLOCK_CONFIGSIZE;
                if (i < pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT)
                { // IO-Block
                    size = pmBlockFactory.UMSR_REALIOBLOCK_CONFIGSIZE;
                }
                Array.Copy(ba, offset, bconf, 0, size);
                offset += size;
                var b = pmBlockFactory.GetBlock(pmSys, i, bconf);

                // GetBlock may return null; that null is still added below, which keeps every
                // later block at the position matching its id.
                if (b != null)
                {
                    b.pmSys = pmSys;
                    // Each block has a fixed-size metadata slice starting at i *
                    // META_PARAMETER_PART_LEN; if the metadata array is missing or too short, the
                    // affected blocks get no metadata.
                    if (metadata != null && metadata.Length >= ((i + 1) * pmBlockFactory.META_PARAMETER_PART_LEN))
                    {
                        Array.Copy(metadata, i * pmBlockFactory.META_PARAMETER_PART_LEN, metabConf, 0, pmBlockFactory.META_PARAMETER_PART_LEN);
                        b.InitMetaDate(metabConf);
                    }
                    // Reset last, so a freshly loaded block starts as unedited, whatever the setup
                    // steps above have set.
                    b.IsConfEdit = false;
                }

                this.Add(b);
            }
            // The placeholder ends up at position MAX_UMSRBLOCK_COUNT, not at 0xff, and takes its
            // label from an application resource.
            pmBlock_Keine_Funktion dummy = new pmBlock_Keine_Funktion(0xff);
            dummy.Label = (string)Application.Current.TryFindResource("Text_pmBlockList_170416_144228");
            this.Add(dummy);
        }

        /// <summary>
        /// Konfiguration im Gerät löschen.
        /// </summary>
        public void ClearConfig()
        {
            this.Clear();
            // The buffer reaches the config address for id MAX_UMSRBLOCK_COUNT plus one internal
            // block size, and it is written to the device in full.
            int configSize = (int)pmBlockFactory.GetConfigAddresFromId(pmBlockFactory.MAX_UMSRBLOCK_COUNT) + pmBlockFactory.UMSR_INTERNBLOCK_CONFIGSIZE;
            byte[] ba = new byte[configSize];

            int metasize = 62500;
            byte[] ba2 = new byte[metasize];
            for (byte i = 0; i < pmBlockFactory.MAX_UMSRBLOCK_COUNT; i++)
            {
                var b1 = new pmBlock_Keine_Funktion(i);
                this.Add(b1);
                b1.WriteMetaParameter(ba2);
                b1.WriteParameter(ba);
            }

            pmSys.command.SystemWriteConfig("1", "0", configSize.ToString(), ba);
            pmSys.command.SystemWriteConfig("5", "0", ba2.Length.ToString(), ba2);
        }

        /// <summary>
        /// Löscht den Bsustein mit der ID
        /// </summary>
        /// <param name="id"></param>
        public void ClearBlock(byte id)
        {
            pmBlock block = new pmBlock_Keine_Funktion(id);
            // The new block takes position id, so id must be below Count. The event fires only
            // after the parameters and metadata have been written.
            this[id] = block;
            block.WriteParameter();
            block.WriteMetaParameter();

            this.OnBlocklistChangeEvent();
        }

        /// <summary>
        /// Tauscht 2 Bausteine
        /// </summary>
        /// <param name="id1"></param>
        /// <param name="id2"></param>
        public void SwapBlockPosition(byte id1, byte id2)
        {
            var tmp1 = this[id1];
            var tmp2 = this[id2];

            // Each moved block gets its new Id before it is written, so it is stored at the target
            // position; a null entry is replaced through ClearBlock.
            if (tmp1 != null)
            {
                tmp1.Id = id2;
                tmp1.WriteMetaParameter();
                tmp1.WriteParameter();
                tmp1.UpdateConfig();
                this[id2] = tmp1;
            }
            else
            {
                // kein Baustein
                ClearBlock(id2);
            }
            if (tmp2 != null)
            {
                tmp2.Id = id1;
                tmp2.WriteMetaParameter();
                tmp2.WriteParameter();
                tmp2.UpdateConfig();
                this[id1] = tmp2;
            }
            else
            {
                // kein Baustein
                ClearBlock(id1);
            }
        }

        /// <summary>
        /// Update der externen Merker Werte
        ///     Ausgang: IsSet: Wert 1/0
        ///     Ausgang: Wert: oder Int
        /// </summary>
        public void UpdateMerkerValues()
        {
            // Request layout: a two-byte little-endian count, then one pair of bytes per value,
            // made of the block id and a selector (200 for boolean Merker blocks, 0 for numeric
            // ones). The 514 bytes leave room for 256 pairs.
            byte[] req = new byte[514];
            int reqp = 2; // Requestpointer für Variablenliste
            ushort a = 0; // Anzahl Werte für boolsche Merker
            ushort b = 0; // Anzahl Werte für num Merker
            foreach (var block in this)
            {
                if (block.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER)
                {
                    req[reqp++] = block.Id;
                    req[reqp++] = 200;
                    a++;
                }
            }
            // Numeric Merker blocks whose ch_in is 255 are left out here and again when the reply
            // is parsed, which keeps both passes in step.
            foreach (var block in this)
            {
                if (block.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER)
                {
                    var num_Merkerblock = (block as pmBlock_num_Merker);
                    if (num_Merkerblock.ch_in != 255)
                    {
                        req[reqp++] = block.Id;
                        req[reqp++] = 0;
                        b++;
                    }
                }
            }

            ushort c = (ushort)(b + a);
            if (c == 0)
            {
                return;
            }
            req[0] = (byte)(c); // 2x ID + Valueselect
            req[1] = (byte)(c >> 8);
            // Only the filled part, 2 + 2*c bytes, is sent. For example, 3 boolean and 2 numeric
            // blocks give c = 5 and a 12-byte request.
            var res = pmSys.command.SystemReadValues(req.Take((2 * c) + 2).ToArray());

            // The reply holds one byte per boolean block and then one 4-byte float per numeric
            // block, in request order. For a = 3 and b = 2 at least 11 bytes are needed; a null or
            // shorter reply changes nothing.
            if (res == null || res.Length < (a + (b * 4)))
            {
                return;
            }
            reqp = 0;
            byte reqb = 8;
            foreach (var block in this)
            {
                if (block.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER)
                {
                    // IsConfEdit is saved before and restored after the IsSet update, so polling
                    // values does not change the edit flag.
                    bool oldState = block.IsConfEdit; // Kein Blockconfig geändert
                    byte value = (byte)res.GetValue(reqp++);
                    // Only bit 3 (mask 8) of each reply byte sets IsSet.
                    block.IsSet = (value & reqb) != 0 ? true : false;
                    block.IsConfEdit = oldState;
                }
            }

            foreach (var block in this)
            {
                if (block.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER)
                {
                    var num_Merkerblock = (block as pmBlock_num_Merker);
                    if (num_Merkerblock.ch_in != 255)
                    {
                        (block as pmBlock_num_Merker).Wert = BitConverter.ToSingle(res, reqp);
                        reqp += 4;
                        // Raised explicitly, so bindings to WertText refresh after Wert has been
                        // set.
                        block.OnPropertyChanged(new System.ComponentModel.PropertyChangedEventArgs("WertText"));
                    }
                }
            }
        }
    }
}
