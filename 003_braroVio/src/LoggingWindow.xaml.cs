using System;
using System.Windows;
using System.Windows.Controls;
using umsr_port;

namespace braroVio
{
  /// <summary>
  /// Shows the main window's log control in a window of its own; on close the control goes back
  /// to where it came from.
  /// </summary>
  public partial class LoggingWindow : Window
  {
    private Panel oldParent;
    private int oldIndex;

    public LoggingWindow()
    {
      InitializeComponent();
    }

    public LogUserControl MainWindowLogControl
    {
      get { return Content as LogUserControl; }
      set
      {
        oldParent = value.Parent as Panel;
        if (oldParent != null)
        {
          oldIndex = oldParent.Children.IndexOf(value);
          oldParent.Children.Remove(value);
        }
        value.Visibility = Visibility.Visible;
        Content = value;
      }
    }

    private void Window_Closed(object sender, EventArgs e)
    {
      var ctrl = MainWindowLogControl;
      Content = null;
      if (oldParent != null && ctrl != null)
        oldParent.Children.Insert(oldIndex, ctrl);
    }
  }
}
