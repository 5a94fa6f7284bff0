using System.Windows;
using braroVio.contr;

namespace braroVio
{
  /// <summary>
  /// Owns the one diagram designer window and the one state window of the program: shows a new
  /// one or brings the open one to the front, and forgets it when it closes.
  /// </summary>
  public class GlobalWindowHandler
  {
    private static GlobalWindowHandler m_Instance;

    public DiagramWindow dw;
    private Window statewnd;

    public static GlobalWindowHandler getInstance()
    {
      if (m_Instance == null)
        m_Instance = new GlobalWindowHandler();
      return m_Instance;
    }

    public void ShowDiagramDesignerWnd()
    {
      if (dw == null)
      {
        dw = new DiagramWindow();
        dw.Closed += (s, e) => dw = null;
        dw.Show();
      }
      else
      {
        dw.WindowState = WindowState.Normal;
        dw.Activate();
      }
    }

    /// <summary>
    /// Saves the open designer's layout on the device (used before a restart ends the process).
    /// </summary>
    public void DiagramDesignerWndSaveChange()
    {
      if (dw != null)
        dw.SaveChange();
    }

    /// <summary>
    /// The states (StateControl) in a window of their own.
    /// </summary>
    public void ShowStateWindow()
    {
      if (statewnd == null)
      {
        statewnd = new Window() { Title = "Zustandsdiagramm", Content = new StateControl() };
        statewnd.Closed += (s, e) => statewnd = null;
        statewnd.Show();
      }
      else
      {
        statewnd.WindowState = WindowState.Normal;
        statewnd.Activate();
      }
    }
  }
}
