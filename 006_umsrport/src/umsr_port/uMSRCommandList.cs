/*
 * Builds, at construction time, an in-memory catalogue of the commands the umsr device accepts,
 * with one com_entry per UMSRCOMMANDS value. Each entry carries a German description, a group name
 * such as System, Power, File or Block, a required AccessLevel and a FunctionTyp. Parameters are
 * not passed to the com_entry constructor; calls that directly follow each Add fill that entry's
 * param list with param_entry name/description pairs through this.Last(). The order of statements
 * in the constructor therefore matters: a parameter line belongs to whichever entry was added most
 * recently before it. The entries come in three runs by access level, Work first, then System,
 * then Admin, and the list keeps that insertion order.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;



namespace umsr_port
{
    /// <summary>
    /// Derives from List&lt;com_entry&gt;, so the finished catalogue can be enumerated, indexed and
    /// queried with LINQ like any list. All content comes from the constructor, and nothing here
    /// stops callers from adding or removing entries later.
    /// </summary>
    public class uMSRCommandList : List<com_entry>
    {
       /// <summary>
       /// Fills the list in one pass and takes no arguments, so every new instance holds an
       /// identical catalogue. Each Add is followed by zero or more param lines for that same
       /// entry, and moving a param line above a different Add would attach it to the wrong
       /// command.
       /// </summary>
       public uMSRCommandList() { 
            // The short-info query takes no parameters and has an empty description string, as
            // several other entries below do. AccessLevel.Work is the level used by this whole
            // first run of entries.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_SHORT_INFO, "","System",AccessLevel.Work, FunctionTyp.Config));
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_POWER_LAST_ON, "Lastkreis einschalten", "Power",AccessLevel.Work, FunctionTyp.Config));
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_POWER_LAST_OFF, "Lastkreis ausschalten", "Power", AccessLevel.Work, FunctionTyp.Config));
            // this.Last() returns the entry just added, so the code parameter attaches to the
            // access-level query. On a List, Enumerable.Last uses the indexer rather than walking
            // the sequence, so repeated calls stay cheap. The description limits code to an
            // unsigned 16-bit value.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_ACCESS_LEVEL, "Gibt den Zugriffslevel für den übergebenen Code zurück.", "System", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "code", desc = "Zugriffscode, uint16, d.h. Zahl zwischen 0 und 65000" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_POWER_IS_LAST_ON, "Zustand des Lastkreises", "Power", AccessLevel.Work, FunctionTyp.Config));
            // Directory listing and file listing each take a single dirname that names the parent
            // directory whose contents are returned.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_FILE_GET_DIR_LIST, "Gibt eine Liste aller Verzeichnisse des angebenen Verzeichnis", "File", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "dirname", desc = "parentdir" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_FILE_GET_FILE_LIST, "Gibt eine Liste aller Dateien des angebenen Verzeichnis", "File", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "dirname", desc = "parentdir" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_FILE_DELETE_FILE, "Lösche die angebene Datei", "File", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "filename", desc = "Dateiname" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_ERROR_GET_SYSTEM_ERROR_CODE, "Gibt den Systemfehlercode zurück", "Error", AccessLevel.Work, FunctionTyp.Config));
            // The errormask parameter is a bit mask: only the bits set in it are meant to be
            // cleared from the system error code, so a mask of 0x05 targets bits 0 and 2.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_ERROR_CLEAR_SYSTEM_ERROR_BIT, "Löscht einzelne Fehlerbits des Systemerrorcods", "Error", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "errormask", desc = "Bitmaske der zu löchenden Bits" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_RESET, "Reset das Gesamtsystems", "System", AccessLevel.Work, FunctionTyp.Config));

            // The user-defined error code has its own get and clear pair, mirroring the system
            // error pair above and using the same errormask parameter shape.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_ERROR_GET_USER_ERROR_CODE, "Gibt den Fehlercode der benutzerdefinierten Fehler zurück", "Error", AccessLevel.Work, FunctionTyp.Config));
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_ERROR_CLEAR_USER_ERROR_BIT, "Löscht einzelne Fehlerbits des Systemerrorcods", "Error", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "errormask", desc = "Bitmaske der zu löchenden Bits" });

            // The State group is marked FunctionTyp.FastCommand rather than Config, as are
            // STATE_GET, STATE_UP, STATE_DOWN and the log string query. Here state_nr names the
            // state to switch to.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_STATE_SET, "Setze einen Zustand","State",AccessLevel.Work,FunctionTyp.FastCommand)); this.Last().param.Add(new param_entry { name = "state_nr", desc = "Zustandsnummer in dem gewechselt werden soll" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_STATE_GET, "Aktuellen Zustand abfragen", "State",AccessLevel.Work,FunctionTyp.FastCommand ));
            // Up and down take no argument; the description of DOWN states a step of one.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_STATE_UP, "Zustansnummer erhöhen", "State",AccessLevel.Work,FunctionTyp.FastCommand));
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_STATE_DOWN, "Zustandsnummer um 1 verringern","State",AccessLevel.Work,FunctionTyp.FastCommand));
            // The time code is described as seconds counted from midnight at the start of 2000.
            // SYSTEM_SET_TIME_CODE below writes the same quantity through its timecode parameter.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_TIME_CODE, "Zeitcode auslesen (Sekunden seit  1.1.2000, 0:0:0 Uhr)", "System", AccessLevel.Work, FunctionTyp.Config));
            // According to its description, this returns three values: the entry time, how often
            // the state was entered, and the preceding state. state_nr picks the state.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_STATE_GET_VALUES, "Gibt die aktuellen Werte des Zustands. 1. Eintrittszeitpunkt, 2. Wie oft wure der Zustand eingenommen, 3. vorhergehender Zustand", "State", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "state_nr", desc = "Zustandsnummer" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_LOG_GET_LOG_STRING, "Liefert eine Liste von Werten, entsprechend der Logeinstellungen", "Log", AccessLevel.Work, FunctionTyp.FastCommand));
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GETALLSYSTEMINFOS, "Gibt eine Liste von Systeminformationen zurück", "System", AccessLevel.Work, FunctionTyp.Config));
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_SET_TIME_CODE, "Setze die Zeit über den Zeitcode", "System", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry {name= "timecode",desc="Zeit"});
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_SOFTWARE_VERSION,"Gibt die Softwareversionsnummer zurück","System",AccessLevel.Work,FunctionTyp.Config));
            // READ_CONFIG takes three parameters, added in order: param chooses the storage type
            // from the numbered list in its description, addr is the position inside it, and len
            // is the byte count. The WRITE_CONFIG entry in the Admin run repeats the same three.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_READ_CONFIG, "", "System", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry {name= "param", desc="Configtype 0: nichts, 1: FRam, 2 extSRam, 3: intRam, 4: EEPRom, 5: MetaFile, 6: Weiter Dateien  "});
                             this.Last().param.Add(new param_entry { name = "addr", desc = "Adresse, Position in Datei" });
                             this.Last().param.Add(new param_entry { name = "len", desc = "Anzahl Bytes" });
            // UPDATE_CONFIG pairs an update type with a type-specific param, for example a block
            // number when type selects blocks.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_UPDATE_CONFIG, "", "System", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "type", desc = "Updatetyp, z.B. 0: Blöcke, 1: Zustände, usw." });
                                 this.Last().param.Add(new param_entry { name = "param", desc = "z.B.Blocknummer" });


            // The req byte array starts with a two-byte unsigned count, followed by two bytes per
            // request: channel, then channel select. Three requests therefore need 2 + 3 × 2 = 8
            // bytes.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_BLOCK_GET_VALUES_BIN, "Liefert ein Bytearray entsprechend daer Anforderungsliste", "Block", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "req", desc = "Bytearray, Byte0/1(uint16)  ist die Anzahl an Anforderungen (immer 2Byte-> Ch,ChSel)" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_BLOCK_RESET, "Setzt die Werte des  angegebenen Blocks zurück", "Block", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "bnr", desc = "Blocknummer" });

            // SET and CLR drive the state of digital outputs or markers to 1 or 0, and each takes
            // only the block number bnr.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_BLOCK_SET, "Setze den Zustand auf 1 bei dig.Ausgängen oder Merkern", "Block", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "bnr", desc = "Blocknummer" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_BLOCK_CLR, "Setze den Zustand auf 0 bei dig.Ausgängen oder Merkern", "Block", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "bnr", desc = "Blocknummer" });
            // The external SPI bus entries all take bnr as their first parameter. This one reads
            // count bytes starting at address, SET_VALUES writes value to a register address, and
            // GET_SINGLE_VALUE reads one address of a connected IC.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_BLOCK_GET_VALUES_FROM_EXT_SPI_BUS, " Gibt eine bestimmte Anzahl an Werten ausgehend von einer Startadresse zurück", "Block", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "bnr", desc = "Blockbummer" });
                                                                               this.Last().param.Add(new param_entry { name = "address", desc = "Startadresse" });
                                                                               this.Last().param.Add(new param_entry { name = "count", desc = "Anzahl Byte" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_BLOCK_SET_VALUES_TO_EXT_SPI_BUS, "Setze den angegebenen Wert an die Registeradresse des Ports", "Block", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "bnr", desc = "Blocknummer" });
                                                                               this.Last().param.Add(new param_entry { name = "address", desc = "Adresse" });
                                                                               this.Last().param.Add(new param_entry { name = "value", desc = "Wert" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_BLOCK_GET_SINGLE_VALUE_FROM_EXT_SPI_BUS, "Gibt den Wert der angegebenen Adresse eines am Port angeschlossenen ICs zurück", "Block", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "bnr", desc = "Blocknummer" });
                                                                                             this.Last().param.Add(new param_entry { name = "address", desc = "Adresse" });

            // In both SET_VALUE and GET_NUMERIC_VALUE, sel chooses which value of block bnr is
            // written or read.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_BLOCK_SET_VALUE , "Setze einen numerischen Blockwert", "Block", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "bnr", desc = "Blocknummer" });
                                                                               this.Last().param.Add(new param_entry { name = "sel", desc = "Auswahl" });
                                                                               this.Last().param.Add(new param_entry { name = "val", desc = "Wert" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_BLOCK_SET_COUNTER, "Setzt den Counterwert des Blocks", "Block", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "bnr", desc = "Blocknummer"    });
                                                                                this.Last().param.Add(new param_entry { name = "cval", desc = "Counterwert" });
            // The seven RTC parameters y, m, d, wd, h, min and s are added in that order and carry
            // only placeholder descriptions, so their order is the only information the list holds
            // about them.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_RTC_SETDATETIME, "", "RTC", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "y", desc = "?"});
                                 this.Last().param.Add(new param_entry { name = "m", desc = "?" });
                                 this.Last().param.Add(new param_entry { name = "d", desc = "?" });
                                 this.Last().param.Add(new param_entry { name = "wd", desc = "?" });
                                 this.Last().param.Add(new param_entry { name = "h", desc = "?" });
                                 this.Last().param.Add(new param_entry { name = "min", desc = "?" });
                                 this.Last().param.Add(new param_entry { name = "s", desc = "?" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_BLOCK_IS_SET, "", "Block", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "bnr", desc = "Blocknummer" });
            // FILE_GET_FILE_SIZE returns the size in bytes, and its description gives a separate
            // value as the error result.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_FILE_GET_FILE_SIZE, "Gibt die Dateigröße in Byte zurück. Im Fehlerfall 0xffffffffff." , "File", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "filename", desc = "Dateiname" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_STATE_INFO , "", "System", AccessLevel.Work, FunctionTyp.Config));
            // Scope has a single query with no parameters, which returns the block number of the
            // scope most recently run.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SCOPE_GET_LAST_SCOPE_BLOCK, "Gibt die Blocknummer des letzten ausgeführten Scope zurück " , "Scope", AccessLevel.Work, FunctionTyp.Config));
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_BLOCK_GET_NUMERIC_VALUE, "Gibt den ausgewählten Block-Wert zurück", "Block", AccessLevel.Work, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "bnr", desc = "Blocknummer" });
                                                                                 this.Last().param.Add(new param_entry { name = "sel", desc = "Wertauswahl" });

            // SYSTEM-Rechte
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_POWER_SET_FUSE  , "Einstellungen der elektronischen Sicherung setzen", "Power", AccessLevel.System, FunctionTyp.Config));
            // Starts the run of entries that need AccessLevel.System. The fuse current is encoded
            // in tenths of an ampere within one byte, so a raw 120 means 12.0 A and 255 means the
            // 25.5 A maximum; time is one byte of milliseconds.
            this.Last().param.Add(new param_entry { name = "current", desc = "Auslösestrom in 0,1 A 0.. 255 -> 0 .. 25,5 A " });
            this.Last().param.Add(new param_entry { name = "time", desc = " Auslösezeit in ms  0 .. 255 ms " });
            // The current monitor reuses the fuse current encoding, but its time is in seconds up
            // to 65000, and 65000 / 3600 is about 18.06 hours, which matches the 18 h in the
            // description.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_POWER_SET_CURRENT_MONITOR, "Einstellungen der Lastüberwachung setzen", "Power", AccessLevel.System, FunctionTyp.Config));
            this.Last().param.Add(new param_entry { name = "current", desc = " Auslösestrom in 0,1 A 0.. 255 -> 0 .. 25,5 A " });
            this.Last().param.Add(new param_entry { name = "time", desc = "Auslösezeit in s  0 .. 65000 s (max. 18 h) " });
            // UPDATE_FUSE_ has no parameters; it reapplies the stored fuse settings.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_POWER_UPDATE_FUSE_, "Stellt die Sicherung neu auf die gespeicherten Werte ein" , "Power", AccessLevel.System, FunctionTyp.Config));
            // Temperature calibration takes the current temperature as its only parameter.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_POWER_TEMPERATUR_CALIBRATION, "Kalibriert den Temperatursensor neu" , "Power", AccessLevel.System, FunctionTyp.Config));
             this.Last().param.Add(new param_entry { name = "temp", desc = "aktuelle Temperatur" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_STATE_RESET_VALUES  , "Setzt alle Zustandsvariablen des angegebenen Zustands zurück auf 0" , "State", AccessLevel.System, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "state_nr", desc = "Zustandsnummer" });
            // DELETE_DIR has a second param with a placeholder description, like ERROR_MAIL_TEST
            // below.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_FILE_DELETE_DIR, "Löscht das angegebene Verzeichnis", "File", AccessLevel.System, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "dirname", desc = "Verzeichnisname" });
                           this.Last().param.Add(new param_entry { name = "param", desc = "?" });
            // The watchdog switch treats 0 as off and any other value as on.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_SET_WDT, "Schalte den Watchdog ein/aus", "System", AccessLevel.System, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "on", desc = "0 WDT aus, sonst ein" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_ERROR_MAIL_TEST, "Sende eine Testmail", "System", AccessLevel.System, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "param", desc = "?" });
            // WRITE_TEXT_TO_FILE takes filename, pos, size and text in that order;
            // READ_TEXT_FROM_FILE takes the first three and returns the text.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_FILE_WRITE_TEXT_TO_FILE, "Schreibe den Text in die Datei", "File", AccessLevel.System, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "filename", desc = "Dateiname" });
                                 this.Last().param.Add(new param_entry { name = "pos", desc = "Position" });
                                 this.Last().param.Add(new param_entry { name = "size", desc = "Textlänge" });
                                 this.Last().param.Add(new param_entry { name = "text", desc = "Text" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_FILE_READ_TEXT_FROM_FILE, "Lies Text aus der angegebenen Datei", "File", AccessLevel.System, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "filename", desc = "Dateiname" });
                                                                                                                           this.Last().param.Add(new param_entry { name = "pos", desc = "Position" });
                                                                                                                           this.Last().param.Add(new param_entry { name = "size", desc = "Länge" });

            // ADMIN
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_PARAMETER_SET_DEFAULTS, "Alle Konfigurationsparameter werden auf die Werkseinstellungen zurückgesetzt.", "Parameter", AccessLevel.Admin, FunctionTyp.Config));
            // The Admin run holds the factory reset, the USB firmware update mode, the free-memory
            // query, file transfer and directory creation, configuration writes, and ADC
            // calibration.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_PROGRAMMODEENABLE, "Startet den USB FirmWareUpdateMode", "System", AccessLevel.Admin, FunctionTyp.Config));
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_FREE_MEM, "Gibt den noch freien Speicher zurück", "System", AccessLevel.Admin, FunctionTyp.Config));
            // FILE_PUT copies a local file onto the board. Its three parameters are the
            // destination path including the directory, a generic param, and filezize as the file
            // size.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_FILE_PUT, "Kopiere eine lokale Datei auf das Board", "File", AccessLevel.Admin, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "dest_file", desc = "Zieldateiname inkl. Verzeichnis" });
                                 this.Last().param.Add(new param_entry { name = "param", desc = "Parameter" });
                                 this.Last().param.Add(new param_entry { name = "filezize", desc = "Dateigröße" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_FILE_CREATE_DIR, "Ein neues Verzeichnis erstellen", "File", AccessLevel.Admin, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "dirname", desc = "Verzeichnisname inkl. Pfad" });
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_WRITE_CONFIG , "", "System", AccessLevel.Admin, FunctionTyp.Config)); this.Last().param.Add(new param_entry { name = "param", desc = "Configtype 0: nichts, 1: FRam, 2 extSRam, 3: intRam, 4: EEPRom, 5: MetaFile, 6: Weiter Dateien  " });
                                 this.Last().param.Add(new param_entry { name = "addr", desc = "Adresse, Position in Datei" });
                                 this.Last().param.Add(new param_entry { name = "len", desc = "Anzahl Bytes" });
            // The reload transfers stored calibration values into the ADC, while AUTO_CALIBRATION
            // below runs a fresh calibration; neither takes parameters.
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_ADC_RELOAD_CALIBRATION_VALUES, "Die Calibration Werte aus dem Speicher neu in den ADC übertragen", "ADC", AccessLevel.Admin, FunctionTyp.Config));
            Add(new com_entry(UMSRCOMMANDS.UMSRCOMMAND_ADC_AUTO_CALIBRATION, "Den ADC neu kalibrieren", "ADC", AccessLevel.Admin, FunctionTyp.Config));

        }

    }

    /// <summary>
    /// A plain name and description pair for one command parameter. The catalogue sets both fields
    /// through object initializers and never leaves either null, though several desc values are
    /// only the placeholder ?.
    /// </summary>
    public class param_entry
    {
        /// <summary>
        /// A short parameter identifier such as bnr or state_nr. Names repeat across commands, so a
        /// name is unique only within one entry's param list.
        /// </summary>
        public string name { get; set; }
        /// <summary>
        /// A free-text German description, which sometimes carries encoding rules such as units and
        /// value ranges.
        /// </summary>
        public string desc { get; set; }
    }


}
