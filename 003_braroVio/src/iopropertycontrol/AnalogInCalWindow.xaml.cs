/*
 * Lets the user collect calibration points for an analog input, fit a polynomial to them and write
 * coefficients to the block in par. The points live in werteliste, which is shown in a data grid.
 * Adding a point subscribes BerechneParameter to that point's changes, so editing its X or Y
 * refits, and removing a point refits at once. BerechneParameter plots the raw points in red and,
 * for three or more points, the fitted quadratic in blue. Coefficients can also come from the
 * current-loop calculator bound to Cur20mASP or from stored sets in the shared CalParamListe. par
 * must be assigned before the window is shown, since every write path goes through it.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using braroVio.tools;
using umsr_port;
using System.Collections.Specialized;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaktionslogik für AnalogInCalWindow.xaml
    /// </summary>
    public partial class AnalogInCalWindow : Window
    {
        /// <summary>
        /// Points to fit, kept in insertion order; they are sorted by X only inside
        /// BerechneParameter.
        /// </summary>
        public ObservableCollection<WPoint> werteliste = new ObservableCollection<WPoint>();
        public LineGraph Line1;
        public LineGraph Line2;

        public ObservableDataSource<System.Windows.Point> source_values1 = new ObservableDataSource<Point>();
        public ObservableDataSource<System.Windows.Point> source_values2 = new ObservableDataSource<Point>();

        /// <summary>
        /// Last fitted coefficients: a0 is the constant and a1 the slope, as the two-point case
        /// shows, and a2 is the quadratic term. They start at 0 and keep their old values whenever
        /// a fit returns early.
        /// </summary>
        double a0;
        double a1;
        double a2;

        /// <summary>
        /// Backs the current-loop calculator panel; ISenCalcBtn_Click and SaveAsParameterSet_Click
        /// read its coefficients and inputs.
        /// </summary>
        ISenCalcDataSet iSenCalcDataSet = new ISenCalcDataSet();

        /// <summary>
        /// Block that receives the coefficients; the caller assigns it before ShowDialog.
        /// </summary>
        public pmBlock_Analog_In par;

        public AnalogInCalWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.dataRowDataGrid.ItemsSource = werteliste;
            Cur20mASP.DataContext = iSenCalcDataSet;
            

            // Both graphs map each Point straight to plot coordinates; Line1 shows the measured
            // points and Line2 the fitted curve.
            source_values1.SetXYMapping(p => p);
            Line1 = new LineGraph(source_values1);
            Line1.Stroke = new SolidColorBrush(Colors.Red);
            Line1.StrokeThickness = 2;
            Line1.LinePen.DashCap = PenLineCap.Flat;
            Plotter.Children.Add(Line1);
            

            source_values2.SetXYMapping(p => p);
            Line2 = new LineGraph(source_values2);
            Line2.Stroke = new SolidColorBrush(Colors.Blue);
            Line2.StrokeThickness = 2;
            Line2.LinePen.DashCap = PenLineCap.Flat;
            Plotter.Children.Add(Line2);


            // Subscribed after both graphs exist, because a removal runs BerechneParameter, which
            // writes into both data sources.
            werteliste.CollectionChanged += new NotifyCollectionChangedEventHandler(werteliste_CollectionChanged);

            this.ParameterLBSets.ItemsSource = CalParamListe.getInstance();

        }

        /// <summary>
        /// Added points are only hooked up and not fitted; the fit runs when one of their
        /// coordinates changes. A removal refits at once. Other actions, such as Reset, are not
        /// handled here.
        /// </summary>
        void werteliste_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var i in e.NewItems)
                {
                    var cp = i as WPoint;
                    if (cp != null)
                       cp.valueupdate += new Action(BerechneParameter);
                }
            }
            if (e.Action == NotifyCollectionChangedAction.Remove)
            {
                BerechneParameter();
            }

        }
        private void BerechnePolynomparameterBtn_Click(object sender, RoutedEventArgs e)
        {
            BerechneParameter();
        }
        /// <summary>
        /// Set to true only when a fit finishes without an exception; an early return leaves it
        /// false.
        /// </summary>
        bool IsParameterset = false;
        /// <summary>
        /// Sorts the points by X, plots them, and fits a0..a2. One point or none leaves the
        /// previous coefficients unchanged. Two points give a line through both, e.g. (1,10),(3,20)
        /// gives a1 = 5, a0 = 5 and a2 = 0. Three or more points give a least-squares quadratic.
        /// Two points with equal X, or more points with fewer than three distinct X, leave the
        /// coefficients unchanged as well.
        /// </summary>
        void BerechneParameter()
        {
            IsParameterset = false;
            try
            {
                // Both graphs are cleared first, so after an early return only the raw points are
                // plotted and no curve is shown.
                source_values1.Collection.Clear();
                source_values2.Collection.Clear();

                var wlist = werteliste.OrderBy(b => b.X).ToArray();

                List<Point> plist = new List<Point>();
                foreach (var w in wlist)
                {
                    plist.Add(new Point(w.X, w.Y));
                    source_values1.Collection.Add(new Point(w.X, w.Y));   
                }
                if (plist.Count < 2)
                {
                    return;
                }
                // A line needs two distinct X values and a quadratic three; with fewer the fit
                // gives infinite, NaN or meaningless coefficients.
                if (plist.Select(p => p.X).Distinct().Count() < Math.Min(plist.Count, 3))
                {
                    return;
                }
                if (plist.Count == 2)
                {
                    double x1 = plist[0].X;
                    double x2 = plist[1].X;
                    double y1 = plist[0].Y;
                    double y2 = plist[1].Y;
                    // Slope from the two points, then the intercept through the first; e.g.
                    // (2,4),(4,8) gives a1 = 2, a0 = 0.
                    a1 = (y2- y1) / (x2 - x1);
                    a0 = y1 - a1 * x1;
                    a2 = 0;

                    this.pa0TB.Text = a0.ToString();
                    this.pa1TB.Text = a1.ToString();
                    this.pa2TB.Text = "0";

                }else
                {
                    Polynom polynom = Polynom.GetPolynomFromDatafit(plist.ToArray(), 2);

                    a0 = polynom.a0;
                    a1 = polynom.a1;
                    a2 = polynom.a2;
                    this.pa0TB.Text = polynom.a0.ToString();
                    this.pa1TB.Text = polynom.a1.ToString();
                    this.pa2TB.Text = polynom.a2.ToString();



                    // wlist is sorted, so its ends are the smallest and largest X. The curve is
                    // drawn 20% beyond the data on each side: X from 0 to 10 gives dist = 10 and a
                    // plot from -2 to 12.
                    double xmin = wlist[0].X;
                    double xmax = wlist[wlist.Length-1].X;

                    double dist = xmax - xmin;
                    xmin = xmin - dist * 0.2;
                    xmax = xmax + dist * 0.2;

                    var ps = polynom.PolynomSegment(xmin, xmax,200);

                    foreach (var p in ps)
                    {
                        source_values2.Collection.Add(new Point(p.X, p.Y));
                    }
                   
                }

                IsParameterset = true;

            }
            catch (Exception )
            {
                // Errors are swallowed; the window stays open with whatever coefficients were last
                // assigned.
                IsParameterset = false;
            }

        }


        /// <summary>
        /// Writes a0 = 0, a1 = 1, a2 = 0; with a0 as the constant and a1 as the slope, this maps
        /// each reading to itself.
        /// </summary>
        private void PolynomparameterResetBtn_Click(object sender, RoutedEventArgs e)
        {
            par.a0 = 0;
            par.a1 = 1;
            par.a2 = 0;
            par.WriteParameter();
        }

        /// <summary>
        /// Refits first so the written values match the current point list. If the fit returns
        /// early, the previous coefficients are written instead, which are 0, 0, 0 before any fit.
        /// The doubles are narrowed to float for the block.
        /// </summary>
        private void PolynomparameterSetBtn_Click(object sender, RoutedEventArgs e)
        {
            BerechneParameter();
            par.a0 = (float)a0;
            par.a1 = (float)a1;
            par.a2 = (float)a2;
            par.WriteParameter();
        }

        /// <summary>
        /// Takes the block's current reading as X, with Y starting at 1. The add raises
        /// CollectionChanged, which subscribes the point but does not refit.
        /// </summary>
        private void WertAddBtn_Click(object sender, RoutedEventArgs e)
        {
            var newpoint = new WPoint();
            newpoint.X = par.Wert;
            newpoint.Y = 1;
            this.werteliste.Add(newpoint);
        }

        /// <summary>
        /// Copies the calculator's coefficients; a failure in the conversion or in WriteParameter
        /// is shown in a message box instead of propagating.
        /// </summary>
        private void ISenCalcBtn_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                par.a0 = (float)iSenCalcDataSet.a0;
                par.a1 = (float)iSenCalcDataSet.a1;
                par.a2 = (float)iSenCalcDataSet.a2;
                par.WriteParameter();
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void T400_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// The new set is added and persisted only when the dialog returns true; otherwise it is
        /// discarded.
        /// </summary>
        private void NewParamBtn_Click(object sender, RoutedEventArgs e)
        {
            CalParamSet cp = new CalParamSet();
           
            var win = new CalParameterConfigWindow();

            win.DataContext = cp;
            win.ShowDialog();
            if (win.DialogResult.HasValue)
            {
                if (win.DialogResult.Value == true)
                {
                    CalParamListe.getInstance().Add(cp);
                    CalParamListe.getInstance().Save();
                }
            }
        }

        /// <summary>
        /// The selected set itself is handed to the dialog; on a true result the whole list is
        /// saved. Nothing happens when no set is selected.
        /// </summary>
        private void EditParamBtn_Click(object sender, RoutedEventArgs e)
        {
            var cp = this.ParameterLBSets.SelectedItem as CalParamSet;

            if (cp == null)
                return;
            var win = new CalParameterConfigWindow();

            win.DataContext = cp;
            win.ShowDialog();
            if (win.DialogResult.HasValue)
            {
                if (win.DialogResult.Value == true)
                {
                    CalParamListe.getInstance().Save();
                }
            }
        }

        /// <summary>
        /// Removes the selected set and rewrites the file; nothing happens when no set is selected.
        /// </summary>
        private void DelParamBtn_Click(object sender, RoutedEventArgs e)
        {
            var cp = this.ParameterLBSets.SelectedItem as CalParamSet;
            if (cp == null)
                return;
            CalParamListe.getInstance().Remove(cp);
            CalParamListe.getInstance().Save();
        }

        /// <summary>
        /// Applies the coefficients of the CalParamSet found in the clicked button's DataContext; a
        /// sender of any other type, or any other context, is ignored.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null)
                return;

            var cps = btn.DataContext as CalParamSet;
            if (cps == null)
                return;

            par.a0 = (float)cps.a0;
            par.a1 = (float)cps.a1;
            par.a2 = (float)cps.a2;
            par.WriteParameter();
        }

        /// <summary>
        /// Prefills a set from the calculator. The name records range, resistor and gain; e.g. I1 =
        /// 4 and I2 = 20 give a name starting "4 .. 20 mA Interface". The set is stored only on a
        /// true dialog result.
        /// </summary>
        private void SaveAsParameterSet_Click(object sender, RoutedEventArgs e)
        {
            CalParamSet cp = new CalParamSet();
            cp.a0 = iSenCalcDataSet.a0;
            cp.a1 = iSenCalcDataSet.a1;
            cp.a2 = iSenCalcDataSet.a2;
            cp.Name = string.Format("{0} .. {1} mA Interface R= {2} Ohm, Verstärkung = {3}", iSenCalcDataSet.I1, iSenCalcDataSet.I2, iSenCalcDataSet.Resistor, iSenCalcDataSet.Gain);

            var win = new CalParameterConfigWindow();

            win.DataContext = cp;
            win.ShowDialog();
            if (win.DialogResult.HasValue)
            {
                if (win.DialogResult.Value == true)
                {
                    CalParamListe.getInstance().Add(cp);
                    CalParamListe.getInstance().Save();
                }
            }
        }
    }

    /// <summary>
    /// Calibration point that raises valueupdate when X or Y actually changes; assigning the
    /// current value is ignored, so rewriting a cell with the same content does not refit.
    /// </summary>
    public class WPoint
    {

        public event Action valueupdate;

        private double _x;
        public double X
        {
            get
            {
                return _x;
            }
            set
            {
                if (_x == value)
                    return;
                _x = value;
                if (valueupdate != null)
                    valueupdate();

            }
        }

        private double _y;
        public double Y
        {
            get
            {
                return _y;
            }
            set
            {
                if (_y == value)
                    return;
                _y = value;
                if (valueupdate != null)
                    valueupdate();

            }
        }

        /// <summary>
        /// No handler is attached yet while the constructor runs, so these assignments raise no
        /// event.
        /// </summary>
        public WPoint()
        {
            X = 1;
            Y = 1;
        }
        public WPoint(double _x, double _y)
        {
            X = _x;
            Y = _y;
        }
    }
}
