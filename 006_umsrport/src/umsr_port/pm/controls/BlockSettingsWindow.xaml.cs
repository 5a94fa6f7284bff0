using System.Windows;
using System.Windows.Controls;
using umsr_port.pm;

namespace umsr_port.pm.controls
{
    /// <summary>
    /// Interaktionslogik für BlockSettingsWindow.xaml
    /// </summary>
    public partial class BlockSettingsWindow : Window
    {
        /// <summary>
        /// Forwards to the inner control, which InitializeComponent creates. It can be set right
        /// after construction.
        /// </summary>
        public pmBlock block { 
            get
            {
                return this.blockSettingsCtrl.block;
            }
            set
            {
                this.blockSettingsCtrl.block = value;
            }
        }

        /// <summary>
        /// Flag, ob der Nutzer Änderungen an der PortTyp-Anzahl vornehmen darf.
        /// (Bei Analogsensoren auf False setzen.)
        /// </summary>
        public bool CanTypEdit { 
            // Forwarded to the inner control, which applies the restriction.
            get
            {
                return this.blockSettingsCtrl.CanTypEdit;
            }
            set
            {
                this.blockSettingsCtrl.CanTypEdit = value;
            }
        }

        /// <summary>
        /// Flag, ob der Nutzer Änderungen an der Sensorfunktionalität vornehmen darf.
        /// (Bei Analogsensoren auf False setzen.)
        /// </summary>
        public bool CanFuncEdit
        {
            get
            {
                return blockSettingsCtrl.CanFuncEdit;
            }
            set
            {
                blockSettingsCtrl.CanFuncEdit = value;
            }
        }

        public BlockSettingsWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {

        }

        private void OkBtn_Click(object sender, RoutedEventArgs e)
        {
            // UpdateBlock runs first because setting DialogResult closes a window shown with
            // ShowDialog. Setting it on a window opened with Show throws
            // InvalidOperationException.
            UpdateBlock();
            this.DialogResult = true;
        }

        public void UpdateBlock()
        {

        }
    }
}
