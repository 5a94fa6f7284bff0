/*
 * Shows, in a WPF user control, the registers of one group. On load, the group name comes from
 * Tag, is shown as the title, and selects the matching entries from the data context block's
 * register list. Buttons on each row read or write that row's register. Becoming visible or
 * pressing refresh reads every listed register. All of these calls use the block's Id.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using umsr_port;
using umsr_port.system;

namespace braroVio.iopropertycontrol
{
    public partial class RegisterListCtrl
    {
        #region Private Fields

        /// <summary>
        /// Stays null until Loaded finds both a Tag and a pmBlock_ATM90_In data context. After that
        /// it holds only registers whose Gruppe matches the title.
        /// </summary>
        private List<ICRegDesc> listofregdesc;

        #endregion Private Fields

        #region Public Constructors

        public RegisterListCtrl()
        {
            InitializeComponent();
        }

        #endregion Public Constructors

        #region Private Methods

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            if (Tag is null) return;

            TitrlTB.Text = Tag.ToString();
            var pmblock = DataContext as pmBlock_ATM90_In;
            if (pmblock is null) return;

            // The filter compares against the title text just set from Tag. C# string equality is
            // case-sensitive, so a Tag of "adc" will not match a Gruppe of "ADC", and the grid
            // stays empty.
            listofregdesc = pmblock.RegisterList.register.Where(b => b.Gruppe == TitrlTB.Text).ToList();
            iCRegDescDataGrid.ItemsSource = listofregdesc;
        }

        private void ReadRegBtn_Click(object sender, RoutedEventArgs e)
        {
            var pmblock = DataContext as pmBlock_ATM90_In;
            if (pmblock is null) return;

            // Each row's button inherits that row's ICRegDesc as its DataContext, which is how the
            // clicked register is found.
            var regdesc = (sender as Button).DataContext as ICRegDesc;
            if (regdesc is null) return;

            regdesc.ReadRegisterValue((int)pmblock.Id);
        }

        private void WriteRegBtn_Click(object sender, RoutedEventArgs e)
        {
            var pmblock = DataContext as pmBlock_ATM90_In;
            if (pmblock is null) return;

            var regdesc = (sender as Button).DataContext as ICRegDesc;
            if (regdesc is null) return;
            regdesc.WriteRegisterValue((int)pmblock.Id);
        }

        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Only the change to visible triggers a read. Hiding the control reads nothing.
            if (!(bool)e.NewValue) return;

            UpdateValues();
        }

        private void UpdateValues()
        {
            var pmblock = DataContext as pmBlock_ATM90_In;
            if (pmblock is null || listofregdesc is null) return;

            // listofregdesc is only set in Loaded, so a refresh before a successful load does
            // nothing.
            foreach (ICRegDesc rd in listofregdesc)
            {
                rd.ReadRegisterValue((int)pmblock.Id);
            }
        }

        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            UpdateValues();
        }

        #endregion Private Methods
    }
}
