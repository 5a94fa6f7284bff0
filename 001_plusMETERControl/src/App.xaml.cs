using System.Windows;

namespace plusMETER_Control
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
