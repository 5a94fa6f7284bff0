/*
 * Polls a measuring device over UDP on each tick of a timer and turns every parsed reading into a
 * Messwert. Each Messwert is handed to the LoggerConfig singleton and buffered for the database.
 * Buffered readings are averaged in a cascade: raw readings become a first-level mean, those means
 * become the next level, and so on, each time its configured interval has passed. Readings whose
 * event column changes are kept separately. All pending rows go to SQLite through xLogDBTools
 * every 100 readings and when the window is closed with the right code. Window_Loaded must run
 * first: it connects from the command line, loads the configuration, then wires the timers and the
 * server.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SQLite;
using System.Diagnostics;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using umsr_port;
using umsr_port.pm;
using solrenix_lib;

namespace solrenix
{
   public partial class MainWindow : Window, INotifyPropertyChanged
   {
      /// <summary>
      /// Skips raising the event when no binding has subscribed, so setting a property before the
      /// UI is bound is harmless.
      /// </summary>
      protected virtual void OnPropertyChanged( PropertyChangedEventArgs e )
      {
         if( PropertyChanged != null )
         {
            PropertyChanged( this, e );
         }
      }
      public event PropertyChangedEventHandler PropertyChanged;

      /// <summary>
      /// The timer's IsEnabled flag is the only stored state. The setter mirrors it into
      /// LoggerConfig, rebuilds the title and background, and on enable logs a first reading at
      /// once instead of waiting one interval.
      /// </summary>
      public bool LogEnable
      {
         get
         {
            return datalog_timer.IsEnabled;
         }
         set
         {
            // Enabling is ignored without a notification while the configuration is not
            // initialised, so the checkbox binding stays on false.
            if( value == true && LoggerConfig.getInstance().IsInit == false ) return;


            datalog_timer.IsEnabled = value;
            LoggerConfig.getInstance().LogEnable = value;
            OnPropertyChanged( new PropertyChangedEventArgs( "LogEnable" ) );
            Title = "-" + LoggerConfig.getInstance().FileName;
            if ( datalog_timer.IsEnabled == true )
            {
               Title += " RUN";
               Background = new SolidColorBrush( Color.FromRgb( 220, 255, 229 ) );
               datalog_timer_Tick( null, null ); // gleich den ersten Wert loggen
            }
            else
            {
               Title += " STOP";
               Background = new SolidColorBrush( Colors.LightGray );
            }
         }
      }

      private bool _iscon;
      /// <summary>
      /// Raises PropertyChanged on every set, even when the value is unchanged; each timer tick
      /// sets it from whether the reading parsed.
      /// </summary>
      public bool IsConnected
      {
         get
         {
            return _iscon;
         }
         set
         {
            _iscon = value;
            OnPropertyChanged( new PropertyChangedEventArgs( "IsConnected" ) );
         }
      }

      #region Verbindungsspezifische Eigenschaften
      /// <summary>
      /// Drives sampling; its Interval is kept equal to LoggerConfig.Interval in milliseconds by
      /// MainWindow_PropertyChanged.
      /// </summary>
      private DispatcherTimer datalog_timer = new DispatcherTimer();
      /// <summary>
      /// Fires every 20 minutes for the optional device clock sync.
      /// </summary>
      private DispatcherTimer talsaLixUpdateTimer = new DispatcherTimer();
      public pmInterface pminterface;
      /// <summary>
      /// Time of the last raw-data cleanup; starting at window creation means the first cleanup
      /// also waits the full period checked in datalog_timer_Tick.
      /// </summary>
      private DateTime lastservicedt = DateTime.Now;

      #endregion

      #region LoggerSpezifische Eigenschaften

      public string LastLogEntry = "";
      /// <summary>
      /// Serialises ReadLogValuesbyUDP so two reads never share the device exchange at once.
      /// </summary>
      private object lockob = new object();
      /// <summary>
      /// Last averaging time of each cascade level, compared in seconds against the matching
      /// LoggerConfig interval.
      /// </summary>
      private DateTime Update40secTime = DateTime.Now;
      private DateTime Update5minTime = DateTime.Now;
      private DateTime Update20minTime = DateTime.Now;
      private DateTime Update3hTime = DateTime.Now;

      /// <summary>
      /// Inputs waiting for the next mean of each level; CreateMean empties a list after averaging
      /// it.
      /// </summary>
      List<Messwert> sec40list = new List<Messwert>();
      List<Messwert> min5list = new List<Messwert>();
      List<Messwert> min20list = new List<Messwert>();
      List<Messwert> min180list = new List<Messwert>();
      private HttpClient _httpClient;
      /// <summary>
      /// Readings added since the last database write.
      /// </summary>
      private int count;
      /// <summary>
      /// Previous reading, used to detect a change in the event column.
      /// </summary>
      private Messwert prev_mw;
      /// <summary>
      /// Rows pending for the tables mv, dmv, wmv, mmv, ymv and emv, written and cleared together
      /// by WriteAllDataToDB.
      /// </summary>
      private List<Messwert> mv_temp_list = new List<Messwert>();
      private List<Messwert> dmv_temp_list = new List<Messwert>();
      private List<Messwert> wmv_temp_list = new List<Messwert>();
      private List<Messwert> mmv_temp_list = new List<Messwert>();
      private List<Messwert> ymv_temp_list = new List<Messwert>();
      private List<Messwert> emv_temp_list = new List<Messwert>();

      #endregion


      public MainWindow()
      {
         InitializeComponent();
      }

      private void Window_Loaded( object sender, RoutedEventArgs e )
      {
         #region Windowsspezifische Eigenschaften
         Icon = new BitmapImage(new Uri("pack://application:,,,/img/talsalix_42_dblog.ico"));

         talsaLixLabel.Visibility = Visibility.Visible;
         DorvinixLabel.Visibility = Visibility.Hidden;
         string title = "";
         //e.g.   -TCP192.168.1.6
         string[] commargs = Environment.GetCommandLineArgs();

         // Bound before the first MsgLog call so the start messages and parameter list appear in
         // the protocol list.
         protokollLB.ItemsSource = MsgLog.getInstance().LogList;

         MsgLog.Log( "Logger Start" );
         MsgLog.Log( "Parameteranzahl: " + commargs.Length );
         for( int i = 0; i < commargs.Length; i++ )
         {
            MsgLog.Log( String.Format( "Parameter {0}:\t {1}", i + 1, commargs[ i ] ) );
         }
         #endregion

         #region --Verbindung herstellen--
         try
         {
            if( commargs.Length > 1 )
            {

               // The pattern case matches any argument containing "TCP"; any other first argument
               // leaves pminterface null and leads to the failure message below.
               switch( commargs[ 1 ] )
               {
                  case var x when x.IndexOf( "TCP" ) > -1:
                     {
                        // Verbindung per TCP herstellen
                        var ip = commargs[ 1 ].Substring( 3, commargs[ 1 ].Length - 3 );
                        MsgLog.Log( "TCP Verbindung herstellen über IP: " + ip );
                        pminterface = pmInterface.InitFromIP( ip );
                        break;
                     }
               }

               // A null interface, whether from InitFromIP or from no matching case, takes the
               // failure branch.
               if( pminterface != null )
               {
                  IsConnected = true;
                  MsgLog.Log( "Verbindung zum Gerät erfolgreich aufgebaut" );
                  Title = title;

                  MsgLog.Log( "RemoteConfig Option gesetzt, versuche die Loggerkonfiguration vom Gerät zu lesen." );
                  // The remote flag is set before the first LoggerConfig.getInstance call that
                  // receives the interface.
                  globalsettings.getInstance().RemoteConfig = true;
                  var ls = LoggerConfig.getInstance( pminterface );
                  if( ls.IsInit == true )
                  {
                     MsgLog.Log( "Loggerkonfiguration erfolgreich eingelesen." );
                  }
                  else
                  {
                     MsgLog.Log( "Fehler beim lesen der Loggerkonfiguration. Noch keine vorhanden?" );
                     // On No, the device IP is stored as Interface so ReadLogValuesbyUDP still has
                     // an address; the cast relies on the TCP case being the only one that sets
                     // pminterface here.
                     if( MessageBox.Show( "Fehler beim lesen der Loggerkonfiguration. Noch keine vorhanden? Jetzt Standardkonfiguration erstellen?", "Standardwerte setzen?", MessageBoxButton.YesNo, MessageBoxImage.Question ) == MessageBoxResult.Yes )
                     {
                        MsgLog.Log( "Standardkonfiguration wird jetzt gesetzt." );
                        ls.ReadLoggerConfigFromDevice( );
                     }
                     else
                     {
                        LoggerConfig.getInstance().Interface = ( pminterface as pmNetInterface ).IPAdresse;
                        MsgLog.Log( "Fehlerhafte Konfiguration!!!,  Einstellungen Prüfen." );
                     }
                  }
               }
               else
               {
                  MsgLog.Log( "Verbindungsaufbau fehlgeschlagen." );
                  MessageBox.Show( "Verbindungsaufbau fehlgeschlagen. (Details im Protokoll.)" );
               }
            }
         }
         catch( Exception ex )
         {
            // Any connection error is only logged; loading continues, so the timers and bindings
            // below are set up even without a device.
            MsgLog.Log( ex.ToString() );
         }
         #endregion


         #region  spezifische Eigenschaften
         Menu1SP.DataContext = this;

         // Taken once here; later changes arrive through the PropertyChanged subscription below.
         datalog_timer.Interval = TimeSpan.FromMilliseconds( LoggerConfig.getInstance().Interval );
         datalog_timer.Tick += new EventHandler( datalog_timer_Tick );


         talsaLixUpdateTimer.Interval = TimeSpan.FromMinutes( 20 );
         talsaLixUpdateTimer.Tick += new EventHandler( talsaLixUpdateTimer_Tick );
         talsaLixUpdateTimer.Start();

         LoggerConfig.getInstance().PropertyChanged += new PropertyChangedEventHandler( MainWindow_PropertyChanged );
         rowListDataGrid.ItemsSource = LoggerConfig.getInstance().RowList;

         // Goes through the property so the stored state also sets title, background and the first
         // reading; a stored true stays off if the configuration is not initialised.
         LogEnable = LoggerConfig.getInstance().LogEnable;

         BordLabelSP.DataContext = LoggerConfig.getInstance();

         ServerStateBtn.DataContext = LogServer.getInstance();
         LogServer.getInstance().parent = this;


         // Restores the server state saved in the configuration.
         if( LoggerConfig.getInstance().ServerRun == true ) LogServer.getInstance().Run( true );
         #endregion
      }
     
      private void talsaLixUpdateTimer_Tick( object sender, EventArgs e )
      {
         // Sync runs only when TimeSync is set; the timer itself keeps ticking either way.
         if( LoggerConfig.getInstance().TimeSync == true )
         {
            MsgLog.Log( "Time-Sync" );
            umsr_port.pm.pmSystem.UpdateuMSRSystemDateTime( pminterface, 2 );
         }
      }

      private void MainWindow_PropertyChanged( object sender, PropertyChangedEventArgs e )
      {
         // Only Interval changes concern this window; all other LoggerConfig properties are
         // ignored.
         if( e.PropertyName == "Interval" )
         {
            datalog_timer.Interval = TimeSpan.FromMilliseconds( LoggerConfig.getInstance().Interval );
         }
      }

      /// <summary>
      /// The cutoff is now minus LoescheRohdatenNachTagen days, e.g. a setting of 30 on the 31st
      /// gives a cutoff on the 1st of that month at the same time.
      /// </summary>
      private void DeleteRawData()
      {
         //  Tages,   Wochen,   Monats,   Jahresdaten   werden NIE gelöscht, nur Rohdaten
         xLogDBTools.DeleteDataInDB( "mv", DateTime.Now.AddDays(LoggerConfig.getInstance().LoescheRohdatenNachTagen * -1));
      }

      /// <summary>
      /// Creates the HttpClient on first use and reuses it. Posts one request per column, named c0,
      /// c1 and so on. All commas are replaced by dots, so 3,5 formatted in a German culture is
      /// sent as 3.5.
      /// </summary>
      private async Task SendAsync( Messwert mv )
      {
         if(_httpClient == null)
         {
            string BaseUrl = "http://localhost:8086";
            _httpClient = new HttpClient { BaseAddress = new Uri( BaseUrl ) };
         }

         var endpoint = $"write?db={Uri.EscapeDataString( "test1" )}&precision=s";
         int i = 0;
         foreach( var data in mv.columnc )
         {
            var content = new StringContent( string.Format( @"'c{0} value={1}", i++, data ).Replace( ',', '.' ), Encoding.UTF8 );
            await _httpClient.PostAsync( endpoint, content ).ConfigureAwait( false );
         }
      }

      #region Kernteilroutinen
      /// <summary>
      /// Each tick optionally cleans raw data, reads one line, parses it, updates LoggerConfig and
      /// the connection flag, and buffers the reading if it parsed.
      /// </summary>
      private void datalog_timer_Tick( object sender, EventArgs e )
      {
         // Errors are logged and swallowed so the timer keeps ticking.
         try
         {
            // Days counts whole days, so cleanup runs only once at least two full days have
            // passed: 1 day 23 h gives 1 and is skipped.
            if( ( DateTime.Now - lastservicedt ).Days > 1 )
            {
               DeleteRawData();
               lastservicedt = DateTime.Now;
            }




            // Interface holds the device address in both modes: from the connection, or from xlogconfig.xml.
            string readbuffer = "";
            readbuffer = umsr_port.GetSocket.SocketReceive( LoggerConfig.getInstance().Interface, 81, true );

            // The text used from here on is the UDP result, which replaces the port-81 read.
            readbuffer = ReadLogValuesbyUDP();

            LastLogEntry = readbuffer;
            // Long or null buffers are not echoed into the protocol list.
            if( readbuffer != null && readbuffer.Length < 500 ) MsgLog.Log( readbuffer );

            Messwert mns = new Messwert( readbuffer );
            LoggerConfig.getInstance().UpdateValues( mns );
            MsgLog.Log( mns.ToString() );

            IsConnected = mns.isInit;

            // Only readings that parsed are buffered, averaged or written.
            if( mns.isInit == true )
            {
               InsertNewMeasureValue( mns );
            }


         }
         catch( Exception vv )
         {
            MsgLog.Log( vv.ToString() );
         }

      }
      /// <summary>
      /// Returns null when the lock is not obtained within 1500 ms, when the address does not
      /// parse, or on a send or receive timeout. It sends the ASCII command "l" to Interface on UDP
      /// port 85 and returns the reply as UTF-8 text.
      /// </summary>
      public string ReadLogValuesbyUDP()
      {
         // On this early return the finally block is not reached, so the lock is not released
         // here.
         if(!Monitor.TryEnter( lockob,1500 ))
         {
            umsr_port.Logging.getInstance().LogError( "Try Enter= False;  Com: SystemReadValuesByTCP" );
            return null;
         }
         // setup a stopwatch to time this meas operation
         Stopwatch stopwatch = new Stopwatch();
         stopwatch.Start();
         UdpClient client = new UdpClient();
         client = new UdpClient();
         client.Client.ReceiveTimeout = 250; // ab v1.7 von 1500 auf 250
         client.Client.SendTimeout = 250;

         try
         {
            string strSendingMsg = "l";
            // IPAddress.Parse throws for a host name or an empty Interface; the catch below turns
            // that into a null result.
            IPEndPoint remoteIPEndPoint = new IPEndPoint( IPAddress.Parse( LoggerConfig.getInstance().Interface ), 85 );

            byte[] SendingBuffer = Encoding.ASCII.GetBytes( strSendingMsg );
            client.Send( SendingBuffer, SendingBuffer.Length, remoteIPEndPoint );
            // Receive a message 

            // ReceiveFrom is a blocking operation
            // and will throw a SocketException if the timeout
            // expires before we receive any data.
            byte[] receivedData = client.Receive( ref remoteIPEndPoint );

            // Display the received data.
            stopwatch.Stop();
            Logging.getInstance().LogCommand( String.Format( "\t SystemReadValuesUDP:   {0,-50} \t   ok  (in {1} ms)  {2}", strSendingMsg, stopwatch.ElapsedMilliseconds, receivedData.Length ) );

            return Encoding.UTF8.GetString( receivedData, 0, receivedData.Length );
         }
         catch( Exception vv )
         {
            Console.WriteLine( vv.ToString() );
         }
         finally
         {
            // Runs on success and failure alike, closing the socket and releasing the lock taken
            // above.
            client.Close();
            Monitor.Exit( lockob );

         }
         return null;
      }

      /// <summary>
      /// Column 0 is set to the current time in ticks. Columns 1 onward are summed over the list
      /// and divided by its count. For example, values 2.0 and 4.0 in column 1 give 3.0. The casts
      /// need boxed doubles; if one throws, the error is logged, the partial result is returned and
      /// the list is not cleared.
      /// </summary>
      public Messwert CreateMean( List<Messwert> datalist )
      {
         Messwert mns2 = new Messwert();
         try
         {
            // evtl Zeitstempel dabei
            mns2[ 0 ] = DateTime.Now.Ticks;

            foreach( Messwert mns in datalist )
            {
               for( int i = 1; i < Messwert.columncount; i++ )
               {
                  mns2[ i ] = (double)mns2[ i ] + (double)mns[ i ];
               }
            }

            for( int i = 1; i < Messwert.columncount; i++ )
            {
               mns2[ i ] = (double)mns2[ i ] / datalist.Count;
            }

            // Clearing makes the next mean cover only readings added after this one.
            datalist.Clear();


         }
         catch( Exception eg )
         {
            MsgLog.Log( eg.ToString() );
         }
         return mns2;
      }

      public void InsertNewMeasureValue(Messwert mw )
      {
         // neuer Messwerte werden an die einzelnen Tabellen/Realmodels mit zugehörigem Update-Interval weitergeleitet
         mv_temp_list.Add( mw );


         // An EventColumnNr of -1 or one outside the columns turns event logging off.
         if( LoggerConfig.getInstance().EventColumnNr != -1 && LoggerConfig.getInstance().EventColumnNr < Messwert.columncount )
         {
            // The first reading always counts as an event. For event-column values 0, 0, 1, the
            // first and third readings go to emv.
            if( prev_mw == null || (double)prev_mw[ LoggerConfig.getInstance().EventColumnNr ] != (double)mw[ LoggerConfig.getInstance().EventColumnNr  ] )
            {
               emv_temp_list.Add( mw );
               Console.WriteLine( String.Format("p: {0};    c: {1}", prev_mw== null ? "null" : prev_mw[ LoggerConfig.getInstance().EventColumnNr ],  mw[ LoggerConfig.getInstance().EventColumnNr ] ) );
            }
         }

         // Updated for every reading, not only for events.
         prev_mw = mw;

         sec40list.Add( mw );
         // A level fires on the first reading after its interval in seconds is exceeded and
         // averages whatever its list holds. With a 1000 ms timer and a Tagesintervall of 300,
         // about 300 readings are averaged.
         if( ( DateTime.Now - Update40secTime ).TotalSeconds > LoggerConfig.getInstance().Tagesintervall ) // interval 20 für 20 sekunden
         {
            Update40secTime = DateTime.Now;
            //  40sec_liste  geht in die 5min_liste
            Messwert mean = CreateMean( sec40list );
            min5list.Add( mean );
            dmv_temp_list.Add( mean );
         }
         // Checked after the level above in the same call, so a mean just added to min5list is
         // already part of this average.
         if( ( DateTime.Now - Update5minTime ).TotalSeconds > LoggerConfig.getInstance().Wochenintervall ) // interval 20 für 20 sekunden
         {
            Update5minTime = DateTime.Now;
            //  5min_liste  geht in die 20min_liste
            Messwert mean = CreateMean( min5list );
            min20list.Add( mean );
            wmv_temp_list.Add( mean );
         }

         if( ( DateTime.Now - Update20minTime ).TotalSeconds > LoggerConfig.getInstance().Monatsintervall ) // interval 20 für 20 sekunden
         {
            Update20minTime = DateTime.Now;
            //  20min_liste  geht in die 3h_liste
            Messwert mean = CreateMean( min20list );
            min180list.Add( mean );
            mmv_temp_list.Add( mean );
         }
         if( ( DateTime.Now - Update3hTime ).TotalSeconds > LoggerConfig.getInstance().Jahresintervall ) // interval 20 für 20 sekunden
         {
            Update3hTime = DateTime.Now;
            //  3h_liste  geht in die Langzeit_Tabelle !!
            Messwert mean = CreateMean( min180list );
            // The top level feeds only ymv; no further list collects these means.
            ymv_temp_list.Add( mean );
         }

         // Readings are held in memory and written in batches of 100. At an interval of 1000 ms
         // that is one write about every 100 s. Closing the window with the code writes what is
         // held.
         count++;
         if( count >= 100 )
         {
            WriteAllDataToDB();
            count = 0;
         }
      }

   

      /// <summary>
      /// Tables are written in a fixed order, each followed by clearing its list. If a save throws,
      /// that list and the later ones keep their rows for the next call.
      /// </summary>
      public void WriteAllDataToDB()
      {
         xLogDBTools.SaveInDB( "mv", mv_temp_list );
         mv_temp_list.Clear();
         xLogDBTools.SaveInDB( "dmv", dmv_temp_list );
         dmv_temp_list.Clear();
         xLogDBTools.SaveInDB( "wmv", wmv_temp_list );
         wmv_temp_list.Clear();
         xLogDBTools.SaveInDB( "mmv", mmv_temp_list );
         mmv_temp_list.Clear();
         xLogDBTools.SaveInDB( "ymv", ymv_temp_list );
         ymv_temp_list.Clear();
         xLogDBTools.SaveInDB( "emv", emv_temp_list );
         emv_temp_list.Clear();
      }

      #endregion



      #region Passwortsicherungs-Routinen
      /// <summary>
      /// The configuration window opens only when the code dialog returns true and the entered code
      /// equals LoggerConfig.Passwort.
      /// </summary>
      private void LogConfigBtn_Click( object sender, RoutedEventArgs e )
      {
         CodeWindow mw = new CodeWindow();
         mw.Owner = this;
         var dr = mw.ShowDialog();
         if( dr.HasValue == true && dr.Value == true )
         {
            if( mw.code == LoggerConfig.getInstance().Passwort )
            {
               var config = new xLogConfigWindow();
               config.pminterface = pminterface;
               config.ShowDialog();
            }
            else
            {
               MessageBox.Show( "Falscher Code!" );
            }
         }
      }

      /// <summary>
      /// Stopping needs the code; starting in RunBtn_Click does not.
      /// </summary>
      private void StopBtn_Click( object sender, RoutedEventArgs e )
      {
         CodeWindow mw = new CodeWindow();
         mw.Owner = this;
         var dr = mw.ShowDialog();
         if( dr.HasValue == true && dr.Value == true )
         {
            if( mw.code == LoggerConfig.getInstance().Passwort )
            {
               LogEnable = false;
            }
            else
            {
               MessageBox.Show( "Falscher Code!" );
            }
         }
      }

      private void RunBtn_Click( object sender, RoutedEventArgs e )
      {
         LogEnable = true;
      }

      /// <summary>
      /// Closing goes ahead only with the correct code, after pending rows are written. A cancelled
      /// dialog or a wrong code falls through to e.Cancel and keeps the window open.
      /// </summary>
      private void Window_Closing( object sender, CancelEventArgs e )
      {
         CodeWindow mw = new CodeWindow();
         mw.Owner = this;
         var dr = mw.ShowDialog();
         if( dr.HasValue == true && dr.Value == true )
         {
            if( mw.code == LoggerConfig.getInstance().Passwort )
            {
               WriteAllDataToDB();
               return;
            }
            else
            {
               MessageBox.Show( "Falscher Code!" );           
            }
         }
         e.Cancel = true;
      }

      private void ClearBtn_Click(object sender, RoutedEventArgs e)
      {
         // Clears only the list shown in the window.
         MsgLog.getInstance().LogList.Clear();
      }
      #endregion


      private void ServerStateBtn_Click( object sender, RoutedEventArgs e )
      {
         // Toggles the server between running and stopped from its current IsServerRun state.
         LogServer.getInstance().Run(!LogServer.getInstance().IsServerRun );
      }
   }
}
