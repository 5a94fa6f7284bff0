/*
 * Reads one triggered capture of three-channel samples from the measuring system and shows it as
 * plot lines, a colour-coded numeric grid, an FFT magnitude spectrum and per-channel statistics.
 * ReadData finds the last scope block, binds up to three source blocks to the channels, fetches 16
 * bytes per sample and parses them into datalist. UpdateDataSources then rebuilds the FFT,
 * statistics, plot sources and grids from that list. FilterData swaps datalist for a moving
 * average and calls UpdateDataSources again, so the views follow the current list. The export
 * handlers write the current lists to semicolon-separated files.
 */
using Microsoft.Research.DynamicDataDisplay.DataSources;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Windows;
using umsr_port.converter;
using umsr_port.tools;

namespace umsr_port.Controls
{
	public partial class ScopeWindow
	{

		/// <summary>
		/// Source block behind each channel. It is null when the scope channel is 0xFF or the block
		/// list entry is null, and then the resource names, default formats and units are used.
		/// </summary>
		private pmBlock datablock1;
		private pmBlock datablock2;
		private pmBlock datablock3;

		/// <summary>
		/// Raw bytes of the last read, laid out as 16-byte records.
		/// </summary>
		public byte[] binSRAMReadData;

		/// <summary>
		/// Plot sources are replaced in UpdateDataSources, so these initial instances are only
		/// placeholders until the first read.
		/// </summary>
		public ObservableDataSource<ScopeData> source_values1 = new ObservableDataSource<ScopeData>();
		public ObservableDataSource<ScopeData> source_values2 = new ObservableDataSource<ScopeData>();
		public ObservableDataSource<ScopeData> source_values3 = new ObservableDataSource<ScopeData>();

		public ObservableDataSource<FFTData> fftsource_values1 = new ObservableDataSource<FFTData>();
		public ObservableDataSource<FFTData> fftsource_values2 = new ObservableDataSource<FFTData>();
		public ObservableDataSource<FFTData> fftsource_values3 = new ObservableDataSource<FFTData>();

		/// <summary>
		/// Current sample records that every view is built from; FilterData replaces it.
		/// </summary>
		private List<ScopeData> datalist;
		private List<FFTData> fftdatalist;
		private List<StatData> statdatalist;

		private readonly System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo("en-GB");
		private readonly uMSRTimeCodeConverter tc_conv = new uMSRTimeCodeConverter();
		/// <summary>
		/// Holds the bin 0 FFT magnitude of each channel, written by DoFFT and copied into the
		/// statistics as meanfft.
		/// </summary>
		private readonly FFTData fftdc = new FFTData();
		private readonly System.Globalization.CultureInfo deDE = new System.Globalization.CultureInfo("de-DE");

		public ScopeWindow()
		{
			InitializeComponent();
		}

		private void Window_Loaded(object sender, RoutedEventArgs e)
		{
			ReadData();
		}

		private void ReadData()
		{
			// Used as the time base if no scope block is found; otherwise it is replaced by the
			// trigger time.
			var startant0 = DateTime.Now;       //timecode start  
			int zz = 0;
			UInt32 utstart = 0;
			// Default sample count when no scope block is available, giving a read of 16 * 2048 =
			// 32768 bytes.
			int NumValues = 2048;

			string result_str = umsr_data.MainPMSystem.command.ScopeGetLastScopeBlock();
			byte pmBlock_nr = 0xFF;
			byte.TryParse(result_str, out pmBlock_nr);

			// 0xFF marks that no block number is available. A block that is not a pmBlock_Scope
			// also leaves the defaults in place.
			if (pmBlock_nr != 0xFF)
			{
				if ((umsr_data.MainPMSystem.BlockList[pmBlock_nr] is pmBlock_Scope scopeBlock))
				{
					// Called before the channel, trigger time and count fields are read below.
					scopeBlock.UpdateValues();
					// Reset so that a channel unused in this capture does not keep the block from
					// an earlier read.
					datablock1 = datablock2 = datablock3 = null;
					// 0xFF marks an unused channel, so its plot and FFT checkboxes are cleared and
					// its labels emptied.
					if (scopeBlock.ch1 == 0xFF)
					{
						FFTLine1CB.IsChecked = Line1CB.IsChecked = false;
						FFTWert1TB.Text = Wert1TB.Text = "";
					}
					else
					{
						FFTLine1CB.IsChecked = Line1CB.IsChecked = true;
						datablock1 = umsr_data.MainPMSystem.BlockList[scopeBlock.ch1];
						if (datablock1 != null)
							FFTWert1TB.Text = Wert1TB.Text = datablock1.NameIdText;
					}
					if (scopeBlock.ch2 == 0xFF)
					{
						FFTLine2CB.IsChecked = Line2CB.IsChecked = false;
						FFTWert2TB.Text = Wert2TB.Text = "";
					}
					else
					{
						FFTLine2CB.IsChecked = Line2CB.IsChecked = true;
						datablock2 = umsr_data.MainPMSystem.BlockList[scopeBlock.ch2];
						if (datablock2 != null)
							FFTWert2TB.Text = Wert2TB.Text = datablock2.NameIdText;
					}
					if (scopeBlock.ch3 == 0xFF)
					{
						FFTLine3CB.IsChecked = Line3CB.IsChecked = false;
						FFTWert3TB.Text = Wert3TB.Text = "";
					}
					else
					{
						FFTLine3CB.IsChecked = Line3CB.IsChecked = true;
						datablock3 = umsr_data.MainPMSystem.BlockList[scopeBlock.ch3];
						if (datablock3 != null)
							FFTWert3TB.Text = Wert3TB.Text = datablock3.NameIdText;
					}

					// The trigger time becomes the base that each sample's dt is offset from.
					startant0 = tc_conv.GetDateTimeFromUMSRTimeCode(scopeBlock.TrgTime);
					TitelTB.Text = string.Format((string)FindResource("Text_170413_142450"), scopeBlock.NameIdText, startant0.ToLongTimeString());
					NumValues = scopeBlock.MessValueCount;
				}
			}
			int cnt = 0;
			datalist = new List<ScopeData>();

			// read raw data
			binSRAMReadData = umsr_data.MainPMSystem.command.SystemBinReadConfig("2", "0", (16 * NumValues).ToString());

			if (binSRAMReadData != null)
			{
				// Each record is a 32-bit microsecond counter followed by three floats. The loop
				// runs only while a full record remains, so 40 bytes give two records and the last
				// 8 bytes are ignored.
				while (binSRAMReadData.Length >= zz + 16)
				{
					ScopeData spd = new ScopeData();

					UInt32 utcd = BitConverter.ToUInt32(binSRAMReadData, zz);
					zz += 4;
					// The first record's counter becomes the zero point, so utime is relative to
					// the first sample.
					if (utstart == 0)
						utstart = utcd;
					spd.nr = cnt++;
					// The subtraction is unsigned, so a counter that wraps once between the first
					// sample and this one still gives the elapsed count.
					spd.utime = utcd - utstart;
					// Microseconds are converted to seconds. A utime of 2500 gives 0.0025 s after
					// the trigger.
					spd.dt = startant0.AddSeconds(spd.utime / 1000000.0);
					spd.v1 = BitConverter.ToSingle(binSRAMReadData, zz);
					zz += 4;
					spd.v2 = BitConverter.ToSingle(binSRAMReadData, zz);
					zz += 4;
					spd.v3 = BitConverter.ToSingle(binSRAMReadData, zz);
					zz += 4;
					datalist.Add(spd);
				}
			}

			UpdateDataSources();
		}

		private void UpdateDataSources()
		{
			// Runs first because the statistics below read the bin 0 magnitudes that DoFFT stores
			// in fftdc.
			DoFFT();

			statdatalist = new List<StatData>();
			statdatalist.Add(new StatData());
			statdatalist.Add(new StatData());
			statdatalist.Add(new StatData());

			statdatalist[0].SetData(datalist.Select(b => b.v1).ToList(), 8);
			statdatalist[1].SetData(datalist.Select(b => b.v2).ToList(), 8);
			statdatalist[2].SetData(datalist.Select(b => b.v3).ToList(), 8);
			statdatalist[0].meanfft = fftdc.c1;
			statdatalist[1].meanfft = fftdc.c2;
			statdatalist[2].meanfft = fftdc.c3;
			// Channels without a block get a resource name, the format "F5" and a blank unit.
			statdatalist[0].Name = datablock1 != null ? datablock1.NameIdText : (string)FindResource("Text_170413_142502");
			statdatalist[1].Name = datablock2 != null ? datablock2.NameIdText : (string)FindResource("Text_170413_142514");
			statdatalist[2].Name = datablock3 != null ? datablock3.NameIdText : (string)FindResource("Text_170413_142522");
			statdatalist[0].Format = datablock1 != null ? datablock1.Format : "F5";
			statdatalist[1].Format = datablock2 != null ? datablock2.Format : "F5";
			statdatalist[2].Format = datablock3 != null ? datablock3.Format : "F5";
			statdatalist[0].Unit = datablock1 != null ? datablock1.Unit : " ";
			statdatalist[1].Unit = datablock2 != null ? datablock2.Unit : " ";
			statdatalist[2].Unit = datablock3 != null ? datablock3.Unit : " ";
			StaItems.ItemsSource = statdatalist;

			// Each line gets its own source over the same list, with utime on x and one channel on
			// y.
			source_values1 = new ObservableDataSource<ScopeData>(datalist);
			source_values1.SetXMapping(p => p.utime);
			source_values1.SetYMapping(p => p.v1);
			Line1.DataSource = source_values1;

			source_values2 = new ObservableDataSource<ScopeData>(datalist);
			source_values2.SetXMapping(p => p.utime);
			source_values2.SetYMapping(p => p.v2);
			Line2.DataSource = source_values2;

			source_values3 = new ObservableDataSource<ScopeData>(datalist);
			source_values3.SetXMapping(p => p.utime);
			source_values3.SetYMapping(p => p.v3);
			Line3.DataSource = source_values3;

			// The three spectrum lines share fftdatalist, with frequency on x.
			fftsource_values1 = new ObservableDataSource<FFTData>(fftdatalist);
			fftsource_values1.SetXMapping(p => p.f);
			fftsource_values1.SetYMapping(p => p.c1);
			FFTLine1.DataSource = fftsource_values1;
			fftsource_values2 = new ObservableDataSource<FFTData>(fftdatalist);
			fftsource_values2.SetXMapping(p => p.f);
			fftsource_values2.SetYMapping(p => p.c2);
			FFTLine2.DataSource = fftsource_values2;
			fftsource_values3 = new ObservableDataSource<FFTData>(fftdatalist);
			fftsource_values3.SetXMapping(p => p.f);
			fftsource_values3.SetYMapping(p => p.c3);
			FFTLine3.DataSource = fftsource_values3;

			scopeDataDataGrid.ItemsSource = datalist;
			CreateNumerikDataGrid();

			// Runs after the sources are assigned so the viewport covers the new data.
			FitToView();
		}

		private void Window_Closed(object sender, EventArgs e)
		{
			umsr_data.getInstance().CloseScopeWindow();
		}

		private void ReadDataBtn_Click(object sender, RoutedEventArgs e)
		{
			ReadData();
		}

		private void Line1CB_Click(object sender, RoutedEventArgs e)
		{
			FitToView();
		}

		public void FitToView()
		{
			_ = CurrentPlotter.Viewport.Visible;
			// An empty list returns early, because Max and Min would throw on it.
			if (datalist.Count == 0)
				return;
			double vmax = 0;
			double vmin = 0;
			// While this is true, the next visible line sets the range outright; later lines can
			// only widen it. If no line is visible, vmin and vmax stay 0.
			bool firstdone = true;
			if (Line1.Visibility == Visibility.Visible)
			{
				if (firstdone)
				{
					vmax = datalist.Max(b => b.v1);
					vmin = datalist.Min(b => b.v1);
					firstdone = false;
				}
				else
				{
					if (vmax < datalist.Max(b => b.v1))
						vmax = datalist.Max(b => b.v1);
					if (vmin > datalist.Min(b => b.v1))
						vmin = datalist.Min(b => b.v1);
				}
			}
			if (Line2.Visibility == Visibility.Visible)
			{
				if (firstdone)
				{
					vmax = datalist.Max(b => b.v2);
					vmin = datalist.Min(b => b.v2);
					firstdone = false;
				}
				else
				{
					if (vmax < datalist.Max(b => b.v2))
						vmax = datalist.Max(b => b.v2);
					if (vmin > datalist.Min(b => b.v2))
						vmin = datalist.Min(b => b.v2);
				}
			}
			if (Line3.Visibility == Visibility.Visible)
			{
				if (firstdone)
				{
					vmax = datalist.Max(b => b.v3);
					vmin = datalist.Min(b => b.v3);
					firstdone = false;
				}
				else
				{
					if (vmax < datalist.Max(b => b.v3))
						vmax = datalist.Max(b => b.v3);
					if (vmin > datalist.Min(b => b.v3))
						vmin = datalist.Min(b => b.v3);
				}
			}
			// Adds a 5% margin above and below. vmin = -1 and vmax = 3 give an offset of 0.2, so y
			// starts at -1.2 with height 4.4.
			double viewoffset = (vmax - vmin) * 0.05;
			double umax = datalist.Max(b => b.utime);

			try
			{
				// x starts at -5% of the last time and the width is 110%, leaving 5% on each side.
				// umax = 10000 gives x from -500 to 10500. If the rectangle cannot be built from
				// these values, a message box is shown instead.
				CurrentPlotter.Viewport.Visible = new Microsoft.Research.DynamicDataDisplay.DataRect(umax * -0.05, vmin - viewoffset, umax + umax * 0.1, (vmax - vmin) + 2 * viewoffset);
			}
			catch (Exception)
			{
				MessageBox.Show("Fehlerhafte Daten!");
			}
		}

		public void CreateNumerikDataGrid()
		{
			// Columns and source are cleared first, so a rebuild after filtering does not stack
			// columns.
			NumericDataGrid.Columns.Clear();
			NumericDataGrid.ItemsSource = null;
			if (datalist == null || datalist.Count == 0)
				return;
			System.Windows.Controls.DataGridTextColumn tb1 = new System.Windows.Controls.DataGridTextColumn()
			{
				IsReadOnly = true,
				Header = (string)FindResource("Text_170413_142551"),
				Binding = new System.Windows.Data.Binding("nr")
			};
			NumericDataGrid.Columns.Add(tb1);

			tb1 = new System.Windows.Controls.DataGridTextColumn()
			{
				IsReadOnly = true,
				Header = (string)FindResource("Text_170413_142634"),
				Binding = new System.Windows.Data.Binding("dt")
			};
			NumericDataGrid.Columns.Add(tb1);
			tb1 = new System.Windows.Controls.DataGridTextColumn()
			{
				IsReadOnly = true,
				Header = (string)FindResource("Text_170413_142644"),
				Binding = new System.Windows.Data.Binding("utime")
			};
			NumericDataGrid.Columns.Add(tb1);

			// Each channel column is coloured by the range of its own values. Without a block it
			// uses "F8" and no unit, which differs from the statistics default.
			NumericDataGrid.Columns.Add(NewDataGridColorColumn(datablock1 == null ? (string)FindResource("Text_170413_142502") : datablock1.NameIdText, "v1", datalist.Min(b => b.v1), datalist.Max(b => b.v1), datablock1 == null ? "F8" : datablock1.Format, datablock1 == null ? "" : datablock1.Unit));
			NumericDataGrid.Columns.Add(NewDataGridColorColumn(datablock2 == null ? (string)FindResource("Text_170413_142514") : datablock2.NameIdText, "v2", datalist.Min(b => b.v2), datalist.Max(b => b.v2), datablock2 == null ? "F8" : datablock2.Format, datablock2 == null ? "" : datablock2.Unit));
			NumericDataGrid.Columns.Add(NewDataGridColorColumn(datablock3 == null ? (string)FindResource("Text_170413_142522") : datablock3.NameIdText, "v3", datalist.Min(b => b.v3), datalist.Max(b => b.v3), datablock3 == null ? "F8" : datablock3.Format, datablock3 == null ? "" : datablock3.Unit));
			NumericDataGrid.ItemsSource = datalist;
		}

		/// <summary>
		/// Builds a read-only column whose cell background comes from ValueToColorBruschConverter,
		/// scaled to the given min and max. Text is dark blue and shown with the channel's format
		/// and unit.
		/// </summary>
		private System.Windows.Controls.DataGridTextColumn NewDataGridColorColumn(string header, string prop, double minimum, double maximum, string Format, string Unit)
		{
			System.Windows.Media.SolidColorBrush BrushBlue = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.DarkBlue);

			System.Windows.Controls.DataGridTextColumn tb1 = new System.Windows.Controls.DataGridTextColumn()
			{
				IsReadOnly = true,
				Header = header,
				MinWidth = 120
			};

			System.Windows.Setter BackgroundColorSetter = new System.Windows.Setter(System.Windows.Controls.DataGridCell.BackgroundProperty,
				new System.Windows.Data.Binding()
				{
					Path = new System.Windows.PropertyPath(prop),
					Converter = new ValueToColorBruschConverter()
					{
						min = minimum,
						max = maximum
					},
				});

			System.Windows.Style cellStyle = new System.Windows.Style(typeof(System.Windows.Controls.DataGridCell));
			cellStyle.Setters.Add(BackgroundColorSetter);

			System.Windows.Setter fgcSetter = new System.Windows.Setter(System.Windows.Controls.DataGridCell.ForegroundProperty, BrushBlue);
			cellStyle.Setters.Add(fgcSetter);
			tb1.CellStyle = cellStyle;

			// Doubled braces give a literal brace. Format "F3" and unit "V" make "{0:F3} V", so
			// 1.23456 shows as "1.235 V".
			tb1.Binding = new System.Windows.Data.Binding()
			{
				Path = new System.Windows.PropertyPath(prop),
				StringFormat = string.Format("{{0:{0}}} {1}", Format, Unit)
			};

			return tb1;
		}

		/// <summary>
		/// Centred moving average over w samples. With fewer than w samples it returns and leaves
		/// the data unchanged.
		/// </summary>
		public void FilterData(int w)
		{
			if (datalist.Count < w)
				return;
			List<ScopeData> xx = new List<ScopeData>();
			for (int i = 0; i < datalist.Count; i++)
			{
				ScopeData tmp = new ScopeData()
				{
					nr = datalist[i].nr,
					dt = datalist[i].dt,
					utime = datalist[i].utime
				};
				// The first w/2 records all get the mean of the first w samples. With w = 5 and 10
				// samples, records 0 and 1 use samples 0 to 4.
				if (i < w / 2)
				{
					for (int j = 0; j < w; j++)
					{
						tmp.v1 += datalist[j].v1;
						tmp.v2 += datalist[j].v2;
						tmp.v3 += datalist[j].v3;
					}
				}
				else
				if (i >= datalist.Count - w / 2)
				{
					for (int j = datalist.Count - w; j < datalist.Count; j++)
					{
						tmp.v1 += datalist[j].v1;
						tmp.v2 += datalist[j].v2;
						tmp.v3 += datalist[j].v3;
					}
				}
				else
				{
					// Sums from i - w/2 to i + w/2. For the odd widths the buttons pass, that is
					// exactly w samples; record 4 with w = 5 uses samples 2 to 6.
					for (int j = i - w / 2; j <= i + w / 2; j++)
					{
						tmp.v1 += datalist[j].v1;
						tmp.v2 += datalist[j].v2;
						tmp.v3 += datalist[j].v3;
					}
				}
				tmp.v1 /= w;
				tmp.v2 /= w;
				tmp.v3 /= w;
				xx.Add(tmp);
			}
			// The result replaces the current list, so pressing a filter again smooths the already
			// smoothed data.
			datalist = xx;
			UpdateDataSources();
		}

		private void Filter1Btn_Click(object sender, RoutedEventArgs e)
		{
			FilterData(5);
		}

		private void Filter2Btn_Click(object sender, RoutedEventArgs e)
		{
			FilterData(11);
		}

		private void Filter3Btn_Click(object sender, RoutedEventArgs e)
		{
			FilterData(21);
		}

		public void DoFFT()
		{
			// Fewer than 5 samples returns early, leaving fftdatalist and fftdc as they were.
			if (datalist == null || datalist.Count < 5)
			{ return; }

			fftdatalist = new List<FFTData>();

			var ft = new FFT();
			// One FFT instance, sized to the sample count, is reused for all three channels.
			ft.Initialize((uint)datalist.Count, 0);
			Complex[] c = ft.Execute(datalist.Select(b => b.v1).ToArray());
			Complex[] d = ft.Execute(datalist.Select(b => b.v2).ToArray());
			Complex[] e = ft.Execute(datalist.Select(b => b.v3).ToArray());

			// The sample period is taken from the spacing of samples 1 and 2, converted from
			// microseconds to seconds. 100 µs gives sp = 0.0001, so a rate of 10000 is passed in.
			var sp = (datalist[2].utime - datalist[1].utime) / 1000000.0;
			var w = ft.FrequencySpan(1 / sp);
			// Bin 0 is kept apart as the per-channel value for the statistics. The loop starts at
			// 1, so bin 0 is not plotted.
			fftdc.c1 = c[0].Magnitude;
			fftdc.c2 = d[0].Magnitude;
			fftdc.c3 = e[0].Magnitude;
			for (int i = 1; i < c.Length; i++)
			{
				FFTData fftd = new FFTData
				{
					c1 = c[i].Magnitude,
					c2 = d[i].Magnitude,
					c3 = e[i].Magnitude,
					f = Math.Round(w[i], 2)
				};
				fftdatalist.Add(fftd);
			}
			fftDataDataGrid.ItemsSource = fftdatalist;
		}

		private string GetSaveFileName()
		{
			SaveFileDialog saveFileDialog1 = new SaveFileDialog()
			{
				FileName = "scope",
				DefaultExt = ".csv",
				Filter = "Text documents (.csv)|*.csv"
			}; // Default file name

			bool? result = saveFileDialog1.ShowDialog();
			// A cancelled or closed dialog returns null, and the callers then stop.
			if (result == null || !(bool)result)
				return null;
			// An existing file is deleted before the caller opens its writer.
			if (System.IO.File.Exists(saveFileDialog1.FileName))
			{
				System.IO.File.Delete(saveFileDialog1.FileName);
			}
			return saveFileDialog1.FileName;
		}

		private void ExportBtn_Click(object sender, RoutedEventArgs e)
		{
			// Needs at least 5 records, the same minimum DoFFT uses.
			if (datalist == null || datalist.Count < 5)
				return;
			string filename = GetSaveFileName();
			if (filename == null)
				return;

			using (System.IO.StreamWriter w = new System.IO.StreamWriter(filename))
			{
				StringBuilder t = new StringBuilder();
				t.Append(@"""Zeit"";").Append(@"""ustime"";").Append(@"""Wert1"";").Append(@"""Wert2"";").Append(@"""Wert3"";");
				w.WriteLine(t.ToString());
				foreach (ScopeData item in datalist)
				{
					t.Clear();
					// Values use the current culture's default formatting, and each row ends with
					// a separator to match the header.
					t.AppendFormat(@"{0};{1};{2};{3};{4};", item.dt, item.utime, item.v1, item.v2, item.v3);
					w.WriteLine(t.ToString());
				}
			}
		}

		private void FFTExportBtn_Click(object sender, RoutedEventArgs e)
		{
			// Skipped when fewer than 5 spectrum rows exist.
			if (fftdatalist == null || fftdatalist.Count < 5)
				return;
			string filename = GetSaveFileName();
			if (filename == null)
				return;

			using (System.IO.StreamWriter w = new System.IO.StreamWriter(filename))
			{
				StringBuilder t = new StringBuilder();
				t.Append(@"""f"";").Append(@"""Wert1"";").Append(@"""Wert2"";").Append(@"""Wert3"";");
				w.WriteLine(t.ToString());
				foreach (FFTData item in fftdatalist)
				{
					t.Clear();
					t.AppendFormat(@"{0};{1};{2};{3};", item.f, item.c1, item.c2, item.c3);
					w.WriteLine(t.ToString());
				}
			}
		}

		private void StatExportBtn_Click(object sender, RoutedEventArgs e)
		{
			// Skipped until a read has built the statistics.
			if (statdatalist == null)
				return;
			string filename = GetSaveFileName();
			if (filename == null)
				return;

			using (System.IO.StreamWriter w = new System.IO.StreamWriter(filename))
			{
				StringBuilder t = new StringBuilder();
				t.Append(@"""Name"";").Append(@"""Min"";").Append(@"""Max"";").Append(@"""Mean"";").Append(@"""Delta"";").Append(@"""Varianz"";");
				w.WriteLine(t.ToString());
				foreach (StatData item in statdatalist)
				{
					t.Clear();
					t.AppendFormat(@"{0};{1};{2};{3};{4};{5}", item.Name, item.min, item.max, item.mean, item.delta, item.varianz);
					w.WriteLine(t.ToString());
				}
			}
		}
	}
}
