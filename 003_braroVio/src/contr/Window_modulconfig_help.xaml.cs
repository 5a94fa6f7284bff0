using System.Windows;

namespace braroVio.contr
{
  /// <summary>
  /// Usage of the stand-alone block configurator (Window_modulconfig), shown when it is started
  /// without its two arguments.
  /// </summary>
  public partial class Window_modulconfig_help : Window
  {
    public Window_modulconfig_help()
    {
      InitializeComponent();
    }
  }
}
