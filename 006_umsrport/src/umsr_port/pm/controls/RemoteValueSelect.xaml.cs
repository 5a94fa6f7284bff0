/*
 * Window that connects to a device over TCP when it loads, and lists that device's port entries
 * filtered by the remote sub-function in the function field. A double-click stores the chosen
 * entry's PortID and ValueID in selblockid and valueselect and sets DialogResult to true. function
 * must be set before the window loads, because Window_Loaded reads it; if no entry is picked,
 * selblockid stays 255 and valueselect stays 0.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using umsr_port.pm;
using umsr_port.pm.bl;

namespace umsr_port.pm.controls
{
    /// <summary>
    /// Interaktionslogik für RemoteValueSelect.xaml
    /// </summary>
    public partial class RemoteValueSelect : Window
    {
        
        public uint IpAdresse;
        
        public ushort port = 83;
        public byte selblockid = 255;
        public byte valueselect = 0;
        public pmBlock_Remote.SubFuction function = pmBlock_Remote.SubFuction.keine;
        pmInterface pminterface = null;
        public RemoteValueSelect()
        {
            this.InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // A connection is opened only when there is none yet; if InitFromOnlyTCPDialog returns
            // null, the whole application shuts down, not just this window.
            if (pminterface == null)
            {
                pminterface = pmInterface.InitFromOnlyTCPDialog();
                
                if (pminterface == null)
                {
                    MessageBox.Show("Es konte keine Verbindung zum Gerät hergestellt werden. Die Anwendung wird geschlossen.");
                    this.Close();
                    Application.Current.Shutdown();
                    return;
                }
            }

            this.Title = pminterface.ConText;
            // The interface must be a pmNetInterface, because the result of the as-cast is used
            // without a check.
            IpAdresse = (pminterface as pmNetInterface).Uint32IPAdrr;
            List<Controls.PortOptionsEntry> list = new Controls.PortOptionsEntryList(new pmSystem(pminterface));
            // Digital outputs keep boolean Merker and digital-out blocks, digital inputs keep only
            // entries with ValueID 201, both analog kinds keep every other ValueID, and any other
            // function keeps all entries.
            switch (function)
            {
                case pmBlock_Remote.SubFuction.Digital_Out:
                    list = list.Where(b => b.block.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER || b.block.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_OUT).ToList();
                    break;
                case pmBlock_Remote.SubFuction.Digital_In:
                    list = list.Where(b => b.ValueID == 201).ToList();
                    break;
                case pmBlock_Remote.SubFuction.Analog_In:
                case pmBlock_Remote.SubFuction.Analog_Out:
                    list = list.Where(b => b.ValueID != 201).ToList();
                    break;
                default:
                    list = list.ToList();
                    break;
            }
            
            entryDataGrid.ItemsSource = list;
        }

        private void entryDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var item = entryDataGrid.SelectedItem as Controls.PortOptionsEntry;
            if (item == null)
            {
                return;
            }
            this.selblockid = item.PortID;
            this.valueselect = item.ValueID;

            DialogResult = true;
        }
    }
}
