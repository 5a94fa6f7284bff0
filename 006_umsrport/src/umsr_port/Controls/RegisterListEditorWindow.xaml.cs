/*
 * Lets a RegisterList be edited in a window. Once loaded, the window hands the list to the
 * XAML-declared "iCRegDescViewSource" as its Source, and when it closes it calls Save on that
 * list.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Data;
using umsr_port.system;

namespace umsr_port.Controls
{
    using umsr_port.pmsystem;

    /// <summary>
    /// Interaktionslogik für RegisterListEditorWindow.xaml
    /// </summary>
    public partial class RegisterListEditorWindow : Window
    {
        /// <summary>
        /// The caller must set this before the window is shown: Window_Loaded binds it and
        /// Window_Closing calls Save on it.
        /// </summary>
        public RegisterList RegisterList;

        public RegisterListEditorWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            System.Windows.Data.CollectionViewSource iCRegDescViewSource = ((System.Windows.Data.CollectionViewSource)(this.FindResource("iCRegDescViewSource")));
            // Laden Sie die Daten durch Festlegen der CollectionViewSource.Source-Eigenschaft:

            iCRegDescViewSource.Source = this.RegisterList;
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            this.RegisterList.Save();
        }
    }
}
