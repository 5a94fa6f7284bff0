/*
 * Code-behind for a WPF window that runs the generated InitializeComponent and, in Window_Loaded,
 * fetches a CollectionViewSource resource.
 */
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace drarotor
{
    /// <summary>
    /// Window1
    /// </summary>
    public partial class Window1 : Window
    {
        public Window1()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // FindResource throws if no resource with this key is in scope.
            CollectionViewSource mDDiagramLineViewSource = (CollectionViewSource)this.FindResource("mDDiagramLineViewSource");
        }
    }
}
