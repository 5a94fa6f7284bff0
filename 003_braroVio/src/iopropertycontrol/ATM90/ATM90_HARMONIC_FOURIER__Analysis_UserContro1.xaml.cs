/*
 * Reads harmonic analysis results for one measuring block from the external SPI bus, shows them in
 * a grid and plots them as a bar chart. On load the control builds seven fourierentry rows: a
 * frequency header row at address 0 and six rows at addresses 256 to 416, in steps of 32. The
 * update button triggers the device and reads six fundamental values. Each row then reads its 32
 * harmonic fields, scaled against its own fundamental, so the fundamentals must be set before
 * ReadData runs. UpdateDiagram turns three of the rows into interleaved per-phase bar data,
 * optionally normalised and log-scaled, and the combo boxes redraw from the cached rows without
 * reading the device again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using umsr_port;

namespace braroVio.iopropertycontrol.ATM90
{
    /// <summary>
    /// Interaktionslogik für ATM90_HARMONIC_FOURIER_ Analysis_UserContro1.xaml
    /// </summary>
    public partial class ATM90_HARMONIC_FOURIER__ANALYSIS_UserContro1 : UserControl, System.Windows.Markup.IComponentConnector
    {
        /// <summary>
        /// Rows shown in the grid: index 0 is the frequency header, 1–3 and 4–6 are two groups of
        /// three phases. The list is built once in UserControl_Loaded, and UpdateBtn_Click and
        /// UpdateDiagram index into it by these fixed positions.
        /// </summary>
        private List<fourierentry> fdata;
        /// <summary>
        /// Bar chart data, rebuilt on every diagram update; it holds 96 items, harmonics 1 to 32
        /// interleaved as phase A, B, C.
        /// </summary>
        private ObservableCollection<FUData> _data;

        //öffentliche Schnittstelle für den Barchart
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged only when a handler is attached.
        /// </summary>
        private void Notify(string property) { if (PropertyChanged != null) PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(property)); }
        /// <summary>
        /// A new collection is assigned on every redraw, so the setter notifies while the
        /// collection is still empty; items added afterwards reach bindings through the
        /// collection's own change events.
        /// </summary>
        public ObservableCollection<FUData> Data
        {
            get { return _data; }
            set { _data = value; Notify("Data"); }
        }
        public ATM90_HARMONIC_FOURIER__ANALYSIS_UserContro1()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded can fire again when the control is shown again; the null check keeps the
            // existing rows and their last readings instead of rebuilding them.
            if (fdata == null)
            {
                fdata = new List<fourierentry>();
                // Address 0 is never read from the bus; ReadData fills this row with the harmonic
                // frequencies, so it serves as a header row.
                fdata.Add(new fourierentry((string)FindResource("Text_170413_131313"), 0));
                // The remaining addresses step by 32, one block per row, matching the 32 fields
                // ReadData requests.
                fdata.Add(new fourierentry((string)FindResource("Text_170413_131324"), 256));
                fdata.Add(new fourierentry((string)FindResource("Text_170413_131334"), 288));
                fdata.Add(new fourierentry((string)FindResource("Text_170413_131343"), 320));
                fdata.Add(new fourierentry((string)FindResource("Text_170413_131353"), 352));
                fdata.Add(new fourierentry((string)FindResource("Text_170413_131402"), 384));
                fdata.Add(new fourierentry((string)FindResource("Text_170413_131411"), 416));
                fourierentryDataGrid.ItemsSource = fdata;
            }
        }

        private void UpdateBtn_Click(object sender, RoutedEventArgs e)
        {
            // Acts only when the DataContext is a pmBlock_ATM90_In; with any other DataContext the
            // click does nothing.
            pmBlock_ATM90_In par = this.DataContext as pmBlock_ATM90_In;
            if (par != null)
            {
                // Writes 1 to address 465 of this block, then pauses 600 ms before reading; the
                // calling thread blocks for that time.
                par.pmSys.command.BlockSetValuesToExtSPIBus(par.Id.ToString(), 465.ToString(), 1.ToString());
                System.Threading.Thread.Sleep(600);
                // Reads six tab-separated fields starting at address 448; with fewer than six
                // fields the method returns before any row is changed.
                string data = par.pmSys.command.BlockGetValuesFromExtSPIBus(par.Id.ToString(), 448.ToString(), 6.ToString());
                string[] strArray = data.Split('\t');
                if (strArray.Count() < 6)
                    return;
                ushort result;
                // Even fields 0, 2 and 4 go to rows 1–3, and odd fields 1, 3 and 5 go to rows 4–6.
                // After the 3.2656 factor, the first group is divided by 1000 and the second by
                // 100, so a raw 1000 gives 3.2656 in row 1 but 32.656 in row 4. A field that fails
                // to parse leaves that row's previous fundamental.
                if (ushort.TryParse(strArray[0], out result))
                    fdata[1].fundamental = (double)result * 3.2656 / 1000.0;
                if (ushort.TryParse(strArray[2], out result))
                    fdata[2].fundamental = (double)result * 3.2656 / 1000.0;
                if (ushort.TryParse(strArray[4], out result))
                    fdata[3].fundamental = (double)result * 3.2656 / 1000.0;
                if (ushort.TryParse(strArray[1], out result))
                    fdata[4].fundamental = (double)result * 3.2656 / 100.0;
                if (ushort.TryParse(strArray[3], out result))
                    fdata[5].fundamental = (double)result * 3.2656 / 100.0;
                if (ushort.TryParse(strArray[5], out result))
                    fdata[6].fundamental = (double)result * 3.2656 / 100.0;
                // Must follow the fundamental assignments above, because ReadData scales every
                // harmonic by the row's current fundamental.
                foreach (fourierentry fourierentry in this.fdata)
                    fourierentry.ReadData(par);
                // fourierentry properties raise no change notification, so the grid is cleared and
                // rebound to show the new values.
                this.fourierentryDataGrid.ItemsSource = null;
                this.fourierentryDataGrid.ItemsSource = this.fdata;
                //hier Diagramm updaten
                this.UpdateDiagram();
            }
        }
        private void UpdateDiagram()
        {
            // Returns when called before Loaded has built the rows, for instance from a selection
            // change.
            if (fdata == null)
                return;
            Data = new ObservableCollection<FUData>();

            // Index 0 selects rows 4–6 and any other index selects rows 1–3. Each loop step adds
            // phase A, B and C for harmonic i, so item n belongs to phase n % 3 and items 0–2 are
            // the three fundamentals.
            if (this.SelCB.SelectedIndex == 0)
                for (int i = 1; i < 33; i++)
                {
                    Data.Add(fdata[4].GetFUData(i, FourierLines.PhaseA));
                    Data.Add(fdata[5].GetFUData(i, FourierLines.PhaseB));
                    Data.Add(fdata[6].GetFUData(i, FourierLines.PhaseC));
                }
            else
                for (int i = 1; i < 33; i++)
                {
                    Data.Add(fdata[1].GetFUData(i, FourierLines.PhaseA));
                    Data.Add(fdata[2].GetFUData(i, FourierLines.PhaseB));
                    Data.Add(fdata[3].GetFUData(i, FourierLines.PhaseC));
                }
            //Normierung auf 100% je Phase
            if (AbsCB.SelectedIndex > 0)
            {
                // Each phase is scaled so that its fundamental becomes 100 and its harmonics
                // become percentages of it. For example, a fundamental of 230 with a harmonic of
                // 23 gives a scale of 100/230, turning them into 100 and 10.
                double scaleA = 100.0 / Data[0].Value;
                double scaleB = 100.0 / Data[1].Value;
                double scaleC = 100.0 / Data[2].Value;
                int n = 0;
                foreach (FUData f in Data)
                {
                    // The phase of each item follows from its position alone, relying on the
                    // strict A, B, C interleaving built above.
                    switch (n % 3)
                    {
                        case 0:
                            f.Value *= scaleA;
                            break;
                        case 1:
                            f.Value *= scaleB;
                            break;
                        case 2:
                            f.Value *= scaleC;
                            break;
                    }
                    n++;
                }
            }
            if (LogCB.SelectedIndex > 0)
            {
                // The largest of the three fundamentals sets one common multiplier that brings it
                // near 1000 before the logarithm. The factor is truncated to int and stays 1 when
                // max is 1000 or more. For example, max 230 gives factor 4, so 230 becomes 920
                // (log10 about 2.96) and 23 becomes 92 (about 1.96). After normalisation max is
                // 100, the factor is 10 and the fundamentals show as 3.
                double max = Data[0].Value;
                if (max < Data[1].Value) max = Data[1].Value;
                if (max < Data[2].Value) max = Data[2].Value;
                int factor = 1;
                if (max < 1000)
                    factor = (int)(1000 / max);
                foreach (FUData f in Data)
                {
                    f.Value *= factor;
                    // Values of 1 or less are drawn as 0, which also keeps zero and negative
                    // values out of Log10.
                    f.Value = f.Value > 1 ? Math.Log10(f.Value) : 0;
                }
            }

            // The chart receives the collection only after all scaling is done, so it is given
            // final values.
            BarChart1.ItemsSource = Data;
        }

        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Redraws from the cached rows only; new readings come only from the update button.
            UpdateDiagram();
        }
    }
    /// <summary>
    /// One grid row: a label, a bus address, 31 harmonic values plus a fundamental and a total.
    /// ReadData fills the values and GetFUData turns them into chart items.
    /// </summary>
    public class fourierentry : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// Start address of this row's 32 fields on the SPI bus; 0 marks the frequency header row.
        /// </summary>
        public int address;
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, e);
        }

        public fourierentry() { }
        public fourierentry(string titel, int addr) { address = addr; Name = titel; }
        public void ReadData(pmBlock_ATM90_In par)
        {
            // The header row gets 50 times the harmonic number in each column, from fundamental 50
            // up to hr32th 1600, and makes no bus read.
            if(address==0)
            {
                this.fundamental = 50.0;
                this.hr2th = 100.0;
                this.hr3th = 150.0;
                this.hr4th = 200.0;
                this.hr5th = 250.0;
                this.hr6th = 300.0;
                this.hr7th = 350.0;
                this.hr8th = 400.0;
                this.hr9th = 450.0;
                this.hr10th = 500.0;
                this.hr11th = 550.0;
                this.hr12th = 600.0;
                this.hr13th = 650.0;
                this.hr14th = 700.0;
                this.hr15th = 750.0;
                this.hr16th = 800.0;
                this.hr17th = 850.0;
                this.hr18th = 900.0;
                this.hr19th = 950.0;
                this.hr20th = 1000.0;
                this.hr21th = 1050.0;
                this.hr22th = 1100.0;
                this.hr23th = 1150.0;
                this.hr24th = 1200.0;
                this.hr25th = 1250.0;
                this.hr26th = 1300.0;
                this.hr27th = 1350.0;
                this.hr28th = 1400.0;
                this.hr29th = 1450.0;
                this.hr30th = 1500.0;
                this.hr31th = 1550.0;
                this.hr32th = 1600.0;
                return;
            }
            // Requests 32 fields from this row's address; if fewer than 32 tab-separated fields
            // come back, every value stays unchanged.
            string data = par.pmSys.command.BlockGetValuesFromExtSPIBus(par.Id.ToString(), this.address.ToString(), 32.ToString());
            string[] strArray = data.Split('\t');
            if (strArray.Count() < 32)
                return;
            // A raw 16384 corresponds to 100 % (16384 / 163.84 = 100), and multiplying by
            // fundamental / 100 turns the percentage into the fundamental's unit. For example,
            // fundamental 230 and raw 1638 give about 10 % and then about 23.0. A fundamental of 0
            // makes every harmonic 0.
            double NormFactor = fundamental / 100.0;
            ushort result;
            // Field k maps to harmonic k + 2, so fields 0–30 fill hr2th to hr32th and field 31
            // fills total. A field that fails to parse keeps the old value.
            if (ushort.TryParse(strArray[0], out result))
                this.hr2th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[1], out result))
                this.hr3th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[2], out result))
                this.hr4th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[3], out result))
                this.hr5th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[4], out result))
                this.hr6th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[5], out result))
                this.hr7th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[6], out result))
                this.hr8th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[7], out result))
                this.hr9th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[8], out result))
                this.hr10th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[9], out result))
                this.hr11th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[10], out result))
                this.hr12th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[11], out result))
                this.hr13th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[12], out result))
                this.hr14th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[13], out result))
                this.hr15th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[14], out result))
                this.hr16th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[15], out result))
                this.hr17th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[16], out result))
                this.hr18th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[17], out result))
                this.hr19th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[18], out result))
                this.hr20th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[19], out result))
                this.hr21th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[20], out result))
                this.hr22th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[21], out result))
                this.hr23th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[22], out result))
                this.hr24th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[23], out result))
                this.hr25th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[24], out result))
                this.hr26th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[25], out result))
                this.hr27th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[26], out result))
                this.hr28th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[27], out result))
                this.hr29th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[28], out result))
                this.hr30th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[29], out result))
                this.hr31th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[30], out result))
                this.hr32th = (double)result / 163.84 * NormFactor;
            if (ushort.TryParse(strArray[31], out result))
                this.total = (double)result / 163.84 * NormFactor;
        }
        /// <summary>
        /// For th from 1 to 32 this returns an item with Freq 50 × th and the matching value, where
        /// th 1 uses fundamental. Any other th returns null, which UpdateDiagram never requests
        /// because its loops run from 1 to 32.
        /// </summary>
        public FUData GetFUData(int th, FourierLines fl)
        {
            switch (th)
            {
                case 1:return new FUData() { Freq = 50, Value = fundamental, FourierLines = fl};
                case 2: return new FUData() { Freq = 100, Value = hr2th, FourierLines = fl };
                case 3: return new FUData() { Freq = 150, Value = hr3th, FourierLines = fl };
                case 4: return new FUData() { Freq = 200, Value = hr4th, FourierLines = fl };
                case 5: return new FUData() { Freq = 250, Value = hr5th, FourierLines = fl };
                case 6: return new FUData() { Freq = 300, Value = hr6th, FourierLines = fl };
                case 7: return new FUData() { Freq = 350, Value = hr7th, FourierLines = fl };
                case 8: return new FUData() { Freq = 400, Value = hr8th, FourierLines = fl };
                case 9: return new FUData() { Freq = 450, Value = hr9th, FourierLines = fl };
                case 10: return new FUData() { Freq = 500, Value = hr10th, FourierLines = fl };
                case 11: return new FUData() { Freq = 550, Value = hr11th, FourierLines = fl };
                case 12: return new FUData() { Freq = 600, Value = hr12th, FourierLines = fl };
                case 13: return new FUData() { Freq = 650, Value = hr13th, FourierLines = fl };
                case 14: return new FUData() { Freq = 700, Value = hr14th, FourierLines = fl };
                case 15: return new FUData() { Freq = 750, Value = hr15th, FourierLines = fl };
                case 16: return new FUData() { Freq = 800, Value = hr16th, FourierLines = fl };
                case 17: return new FUData() { Freq = 850, Value = hr17th, FourierLines = fl };
                case 18: return new FUData() { Freq = 900, Value = hr18th, FourierLines = fl };
                case 19: return new FUData() { Freq = 950, Value = hr19th, FourierLines = fl };
                case 20: return new FUData() { Freq = 1000, Value = hr20th, FourierLines = fl };
                case 21: return new FUData() { Freq = 1050, Value = hr21th, FourierLines = fl };
                case 22: return new FUData() { Freq = 1100, Value = hr22th, FourierLines = fl };
                case 23: return new FUData() { Freq = 1150, Value = hr23th, FourierLines = fl };
                case 24: return new FUData() { Freq = 1200, Value = hr24th, FourierLines = fl };
                case 25: return new FUData() { Freq = 1250, Value = hr25th, FourierLines = fl };
                case 26: return new FUData() { Freq = 1300, Value = hr26th, FourierLines = fl };
                case 27: return new FUData() { Freq = 1350, Value = hr27th, FourierLines = fl };
                case 28: return new FUData() { Freq = 1400, Value = hr28th, FourierLines = fl };
                case 29: return new FUData() { Freq = 1450, Value = hr29th, FourierLines = fl };
                case 30: return new FUData() { Freq = 1500, Value = hr30th, FourierLines = fl };
                case 31: return new FUData() { Freq = 1550, Value = hr31th, FourierLines = fl };
                case 32: return new FUData() { Freq = 1600, Value = hr32th, FourierLines = fl };
                default: return null;
            }
        }
        public string Name { get; set; }

        public double hr2th { get; set; }

        public double hr3th { get; set; }

        public double hr4th { get; set; }

        public double hr5th { get; set; }

        public double hr6th { get; set; }

        public double hr7th { get; set; }

        public double hr8th { get; set; }

        public double hr9th { get; set; }

        public double hr10th { get; set; }

        public double hr11th { get; set; }

        public double hr12th { get; set; }

        public double hr13th { get; set; }

        public double hr14th { get; set; }

        public double hr15th { get; set; }

        public double hr16th { get; set; }

        public double hr17th { get; set; }

        public double hr18th { get; set; }

        public double hr19th { get; set; }

        public double hr20th { get; set; }

        public double hr21th { get; set; }

        public double hr22th { get; set; }

        public double hr23th { get; set; }

        public double hr24th { get; set; }

        public double hr25th { get; set; }

        public double hr26th { get; set; }

        public double hr27th { get; set; }

        public double hr28th { get; set; }

        public double hr29th { get; set; }

        public double hr30th { get; set; }

        public double hr31th { get; set; }

        public double hr32th { get; set; }

        /// <summary>
        /// Filled from the last of the 32 fields; GetFUData never returns it, so it is not charted.
        /// </summary>
        public double total { get; set; }

        /// <summary>
        /// Set by UpdateBtn_Click, or to 50 for the header row. It must be set before ReadData
        /// runs, because it scales every harmonic.
        /// </summary>
        public double fundamental { get; set; }
    }
}
