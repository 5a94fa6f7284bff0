/*
 * Calibrates an analog output block by fitting a straight line through value pairs the user
 * collects in a grid. On load the window saves the block's scaling (a0, a1), limits and input
 * channel, then writes fixed settings, so the slider drives the block's Wert while pairs are
 * recorded. Each add-button press stores the current Wert as the Y of a new row. Later edits of a
 * row, or its removal, run BerechneParameter, which plots the points in red, computes a0 and a1,
 * and plots the fitted line in blue. The set button writes the fit and closes with DialogResult
 * true; any other close puts the saved settings back.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using braroVio.tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using umsr_port;

namespace braroVio.iopropertycontrol
{
    /// <summary>
    /// Interaction logic for AnalogOutCalWindow.xaml
    /// </summary>
    public partial class AnalogOutCalWindow : Window
    {
        public LineGraph Line1;
        public LineGraph Line2;
        /// <summary>
        /// Offset and slope of the last computed fit, kept as double until narrowed for the block.
        /// </summary>
        private double a0;
        private double a1;

        /// <summary>
        /// Block settings saved on load; these initial values are what RestoreSavedValues writes if
        /// Window_Loaded never saved anything.
        /// </summary>
        private float pre_a0;
        private float pre_a1 = 1;
        private short pre_min;
        private short pre_max = 100;
        private byte pre_ch_in = 255;
        private byte pre_ch_in_valsel;
        /// <summary>
        /// Set by the caller before ShowDialog; when it is null, Window_Loaded neither saves nor
        /// overrides any settings.
        /// </summary>
        public pmBlock_Analog_Out analogoutblock;

        public ObservableCollection<WPoint> werteliste = new ObservableCollection<WPoint>();

        public ObservableDataSource<Point> source_values1 = new ObservableDataSource<Point>();
        public ObservableDataSource<Point> source_values2 = new ObservableDataSource<Point>();


        public AnalogOutCalWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
           
            dataRowDataGrid.ItemsSource = werteliste;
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
            werteliste.CollectionChanged += Werteliste_CollectionChanged;

            //Parameter unterdrücken
            if (analogoutblock != null)
            {
                pre_a0 = analogoutblock.a0;
                pre_a1 = analogoutblock.a1;
                pre_min = analogoutblock.min;
                pre_max = analogoutblock.max;
                pre_ch_in = analogoutblock.ch_in;
                pre_ch_in_valsel = analogoutblock.ch_in_valsel;
                // Overwrites the saved settings with identity scaling (a0 0, a1 1), a 0 to 4095
                // range and channel 255, then sends them with WriteParameter and UpdateConfig.
                analogoutblock.a0 = 0;
                analogoutblock.a1 = 1;
                analogoutblock.min = 0;
                analogoutblock.max = 4095;
                analogoutblock.ch_in = 255;
                analogoutblock.ch_in_valsel = 0;
                analogoutblock.WriteParameter();
                analogoutblock.UpdateConfig();

                // Both controls work on the block itself, and PWMSlider_ValueChanged writes each
                // slider move to the device.
                PWMSlider.DataContext = analogoutblock;
                ValueTB.DataContext = analogoutblock;
            }
        }
        private void PolynomparameterSetBtn_Click(object sender, RoutedEventArgs e)
        {
            // a0 and a1 hold the last successful fit, narrowed to float for the device.
            if (!IsParameterset)
            {
                return;
            }
            analogoutblock.a0 = Convert.ToSingle(a0);
            analogoutblock.a1 = Convert.ToSingle(a1);
            // Only the channel settings are put back here; min and max keep the 0 to 4095 range
            // set on load.
            analogoutblock.ch_in = pre_ch_in;
            analogoutblock.ch_in_valsel = pre_ch_in_valsel;
            analogoutblock.WriteParameter();
            analogoutblock.UpdateConfig();
            // Setting DialogResult closes the dialog, and because it is true, Window_Unloaded
            // skips the restore.
            DialogResult = true;
        }

        private void PolynomparameterResetBtn_Click(object sender, RoutedEventArgs e)
        {
            RestoreSavedValues();
            DialogResult = false;
        }

        private void RestoreSavedValues()
        {
            // Writes back everything Window_Loaded saved and sends it with the same two calls as
            // the set button.
            analogoutblock.a0 = pre_a0;
            analogoutblock.a1 = pre_a1;
            analogoutblock.min = pre_min;
            analogoutblock.max = pre_max;
            analogoutblock.ch_in = pre_ch_in;
            analogoutblock.ch_in_valsel = pre_ch_in_valsel;
            analogoutblock.WriteParameter();
            analogoutblock.UpdateConfig();
        }

        private void WertAddBtn_Click(object sender, RoutedEventArgs e)
        {
            WPoint wPoint = new WPoint();
            // X starts at 1 and is meant to be edited in the grid; Y captures the block's Wert at
            // the moment of the click.
            wPoint.X = 1;
            wPoint.Y = analogoutblock.Wert;
            werteliste.Add(wPoint);
        }

        private void Werteliste_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Adding a row does not refit; subscribing to valueupdate makes every later edit of
            // that row run the fit.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                foreach (var item in e.NewItems)
                {
                    var wp = item as WPoint;
                    if (wp != null)
                    {
                        wp.valueupdate += new Action(BerechneParameter);
                    }
                }
            }
            // A removed row raises no edit event, so the fit is redone here directly.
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
        /// True only after BerechneParameter finished a fit without an exception; the set button
        /// checks it.
        /// </summary>
        private bool IsParameterset;

        private void BerechneParameter()
        {
            // Reset first, so any early return or exception below leaves the set button without
            // effect.
            IsParameterset = false;
            try
            {

                source_values1.Collection.Clear();
                source_values2.Collection.Clear();
                // Sorting by X makes the first and last elements the X range used for the blue
                // curve.
                var list = werteliste.OrderBy(b => b.X).ToArray();
                List<Point> polynompointlist = new List<Point>();
                foreach (var item in list)
                {
                    polynompointlist.Add(new Point(item.X, item.Y));
                    source_values1.Collection.Add(new Point(item.X, item.Y));
                }
                // With fewer than two rows there is no line, but the red points are still drawn.
                if (polynompointlist.Count < 2)
                {
                    return;
                }
                else if (polynompointlist.Count == 2)
                {
                    // Two points give an exact line. Example: (1,100) and (3,300) give a1 = 100
                    // and a0 = 0. Equal X values give no line, so the old a0/a1 are kept.
                    double x1, x2, y1, y2;
                    x1 = polynompointlist[0].X;
                    x2 = polynompointlist[1].X;
                    y1 = polynompointlist[0].Y;
                    y2 = polynompointlist[1].Y;
                    if (x1 == x2)
                    {
                        return;
                    }
                    a1 = (y2 - y1) / (x2 - x1);
                    a0 = y1 - a1 * x1;

                    // The two-point case shows the values but draws no blue line, because
                    // source_values2 was cleared above.
                    pa0TB.Text = a0.ToString();
                    pa1TB.Text = a1.ToString();
                }
                else
                {
                    // More than two points go to Polynom.GetPolynomFromDatafit with argument 1;
                    // only a0 and a1 of the result are used.
                    Polynom poly = Polynom.GetPolynomFromDatafit(polynompointlist.ToArray(), 1);
                    a0 = poly.a0;
                    a1 = poly.a1;

                    pa0TB.Text = poly.a0.ToString();
                    pa1TB.Text = poly.a1.ToString();

                    // The blue curve covers the X range widened by 20% on each side, sampled at
                    // 200 points; for X from 10 to 60 the span is 50, so it runs from 0 to 70.
                    double xmin = list[0].X;
                    double xmax = list[list.Length - 1].X;
                    double span = xmax - xmin;
                    xmin = xmin - span * 0.2;
                    xmax = xmax + span * 0.2;
                    foreach (var item in poly.PolynomSegment(xmin, xmax, 200))
                    {
                        source_values2.Collection.Add(new Point(item.X, item.Y));
                    }
                }
                IsParameterset = true;

            }
            catch (Exception)
            {
                // a0 and a1 are not reset here and may hold values from before the exception.
                IsParameterset = false;
            }



        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            // Any close other than through the set button, including the title bar close, restores
            // the saved settings.
            if (analogoutblock != null && DialogResult != true)
                RestoreSavedValues();
        }

        private void PWMSlider_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            // The null check skips the write when no block is attached.
            if (analogoutblock != null)
            {
                analogoutblock.WriteWert();
                return;
            }

        }
    }
}
