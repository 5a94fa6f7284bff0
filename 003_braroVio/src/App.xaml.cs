using System;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Windows;
using umsr_port;

namespace braroVio
{
  /// <summary>
  /// Start of the configuration program. Forms: braroVio.exe TCP&lt;ip&gt;, COM3, none (connection
  /// dialog), Ctrl held (last connection); MainWindow reads them. A BLOCK&lt;n&gt; argument starts the
  /// block configurator Window_modulconfig alone instead (TCP&lt;ip&gt; BLOCK&lt;n&gt;, its own reading).
  /// </summary>
  public partial class App : Application
  {
    /// <summary>
    /// The language that the Sprache menu stores in umsr_data is applied here, so it takes effect
    /// at the next start (HelpControl reads the current culture).
    /// </summary>
    protected override void OnStartup(StartupEventArgs e)
    {
      CultureInfo culture = new CultureInfo(umsr_data.getInstance().Language);
      Thread.CurrentThread.CurrentCulture = culture;
      Thread.CurrentThread.CurrentUICulture = culture;
      CultureInfo.DefaultThreadCurrentCulture = culture;
      CultureInfo.DefaultThreadCurrentUICulture = culture;
      if (Environment.GetCommandLineArgs().Skip(1).Any(a => a.Contains("BLOCK")))
        StartupUri = new Uri("contr/Window_modulconfig.xaml", UriKind.Relative);
      base.OnStartup(e);
    }
  }
}
