/*
 * Dialog that lists a pmSystem's port options for multiple selection. A caller may preset
 * `sellist` with codes before showing it, and Window_Loaded ticks the entries with matching codes.
 * OK rebuilds `sellist` from the ticked entries and closes with DialogResult true. If the dialog
 * is closed another way, `sellist` keeps whatever the caller set.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using umsr_port.Controls;

namespace umsr_port.pm.controls
{
    /// <summary>
    /// Interaction logic for RemoteMultiValueSelectWindow.xaml
    /// </summary>
    public partial class RemoteMultiValueSelectWindow : Window
    {
        private pmSystem pmSys = null;
        public List<ushort> sellist = null;
        private List<PortOptionsEntry> pol = null;
        /// <summary>
        /// Without an argument, the dialog uses umsr_data.MainPMSystem.
        /// </summary>
        public RemoteMultiValueSelectWindow()
        {
            InitializeComponent();
            pmSys = umsr_data.MainPMSystem;
        }
        public RemoteMultiValueSelectWindow(pmSystem _pmsys)
        {
            InitializeComponent();
            pmSys = _pmsys;
        }

        private void OKBtn_Click(object sender, RoutedEventArgs e)
        {
            // A fresh list replaces the preset one, and its order follows the entry list, not the
            // caller's order.
            sellist = new List<ushort>();
            foreach( PortOptionsEntry poe in pol.Where((b) => {return b.IsSelected;}))
            {
                sellist.Add(poe.Code);
            }
            this.DialogResult = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            this.Title = pmSys.pminterface.ConText;
            HeaderBorder.DataContext = pmSys;
            pol = new PortOptionsEntryList(pmSys);
            if(sellist != null)
            {
                foreach(ushort s in sellist)
                {
                    // Preset codes with no matching entry are skipped; a duplicated code just
                    // selects the same entry again.
                    PortOptionsEntry poe = pol.Where((b) => { return b.Code == s; }).FirstOrDefault();
                    if(poe != null)
                    {
                        poe.IsSelected = true;
                    }
                }
            }
            entryDataGrid.ItemsSource = pol;
        }
    }
}
