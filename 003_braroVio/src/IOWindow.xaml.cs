using System.Windows;

namespace braroVio
{
  /// <summary>
  /// The hardware IO page (IOHardwareControl) in a window of its own.
  /// </summary>
  public partial class IOWindow : Window
  {
    public IOWindow()
    {
      InitializeComponent();
    }
  }
}
