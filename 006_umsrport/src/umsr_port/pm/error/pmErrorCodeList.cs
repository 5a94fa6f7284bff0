/*
 * Holds a fixed table of 64 error entries indexed by error number: entries 0 to 31 mirror the
 * user-defined error rules of the owning pmSystem, and entries 32 to 63 are system entries whose
 * names come from the WPF application's resources. The constructor creates all 64 entries.
 * InitErrorList then fills them from pmSys.UserDefErrorList and the resources, and
 * UpdateErrorEntry later refreshes a single user entry when one rule changes. The static
 * UserErrorMask keeps one bit per user entry, set when that rule's type is Fehler; because it is
 * static, every instance of this list shares it.
 */
using System;
using System.Collections.Generic;
using umsr_port.system;
using umsr_port;

namespace umsr_port.pm.error
{
    public class pmErrorCodeList : List<errorentry>
    {
        /// <summary>
        /// Bit n is set when user rule n has type Fehler; for example, rules 0 and 3 as Fehler give
        /// 0x9. InitErrorList rebuilds it from zero, and UpdateErrorEntry edits it one bit at a
        /// time.
        /// </summary>
        public static uint UserErrorMask = 0;
        public pmSystem pmSys { get; set; }

        /// <summary>
        /// Entries are added in order, so each entry's Id equals its index in the list, which the
        /// index-based lookups below rely on. IsSystem marks entries 32 to 63, and every entry
        /// starts in use but neither set nor an error.
        /// </summary>
        public pmErrorCodeList(pmSystem sys)
        {
            pmSys = sys;

            // 64 Eintraege ErrorData erzeugen
            for (int i = 0; i < 64; i++)
            {
                this.Add(new umsr_port.system.errorentry()
                {
                    pmSys = sys,
                    Id = i,
                    IsSet = false,
                    IsSystem = (i>31)?true:false,
                    IsUse = true,
                    IsError = false
                });
            }
        }

        /// <summary>
        /// Copies one rule into the entry at index ec.Id, so ec.Id must lie within 0 to 63 or the
        /// indexer throws ArgumentOutOfRangeException.
        /// </summary>
        public void UpdateErrorEntry(pmUserErrorConfig ec)
        {
            // Only this entry's bit changes; the bits of the other rules stay.
            this[ec.Id].BlockNr = ec.IO_Nr;
            // An IO_Nr of 255 or more marks the rule as not in use; for example, IO_Nr 255 gives
            // IsUse false and IO_Nr 12 gives true.
            this[ec.Id].IsUse = ec.IO_Nr >= 255 ? false : true;
            this[ec.Id].IsError = (ec.Type == ErrorTyp.Fehler) ? true : false;
            this[ec.Id].Name = ec.DescText();
            this[ec.Id].Hinweis = ec.Hinweis;
            if (ec.Type == ErrorTyp.Fehler)
            {
                // The shift is done on int and then cast, so Id 31 yields int.MinValue, which
                // becomes 0x80000000 as uint; Id 3 sets 0x8.
                UserErrorMask |= (uint)(1 << ec.Id);
            }
            else
            {
                // Clearing uses the complement of the same bit; for example, Id 3 ANDs the mask
                // with 0xFFFFFFF7.
                UserErrorMask &= ~(uint)(1 << ec.Id);
            }
        }

        /// <summary>
        /// Rebuilds the whole table, so pmSys must be set and UserDefErrorList must hold at least
        /// 32 rules. The resource lookups below also need a current WPF Application.
        /// </summary>
        public void InitErrorList()
        {
            // Ausloeser Bits fuer Information werden hier neu gesetzt
            UserErrorMask = 0;

            // Unlike UpdateErrorEntry, this pass clears IsSet, takes the name from the rule's
            // ToString and leaves BlockNr as it is.
            for (int i = 0; i < 32; i++)
            {
                this[i].IsUse = (pmSys.UserDefErrorList[i].IO_Nr >= 255) ? false : true;
                this[i].IsSet = false;
                this[i].IsError = (pmSys.UserDefErrorList[i].Type == ErrorTyp.Fehler) ? true : false;
                this[i].Name = pmSys.UserDefErrorList[i].ToString();
                this[i].Hinweis = pmSys.UserDefErrorList[i].Hinweis;
                if (pmSys.UserDefErrorList[i].Type == ErrorTyp.Fehler)
                {
                    UserErrorMask |= (uint)(1 << i);
                }
            }
            for (int i = 0; i < 32; i++)
            {
                this[i].IsUse = (pmSys.UserDefErrorList[i].IO_Nr >= 255) ? false : true;
                this[i].IsSet = false;
                this[i].IsError = (pmSys.UserDefErrorList[i].Type == ErrorTyp.Fehler) ? true : false;
                this[i].Name = pmSys.UserDefErrorList[i].ToString();
                this[i].Hinweis = pmSys.UserDefErrorList[i].Hinweis;
                if (pmSys.UserDefErrorList[i].Type == ErrorTyp.Fehler)
                {
                    UserErrorMask |= (uint)(1 << i);
                }
            }

            // TryFindResource returns null when a key is missing, so such an entry gets a null
            // Name instead of throwing. Entries 32 to 42 keep their previous IsUse, and only 38,
            // 40 and 42 are marked as errors here.
            this[32].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071619");
            this[33].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071632");
            this[34].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071641");
            this[35].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071649");
            this[36].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071657");
            this[37].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071706");
            this[38].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071714");
            this[38].IsError = true;
            this[39].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071724");
            this[40].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071732");
            this[40].IsError = true;
            this[41].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071745");
            this[42].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071754");
            this[42].IsError = true;
            // All of 43 to 63 are switched off first, and 45 to 61 are switched back on below,
            // leaving 43, 44, 62 and 63 unused.
            for (int i = 43; i < 64; i++)
            {
                this[i].IsUse = false;
            }
            this[45].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071803");
            // Of the re-enabled system entries, only 45 counts as an error; 46 to 61 are
            // explicitly set as non-errors.
            this[45].IsError = true;
            this[45].IsUse = true;
            this[46].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071811");
            this[46].IsError = false;
            this[46].IsUse = true;
            this[47].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071821");
            this[47].IsError = false;
            this[47].IsUse = true;
            this[48].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071829");
            this[48].IsError = false;
            this[48].IsUse = true;
            this[49].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071839");
            this[49].IsError = false;
            this[49].IsUse = true;
            this[50].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071851");
            this[50].IsError = false;
            this[50].IsUse = true;
            this[51].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071900");
            this[51].IsError = false;
            this[51].IsUse = true;
            this[52].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071909");
            this[52].IsError = false;
            this[52].IsUse = true;
            this[53].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071918");
            this[53].IsError = false;
            this[53].IsUse = true;
            this[54].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071926");
            this[54].IsError = false;
            this[54].IsUse = true;
            this[55].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071934");
            this[55].IsError = false;
            this[55].IsUse = true;
            this[56].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071943");
            this[56].IsError = false;
            this[56].IsUse = true;
            this[57].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071951");
            this[57].IsError = false;
            this[57].IsUse = true;
            this[58].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_071958");
            this[58].IsError = false;
            this[58].IsUse = true;
            this[59].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_072008");
            this[59].IsError = false;
            this[59].IsUse = true;
            this[60].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_072017");
            this[60].IsError = false;
            this[60].IsUse = true;
            this[61].Name = (string)System.Windows.Application.Current.TryFindResource("Text_pmErrorCodeList_170420_012018");
            this[61].IsError = false;
            this[61].IsUse = true;
        }
    }
}
