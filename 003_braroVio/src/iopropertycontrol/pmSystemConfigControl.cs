/*
 * Shows configuration panels for a pmBlock_plusMETER_System taken from the DataContext and plots
 * its live value over time. On load the control picks the panels that match the block's Function,
 * then starts a timer. Each tick refreshes the block, reads its Wert and appends time-stamped
 * points to an observable source drawn by a LineGraph. Unloading stops the timer and, when the
 * block reports configuration edits, asks the user whether to write the parameters back.
 */
using Microsoft.Research.DynamicDataDisplay;
using Microsoft.Research.DynamicDataDisplay.Charts;
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Research.DynamicDataDisplay.ViewportRestrictions;
using braroVio.iopropertycontrol.ctrl;
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Threading;
using umsr_port;
using umsr_port.Controls;

namespace braroVio.iopropertycontrol
{
	/// <summary>
	/// Interaktionslogik für pmSystemConfigControl.xaml
	/// </summary>
	public partial class pmSystemConfigControl : UserControl
	{



		/// <summary>
		/// Drives the polling in dispatcherTimer_Tick; a DispatcherTimer fires on the UI thread, so
		/// the handler can touch controls directly.
		/// </summary>
		DispatcherTimer dispatcherTimer = new DispatcherTimer();

		public double TimerInterval
		{
			get { return dispatcherTimer.Interval.TotalMilliseconds; }
			set
			{
				// Intervals of 10 ms or below are clamped to 10 ms, so 5 becomes 10 while 250 is
				// kept; UserControl_Loaded later sets 1000 ms, which replaces any earlier value.
				if (value > 10)
				{
					dispatcherTimer.Interval = TimeSpan.FromMilliseconds(value);
				}
				else
				{
					dispatcherTimer.Interval = TimeSpan.FromMilliseconds(10);
				}
			}
		}
		
		#region [Eigenschaften]
		public LineGraph Line;
		/// <summary>
		/// X comes from dateAxis2's conversion of the current time and Y from the block's Wert; the
		/// identity mapping passes the points through unchanged.
		/// </summary>
		public ObservableDataSource<Point> source_values = new ObservableDataSource<Point>();
		pmBlock_plusMETER_System currentblock = null;
		#endregion
		#region [Konstruktoren und Loader]
		public pmSystemConfigControl()
		{
			InitializeComponent();
		}
		private void UserControl_Loaded(object sender, RoutedEventArgs e)
		{
			if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
			{
				return;
			}
			
			// Stays null when the DataContext is not that block type, and then no panels, timer or
			// plot are set up.
			currentblock = this.DataContext as pmBlock_plusMETER_System;
			
			OptionsBorder.DataContext = currentblock;

			if (currentblock != null)
			{
				// Runs before the plotter check below, because UpdateUIs decides CurrentPlotter's
				// visibility.
				UpdateUIs(null, null);

				//Timer starten
				dispatcherTimer.Interval = TimeSpan.FromMilliseconds(1000);
				// Subscribed on every load and removed in UserControl_Unloaded, so repeated load
				// and unload cycles keep a single handler.
				dispatcherTimer.Tick += dispatcherTimer_Tick;
				dispatcherTimer.Start();

				if (CurrentPlotter.Visibility == Visibility.Visible)
				{
					source_values.SetXYMapping(p => p);
					Line = new LineGraph(source_values);
					Line.Stroke = new SolidColorBrush(Colors.Blue);
					Line.StrokeThickness = 1;
					Line.LinePen.DashCap = PenLineCap.Flat;
					
					CurrentPlotter.Children.Add(Line);

					ViewportAxesRangeRestriction restriction = new ViewportAxesRangeRestriction();
					// Limits the visible Y axis to just beyond the range 0 to 15.
					restriction.YRange = new DisplayRange(-.1, 15.1);
					CurrentPlotter.Viewport.Restrictions.Add(restriction);
				}
			}

	

		}


		#endregion


		void dispatcherTimer_Tick(object sender, EventArgs e)
		{
			//===========================================
			//==Hier findet das Updaten der Axzeptografie statt
			//===========================================
			if (currentblock == null)
				return;
			// Any exception during a tick is swallowed, so a failing read drops that sample and
			// the timer keeps running.
			try
			{

				if (Ch1SelCtrlDig.Visibility == Visibility.Visible)
					Ch1SelCtrlDig.UpdateState(); ;


				currentblock.UpdateValues();

				double WertY = currentblock.Wert;
				

				if (CurrentPlotter.Visibility == Visibility.Visible)
				{
					// An empty collection yields the default point (0,0), whose X of 0 skips the
					// extra step point below.
					Point last = source_values.Collection.LastOrDefault();
					// When the value changed, a point at the previous time with the new value
					// makes the line draw a vertical step instead of a slope; e.g. a last point
					// (t1, 3) and a new value 5 add (t1, 5) and then (now, 5).
					if(last.Y != WertY)
					{
						if (last.X > 0)
							source_values.Collection.Add(new Point(last.X, WertY));
					}

					source_values.Collection.Add(new Point(dateAxis2.ConvertToDouble(DateTime.Now), WertY));
					// Oldest points are dropped to keep at most 5000, and one tick can add two
					// points, so up to two are removed per tick.
					while (source_values.Collection.Count > 5000)
						source_values.Collection.RemoveAt(0);
				}
			}
			catch (Exception)
			{
			}
			//===========================================
		}

		private void ClearDiagramBtn_Click(object sender, RoutedEventArgs e)
		{
			source_values.Collection.Clear();
		}

		private void Ch1Cb_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
		}

		private void UserControl_Unloaded(object sender, RoutedEventArgs e)
		{
			dispatcherTimer.Stop();
			dispatcherTimer.Tick-=dispatcherTimer_Tick;
			if (currentblock == null)
				return;
			// The question is asked only when the block has edits; the text and the caption both
			// come from resources, and only a Yes answer writes the parameters.
			if (currentblock.IsConfEdit && MessageBox.Show(this.FindResource("Text_170413_135121").ToString(), this.FindResource("Text_170413_135130").ToString(), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
			{
				currentblock.WriteParameter();
			}
		}
		/// <summary>
		/// Its signature also fits a selection handler; Loaded calls it with null arguments. Every
		/// optional panel is collapsed first, then each case reveals the panels its sub-function
		/// needs, so values not listed leave all of them hidden.
		/// </summary>
		private void UpdateUIs(object sender, SelectionChangedEventArgs e)
		{
			if (currentblock == null)
				return;
			LogCountSp.Visibility = Visibility.Collapsed;
			BindSp.Visibility = Visibility.Collapsed;
			CurrentPlotter.Visibility = Visibility.Collapsed;
			MailSP.Visibility = Visibility.Collapsed;
			TCPIpSp.Visibility = Visibility.Collapsed;
			
			CompErrorSp.Visibility = Visibility.Collapsed;

			IsNetLogSp.Visibility = Visibility.Collapsed;
			IsLogSp.Visibility = Visibility.Collapsed;
			LogSp.Visibility = Visibility.Collapsed;
			VerbundenMitTB.Visibility = Visibility.Collapsed;
			VerbundenMitList.Visibility = Visibility.Collapsed;
			QuitErrorSp.Visibility = Visibility.Collapsed;
			SendeTestmailBtn.Visibility = Visibility.Collapsed;

			switch ((pmBlock_plusMETER_System.SubFuction)currentblock.Function)
			{
				case pmBlock_plusMETER_System.SubFuction.keine:

					break;
				case pmBlock_plusMETER_System.SubFuction.Sende_TCP_Befehl:
					BindSp.Visibility = Visibility.Visible;
					TCPIpSp.Visibility = Visibility.Visible;
					break;
				case pmBlock_plusMETER_System.SubFuction.Fehler_Code_Mustervergleich:
					VerbundenMitTB.Visibility = Visibility.Visible;
					VerbundenMitList.Visibility = Visibility.Visible;
					CompErrorSp.Visibility = Visibility.Visible;
					break;
				case pmBlock_plusMETER_System.SubFuction.Ist_Lastkreis_An:
					VerbundenMitTB.Visibility = Visibility.Visible;
					VerbundenMitList.Visibility = Visibility.Visible;
					break;
				case pmBlock_plusMETER_System.SubFuction.Schalte_Lastkreis:
					BindSp.Visibility = Visibility.Visible;
					break;
				case pmBlock_plusMETER_System.SubFuction.Warnungen___Fehler_quittieren:
					QuitErrorSp.Visibility = Visibility.Visible;
					BindSp.Visibility = Visibility.Visible;
					break;
				case pmBlock_plusMETER_System.SubFuction.Benutzer_Fehler_vorhanden:
				case pmBlock_plusMETER_System.SubFuction.Benutzer_Warnung_vorhanden:
				case pmBlock_plusMETER_System.SubFuction.System_Fehler_vorhanden:
					VerbundenMitTB.Visibility = Visibility.Visible;
					VerbundenMitList.Visibility = Visibility.Visible;
					break;
				case pmBlock_plusMETER_System.SubFuction.SD_Log:
					BindSp.Visibility = Visibility.Visible;
					LogSp.Visibility = Visibility.Visible;
					break;
				case pmBlock_plusMETER_System.SubFuction.Ist_SD_Log:
					IsLogSp.Visibility = Visibility.Visible;
					VerbundenMitTB.Visibility = Visibility.Visible;
					VerbundenMitList.Visibility = Visibility.Visible;
					LogCountSp.Visibility = Visibility.Visible;
					break;
				case pmBlock_plusMETER_System.SubFuction.Ist_Netzwerk_Log:
					IsNetLogSp.Visibility = Visibility.Visible;
					VerbundenMitTB.Visibility = Visibility.Visible;
					VerbundenMitList.Visibility = Visibility.Visible;
					LogCountSp.Visibility = Visibility.Visible;
					break;
				default:
					break;
			}

		}

		private void SenteTestmailBtn_Click(object sender, RoutedEventArgs e)
		{
		}


	}
}
