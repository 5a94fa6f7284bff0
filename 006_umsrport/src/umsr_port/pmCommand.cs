/*
 * Builds text commands for a device, sends them through a pmInterface, logs each reply with its
 * timing, and checks the reply for device error codes. DoCommand assembles the request from a
 * prefix character, the numeric command code, an optional access code and underscore-separated
 * arguments, then calls ExecCommand. AnalyseResult, with AnalyseErrorCode for parameter errors,
 * turns an "e"-reply into a logged German message. The Befehle region holds one wrapper per
 * command that fixes its prefix type and code. The last four wrappers call the interface directly,
 * so they skip DoCommand's formatting, logging and reply check.
 */
using System;
using System.Linq;
using System.Text;
using umsr_port.pm;
namespace umsr_port
{
    public class pmCommand
    {
        /// <summary>
        /// A null interface only leaves pminterface unset; DoCommand then throws "Kein Interface",
        /// while the direct pass-through wrappers at the end would fail with a
        /// NullReferenceException instead.
        /// </summary>
        public pmCommand(pmInterface _pmInterface)
        {
            if (_pmInterface == null)
            {
                return;
            }
            this.pminterface = _pmInterface;
        }
        /// <summary>
        /// The setter is public, so the interface can be supplied or swapped after construction;
        /// DoCommand reads it on every call.
        /// </summary>
        public pmInterface pminterface
        {
            get;
            set;
        }
        /// <summary>
        /// Antwort bewerten
        /// </summary>
        static public bool AnalyseResult(string res)
        {
            // Null or empty replies are logged and count as failure before any character is
            // indexed.
            if (res == null || res.Length == 0)
            {
                Logging.LogErr("keine Ergebnisse");
                return false;
            }
            bool ok = false;

            // Only replies whose first character is 'e' are checked further; every other non-empty
            // reply is returned as ok.
            if (res[0] == 'e')
            {
                // The length check keeps ordinary replies that happen to start with 'e' from being
                // read as error codes. A parameter error ('7') may carry its hex mask after the
                // code; it counts where that mask names a faulty parameter.
                if (res.Length == 2 || AnalyseErrorCode(res).Length > 0)
                {
                    // A non-digit second character, as in "ex", is not treated as an error code
                    // and yields true.
                    if (Char.IsDigit(res[1]))
                    {
                        // Digits '1' to '8' each log their message and leave ok false; '0' and '9'
                        // fall to default and count as success. Example: "e3" logs "keine
                        // Berechtigung" and returns false.
                        switch (res[1])
                        {
                            case '1':
                                {
                                    Logging.LogErr("kein gültiger Befehl");
                                }
                                break;
                            case '2':
                                {
                                    Logging.LogErr("unbekannter Befehlscode");
                                }
                                break;
                            case '3':
                                {
                                    Logging.LogErr("keine Berechtigung");
                                }
                                break;
                            case '4':
                                {
                                    Logging.LogErr("Befehl noch nicht implementiert");
                                }
                                break;
                            case '5':
                                {
                                    Logging.LogErr("Befehl abgeschaltet");
                                }
                                break;
                            case '6':
                                {
                                    Logging.LogErr("unbekannter Konfigurationsparameter");
                                }
                                break;
                            case '7':
                                {
                                    // For code 7 the decoded per-parameter text from
                                    // AnalyseErrorCode is appended; it is empty when no mask is
                                    // present.
                                    Logging.LogErr("Fehlerhafter Parameter   " + AnalyseErrorCode(res));
                                }
                                break;
                            case '8':
                                {
                                    Logging.LogErr("Funktion ist für diesen Kanal nicht zulässig.");
                                }
                                break;
                            default:
                                ok = true;
                                break;
                        }
                    }
                    else
                        ok = true;
                }
                else
                    ok = true;
            }
            else
                ok = true;

            // Callers only learn success or failure; the details go to the error log.
            return ok;
        }
        /// <summary>
        /// Decodes the hex mask of a parameter error into one text per faulty parameter and returns
        /// the empty string when there is no usable mask. The error argument must not be null;
        /// AnalyseResult only calls it after its own null check.
        /// </summary>
        static public string AnalyseErrorCode(string error)
        {
            StringBuilder sb = new StringBuilder();
            // Requires code '7' in the second character and at least six characters; characters 2
            // to 4 are skipped and the mask is read from index 5 to the end.
            if (error.Length > 5 && error[1] == '7')
            {
                ushort _m;
                // Parsing is invariant-culture hex into 16 bits, so non-hex text or more than four
                // significant hex digits fails TryParse and yields the empty string.
                if (UInt16.TryParse(error.Substring(5), System.Globalization.NumberStyles.HexNumber, System.Globalization.CultureInfo.InvariantCulture, out _m))
                {
                    // Each of the 8 two-bit pairs describes one parameter, lowest bits first.
                    // Example: mask "0D" is 0b1101, so bits 0-1 = 1 give "Par1: Ende der
                    // Zeichenkette!" and bits 2-3 = 3 give "Par2: Wertebereich überschritten!";
                    // pair value 0 adds nothing.
                    for (int i = 0; i <= 14; i += 2)
                    {
                        switch ((_m >> i) & 3)
                        {
                            case 1:
                                // The parameter number is i/2+1, so i = 4 names Par3; texts are
                                // appended with no separator between them.
                                sb.Append("Par" + ((i / 2) + 1).ToString() + ": Ende der Zeichenkette!");
                                break;
                            case 2:
                                sb.Append("Par" + ((i / 2) + 1).ToString() + ": Zahl ist zu lang!");
                                break;
                            case 3:
                                sb.Append("Par" + ((i / 2) + 1).ToString() + ": Wertebereich überschritten!");
                                break;
                        }

                    }
                }
            }

            return sb.ToString();
        }


        /// <summary>
        /// Sends one command and returns the raw reply unchanged, whether or not AnalyseResult
        /// finds an error in it.
        /// </summary>
        public string DoCommand(int ComTyp, UMSRCOMMANDS com, string[] arg)
        {
            StringBuilder sb = new StringBuilder();
            // Type 1 prefixes '@', 2 '%', 3 '?'; any other value sends the command with no prefix.
            switch (ComTyp)
            {
                case 1:
                    {
                        sb.Append(@"@");
                    }
                    break;
                case 2:
                    {
                        sb.Append(@"%");
                    }
                    break;
                case 3:
                    {
                        sb.Append(@"?");
                    }
                    break;

            }
            // The enum's integer value is the command code on the wire.
            sb.Append(((int)com).ToString());
            // Codes above 100, but not 100 itself, get the access code from the umsr_data
            // singleton as their first field. Example: code 101 with access code 1234 starts
            // "@101_1234".
            if ((int)com > 100)
            {
                sb.Append("_");
                sb.Append(umsr_data.getInstance().AccessCode.ToString());
            }
            // A null argument array sends only the prefix, code and any access code.
            if (arg != null)
            {
                if (arg.Count() > 0)
                {
                    foreach (var a in arg)
                    {
                        sb.Append("_");
                        // An empty argument is sent as a single space so its field still stands
                        // between the separators. Example: type 1, code 5, arguments {"a", ""}
                        // gives "@5_a_ ". A null element would throw on a.Length.
                        if (a.Length > 0)
                        {
                            sb.Append(a);
                        }
                        else
                        {
                            sb.Append(" ");
                        }
                    }
                }
            }
            // The stopwatch covers only the ExecCommand round trip; the interface check comes
            // before sending, so a missing interface throws and nothing is sent.
            System.Diagnostics.Stopwatch stopWatch = new System.Diagnostics.Stopwatch();
            stopWatch.Start();
            if (pminterface == null)
                throw new Exception("Kein Interface");

            // A null reply would throw at the Length check below, before logging.
            string res = pminterface.ExecCommand(sb.ToString());
            stopWatch.Stop();
            string res1;

            // Shortening to 100 characters plus a marker affects only the log entry; the full
            // reply is still returned.
            if (res.Length > 100)
            {
                res1 = res.Substring(0, 100);
                res1 += " ........ ";
            }
            else
                res1 = res;
            // Newlines become tabs so a multi-line reply stays one log entry; the socket's connect
            // and read/write error counters are appended alongside the request text and elapsed
            // milliseconds.
            Logging.getInstance().LogCommand2(res1.Replace("\n", "\t") + string.Format("\t(ce: {0}  rwe: {1})", GetSocket.conected_error_count, GetSocket.rw_error_count), com, sb.ToString(), (int)stopWatch.ElapsedMilliseconds);
            // The bool result is not used here; the call only writes error messages to the log.
            AnalyseResult(res);
            return res;
        }

        #region Befehle
        /// <summary>
        /// Each wrapper maps one method to one command code and passes its string arguments in
        /// order, already formatted by the caller; most use prefix type 1 ('@').
        /// </summary>
        public string SystemGetShortInfo()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_SHORT_INFO, null);
        }
        public string PowerLastOn()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_POWER_LAST_ON, null);
        }
        public string PowerLastOff()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_POWER_LAST_OFF, null);
        }
        public string SystemGetAccessLevel(string code)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_ACCESS_LEVEL, new string[] { code });
        }
        public string PowerIsLastOn()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_POWER_IS_LAST_ON, null);
        }
        public string FileGetDirList(string dirname)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_FILE_GET_DIR_LIST, new string[] { dirname });
        }
        public string FileGetFileList(string dirname)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_FILE_GET_FILE_LIST, new string[] { dirname });
        }
        public string FileDeleteFile(string filename)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_FILE_DELETE_FILE, new string[] { filename });
        }
        public string ErrorGetSystemErrorCode()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_ERROR_GET_SYSTEM_ERROR_CODE, null);
        }
        public string ErrorClearSystemErrorBit(string errormask)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_ERROR_CLEAR_SYSTEM_ERROR_BIT, new string[] { errormask });
        }
        public string SystemReset()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_RESET, null);
        }
        public string ErrorGetUserErrorCode()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_ERROR_GET_USER_ERROR_CODE, null);
        }
        public string ErrorClearUserErrorBit(string errormask)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_ERROR_CLEAR_USER_ERROR_BIT, new string[] { errormask });
        }
        /// <summary>
        /// The state commands set, get, up and down, like LogGetLogString, use prefix type 2 ('%').
        /// </summary>
        public string StateSet(string state_nr)
        {
            return DoCommand(2, UMSRCOMMANDS.UMSRCOMMAND_STATE_SET, new string[] { state_nr });
        }
        public string StateGet()
        {
            return DoCommand(2, UMSRCOMMANDS.UMSRCOMMAND_STATE_GET, null);
        }
        public string StateUp()
        {
            return DoCommand(2, UMSRCOMMANDS.UMSRCOMMAND_STATE_UP, null);
        }
        public string StateDown()
        {
            return DoCommand(2, UMSRCOMMANDS.UMSRCOMMAND_STATE_DOWN, null);
        }
        public string SystemGetTimeCode()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_TIME_CODE, null);
        }
        /// <summary>
        /// Unlike the other state commands, reading state values uses prefix type 1.
        /// </summary>
        public string StateGetValues(string state_nr)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_STATE_GET_VALUES, new string[] { state_nr });
        }
        public string LogGetLogString()
        {
            return DoCommand(2, UMSRCOMMANDS.UMSRCOMMAND_LOG_GET_LOG_STRING, null);
        }
        public string SystemGetallsysteminfos()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GETALLSYSTEMINFOS, null);
        }
        public string SystemSetTimeCode(string timecode)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_SET_TIME_CODE, new string[] { timecode });
        }
        public string SystemGetSoftwareVersion()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_SOFTWARE_VERSION, null);
        }
        public string SystemReadConfig(string param, string addr, string len)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_READ_CONFIG, new string[] { param, addr, len });
        }
        public string SystemUpdateConfig(string type, string param)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_UPDATE_CONFIG, new string[] { type, param });
        }
        public string BlockGetValuesBin(string req)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_BLOCK_GET_VALUES_BIN, new string[] { req });
        }
        public string BlockReset(string bnr)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_BLOCK_RESET, new string[] { bnr });
        }
        public string BlockSet(string bnr)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_BLOCK_SET, new string[] { bnr });
        }
        public string BlockClr(string bnr)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_BLOCK_CLR, new string[] { bnr });
        }
        public string BlockGetValuesFromExtSPIBus(string bnr, string address, string count)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_BLOCK_GET_VALUES_FROM_EXT_SPI_BUS, new string[] { bnr, address, count });
        }
        public string BlockSetValuesToExtSPIBus(string bnr, string address, string value)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_BLOCK_SET_VALUES_TO_EXT_SPI_BUS, new string[] { bnr, address, value });
        }
        public string BlockGetSingleValueFromExtSPIBus(string bnr, string address)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_BLOCK_GET_SINGLE_VALUE_FROM_EXT_SPI_BUS, new string[] { bnr, address });
        }
        public string BlockSetValue(string bnr, string sel, string val)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_BLOCK_SET_VALUE, new string[] { bnr, sel, val });
        }
        public string BlockSetCounter(string bnr, string cval)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_BLOCK_SET_COUNTER, new string[] { bnr, cval });
        }
        /// <summary>
        /// The seven fields go out in this order: year, month, day, weekday, hour, minute, second.
        /// </summary>
        public string RTCSetdatetime(string y, string m, string d, string wd, string h, string min, string s)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_RTC_SETDATETIME, new string[] { y, m, d, wd, h, min, s });
        }
        public string BlockIsSet(string bnr)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_BLOCK_IS_SET, new string[] { bnr });
        }
        public string FileGetFileSize(string filename)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_FILE_GET_FILE_SIZE, new string[] { filename });
        }
        public string SystemGetStateInfo()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_STATE_INFO, null);
        }
        public string ScopeGetLastScopeBlock()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SCOPE_GET_LAST_SCOPE_BLOCK, null);
        }
        public string BlockGetNumericValue(string bnr, string sel)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_BLOCK_GET_NUMERIC_VALUE, new string[] { bnr, sel });
        }
        public string PowerSetFuse(string current, string time)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_POWER_SET_FUSE, new string[] { current, time });
        }
        public string PowerSetCurrentMonitor(string current, string time)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_POWER_SET_CURRENT_MONITOR, new string[] { current, time });
        }
        public string PowerUpdateFuse()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_POWER_UPDATE_FUSE_, null);
        }
        public string PowerTemperaturCalibration(string temp)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_POWER_TEMPERATUR_CALIBRATION, new string[] { temp });
        }
        public string StateResetValues(string state_nr)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_STATE_RESET_VALUES, new string[] { state_nr });
        }
        public string FileDeleteDir(string dirname, string param)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_FILE_DELETE_DIR, new string[] { dirname, param });
        }
        public string SystemSetWDT(string on)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_SET_WDT, new string[] { on });
        }
        public string SystemErrorMailTest(string param)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_ERROR_MAIL_TEST, new string[] { param });
        }
        public string FileWriteTextToFile(string filename, string pos, string size, string text)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_FILE_WRITE_TEXT_TO_FILE, new string[] { filename, pos, size, text });
        }
        public string FileReadTextFromFile(string filename, string pos, string size)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_FILE_READ_TEXT_FROM_FILE, new string[] { filename, pos, size });
        }
        public string ParameterSetDefaults()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_PARAMETER_SET_DEFAULTS, null);
        }
        public string SystemProgrammodeenable()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_PROGRAMMODEENABLE, null);
        }
        public string SystemGetFreeMem()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_GET_FREE_MEM, null);
        }
        public string FilePut(string dest_file, string param, string filezize)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_FILE_PUT, new string[] { dest_file, param, filezize });
        }
        public string FileCreateDir(string dirname)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_FILE_CREATE_DIR, new string[] { dirname });
        }
        public string SystemWriteConfig(string param, string addr, string len)
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_SYSTEM_WRITE_CONFIG, new string[] { param, addr, len });
        }
        public string ADCReloadCalibrationValues()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_ADC_RELOAD_CALIBRATION_VALUES, null);
        }
        public string ADCAutoCalibration()
        {
            return DoCommand(1, UMSRCOMMANDS.UMSRCOMMAND_ADC_AUTO_CALIBRATION, null);
        }

        /// <summary>
        /// This overload does not go through DoCommand: no prefix, access code, logging or reply
        /// check is added here, and the byte data goes to the interface's WriteConfig as given.
        /// </summary>
        public string SystemWriteConfig(string param, string addr, string len, byte[] rb)
        {
            return pminterface.WriteConfig(param, addr, len, rb);
        }

        public byte[] SystemBinReadConfig(string param, string addr, string len)
        {
            // The request is formatted by hand with '@' and the literal code 24, so it carries no
            // access code and is not logged by DoCommand.
            string req = string.Format(@"@{0}_{1}_{2}_{3}", 24.ToString(), param, addr, len);

            // len must be a decimal integer, or int.Parse throws a FormatException before anything
            // is sent; its value is passed to ReadFile as the count.
            return pminterface.ReadFile(req, int.Parse(len));
        }
        /// <summary>
        /// Direct pass-through to the interface; neither overload formats, logs or checks anything
        /// in this class.
        /// </summary>
        public byte[] SystemReadValues(byte[] rb)
        {
            return pminterface.SystemReadValues(rb);
        }
        public byte[] SystemReadValues(byte[] rb, int count)
        {
            return pminterface.SystemReadValues(rb, count);
        }
        #endregion
    }
}
