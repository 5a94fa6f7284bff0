/*
 * WPF user control that edits one pmBlock through data binding, so `block` must be set before the
 * control loads or nothing is configured. On load it enables the two editors from CanTypEdit and
 * CanFuncEdit and fills the function list. It then shows either the module-type picker or the
 * function picker, depending on the block id. Choosing another function swaps in a new block built
 * by pmBlockFactory for the same id, copies the metadata across and rebinds the control to it.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using umsr_port.converter;

namespace umsr_port.pm.controls
{
    /// <summary>
    /// Interaction logic for BlockSettingsCtrl.xaml
    /// </summary>
    public partial class BlockSettingsCtrl : UserControl
    {
        /// <summary>
        /// Changing the function replaces this reference with a new object, so callers should read
        /// `block` back after editing rather than keep the one they assigned.
        /// </summary>
        public pmBlock block { get; set; }
        private bool NewBlock { get; set; }

        private bool _canTypEdit = true; 
        private bool _canFuncEdit = true;

        public bool CanTypEdit
        {
            get { return _canTypEdit; }
            set { _canTypEdit = value; }
        }
        public bool CanFuncEdit
        {
            get { return _canFuncEdit; }
            set { _canFuncEdit = value; }
        }
        public BlockSettingsCtrl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Without a block, nothing is bound and every control keeps its XAML defaults.
            if (block == null)
                return;

            // The module type editor follows CanTypEdit; the function editor follows CanFuncEdit.
            ModulTyp.IsEnabled = CanTypEdit;
            FunktionCB.IsEnabled = CanFuncEdit;

            this.DataContext = block;
            // Several options can share one function, so Distinct leaves each BLOCK_FUNCTION
            // listed once; real-IO options are excluded.
            FunktionCB.ItemsSource = pmBlockFactory.GetBlockOption().Where(o => !o.IsRealIO).Select(o => (BLOCK_FUNCTION)o.Func).Distinct().ToList();
            // Ids below MAX_UMSR_REALIOBLOCK_COUNT show only the module type, preselected from
            // block.Modul, and the function picker stays hidden even if subfunctions exist.
            if (block.Id < pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT)
            {
                FunktionLabel.Visibility = Visibility.Collapsed;
                FunktionCB.Visibility = Visibility.Collapsed;
                ModulTyp.SelectedItem = block.Modul;
                return;
            }
            // All other ids hide the module type and show the function picker only when
            // SubFunctionList has at least one entry.
            ModultypLabel.Visibility = Visibility.Collapsed;
            ModulTyp.Visibility = Visibility.Collapsed;
            if (block.SubFunctionList != null && block.SubFunctionList.Count > 0)
            {
                FunktionLabel.Visibility = Visibility.Visible;
                FunktionCB.Visibility = Visibility.Visible;
            }
            else
            {
                FunktionLabel.Visibility = Visibility.Collapsed;
                FunktionCB.Visibility = Visibility.Collapsed;
            }
        }

        private void BlockTypCB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Events that only remove a selection carry no added item and are ignored.
            if (e.AddedItems.Count == 0)
                return;
            if (block == null)
                return;

            BlockfunktionToTextConverter bfc = new BlockfunktionToTextConverter();
            BLOCK_FUNCTION new_bf = bfc.ConvertTextToFB(e.AddedItems[0].ToString());
            // Selecting the current function again, or text that converts to BLOCK_UNUSED, leaves
            // the block untouched.
            if ((new_bf == BLOCK_FUNCTION.BLOCK_UNUSED) || (new_bf == block.BlockFunction))
                return;

            pmBlock tmp_block = pmBlockFactory.GetBlock(block.Id, new_bf);
            tmp_block.CopyMetaDataFromBlock(block);
            block = tmp_block;

            // Rebinding makes all bindings point to the replacement block instead of the old one.
            this.DataContext = block;
            if (block.SubFunctionList != null && block.SubFunctionList.Count > 0)
            {
                FunktionLabel.Visibility = Visibility.Visible;
                FunktionCB.Visibility = Visibility.Visible;
            }
            else
            {
                FunktionLabel.Visibility = Visibility.Collapsed;
                FunktionCB.Visibility = Visibility.Collapsed;
            }
        }
    }
}
