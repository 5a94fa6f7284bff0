/*
 * Hosts the editor for configuring blocks. It lists the non-empty blocks of the main system in one
 * of three views: a tree by category, a tree by block function, or a flat list. It shows a
 * property editor chosen by the selected block's function. Selecting a block in any view goes
 * through SelectetBlock. That setter swaps the editor, selects the matching tree nodes, rebinds
 * DataContext, forwards the block to the diagram window and pushes the previous block onto a back
 * history of at most 50 entries. New blocks are placed through the add menu into the first free
 * slot above the real-IO range, written to the device model and then shown by a refresh.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using umsr_port;
using umsr_port.converter;
using System.ComponentModel;
using System.Collections.ObjectModel;
using Microsoft.Win32;
using System.Windows.Threading;

namespace braroVio.contr
{
    /// <summary>
    /// Interaktionslogik für IOConfigControl.xaml
    /// </summary>
    public partial class IOConfigControl : UserControl, SetSelectedBlockInterface
    {
        /// <summary>
        /// InitializeComponent must run first, because the named elements used by every handler
        /// below (PortsTreeView, GoBackBtn, PropRegionCtrl and the others) only exist after it.
        /// </summary>
        public IOConfigControl()
        {
            InitializeComponent();
        }
        /// <summary>
        /// Back history of earlier selections, oldest at index 0 and newest at the end; GoBackBtn
        /// is shown only while it has entries.
        /// </summary>
        ObservableCollection<pmBlock> prev_sel_blocks = new ObservableCollection<pmBlock>();
        /// <summary>
        /// fügt en neuen block in die previewlist ein und entfernt zu alte elemente wenn zu viele element vorhandne sind
        /// </summary>
        /// <param name="block"></param>
        public void UpdatePreviewList(pmBlock block)
        {
            // A null block is not recorded, but the button visibility below is still recomputed,
            // so calling this with null only syncs GoBackBtn with the current history.
            if (block != null)
            {
                prev_sel_blocks.Add(block);

                // Caps the history at 50 entries by dropping the oldest one; adding a 51st
                // selection removes index 0, so the earliest selection is lost first.
                if (prev_sel_blocks.Count > 50)
                {
                    prev_sel_blocks.RemoveAt(0);
                }
            }



            // Visibility depends only on whether the history has entries, whichever branch above
            // ran.
            if (prev_sel_blocks.Count > 0)
            {
                GoBackBtn.Visibility = Visibility.Visible;
            }
            else
            {
                GoBackBtn.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// gibt an ob ein vorheriger Block in der Historyiste ist
        /// </summary>
        public Boolean IsPrvBlock
        {
            get
            {
                // True exactly when GoBackBtn_Click has an entry to return to.
                return prev_sel_blocks.Count > 0;
            }
        }

        private void GoBackBtn_Click(object sender, RoutedEventArgs e)
        {
            // The newest history entry is the block that was selected before the current one.
            pmBlock old_sel_block = prev_sel_blocks.LastOrDefault();

            if (old_sel_block != null)
            {
                // The block is looked up in BlockList again by its Id rather than reused, so the
                // editor binds to whatever instance currently sits in that slot; the lookup relies
                // on BlockList index i holding the block with Id i.
                SelectetBlock = umsr_data.MainPMSystem.BlockList[(int)old_sel_block.Id];


                //löscht den letzte zwei ELemente in der History, da im selBlockSetter RefreshAll der gleiche Block wieder in die Liste hinzugefügt wird
                if (prev_sel_blocks.Count > 0)
                {
                    prev_sel_blocks.RemoveAt(prev_sel_blocks.Count - 1);
                }
                if (prev_sel_blocks.Count > 0)
                {
                    prev_sel_blocks.RemoveAt(prev_sel_blocks.Count - 1);
                }
            }

            // Recomputed here because the removals above run after the setter has already updated
            // the button.
            if (prev_sel_blocks.Count > 0)
            {
                GoBackBtn.Visibility = Visibility.Visible;
            }
            else
            {
                GoBackBtn.Visibility = Visibility.Collapsed;

            }
        }


        pmBlock _sel_block = null;
        /// <summary>
        /// Central selection point that every view, the back button, the add menu and refresh use
        /// to change the selected block.
        /// </summary>
        public pmBlock SelectetBlock
        {
            get
            {
                return _sel_block;
            }
            set
            {

                // Reference equality guard: setting the same instance again does nothing, and the
                // tree selection handlers rely on it to avoid re-entering this setter.
                if (_sel_block == value)
                {
                    return;
                }

                // The outgoing block goes into the history before the field changes; when nothing
                // was selected before, UpdatePreviewList ignores the null.
                UpdatePreviewList(_sel_block);


                // Assigned before the tree nodes are selected below, so the SelectedItemChanged
                // handlers triggered by that selection see block == SelectetBlock and return at
                // once.
                _sel_block = value;

                if (_sel_block != null)
                {
                    // Each block function gets a freshly created editor control, so no editor
                    // state survives a change of selection; several functions share one editor,
                    // for example digital in, digital out and bool merker all use
                    // DigitalConfigControl.
                    switch (_sel_block.BlockFunction)
                    {
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE:
                            PropRegionCtrl.Content = new iopropertycontrol.ThermocoupleControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_IN:
                            PropRegionCtrl.Content = new iopropertycontrol.AnalogInConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_FUNKTION:
                            PropRegionCtrl.Content = new iopropertycontrol.NumericFunctionControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_NUM_MERKER:
                            PropRegionCtrl.Content = new iopropertycontrol.NumericMerkerControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_IN:
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITAL_OUT:
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_BOOL_MERKER:
                            PropRegionCtrl.Content = new iopropertycontrol.DigitalConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_GRUNDFUNKTION:
                            PropRegionCtrl.Content = new iopropertycontrol.DigitaleGrundfunktionenControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN:
                            PropRegionCtrl.Content = new iopropertycontrol.ATM90e36ConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_SYSTEMFUNKTION:
                            PropRegionCtrl.Content = new iopropertycontrol.SystemInfoControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ANALOG_OUT:
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_PWM_OUT:
                            PropRegionCtrl.Content = new iopropertycontrol.AnalogOutConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_FREQUENZ_OUT:
                            PropRegionCtrl.Content = new iopropertycontrol.FreqOutConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_STEPPER:
                            PropRegionCtrl.Content = new iopropertycontrol.StepperControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_NUMERISCHE_SONDERFUNKTIONEN:
                            PropRegionCtrl.Content = new iopropertycontrol.NumericSpecialFunctionControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_COUNTER_IN:
                            PropRegionCtrl.Content = new iopropertycontrol.CounterInControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ENCODER:
                            PropRegionCtrl.Content = new iopropertycontrol.EncoderConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_S0_IN:
                            PropRegionCtrl.Content = new iopropertycontrol.S0InConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_S0_RESET_IN:
                            PropRegionCtrl.Content = new iopropertycontrol.S0ResetInConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_PID_REGLER:
                            PropRegionCtrl.Content = new iopropertycontrol.Regler.ReglerConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ENERGY_RESET_IN:
                            PropRegionCtrl.Content = new iopropertycontrol.QResetConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_DIGITALE_SONDERFUNKTIONEN:
                            PropRegionCtrl.Content = new iopropertycontrol.DigitaleSonderfunktionenControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_ALARM:
                            PropRegionCtrl.Content = new iopropertycontrol.AlarmConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_REMOTE:
                            PropRegionCtrl.Content = new iopropertycontrol.RemoteIOConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_STATE:
                            PropRegionCtrl.Content = new iopropertycontrol.StateBlockConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_PLUSMETER_SYSTEM:
                            PropRegionCtrl.Content = new iopropertycontrol.pmSystemConfigControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_SCOPE:
                            PropRegionCtrl.Content = new iopropertycontrol.ScopeConfigControl1();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_BLOCKOPTION:
                            PropRegionCtrl.Content = new iopropertycontrol.BlockOptionControl();
                            break;
                        case BLOCK_FUNCTION.BLOCK_FUNCTION_RFID:
                            PropRegionCtrl.Content = new iopropertycontrol.RFID_Config_Control();
                            break;
                        default:
                            // Functions with no editor, including empty slots, leave the property
                            // area blank.
                            PropRegionCtrl.Content = null;
                            break;
                    }
                }
                else
                {
                    PropRegionCtrl.Content = null;
                }

                // The title bar is hidden whenever the property area is empty, whether the block
                // is null or its function has no editor.
                if (PropRegionCtrl.Content == null)
                {
                    TitelBorder.Visibility = Visibility.Collapsed;
                }
                else
                {
                    TitelBorder.Visibility = Visibility.Visible;
                }

                // Treeview im IO Registe aktualisieren

                TreeViewItem tvi_io = FindTviFromObjectRecursive(PortsIOTreeView, _sel_block);

                // The matching node is found only if the tree has already generated a container
                // for it; otherwise tvi_io is null and that view keeps its old selection.
                if (tvi_io != null)
                {
                    tvi_io.IsSelected = true;
                }

                TreeViewItem tvi_topo = FindTviFromObjectRecursive(PortsTreeView, _sel_block);

                if (tvi_topo != null)
                {
                    tvi_topo.IsSelected = true;
                }
                // The whole control binds to the selected block, so bindings in the XAML refer to
                // its properties; null clears them.
                DataContext = _sel_block;

                // The diagram window is optional and is only told about the new selection while it
                // exists.
                if (GlobalWindowHandler.getInstance().dw != null)
                {
                    GlobalWindowHandler.getInstance().dw.SelectBlock(_sel_block);
                }
            }
        }
        /// <summary>
        /// Depth-first search for the container of model object o. ContainerFromItem returns a
        /// container only for items whose containers have been generated, so nodes under collapsed
        /// or never-expanded parents are not found and the result is null.
        /// </summary>
        public static TreeViewItem FindTviFromObjectRecursive(ItemsControl ic, object o)
        {

            // Ends the recursion: a child whose container has not been generated arrives here as
            // null.
            if (ic == null)
            {
                return null;
            }

            //Search for the object model in first level children (recursively)
            TreeViewItem tvi = ic.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem;
            // A direct child of ic is checked first, before descending into the subtrees.
            if (tvi != null)
                return tvi;
            //Loop through user object models
            foreach (object i in ic.Items)
            {
                //Get the TreeViewItem associated with the iterated object model
                TreeViewItem tvi2 = ic.ItemContainerGenerator.ContainerFromItem(i) as TreeViewItem;
                // Each child's container is searched recursively; the first hit along the item
                // order wins.
                tvi = FindTviFromObjectRecursive(tvi2, o);
                if (tvi != null) return tvi;
            }
            return null;
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer there is no system data, so the control stays empty.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (umsr_data.MainPMSystem == null)
            {
                return;
            }
            // The category view is the default view on every load.
            GroupByKategoryBtn_Click(null, null);


            // Hidden until a block with an editor is selected.
            TitelBorder.Visibility = Visibility.Collapsed;



            BlockTypeToImageConverter btc = new BlockTypeToImageConverter();

            // Cleared first, so loading the control more than once does not add the menu entries
            // twice.
            AddMenu.Items.Clear();
            // Offers only options with IsRealIO false and a nonzero Func, one entry per distinct
            // Titel, sorted by Titel; options that share a Titel are grouped into one entry.
            foreach (var blockopt_group in pmBlockFactory.GetBlockOption().Where(b => b.IsRealIO == false && b.Func != 0).GroupBy(b => b.Titel).OrderBy(b => b.Key))
            {

                BlockOption block_opt = blockopt_group.FirstOrDefault();

                // A single option becomes a clickable entry directly. Several options become a
                // parent entry with one submenu per option, for example a group of three yields
                // one parent and three children.
                if (blockopt_group.Count() == 1)
                {
                    Image img = new Image();
                    img.MaxWidth = 25;
                    img.MaxHeight = 22;
                    // The icon uses sub-function 0 as the generic symbol for the function.
                    img.Source = pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)block_opt.Func, 0);

                    MenuItem newitem = new MenuItem();
                    newitem.Header = blockopt_group.Key;// displayed sub-menu name
                    // The option travels in DataContext; newMenuItem1_Click reads it back from
                    // there to know what to create.
                    newitem.DataContext = block_opt;
                    newitem.Icon = img;
                    newitem.Click += newMenuItem1_Click;
                    AddMenu.Items.Add(newitem);
                }
                else
                {

                    Image img_f = new Image();
                    img_f.MaxWidth = 25;
                    img_f.MaxHeight = 22;
                    img_f.Source = pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)block_opt.Func, 0);

                    // The parent carries no DataContext and no Click handler, so only its children
                    // create blocks.
                    MenuItem hauptmenu = new MenuItem();
                    hauptmenu.Header = blockopt_group.Key;// displayed sub-menu name
                    hauptmenu.Icon = img_f;
                    AddMenu.Items.Add(hauptmenu);
                    foreach (BlockOption blockopt in blockopt_group)
                    {

                        Image img = new Image();
                        img.MaxWidth = 25;
                        img.MaxHeight = 22;
                        // The child icon combines the Func of the group's first option with this
                        // option's own SubFunc.
                        img.Source = pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)block_opt.Func, blockopt.SubFunc);

                        MenuItem submenu = new MenuItem();
                        submenu.Header = blockopt.SubFuncTitel;// displayed sub-menu name
                        submenu.DataContext = blockopt;
                        submenu.Icon = img;
                        // Options with IsEnable false are still listed but cannot be clicked.
                        submenu.IsEnabled = blockopt.IsEnable;

                        submenu.Click += newMenuItem1_Click;
                        hauptmenu.Items.Add(submenu);
                    }
                }
            }

            if (umsr_data.MainPMSystem.BlockList != null)
            {
                // Changes to the block list trigger a refresh of the active view; the matching
                // removal is in UserControl_Unloaded.
                umsr_data.MainPMSystem.BlockList.BlocklistChangeEvent += BlockList_BlocklistChangeEvent;
            }
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (umsr_data.MainPMSystem != null && umsr_data.MainPMSystem.BlockList != null)
            {
                // Unsubscribes from the block list so that an unloaded control no longer refreshes
                // on its changes.
                umsr_data.MainPMSystem.BlockList.BlocklistChangeEvent -= BlockList_BlocklistChangeEvent;
            }
        }

        private void BlockList_BlocklistChangeEvent()
        {
            // Any change to the block list rebuilds the visible view and reloads the selected
            // block from its slot.
            RefreshBtn_Click(null, null);
        }
        private void newMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            if (umsr_data.MainPMSystem == null)
            {
                return;
            }

            // find first empty block
            pmBlock new_block = umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION && b.Id >= pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT).FirstOrDefault();

            // A free slot is a block with BLOCK_FUNCTION_KEINE_FUNKTION whose Id is at least
            // MAX_UMSR_REALIOBLOCK_COUNT, so the lower Ids, kept for real IO, are never used here;
            // if no slot is free the click does nothing.
            if (new_block == null)
            {
                return;
            }

            MenuItem item = sender as MenuItem;

            if (item == null)
            {
                return;
            }

            BlockOption block_option = item.DataContext as BlockOption;

            if (block_option == null)
            {
                return;
            }

            // The new block is built with the free slot's Id and the function from the chosen
            // option, then given the option's sub-function.
            pmBlock block = pmBlockFactory.GetBlock(new_block.Id, (BLOCK_FUNCTION)block_option.Func);

            block.Function = block_option.SubFunc;

            // Defaults are applied after Function is set, so they can match the chosen
            // sub-function.
            block.SetDefault();
            block.SetDefaultMetaInfo();

            umsr_port.pm.controls.BlockSettingsWindow setwindow = new umsr_port.pm.controls.BlockSettingsWindow();
            setwindow.block = block;
            // Type and function are fixed by the menu choice, so the dialog may only change the
            // remaining settings.
            setwindow.CanTypEdit = false;
            setwindow.CanFuncEdit = false;
            bool? dres = setwindow.ShowDialog();
            // A cancelled or closed dialog leaves the free slot untouched, and the newly built
            // block is discarded.
            if (dres.HasValue && dres.Value)
            {

                // The edited block replaces the empty block at the index equal to its Id.
                umsr_data.MainPMSystem.BlockList[(int)new_block.Id] = setwindow.block;

                SelectetBlock = setwindow.block;

                // Meta information is written before the parameters, then the views are rebuilt so
                // the new block appears in them.
                SelectetBlock.WriteMetaParameter();
                SelectetBlock.WriteParameter();
                RefreshBtn_Click(null, null);
            }
        }
        /// <summary>
        /// The three view buttons act as a mutually exclusive group: each handler checks its own
        /// button, unchecks the other two and shows only its own view before filling it.
        /// </summary>
        private void GroupByKategoryBtn_Click(object sender, RoutedEventArgs e)
        {

            GroupByKategoryBtn.IsChecked = true;
            PortsTreeView.Visibility = System.Windows.Visibility.Visible;
            GroupByTypBtn.IsChecked = false;
            PortsIOTreeView.Visibility = System.Windows.Visibility.Collapsed;
            ListByNumberBtn.IsChecked = false;
            IoListLB.Visibility = System.Windows.Visibility.Collapsed;

            InitSelectByKategory();
        }

        private void GroupByTypBtn_Click(object sender, RoutedEventArgs e)
        {
            GroupByKategoryBtn.IsChecked = false;
            PortsTreeView.Visibility = System.Windows.Visibility.Collapsed;
            GroupByTypBtn.IsChecked = true;
            PortsIOTreeView.Visibility = System.Windows.Visibility.Visible;
            ListByNumberBtn.IsChecked = false;
            IoListLB.Visibility = System.Windows.Visibility.Collapsed;

            InitSelectByIO();
        }
        private void ListByNumberBtn_Click(object sender, RoutedEventArgs e)
        {
            GroupByKategoryBtn.IsChecked = false;
            PortsTreeView.Visibility = System.Windows.Visibility.Collapsed;
            GroupByTypBtn.IsChecked = false;
            PortsIOTreeView.Visibility = System.Windows.Visibility.Collapsed;
            ListByNumberBtn.IsChecked = true;
            IoListLB.Visibility = System.Windows.Visibility.Visible;

            InitListBox();
        }

        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            // Only the view whose button is checked is rebuilt. If none is checked, no view is
            // rebuilt, but the selected block is still reloaded below.
            if (GroupByKategoryBtn.IsChecked.Value == true)
            {
                InitSelectByKategory();
            }
            else if (GroupByTypBtn.IsChecked.Value == true)
            {
                InitSelectByIO();
            }
            else if (ListByNumberBtn.IsChecked.Value == true)
            {
                InitListBox();
            }

            // The selection is reloaded from BlockList by its Id. If the slot now holds a
            // different instance, the setter treats it as a new selection: it swaps in a fresh
            // editor and records the old instance in the history. If it holds the same instance,
            // nothing happens.
            if (SelectetBlock != null)
            {
                // SelectetBlock Ocbjekt aktualisieren
                SelectetBlock = umsr_data.MainPMSystem.BlockList[(int)SelectetBlock.Id];
            }
        }

        private void InitListBox()
        {
            // The filtered query is assigned as is, so the ListBox enumerates BlockList when it
            // generates its items; empty slots are left out.
            IoListLB.ItemsSource = umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction != BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION);
        }
        private void InitSelectByKategory()
        {
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            if (umsr_data.MainPMSystem == null)
            {
                return;
            }

            // Empty slots are left out. Categories appear in the order in which their first block
            // occurs in BlockList, and blocks keep their list order within each category.
            IEnumerable<IGrouping<String, pmBlock>> g_names = umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction != BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION).GroupBy(b => b.Kategory);

            // Each category becomes a PortKategorie node with its blocks in Members; the tree
            // template shows these as the second level.
            List<PortKategorie> lst_port_k = new List<PortKategorie>();

            foreach (IGrouping<String, pmBlock> block_group in g_names)
            {
                PortKategorie pk = new PortKategorie();

                pk.Name = block_group.Key;

                foreach (pmBlock block in block_group)
                {
                    pk.Members.Add(block);
                }

                lst_port_k.Add(pk);
            }

            // Replacing ItemsSource rebuilds the whole tree, so containers are regenerated on
            // refresh.
            PortsTreeView.ItemsSource = lst_port_k;
        }

        private void InitSelectByIO()
        {


            // Same shape as the category view, but grouped by BlockFunction, so each function
            // becomes one node.
            IEnumerable<IGrouping<BLOCK_FUNCTION, pmBlock>> g_io = umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction != BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION).GroupBy(b => b.BlockFunction);

            List<PortKategorie> lst_port_io = new List<PortKategorie>();

            BlockfunktionToTextConverter btc = new BlockfunktionToTextConverter();

            foreach (IGrouping<BLOCK_FUNCTION, pmBlock> block_group in g_io)
            {
                PortKategorie pk = new PortKategorie();

                // The node title is the display text for the function produced by the converter,
                // not the enum name.
                pk.Name = btc.TextConvert(block_group.Key);

                foreach (pmBlock block in block_group)
                {
                    pk.Members.Add(block);
                }

                lst_port_io.Add(pk);
            }

            PortsIOTreeView.ItemsSource = lst_port_io;
        }

        private void PortsTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {

            // Selecting a category node yields a PortKategorie, not a pmBlock, so block is null
            // and the current selection is kept.
            pmBlock block = PortsTreeView.SelectedItem as pmBlock;

            // Returns early when the setter itself selected this node, which breaks the loop
            // between the setter and this handler.
            if (block == SelectetBlock)
            {
                return;
            }

            if (block != null)
            {
                SelectetBlock = block;
            }
        }

        private void IoListLB_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.AddedItems.Count > 0)
            {
                // Only the first newly selected item counts; a selection that only removes items
                // leaves SelectetBlock unchanged.
                SelectetBlock = e.AddedItems[0] as pmBlock;
            }
        }

        private void PortsIOTreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // Same handling as the category tree: group nodes are ignored and a selection equal to
            // the current block is skipped.
            pmBlock block = PortsIOTreeView.SelectedItem as pmBlock;

            if (block == SelectetBlock)
            {
                return;
            }

            if (block != null)
            {
                SelectetBlock = block;
            }


        }

        private void ReadConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SelectetBlock != null)
            {
                // Reads the selected block's parameters; nothing happens when no block is
                // selected.
                SelectetBlock.ReadParameter();
            }
        }

        private void WriteConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SelectetBlock != null)
            {
                // The parameters are written before UpdateConfig is called on the same block.
                SelectetBlock.WriteParameter();
                SelectetBlock.UpdateConfig();
            }
        }

        private void ReadAllConfigBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        private void WriteAllConfigBtn_Click(object sender, RoutedEventArgs e)
        {

        }

        /// <summary>
        /// Runs on each change of IsVisible, but refreshes only while the control's own Visibility
        /// is Visible, so the lists and the selected block are reloaded when the control is shown.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility != Visibility.Visible)
            {
                return;
            }
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                RefreshBtn_Click(null, null);
            }
        }

        /// <summary>
        /// Opens a separate, non-modal configuration window for the current selection, the same as
        /// OpenNewWindowBtn_Click; several such windows can be open at once.
        /// </summary>
        private void PortsTreeView_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (SelectetBlock != null)
            {
                new Window_modulconfig() { SelectetBlock = SelectetBlock }.Show();
            }
        }

        #region ContextMenuClick

        private void BlockDescBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SelectetBlock == null)
            {
                return;
            }

            // Edits the selected block in place. CanFuncEdit is not set here, unlike in the add
            // path, so only the type is locked.
            umsr_port.pm.controls.BlockSettingsWindow setwindow = new umsr_port.pm.controls.BlockSettingsWindow();
            setwindow.block = SelectetBlock;
            setwindow.CanTypEdit = false;
            setwindow.ShowDialog();

            // These writes run once the dialog closes, and its return value is not checked.
            SelectetBlock.WriteMetaParameter();
            SelectetBlock.WriteParameter();
            SelectetBlock.UpdateConfig();
        }

        /// <summary>
        /// On right-click, focusing the TreeViewItem also selects it, so the context menu acts on
        /// the clicked block. Marking the event handled keeps it from bubbling to ancestor items,
        /// which would otherwise take the focus and selection instead.
        /// </summary>
        private void TreeViewItem_MouseRightButtonDown(object sender, MouseEventArgs e)
        {
            TreeViewItem item = sender as TreeViewItem;

            if (item != null)
            {
                item.Focus();

                e.Handled = true;
            }
        }

        private void DeleteBlock_Click(object sender, RoutedEventArgs e)
        {
            if (SelectetBlock == null)
            {
                return;
            }

            // Holding Left Shift skips the confirmation. Otherwise the block is cleared only if
            // the user answers Yes in the message box, whose text and title come from the
            // control's resources.
            if ((Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) > 0 || MessageBox.Show((String)this.FindResource("Text_170413_125310"), (String)this.FindResource("Text_170413_125320"), MessageBoxButton.YesNo, MessageBoxImage.Question) == System.Windows.MessageBoxResult.Yes)
            {
                // The block is cleared by its Id in BlockList.
                umsr_data.MainPMSystem.BlockList.ClearBlock(SelectetBlock.Id);
            }
        }

        private void OpenNewWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            if (SelectetBlock != null)
            {
                new Window_modulconfig() { SelectetBlock = SelectetBlock }.Show();
            }
        }

        private void DiagramDesignerBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the diagram designer window through the global window handler; this is the
            // window that SelectetBlock later tells about new selections via dw.
            GlobalWindowHandler.getInstance().ShowDiagramDesignerWnd();


        }

        private void WerteListeBtn_Click(object sender, RoutedEventArgs e)
        {
            // Opens the merker tools window through a static call on MainWindow, independent of
            // the current selection.
            MainWindow.ShowMerkerToolsWindow();
        }
        #endregion


    }
}
