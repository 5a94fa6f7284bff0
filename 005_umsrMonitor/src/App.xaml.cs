using System.Windows;

namespace umsr_Monitor
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
