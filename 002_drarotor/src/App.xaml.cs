using System.Windows;

namespace drarotor
{
    /// <summary>
    /// App
    /// </summary>
    public partial class App : Application
    {
    }
}
