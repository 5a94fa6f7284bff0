/*
 * Runs a WPF maintenance panel that acts on the connected system held in umsr_data.MainPMSystem.
 * On load it binds the panel to that system's parameter set. Its buttons write single values to
 * the board, restore defaults, rebuild the numbered config areas, copy the /CONF directory to the
 * local disk, or import a tab-separated text export. The import reads three sections in a fixed
 * order and passes each port entry to CreateNewPortfunktion, which builds a new block and writes
 * it to the board. The handlers that talk to the board do not test MainPMSystem for null, so they
 * need a connected system.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Collections.ObjectModel;
using umsr_port.system;
using umsr_port;

namespace braroVio.contr
{
    /// <summary>
    /// Interaktionslogik für OEMControl.xaml
    /// </summary>
    public partial class OEMControl : System.Windows.Controls.UserControl
    {
        public OEMControl()
        {
            InitializeComponent();
        }

        private void ClearPortConfig_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void ClearFBConfig_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void ClearErrorConfig_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void ClearStateChangeConfig_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void ClearLogListConfig_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {

        }

        private void UserControl_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            // The designer has no live system, so binding stops here at design time.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            // Without a connected system the DataContext stays unset and the bindings show
            // nothing.
            if (umsr_data.MainPMSystem == null) return;
            try
            {
                // FindResource throws when the key is not found in the resource lookup. The catch
                // rethrows the exception unchanged, so a missing converter ends the load before
                // the DataContext is assigned.
                this.FindResource("ByteArrayParameterConverter");
            }
            catch(Exception) {
                throw;
            }
            this.DataContext = umsr_data.MainPMSystem.Parameter;
        }

        /// <summary>
        /// Sends only these two parameters to the board, using whatever values the bindings last
        /// wrote into them.
        /// </summary>
        private void WritePropBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            umsr_data.MainPMSystem.Parameter.FirmaWeb.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.Seriennummer.WriteToBoard();
        }

        private void BackupEEMEM_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void RestoreBackupEEMEM_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void BackupConfDir_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The list comes back as one string with one entry per line and tab-separated fields
            // in each entry.
            string objects = umsr_data.MainPMSystem.command.FileGetFileList("/CONF");
            // A trailing newline leaves an empty last element, and the field-count check below
            // skips it.
            string[] arr = objects.Split('\n');

            // The target is <current directory>\SD_Backup\<SystemIdentText>\CONF, so each system
            // gets its own backup folder.
            string saveDir = string.Format("{0}\\SD_Backup\\{1}\\CONF",
                Directory.GetCurrentDirectory(), umsr_data.MainPMSystem.SystemIdentText);
            if (!Directory.Exists(saveDir)) Directory.CreateDirectory(saveDir);
            foreach(string element in arr) {
                try {
                    // An entry that is just "0" holds no file data and is skipped.
                    if (element != "0")
                    {
                        string[] arrelement = element.Split('\t');
                        // Field 2 is the byte length and field 3 is the file name. For an entry
                        // with "1234" in field 2 and "cfg.bin" in field 3, the code reads 1234
                        // bytes of /CONF/cfg.bin. A non-numeric length makes int.Parse throw,
                        // which ends only this entry.
                        if (arrelement.Count() >= 4)
                        {
                            string filename = arrelement[3];
                            int len = int.Parse(arrelement[2]);

                            // The base path ends in a separator, so a sibling folder such as
                            // "CONF2" does not pass the prefix test. A name like "..\x" resolves
                            // outside the folder and is rejected before anything is read.
                            string baseDir = Path.GetFullPath(saveDir).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
                            string targetPath = Path.GetFullPath(Path.Combine(saveDir, filename));
                            if (!targetPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                                throw new Exception("Ungültiger Dateiname: " + filename);

                            byte[] buffer = umsr_data.MainPMSystem.pminterface.ReadFile("/CONF/" + filename, len);

                            if (buffer == null) throw new Exception("Lesefehler");

                            System.IO.File.WriteAllBytes(targetPath, buffer);
                        }
                    }
                } catch(Exception ex) {
                    // Each entry fails on its own: the error is shown, and the loop goes on with
                    // the next file.
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        private void ResetAllPortValues_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
        }

        private void SetAllDefaultParamBtn_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            MessageBoxResult dlgresult = MessageBox.Show("Alle Einstellungen werden mit den Defaulteinstellungen überschrieben!", "Defaulteinstellungen setzen", MessageBoxButton.OKCancel, MessageBoxImage.Warning);
            // Only an explicit OK resets the parameters; Cancel or closing the dialog does
            // nothing.
            if(dlgresult == MessageBoxResult.OK) {
                umsr_data.MainPMSystem.command.ParameterSetDefaults();
            }
        }

        private void CreateConfFile_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The buffer is all zeros, so config area "5" is overwritten with 75751 zero bytes.
            // ClearAllConfigs writes the same image.
            byte[] databytes = new byte[75751];
            for (int i = 0; i < 75751; i++)
            {
                databytes[i] = 0;
            }
            umsr_data.MainPMSystem.command.SystemWriteConfig("5", "0", databytes.Length.ToString(), databytes);
        }

        private void ClearAllConfigs_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The root listing is compared in upper case against "CONF" followed by a newline, and
            // /CONF is created when no such entry is found.
            if (umsr_data.MainPMSystem.command.FileGetDirList("root").ToUpper().IndexOf("CONF\n") < 0)
                umsr_data.MainPMSystem.command.FileCreateDir("/CONF");

            // Builds the 8100-byte image for config area "1": zeros, then the defaults, then the
            // patches below.
            byte[] databytes = new byte[8100];
            Array.Clear(databytes, 0, 8100);

            umsr_data.MainPMSystem.Parameter.WriteAllDefaultParamToByteArray(databytes);
            // Spaces become underscores before the test, so "0 0 0 0" and "0_0_0_0" both count as
            // unset. When the address is set, the current address, mask and gateway replace the
            // defaults, and the board keeps its network settings.
            if (umsr_data.MainPMSystem.Parameter.IPAdresse.Value.Replace(" ", "_").IndexOf("0_0_0_0") < 0)
            {
                umsr_data.MainPMSystem.Parameter.IPAdresse.WriteToByteArray(databytes);
                umsr_data.MainPMSystem.Parameter.SubNetMask.WriteToByteArray(databytes);
                umsr_data.MainPMSystem.Parameter.GtwAdresse.WriteToByteArray(databytes);
            }

            // Marks 32 error records of 15 bytes each by setting their first byte to 0xff. For
            // example, i = 2 writes ERROR_PARAMETER_Addr + 30.
            for (int i = 0; i < 32; i++)
            {
                databytes[pmBlockFactory.ERROR_PARAMETER_Addr + 15 * i] = 0xff;
            }
            // Marks 30 log records of 2 bytes each by setting their first byte to 0xff. This
            // matches the 30 log entries read by the import.
            for (int i = 0; i < 30; i++)
            {
                databytes[pmBlockFactory.LOG_PARAMETER_Addr + 2 * i] = 0xff;
            }
            // BitConverter gives the four bytes of the int 10000000 in machine byte order.
            byte[] ba = BitConverter.GetBytes(10000000);
            for (int i = 0; i < 16; i++)
            {
                // Copies the value to offset 2 of each of 16 state records of 16 bytes. For
                // example, i = 3 fills STATE_PARAMETER_Addr + 50 to 53.
                System.Buffer.BlockCopy(ba, 0, databytes, pmBlockFactory.STATE_PARAMETER_Addr + i * 16 + 2, 4);
            }

            // The image is complete only at this point; none of the edits above reach the board
            // before this write.
            umsr_data.MainPMSystem.command.SystemWriteConfig("1", "0", databytes.Length.ToString(), databytes);

            byte[] databytesLogConf = new byte[75751];
            for (int i = 0; i < 75751; i++)
            {
                databytesLogConf[i] = 0;
            }
            umsr_data.MainPMSystem.command.SystemWriteConfig("5", "0", databytesLogConf.Length.ToString(), databytesLogConf);

            // Config area "6" is overwritten with 25500 zero bytes.
            byte[] databytesIntCfg = new byte[25500];
            for (int i = 0; i < 25500; i++)
            {
                databytesIntCfg[i] = 0;
            }
            umsr_data.MainPMSystem.command.SystemWriteConfig("6", "0", databytesIntCfg.Length.ToString(), databytesIntCfg);

            

            // A reported size equal to UInt32.MaxValue is taken to mean the file is absent, so
            // each of the five files is deleted only if it exists.
            if (umsr_data.MainPMSystem.command.FileGetFileSize("CONF/dsg.xml") != UInt32.MaxValue.ToString())
            {
                umsr_data.MainPMSystem.command.FileDeleteFile("CONF/dsg.xml");
            }

            if (umsr_data.MainPMSystem.command.FileGetFileSize("CONF/dsb.bin") != UInt32.MaxValue.ToString())
            {
                umsr_data.MainPMSystem.command.FileDeleteFile("CONF/dsb.bin");
            }

            if (umsr_data.MainPMSystem.command.FileGetFileSize("CONF/vvpc.xml") != UInt32.MaxValue.ToString())
            {
                umsr_data.MainPMSystem.command.FileDeleteFile("CONF/vvpc.xml");
            }

            if (umsr_data.MainPMSystem.command.FileGetFileSize("CONF/vv.bin") != UInt32.MaxValue.ToString())
            {
                umsr_data.MainPMSystem.command.FileDeleteFile("CONF/vv.bin");
            }

            if (umsr_data.MainPMSystem.command.FileGetFileSize("CONF/rfid.xml") != UInt32.MaxValue.ToString())
            {
                umsr_data.MainPMSystem.command.FileDeleteFile("CONF/rfid.xml");
            }

            // Both calibrations run after all config areas are written and before the restart
            // prompt.
            umsr_data.MainPMSystem.command.PowerTemperaturCalibration("25");
            umsr_data.MainPMSystem.command.ADCAutoCalibration();

            MessageBox.Show("Das Konfigurationsprogramm und die Hardware müssen jetzt neu gestartet werden. (Haupschalter! / Entstromen!)");
        }

        private void ImportConfDir_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            Microsoft.Win32.OpenFileDialog openFileDialog = new Microsoft.Win32.OpenFileDialog();

            if (openFileDialog.ShowDialog() == true)
            {
                // The whole file is read into memory first and each line is logged. The parsing
                // below then moves through the list by index only.
                StreamReader sr = new StreamReader(openFileDialog.FileName);
                String readText = sr.ReadLine();
                List<string> lines = new List<string>();
                while (readText != null)
                {
                    lines.Add(readText);
                    Logging.Log(readText);
                    readText = sr.ReadLine();
                }
                sr.Close();
                try
                {

                // The import file is parsed by section markers. Each section is searched by a
                // heading word and then entered after a fixed number of header lines (3, 2, and 4
                // below), and a line of asterisks ends it. If a heading is missing, the index runs
                // past the list and the exception is shown in a message box.
                int index = 0;
                while (lines[index] != null && lines[index].IndexOf("Porteinstellungen") < 0) index++;
                // Three header lines follow the heading before the first port line.
                index += 3;
                while(lines[index] != null && lines[index].IndexOf("************************") < 0)
                {
                    // A port entry spans three lines. The first holds Id, Typ, Modul and Label,
                    // the second holds Unit, Desc, Format and Kategorie from field 1 on, and the
                    // third holds the type-specific parameters, which are passed on unparsed.
                    if (lines[index].Length > 5 && lines[index].Substring(0, 4) == "Id =")
                    {
                        lines[index] = lines[index].Replace(";", "");
                        string[] headers = lines[index++].Split('\t');

                        // Skips the five characters "Id = ". For example, "Id = 12" gives 12.
                        // Semicolons were removed first, so a trailing ";" does not break the
                        // parse.
                        int id = Int32.Parse(headers[0].Substring(5, headers[0].Length - 5));
                        string type = headers[1].Replace("Typ =", "").TrimStart(' ');
                        // Modul is parsed but not passed on; CreateNewPortfunktion always sets the
                        // block's module to PORTMODUL_INVALID.
                        string modul = headers[2].Replace("Modul =", "").TrimStart(' ');
                        string label = headers[3].Replace("Label =", "").TrimStart(' ');

                        lines[index] = lines[index].Replace(";", "");
                        string[] headers2 = lines[index++].Split('\t');
                        string unit = headers2[1].Replace("Unit =", "").TrimStart(' ');
                        string desc = headers2[2].Replace("Desc =", "").TrimStart(' ');
                        string format = headers2[3].Replace("Format =", "").TrimStart(' ');
                        string kategorie = headers2[4].Replace("Kategorie =", "").TrimStart(' ');

                        // The index now points at the parameter line, and the increment below
                        // moves past it.
                        CreateNewPortfunktion(id, type, label, unit, desc, format, kategorie, lines[index]);
                    }
                    index++;
                }

                while (lines[index] != null && lines[index].IndexOf("Parameter") < 0) index++;
                // Two header lines follow the parameter heading.
                index += 2;

                while (lines[index] != null && lines[index].IndexOf("************************") < 0)
                {
                    // Each line is matched by group and name joined with a tab. The text after "="
                    // becomes the value, and all eight tests run on every line.
                    if (lines[index].IndexOf("System\tBoardID") >= 0)
                    {
                        umsr_data.MainPMSystem.Parameter.BoardID.Value = lines[index].Replace("System\tBoardID =", "").TrimStart(' ').TrimEnd(' ');
                    }
                    if (lines[index].IndexOf("System\tBoardName") >= 0)
                    {
                        umsr_data.MainPMSystem.Parameter.BoardName.Value = lines[index].Replace("System\tBoardName =", "").TrimStart(' ').TrimEnd(' ');
                    }
                    if (lines[index].IndexOf("System\tFirmaWeb") >= 0)
                    {
                        umsr_data.MainPMSystem.Parameter.FirmaWeb.Value = lines[index].Replace("System\tFirmaWeb =", "").TrimStart(' ').TrimEnd(' ');
                    }
                    if (lines[index].IndexOf("System\tAdminCode") >= 0)
                    {
                        umsr_data.MainPMSystem.Parameter.AdminCode.Value = lines[index].Replace("System\tAdminCode =", "").TrimStart(' ').TrimEnd(' ');
                    }
                    if (lines[index].IndexOf("System\tSystemCode") >= 0)
                    {
                        umsr_data.MainPMSystem.Parameter.SystemCode.Value = lines[index].Replace("System\tSystemCode =", "").TrimStart(' ').TrimEnd(' ');
                    }
                    if (lines[index].IndexOf("Net\tIPAdresse") >= 0)
                    {
                        // Spaces in network addresses become underscores, the same form that
                        // ClearAllConfigs tests for "0_0_0_0".
                        umsr_data.MainPMSystem.Parameter.IPAdresse.Value = lines[index].Replace("Net\tIPAdresse =", "").TrimStart(' ').TrimEnd(' ').Replace(" ", "_");
                    }
                    if (lines[index].IndexOf("Net\tSubNetMask") >= 0)
                    {
                        umsr_data.MainPMSystem.Parameter.SubNetMask.Value = lines[index].Replace("Net\tSubNetMask =", "").TrimStart(' ').TrimEnd(' ').Replace(" ", "_");
                    }
                    if (lines[index].IndexOf("Net\tGtwAdresse") >= 0)
                    {
                        umsr_data.MainPMSystem.Parameter.GtwAdresse.Value = lines[index].Replace("Net\tGtwAdresse =", "").TrimStart(' ').TrimEnd(' ').Replace(" ", "_");
                    }

                    index++;
                    continue;
                }
                // Every parameter is set first and then written to the board in one pass.
                umsr_data.MainPMSystem.Parameter.WriteAllParam();

                while (lines[index] != null && lines[index].IndexOf("Logeinstellungen") < 0) index++;
                // Four header lines follow, then exactly 30 log lines are read. Fewer lines make
                // the index run past the list.
                index += 4;
                for (int n = 0; n < 30; n++)
                {
                    string[] data = lines[index++].Split('\t');

                    // The id is used directly as an index into LogConfigList, so an id out of
                    // range throws. Entries already processed stay written to the board.
                    int idLogCfg = Int32.Parse(data[0].TrimStart(' ').TrimEnd(' '));
                    string channel = data[1].Replace("Kanal", "").Replace(";", "").TrimStart(' ').TrimEnd(' ');
                    string logParam = data[2].Replace("Param = ", "").Replace(";", "").TrimStart(' ').TrimEnd(' ');

                    byte chn = 255;
                    // An unparsable channel or parameter ends up as 0, because TryParse writes 0
                    // when it fails.
                    byte.TryParse(channel, out chn);
                    byte par = 0;
                    byte.TryParse(logParam, out par);

                    // The channel is parsed as a decimal number: "17" gives 0x11, which maps to 33
                    // if BlockList[33] is an ATM90 input. Codes 0x11 to 0x13 map to 33 to 35, and
                    // 0x20 to 0x22 map to 30 to 32. Otherwise the raw number is kept.
                    // CreateNewPortfunktion uses the same table.
                    switch (chn)
                    {
                        case 0x11:
                            if (umsr_data.MainPMSystem.BlockList[33] is pmBlock_ATM90_In) chn = 33;
                            break;
                        case 0x12:
                            if (umsr_data.MainPMSystem.BlockList[34] is pmBlock_ATM90_In) chn = 34;
                            break;
                        case 0x13:
                            if (umsr_data.MainPMSystem.BlockList[35] is pmBlock_ATM90_In) chn = 35;
                            break;
                        case 0x20:
                            if (umsr_data.MainPMSystem.BlockList[30] is pmBlock_ATM90_In) chn = 30;
                            break;
                        case 0x21:
                            if (umsr_data.MainPMSystem.BlockList[31] is pmBlock_ATM90_In) chn = 31;
                            break;
                        case 0x22:
                            if (umsr_data.MainPMSystem.BlockList[32] is pmBlock_ATM90_In) chn = 32;
                            break;
                    }

                    umsr_data.MainPMSystem.LogConfigList[idLogCfg].Ch = chn;
                    umsr_data.MainPMSystem.LogConfigList[idLogCfg].Param = par;

                    // Each log entry is written to the board as soon as it is parsed.
                    umsr_data.MainPMSystem.LogConfigList[idLogCfg].WriteConfigToBoard();
                }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                }
            }
        }

        /// <summary>
        /// Builds a new block for one imported port and replaces BlockList[id] with it. An unknown
        /// or PORTFUNC_ND type returns with nothing changed. The param string is the raw third line
        /// of the entry, split on ';' after its tabs are removed.
        /// </summary>
        private static void CreateNewPortfunktion(int id, string Type, string Label, string Unit, string Desc, string Format, string Kategorie, string param)
        {
            BLOCK_FUNCTION function = BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION;
            switch (Type)
            {
                case "PORTFUNC_ND":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION;
                    break;
                case "PORTFUNC_DIGITAL_OUT":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_OUT;
                    break;
                case "PORTFUNC_ANALOG_OUT":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_OUT;
                    break;
                case "PORTFUNC_PWM_OUT":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_OUT;
                    break;
                case "PORTFUNC_ANALOG_IN":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN;
                    break;
                case "PORTFUNC_ATM90":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN;
                    break;
                case "PORTFUNC_DIGITAL_IN":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_IN;
                    break;
                case "PORTFUNC_COUNTER_IN":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_COUNTER_IN;
                    break;
                case "PORTFUNC_S0_IN":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_S0_IN;
                    break;
                case "PORTFUNC_S0_RESET_IN":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_S0_RESET_IN;
                    break;
                case "PORTFUNC_Q_RESET_IN":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_ENERGY_RESET_IN;
                    break;
                case "PORTFUNC_VCC":
                    function = BLOCK_FUNCTION.BLOCK_FUNCTION_SPANNUNGSVERSORGUNG;
                    break;
            }

            if (function == BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION) return;

            if (function == BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN)
            {
                // ATM90 ids are remapped with the table used for log channels. For example, 0x21
                // (33) becomes 31. Any other ATM90 id returns without creating a block.
                switch (id)
                {
                    case 0x11:
                        id = 33;
                        break;
                    case 0x12:
                        id = 34;
                        break;
                    case 0x13:
                        id = 35;
                        break;
                    case 0x20:
                        id = 30;
                        break;
                    case 0x21:
                        id = 31;
                        break;
                    case 0x22:
                        id = 32;
                        break;
                    default:
                        return;
                }
            }


            // The block is built from defaults and then given the imported metadata, so fields not
            // in the file keep their default values.
            pmBlock block = pmBlockFactory.GetBlock((byte)id, function);
            block.Function = 0;
            block.SetDefault();
            block.InitExtValues();
            block.SetDefaultMetaInfo();
            block.Label = Label;
            block.Modul = PORTMODUL.PORTMODUL_INVALID;
            block.Unit = Unit;
            block.Desc = Desc;
            block.Format = Format;
            block.Kategory = Kategorie;

            //ANALOG_IN
            if (block is pmBlock_Analog_In)
            {
                pmBlock_Analog_In analog = (block as pmBlock_Analog_In);

                param = param.Replace("\t", "");
                string[] paramList = param.Split(';');
                // Fields 0 to 2 of the parameter line hold a0, a1 and a2. A value that does not
                // parse becomes 0.
                string a0 = paramList[0].Replace("a0 =", "").TrimStart(' ');
                string a1 = paramList[1].Replace("a1 =", "").TrimStart(' ');
                string a2 = paramList[2].Replace("a2 =", "").TrimStart(' ');
                float f = 0;
                float.TryParse(a0, out f);
                analog.a0 = f;
                float.TryParse(a1, out f);
                analog.a1 = f;
                float.TryParse(a2, out f);
                analog.a2 = f;
            }
            //S0_IN
            if (block is pmBlock_S0_In)
            {
                pmBlock_S0_In s0block = (block as pmBlock_S0_In);
                param = param.Replace("\t", "");
                string[] paramList = param.Split(';');
                // Only field 2 is read, as the scale. Fields 0 and 1 are ignored.
                string scale = paramList[2].Replace("Scale =", "").TrimStart(' ');
                float f = 0;
                float.TryParse(scale, out f);
                s0block.scale = f;
            }
            //BLOCK_FUNCTION_S0_RESET_IN
            if (block is pmBlock_S0_Reset_In)
            {
                pmBlock_S0_Reset_In s0res = (block as pmBlock_S0_Reset_In);
                param = param.Replace("\t", "");
                string[] paramList = param.Split(';');
                // Field 0 is parsed but not applied. Fields 1 to 4 become the four channel bytes,
                // and unparsable text gives 0.
                string param0 = paramList[0].Replace("Param =", "").TrimStart(' ');
                string s0ch1 = paramList[1].Replace("Ch1 =", "").TrimStart(' ');
                string s0ch2 = paramList[2].Replace("Ch2 =", "").TrimStart(' ');
                string s0ch3 = paramList[3].Replace("Ch3 =", "").TrimStart(' ');
                string s0ch4 = paramList[4].Replace("Ch4 =", "").TrimStart(' ');
                byte b = 0;
                byte.TryParse(s0ch1, out b);
                s0res.s0ch1 = b;
                byte.TryParse(s0ch2, out b);
                s0res.s0ch2 = b;
                byte.TryParse(s0ch3, out b);
                s0res.s0ch3 = b;
                byte.TryParse(s0ch4, out b);
                s0res.s0ch4 = b;
            }

            // The new block replaces the list entry and is then written to the board in three
            // steps: metadata, parameters, then config update.
            umsr_data.MainPMSystem.BlockList[id] = block;

            block.WriteMetaParameter();
            block.WriteParameter();
            block.UpdateConfig();


        }
    }

    /// <summary>
    /// Groups blocks under a name. Members starts as an empty collection, so it is not null unless
    /// replaced through its setter.
    /// </summary>
    public class PortKategorie
    {
        public PortKategorie()
        {
            Members = new ObservableCollection<pmBlock>();
        }
        public string Name { get; set; }
        public ObservableCollection<pmBlock> Members { get; set; }
    }
}
