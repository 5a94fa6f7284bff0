/*
 * Lets the user view and adjust the ADC calibration and timing settings of the device held in
 * umsr_data.MainPMSystem. On load it fills the prescaler choices and copies the stored offset and
 * gain strings into four sliders. It then binds the window to the parameter set and only after
 * that sets isInit, so the slider handlers stay idle during setup. Once set up, each slider writes
 * its change to the board and reloads calibration. The write-all button pushes every ADC parameter
 * in one pass, and auto calibration reads offsets and gains back afterward. Two hint texts show a
 * time computed from the prescaler and the oversampling count.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using umsr_port.pm;

namespace umsr_port.Controls
{
    /// <summary>
    /// Interaktionslogik für ADCSettingsWindow.xaml
    /// </summary>
    public partial class ADCSettingsWindow : Window
    {
        public ADCSettingsWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Stays false until Window_Loaded finishes. Setting slider values there raises
        /// ValueChanged, and without this flag those handlers would write the values just loaded
        /// straight back to the board.
        /// </summary>
        private bool isInit;

        /// <summary>
        /// A fixed count added to the oversampling value in both hint calculations; nothing in this
        /// window changes it.
        /// </summary>
        private int dummyread = 5;

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this)) return;
            // Without a system there is nothing to load, and isInit stays false, so the sliders
            // and the write-all button do nothing.
            if (umsr_data.MainPMSystem == null) return;

            // Keys are prescaler codes that line up with gettimefromprescaler; for example, key 3
            // shows as 1 MHz and "3" maps to a 1 µs step. Both combo boxes share this one
            // dictionary.
            var dc = new Dictionary<byte, string>();
            dc.Add(3, "1 MHz");
            dc.Add(4, "500 kHz");
            dc.Add(5, "250 kHz");
            dc.Add(6, "125 kHz");
            dc.Add(7, "62,5 kHz");
            this.PreScalA_CB.ItemsSource = dc;
            this.PreScalB_CB.ItemsSource = dc;

            //ADC A
            short ov = 0;
            // If the text does not parse, ov stays 0 and the slider starts at zero.
            Int16.TryParse(umsr_data.MainPMSystem.Parameter.wdOffsetADCA.Value, out ov);
            this.ADCAOffsetSlider.Value = ov;

            float gv = 0;
            // Commas become dots before parsing with a dot-decimal culture, so both "1,25" and
            // "1.25" give 1.25. On failure the slider starts at 0.
            float.TryParse(umsr_data.MainPMSystem.Parameter.wdGainADCA.Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-GB"), out gv);
            this.ADCAGaintSlider.Value = gv;

            //ADC B
            short bov = 0;
            Int16.TryParse(umsr_data.MainPMSystem.Parameter.wdOffsetADCB.Value, out bov);
            this.ADCBOffsetSlider.Value = bov;

            float bgv = 0;
            float.TryParse(umsr_data.MainPMSystem.Parameter.wdGainADCB.Value.Replace(',', '.'), NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-GB"), out bgv);
            this.ADCBGaintSlider.Value = bgv;

            this.DataContext = umsr_data.MainPMSystem.Parameter;

            UpdateADCAHinweis();
            UpdateADCBHinweis();

            // Set last so that the ValueChanged events raised by the assignments above are
            // ignored.
            isInit = true;
        }

        private void WriteAllConfig_Click(object sender, RoutedEventArgs e)
        {
            if (umsr_data.MainPMSystem == null) return;
            if (!isInit) return;

            // Each parameter is written separately. The board is then told to reload calibration
            // and update its configuration, and both hints are recomputed.
            umsr_data.MainPMSystem.Parameter.OversamplingADCA.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.OversamplingADCB.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.PrescalerADCA.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.PrescalerADCB.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.wdOffsetADCA.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.wdOffsetADCB.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.wdGainADCA.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.wdGainADCB.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.AVCC_DIV10.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.ADCVRef.WriteToBoard();
            umsr_data.MainPMSystem.Parameter.wdBandgapVCC.WriteToBoard();

            umsr_data.MainPMSystem.command.ADCReloadCalibrationValues();
            umsr_data.MainPMSystem.command.SystemUpdateConfig("6", "0");

            UpdateADCAHinweis();
            UpdateADCBHinweis();
        }

        private void AutoCalBtn_Click(object sender, RoutedEventArgs e)
        {
            // Auto calibration is refused while the system reports power on; the user only gets a
            // warning.
            if (umsr_data.MainPMSystem.systemstatus.IsPowerOn)
            {
                MessageBox.Show((string)FindResource("Text_170413_141129"), (string)FindResource("Text_170413_141142"), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (MessageBox.Show((string)FindResource("Text_170413_141153"), (string)FindResource("Text_170413_141205"), MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.OK)
            {
                umsr_data.MainPMSystem.command.ADCAutoCalibration();
                // After the calibration command, the four offset and gain parameters are read back
                // so the parameter objects hold the board's new values.
                umsr_data.MainPMSystem.Parameter.wdOffsetADCA.ReadFromBoard();
                umsr_data.MainPMSystem.Parameter.wdOffsetADCB.ReadFromBoard();
                umsr_data.MainPMSystem.Parameter.wdGainADCA.ReadFromBoard();
                umsr_data.MainPMSystem.Parameter.wdGainADCB.ReadFromBoard();
            }
        }

        /// <summary>
        /// The slider's double is truncated to Int16 (12.7 becomes 12, -3.9 becomes -3), stored as
        /// text, written to the board and applied at once by reloading calibration.
        /// </summary>
        private void Slider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (umsr_data.MainPMSystem == null) return;
            if (!isInit) return;

            //ADC A
            var value = (Int16)this.ADCAOffsetSlider.Value;
            umsr_data.MainPMSystem.Parameter.wdOffsetADCA.Value = value.ToString();
            umsr_data.MainPMSystem.Parameter.wdOffsetADCA.WriteToBoard();
            umsr_data.MainPMSystem.command.ADCReloadCalibrationValues();
        }

        /// <summary>
        /// Same flow for the ADC A gain, but the value keeps its fraction and is turned to text
        /// with the current culture.
        /// </summary>
        private void ADCAGaintSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (umsr_data.MainPMSystem == null) return;
            if (!isInit) return;

            var value = (float)this.ADCAGaintSlider.Value;
            umsr_data.MainPMSystem.Parameter.wdGainADCA.Value = value.ToString();
            umsr_data.MainPMSystem.Parameter.wdGainADCA.WriteToBoard();
            umsr_data.MainPMSystem.command.ADCReloadCalibrationValues();
        }

        /// <summary>
        /// Mirror of the ADC A offset handler, for ADC B.
        /// </summary>
        private void ADCBOffsetSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (umsr_data.MainPMSystem == null) return;
            if (!isInit) return;

            //ADCB
            var value = (Int16)this.ADCBOffsetSlider.Value;
            umsr_data.MainPMSystem.Parameter.wdOffsetADCB.Value = value.ToString();
            umsr_data.MainPMSystem.Parameter.wdOffsetADCB.WriteToBoard();
            umsr_data.MainPMSystem.command.ADCReloadCalibrationValues();
        }

        private void ADCBGaintSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            if (umsr_data.MainPMSystem == null) return;
            if (!isInit) return;

            var value = (float)this.ADCBGaintSlider.Value;
            umsr_data.MainPMSystem.Parameter.wdGainADCB.Value = value.ToString();
            umsr_data.MainPMSystem.Parameter.wdGainADCB.WriteToBoard();
            umsr_data.MainPMSystem.command.ADCReloadCalibrationValues();
        }


        /// <summary>
        /// Maps a prescaler code to the length of one step in seconds, doubling per code from 125
        /// ns at "0" to 16 µs at "7". Any other text, null included, falls to default and yields 0,
        /// so the hint then shows zero.
        /// </summary>
        private double gettimefromprescaler(string p)
        {
            switch (p)
            {
                case "0":
                    return 125.0E-9;
                case "1":
                    return 250.0E-9;
                case "2":
                    return 500.0E-9;
                case "3":
                    return 1.0E-6;
                case "4":
                    return 2.0E-6;
                case "5":
                    return 4.0E-6;
                case "6":
                    return 8.0E-6;
                case "7":
                    return 16.0E-6;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Keeps the ADC A hint current whenever the oversampling text or the prescaler selection
        /// changes.
        /// </summary>
        private void TextBox_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            UpdateADCAHinweis();
        }

        private void PreScalA_CB_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            UpdateADCAHinweis();
        }

        /// <summary>
        /// Hint time in milliseconds = step time × (oversampling + dummyread) × 4 × 1000. The
        /// prescaler is read from the parameter object rather than from the combo box. Example:
        /// prescaler "5" (4 µs) and text "16" give 4e-6 × 21 × 4 = 336e-6 s, shown as 0.336.
        /// Unparsable text counts as 0.
        /// </summary>
        private void UpdateADCAHinweis()
        {
            var t = gettimefromprescaler(umsr_data.MainPMSystem.Parameter.PrescalerADCA.Value);
            ushort ov = 0;
            UInt16.TryParse(this.ADCAOversampligTB.Text, out ov);

            t *= (ov + dummyread) * 4;
            t *= 1000.0;
            this.ADCA_Hinweis.Text = String.Format((string)FindResource("Text_170413_141218"), t.ToString("F3"));
        }

        private void ADCBOversampligTB_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            UpdateADCBHinweis();
        }

        private void PreScalB_CB_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            UpdateADCBHinweis();
        }

        /// <summary>
        /// Same calculation for ADC B, with its own prescaler, text box and message resource.
        /// </summary>
        private void UpdateADCBHinweis()
        {
            var t = gettimefromprescaler(umsr_data.MainPMSystem.Parameter.PrescalerADCB.Value);
            ushort ov = 0;
            UInt16.TryParse(this.ADCBOversampligTB.Text, out ov);

            t *= (ov + dummyread) * 4;
            t *= 1000.0;
            this.ADCB_Hinweis.Text = String.Format((string)FindResource("Text_170413_141228"), t.ToString("F3"));
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            // Reports the closing to the shared umsr_data instance through CloseADCSettings.
            umsr_data.getInstance().CloseADCSettings();
        }
    }
}
