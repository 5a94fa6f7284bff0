/*
 * Calibrates one channel of a measuring block that is reached through par.pmSys.command over an
 * external SPI bus. On load it reads a 16-bit gain register and splits it into eight 2-bit combo
 * box selections, reads seven stored gain values into fields and text boxes, then starts an 800 ms
 * timer that keeps polling seven measured currents and voltages into text boxes. Each calibration
 * button scales a stored gain by the ratio of a typed reference to the latest measured value,
 * writes it to the bus register and to config memory, and reads it back. Kanalnummer and par must
 * be set before the window loads, because the load handler reads through par.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using umsr_port;
using umsr_port.system;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaktionslogik für ATM90CalibrationWindow.xaml
    /// </summary>
    public partial class ATM90CalibrationWindow : Window
    {

        /// <summary>
        /// Parses every typed reference and measured value with '.' as the decimal separator,
        /// whatever the current UI culture is.
        /// </summary>
        public static CultureInfo culture = new CultureInfo("en-GB");

        /// <summary>
        /// A DispatcherTimer raises Tick on the UI thread, so the tick handler can write to the
        /// text boxes directly.
        /// </summary>
        DispatcherTimer dispatcherTimer = new DispatcherTimer();

        /// <summary>
        /// Stays true while Window_Loaded runs, so that ReadGain setting the combo boxes one by one
        /// does not make GainCB_SelectionChanged rebuild MMode1Gain from half-updated selections.
        /// </summary>
        bool isfirstload = true;

        /// <summary>
        /// Passed as a string as the first argument of every bus read and write, so all register
        /// accesses here target this one channel.
        /// </summary>
        public int Kanalnummer;

        public pmBlock_ATM90_In par;

        /// <summary>
        /// These cached gains are the multipliers for the calibration formula in CaWBtn_Click. They
        /// are refreshed after each calibration or reset write. A failed read leaves a field at 0,
        /// because int.TryParse sets its out value to 0 on failure.
        /// </summary>
        int ExistingVoltageGainA = 0;
        int ExistingVoltageGainB = 0;
        int ExistingVoltageGainC = 0;
        int ExistingCurrentGainA = 0;
        int ExistingCurrentGainB = 0;
        int ExistingCurrentGainC = 0;
        int ExistingCurrentGainN = 0;


        //persistenter Registerinhalt...
        ushort MMode1Gain;

        public ATM90CalibrationWindow()
        {
            InitializeComponent();

        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Stops here in the XAML designer, where par is not set and no bus exists.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            if (par != null)
            {
                grid1.DataContext = par.GetCurrentCalParamSet();
            }
            // The gains are read before the timer starts. The calibration buttons then always have
            // cached gains to multiply by.
            ReadGain();
            ReadExistingVoltageGainA();
            ReadExistingVoltageGainB();
            ReadExistingVoltageGainC();
            ReadExistingCurrentGainA();
            ReadExistingCurrentGainB();
            ReadExistingCurrentGainC();
            ReadExistingCurrentGainN();

            dispatcherTimer.Interval = TimeSpan.FromMilliseconds(800);
            dispatcherTimer.Tick += dispatcherTimer_Tick;
            dispatcherTimer.Start();

            // Cleared only after ReadGain has set all the combo boxes. From now on each user
            // change to a combo box rebuilds MMode1Gain.
            isfirstload = false;

            CFSP.DataContext = par;
        }

        private void dispatcherTimer_Tick(object sender, EventArgs e)
        {
            // Each tick polls all seven measured values. A value that fails to parse leaves its
            // text box showing the previous reading.
            ReadExistingCurrentA();
            ReadExistingCurrentB();
            ReadExistingCurrentC();
            ReadExistingCurrentN();
            ReadExistingVoltageA();
            ReadExistingVoltageB();
            ReadExistingVoltageC();
        }

        private void GainCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (isfirstload)
                return;

            // Packs the eight combo indices into two bits each, from bit 0 upwards. For example,
            // I1 at index 2 and V1 at index 1, with all others 0, give 2 | (1 << 8) = 258, shown
            // as 0000000100000010. Masking with 0b11 keeps an index of -1 (nothing selected) from
            // spilling into other fields. The result is only stored in MMode1Gain. It reaches the
            // device when GainWBtn_Click is pressed.
            int reg = 0;
            reg |= (I1GainCB.SelectedIndex & 0b11) << 0;
            reg |= (I2GainCB.SelectedIndex & 0b11) << 2;
            reg |= (I3GainCB.SelectedIndex & 0b11) << 4;
            reg |= (I4GainCB.SelectedIndex & 0b11) << 6;

            reg |= (V1GainCB.SelectedIndex & 0b11) << 8;
            reg |= (V2GainCB.SelectedIndex & 0b11) << 10;
            reg |= (V3GainCB.SelectedIndex & 0b11) << 12;

            reg |= (DPGAGainCB.SelectedIndex & 0b11) << 14;

            MMode1Gain = (ushort)reg;

            // Shows the register as a fixed 16-digit binary string, so leading zero fields stay
            // visible.
            GainTB.Text = Convert.ToString((int)MMode1Gain, 2).PadLeft(16, '0');
        }

        void ReadGain()
        {
            // Reads address 52 and splits it in the reverse of the packing in
            // GainCB_SelectionChanged: each 2-bit field becomes a combo index. If parsing fails,
            // MMode1Gain becomes 0 and the combo boxes and text box keep their old contents.
            if (ushort.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "52"), out MMode1Gain))
            {
                int reg = 0;
                reg = (MMode1Gain >> 0) & 0b11;
                I1GainCB.SelectedIndex = reg;

                reg = (MMode1Gain >> 2) & 0b11;
                I2GainCB.SelectedIndex = reg;

                reg = (MMode1Gain >> 4) & 0b11;
                I3GainCB.SelectedIndex = reg;

                reg = (MMode1Gain >> 6) & 0b11;
                I4GainCB.SelectedIndex = reg;

                reg = (MMode1Gain >> 8) & 0b11;
                V1GainCB.SelectedIndex = reg;

                reg = (MMode1Gain >> 10) & 0b11;
                V2GainCB.SelectedIndex = reg;

                reg = (MMode1Gain >> 12) & 0b11;
                V3GainCB.SelectedIndex = reg;

                reg = (MMode1Gain >> 14) & 0b11;
                DPGAGainCB.SelectedIndex = reg;

                GainTB.Text = Convert.ToString((int)MMode1Gain, 2).PadLeft(16, '0');
            }
        }

        void ReadExistingCurrentA()
        {
            int val = 0;
            // Raw readings are integers. A current is scaled by 0.001 and by par.calcfactor, so a
            // raw 1500 with calcfactor 2 shows 3.
            if (int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "221"), out val))
            {
                // ToString uses the current culture. Replacing ',' with '.' lets CaWBtn_Click
                // parse the text back with the en-GB culture.
                ImeasATB.Text = (val * 0.001 * par.calcfactor).ToString().Replace(',', '.');
            }

        }
        void ReadExistingCurrentB()
        {
            int val = 0;
            // Same handling as channel A, for a different address and text box.
            if (int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "222"), out val))
            {
                ImeasBTB.Text = (val * 0.001 * par.calcfactor).ToString().Replace(',', '.');
            }

        }
        void ReadExistingCurrentC()
        {
            int val = 0;
            if (int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "223"), out val))
            {
                ImeasCTB.Text = (val * 0.001 * par.calcfactor).ToString().Replace(',', '.');
            }

        }
        void ReadExistingCurrentN()
        {
            int val = 0;
            if (int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "216"), out val))
            {
                ImeasNTB.Text = (val * 0.001 * par.calcfactor).ToString().Replace(',', '.');
            }

        }
        void ReadExistingVoltageA()
        {
            int val = 0;
            // Voltages are scaled only by 0.01, with no calcfactor, so a raw 23000 shows 230.
            if (int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "217"), out val))
            {
                VmeasATB.Text = (val * 0.01).ToString().Replace(',', '.');
            }
        }
        void ReadExistingVoltageB()
        {
            int val = 0;
            if (int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "218"), out val))
            {
                VmeasBTB.Text = (val * 0.01).ToString().Replace(',', '.');
            }
        }
        void ReadExistingVoltageC()
        {
            int val = 0;
            if (int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "219"), out val))
            {
                VmeasCTB.Text = (val * 0.01).ToString().Replace(',', '.');
            }
        }

        void ReadExistingCurrentGainA()
        {
            // The return value is ignored. On a parse failure the cached gain and its text box
            // both become 0, and a later calibration of that channel then multiplies by 0.
            int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "98"), out ExistingCurrentGainA);
            GainExistIATB.Text = ExistingCurrentGainA.ToString();
        }
        void ReadExistingCurrentGainB()
        {
            // Same pattern as the A current gain. Each stored gain has its own address, field and
            // text box.
            int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "102"), out ExistingCurrentGainB);
            GainExistIBTB.Text = ExistingCurrentGainB.ToString();
        }
        void ReadExistingCurrentGainC()
        {
            int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "106"), out ExistingCurrentGainC);
            GainExistICTB.Text = ExistingCurrentGainC.ToString();
        }
        void ReadExistingCurrentGainN()
        {
            int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "109"), out ExistingCurrentGainN);
            GainExistINTB.Text = ExistingCurrentGainN.ToString();
        }
        void ReadExistingVoltageGainA()
        {
            int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "97"), out ExistingVoltageGainA);
            GainExistTB.Text = ExistingVoltageGainA.ToString();
        }
        void ReadExistingVoltageGainB()
        {
            int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "101"), out ExistingVoltageGainB);
            GainExistBTB.Text = ExistingVoltageGainB.ToString();
        }
        void ReadExistingVoltageGainC()
        {
            int.TryParse(par.pmSys.command.BlockGetSingleValueFromExtSPIBus(Kanalnummer.ToString(), "105"), out ExistingVoltageGainC);
            GainExistCTB.Text = ExistingVoltageGainC.ToString();
        }

        private void CaWBtn_Click(object sender, RoutedEventArgs e)
        {
            // All seven calibration buttons share this handler. The button's Tag ("VA", "VB",
            // "VC", "IA", "IB", "IC", "IN") selects the channel, and any other Tag matches no case
            // and does nothing.
            var b = sender as Button;
            if (b == null)
                return;


            var btnType = b.Tag.ToString();
            double Vmeas = 1;

            int overwriterange = 1;

            // Parse errors from the text boxes and the explicit range exceptions are all caught
            // below and shown in a message box. Nothing is written to the device in those cases.
            try
            {
                switch (btnType)
                {
                    case "VA":
                        double Vref_VA = double.Parse(VRefATB.Text, NumberStyles.Float, culture.NumberFormat);
                        Vmeas = double.Parse(VmeasATB.Text, NumberStyles.Float, culture.NumberFormat);
                        // New gain = reference / measured × existing gain, truncated to an int.
                        // For example, a reference of 230 with a measured 200 and an existing gain
                        // of 1000 gives 1150.
                        overwriterange = (int)((double)(Vref_VA / Vmeas) * ExistingVoltageGainA);

                        // Accepts only a positive measurement and a result from 0 to 65535. Within
                        // that range, the cast to ushort below keeps the value unchanged.
                        if (!(Vmeas > 0) || overwriterange < 0 || overwriterange > 65535)
                        {
                            throw new Exception("ungültige Eingabe!");
                        }

                        //programmieren
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "97", overwriterange.ToString());
                        //speichern im eeprom
                        byte[] ba_vag = BitConverter.GetBytes((ushort)overwriterange);
                        // The voltage and current gains use seven 2-byte slots in config memory,
                        // starting at 100 × par.Id. VA is at offset 0, then VB +2, VC +4, IA +6,
                        // IB +8, IC +10 and IN +12. With Id 3, IB goes to address 308. The bytes
                        // come from BitConverter, so they are in the machine's byte order.
                        par.pmSys.command.SystemWriteConfig("6", (100 * par.Id).ToString(), ba_vag.Length.ToString(), ba_vag);

                        //zum Test auslesen
                        ReadExistingVoltageGainA();
                        break;
                    case "VB":
                        double Vref_VB = double.Parse(VRefBTB.Text, NumberStyles.Float, culture.NumberFormat);
                        Vmeas = double.Parse(VmeasBTB.Text, NumberStyles.Float, culture.NumberFormat);
                        // Same calculation as VA, using the B reference, measurement and cached
                        // gain.
                        overwriterange = (int)((double)(Vref_VB / Vmeas) * ExistingVoltageGainB);

                        if (!(Vmeas > 0) || overwriterange < 0 || overwriterange > 65535)
                        {
                            throw new Exception("ungültige Eingabe!");
                        }

                        //programmieren
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "101", overwriterange.ToString());
                        //speichern im eeprom
                        byte[] ba_vbg = BitConverter.GetBytes((ushort)overwriterange);
                        // Offset +2, the second 2-byte slot after the block's base address.
                        par.pmSys.command.SystemWriteConfig("6", (100 * par.Id + 2).ToString(), ba_vbg.Length.ToString(), ba_vbg);

                        //zum Test auslesen
                        ReadExistingVoltageGainB();
                        break;
                    case "VC":
                        double Vref_VC = double.Parse(VRefCTB.Text, NumberStyles.Float, culture.NumberFormat);
                        Vmeas = double.Parse(VmeasCTB.Text, NumberStyles.Float, culture.NumberFormat);
                        // Same calculation as VA, for phase C.
                        overwriterange = (int)((double)(Vref_VC / Vmeas) * ExistingVoltageGainC);

                        if (!(Vmeas > 0) || overwriterange < 0 || overwriterange > 65535)
                        {
                            throw new Exception("ungültige Eingabe!");
                        }

                        //programmieren
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "105", overwriterange.ToString());
                        //speichern im eeprom
                        byte[] ba_vcg = BitConverter.GetBytes((ushort)overwriterange);
                        // Offset +4.
                        par.pmSys.command.SystemWriteConfig("6", (100 * par.Id + 4).ToString(), ba_vcg.Length.ToString(), ba_vcg);

                        //zum Test auslesen
                        ReadExistingVoltageGainC();
                        break;

                    case "IA":
                        double IrefA = double.Parse(IRefATB.Text, NumberStyles.Float, culture.NumberFormat);
                        Vmeas = double.Parse(ImeasATB.Text, NumberStyles.Float, culture.NumberFormat);
                        // Same ratio rule for currents. The measured value is taken from the
                        // current text box, which already includes calcfactor.
                        overwriterange = (int)((double)(IrefA / Vmeas) * ExistingCurrentGainA);

                        if (!(Vmeas > 0) || overwriterange < 0 || overwriterange > 65535)
                        {
                            throw new Exception("ungültige Eingabe!");
                        }

                        //programmieren
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "98", overwriterange.ToString());
                        //speichern im eeprom
                        byte[] ba_iag = BitConverter.GetBytes((ushort)overwriterange);
                        // Offset +6. The current gains follow the three voltage slots.
                        par.pmSys.command.SystemWriteConfig("6", (100 * par.Id + 6).ToString(), ba_iag.Length.ToString(), ba_iag);

                        //zum Test auslesen
                        ReadExistingCurrentGainA();
                        break;
                    case "IB":
                        double IrefB = double.Parse(IRefBTB.Text, NumberStyles.Float, culture.NumberFormat);
                        Vmeas = double.Parse(ImeasBTB.Text, NumberStyles.Float, culture.NumberFormat);
                        // Same calculation as IA, for phase B.
                        overwriterange = (int)((double)(IrefB / Vmeas) * ExistingCurrentGainB);

                        if (!(Vmeas > 0) || overwriterange < 0 || overwriterange > 65535)
                        {
                            throw new Exception("ungültige Eingabe!");
                        }

                        //programmieren
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "102", overwriterange.ToString());
                        //speichern im eeprom
                        byte[] ba_ibg = BitConverter.GetBytes((ushort)overwriterange);
                        // Offset +8.
                        par.pmSys.command.SystemWriteConfig("6", (100 * par.Id + 8).ToString(), ba_ibg.Length.ToString(), ba_ibg);

                        //zum Test auslesen
                        ReadExistingCurrentGainB();
                        break;
                    case "IC":
                        double IrefC = double.Parse(IRefCTB.Text, NumberStyles.Float, culture.NumberFormat);
                        Vmeas = double.Parse(ImeasCTB.Text, NumberStyles.Float, culture.NumberFormat);
                        // Same calculation as IA, for phase C.
                        overwriterange = (int)((double)(IrefC / Vmeas) * ExistingCurrentGainC);

                        if (!(Vmeas > 0) || overwriterange < 0 || overwriterange > 65535)
                        {
                            throw new Exception("ungültige Eingabe!");
                        }

                        //programmieren
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "106", overwriterange.ToString());
                        //speichern im eeprom
                        byte[] ba_icg = BitConverter.GetBytes((ushort)overwriterange);
                        // Offset +10.
                        par.pmSys.command.SystemWriteConfig("6", (100 * par.Id + 10).ToString(), ba_icg.Length.ToString(), ba_icg);

                        //zum Test auslesen
                        ReadExistingCurrentGainC();
                        break;
                    case "IN":
                        double IrefN = double.Parse(IRefNTB.Text, NumberStyles.Float, culture.NumberFormat);
                        Vmeas = double.Parse(ImeasNTB.Text, NumberStyles.Float, culture.NumberFormat);
                        // Same calculation as IA, for the neutral current.
                        overwriterange = (int)((double)(IrefN / Vmeas) * ExistingCurrentGainN);

                        if (!(Vmeas > 0) || overwriterange < 0 || overwriterange > 65535)
                        {
                            throw new Exception("ungültige Eingabe!");
                        }

                        //programmieren
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "109", overwriterange.ToString());
                        //speichern im eeprom
                        byte[] ba_ing = BitConverter.GetBytes((ushort)overwriterange);
                        // Offset +12, the last of the seven slots.
                        par.pmSys.command.SystemWriteConfig("6", (100 * par.Id + 12).ToString(), ba_ing.Length.ToString(), ba_ing);

                        //zum Test auslesen
                        ReadExistingCurrentGainN();
                        break;
                }
            }
            catch (Exception ex)
            {
                // Shows the full exception text, stack trace included, so the operator sees parse
                // failures and range errors.
                MessageBox.Show(ex.ToString());
            }
        }

        /// <summary>
        /// Sends the packed MMode1Gain built from the combo boxes to address 52. Combo box changes
        /// have no effect on the device until this button is pressed.
        /// </summary>
        private void GainWBtn_Click(object sender, RoutedEventArgs e)
        {
            //Die Register werden bei einem PMD grundsätzlich nacheinander geschrieben!
            par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "52", MMode1Gain.ToString());
            // Blocks the UI thread for 20 ms after the write, spacing it from any following bus
            // access.
            Thread.Sleep(20);
        }

        private void ResetBtn_Click(object sender, RoutedEventArgs e)
        {
            // Shares the same Tag values as CaWBtn_Click. Each case writes a fixed default to the
            // matching register.
            var b = sender as Button;
            if (b == null)
                return;

            var btnType = b.Tag.ToString();

            // Voltage registers get one constant and current registers another. Unlike a
            // calibration, a reset writes only to the bus register and not to config memory.
            const int defaultgain_v = 0x0000ce40;
            const int defaultgain_i = 0x00007530;

            try
            {
                switch (btnType)
                {
                    case "VA":
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "97", defaultgain_v.ToString());
                        //zum Test auslesen
                        ReadExistingVoltageGainA();
                        break;
                    case "VB":
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "101", defaultgain_v.ToString());
                        //zum Test auslesen
                        ReadExistingVoltageGainB();
                        break;
                    case "VC":
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "105", defaultgain_v.ToString());
                        //zum Test auslesen
                        ReadExistingVoltageGainC();
                        break;
                    case "IA":
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "98", defaultgain_i.ToString());
                        //zum Test auslesen
                        ReadExistingCurrentGainA();
                        break;
                    case "IB":
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "102", defaultgain_i.ToString());
                        //zum Test auslesen
                        ReadExistingCurrentGainB();
                        break;
                    case "IC":
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "106", defaultgain_i.ToString());
                        //zum Test auslesen
                        ReadExistingCurrentGainC();
                        break;
                    case "IN":
                        par.pmSys.command.BlockSetValuesToExtSPIBus(Kanalnummer.ToString(), "109", defaultgain_i.ToString());
                        //zum Test auslesen
                        ReadExistingCurrentGainN();
                        break;
                }
            }
            catch (Exception)
            {
                // Rethrows unchanged, so any bus exception reaches the WPF dispatcher instead of a
                // message box.
                throw;
            }

        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Stopping the timer ends polling. Otherwise ticks would keep reading the bus and
            // writing to the text boxes of a closed window.
            dispatcherTimer.Stop();
        }

        private void SendCFBtn_Click(object sender, RoutedEventArgs e)
        {
        }

        private void ReadParameterBtn_Click(object sender, RoutedEventArgs e)
        {
            // Rebinds grid1 to whatever GetCurrentCalParamSet returns now. This replaces the
            // binding set in Window_Loaded.
            if (par != null)
            {
                grid1.DataContext = par.GetCurrentCalParamSet();
            }
        }

        private void WriteParameterBtn_Click(object sender, RoutedEventArgs e)
        {
            // Proceeds only if grid1 is bound to an ATMCalibrationDS and par is set. Otherwise the
            // button does nothing.
            var par_cal_ds = grid1.DataContext as ATMCalibrationDS;
            if (par_cal_ds != null && par != null)
            {
                //in den Speicher schreiben
                int datastartaddr = 100 * par.Id;
                // The 60-byte block starts at 100 × par.Id, the same base address the calibration
                // buttons use for their 2-byte gain slots. Its first 14 bytes therefore cover
                // those slots.
                byte[] data = par_cal_ds.GetBytes();
                const int bytelength = 60;
                // If GetBytes returns any other length, the memory write is skipped, but
                // WriteParameter and UpdateConfig below still run.
                if (data.Length == bytelength)
                {
                    par.pmSys.command.SystemWriteConfig("6", datastartaddr.ToString(), bytelength.ToString(), data);
                }

                par.WriteParameter();

                par.UpdateConfig();
            }
        }
    }
}
