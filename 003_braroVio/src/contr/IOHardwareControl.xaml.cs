/*
 * Shows the blocks of the global MainPMSystem block list in two grids, one for physical IO ports
 * and one for internal blocks. From these grids the user can assign a block function through a
 * context menu, edit the block in a settings window, read, write or clear its parameters, and view
 * a two-page connection report. Loading builds both context menus and subscribes to the block-list
 * change event, and unloading unsubscribes again. Each grid's ItemsSource is a snapshot list made
 * with ToList, so after a block is replaced in BlockList the grids only show it once UpdateLists
 * or an inline refresh assigns a new list. Each menu item carries a BlockOption in its
 * DataContext, and its click handler joins that option with the Id of the selected row to build
 * the replacement block.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using umsr_port;
using umsr_port.Controls;
using umsr_port.converter;
using umsr_port.pm.controls;

namespace braroVio.contr
{
    /// <summary>
    /// Interaktionslogik für IOHardwareControl.xaml
    /// </summary>
    public partial class IOHardwareControl : UserControl
    {
        /// <summary>
        /// Set to true in UserControl_IsVisibleChanged after the first refresh made outside design
        /// mode; nothing here resets it.
        /// </summary>
        private bool IsInit = false;

        public IOHardwareControl()
        {
            InitializeComponent();
        }

        #region Events für Steuerelement

        /// <summary>
        /// Beim Laden des Steuerelementes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In the designer the global system must not be touched, so all runtime setup is
            // skipped there.
            if (System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }
            // Without a main system there is no block list to subscribe to, so the context menus
            // keep whatever the XAML defines.
            if (umsr_port.umsr_data.MainPMSystem == null)
            {
                return;
            }

            //Kontextmenü erstellen
            CreateContextMenuForIOBlockList();
            // The internal-block menu is built only here because it does not depend on the
            // selection; the IO menu is rebuilt on every selection change in the port grid.
            CreateContextMenuForIntBlockList();

            if (umsr_port.umsr_data.MainPMSystem.BlockList != null)
            {
                // Subscribing in Loaded and unsubscribing in Unloaded keeps one handler per load
                // cycle; a handler left on the global block list would keep this control
                // referenced and refreshing after it is gone.
                umsr_port.umsr_data.MainPMSystem.BlockList.BlocklistChangeEvent += BlockList_BlocklistChangeEvent;
            }
        }

        /// <summary>
        /// Beim Entladen des Steuerelementes
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            if (umsr_port.umsr_data.MainPMSystem != null)
            {
                if (umsr_port.umsr_data.MainPMSystem.BlockList != null)
                {
                    // Mirrors the subscription made in UserControl_Loaded.
                    umsr_port.umsr_data.MainPMSystem.BlockList.BlocklistChangeEvent -= BlockList_BlocklistChangeEvent;
                }
            }
        }

        /// <summary>
        /// Bei einer Änderung der Funktionsblockliste
        /// </summary>
        private void BlockList_BlocklistChangeEvent()
        {
            // Any change to the block list refills both grids with fresh snapshot lists.
            UpdateLists();
        }

        /// <summary>
        /// Kontextmenü für Block-Liste erstellen
        /// </summary>
        private void CreateContextMenuForIntBlockList()
        {
            // Builds the menu that assigns functions to internal blocks: one item per option
            // title, and a submenu when several options share that title.
            var blockOption = umsr_port.pmBlockFactory.GetBlockOption();
            InternBlockListCM.Items.Clear();
            // Keeps only options that are not real-IO and not the "no function" entry. Grouping by
            // Titel means that three options with the same title and SubFunc 0, 1 and 2 become one
            // parent item with three children, while a title with a single option becomes a
            // clickable leaf.
            var groupedBlockOption = blockOption.Where(b => !b.IsRealIO && b.Func != (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION).GroupBy(b => b.Titel);
            var orderedGroupedBlockOption = groupedBlockOption.OrderBy(b => b.Key);
            //Blöcken die in Physikalischen Ports nicht einsetzten können
            foreach (var grouping in orderedGroupedBlockOption)
            {
                // The first option of a group supplies the Func used for the icons of the parent
                // and of every child; the children differ only by the SubFunc passed to
                // GetBlockSymbol.
                var uniqueBlockObj = grouping.FirstOrDefault();
                if (grouping.Count() == 1)
                {
                    var image = new Image() { MaxWidth = 25, MaxHeight = 22 };
                    image.Source = umsr_port.pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)uniqueBlockObj.Func, 0);
                    MenuItem newMenuItem = new MenuItem()
                    {
                        Header = grouping.Key,
                        DataContext = uniqueBlockObj,
                        Icon = image
                    };
                    newMenuItem.Click += newMenuItem2_Click;
                    InternBlockListCM.Items.Add(newMenuItem);
                }
                else
                {
                    var image = new Image() { MaxWidth = 25, MaxHeight = 22 };
                    image.Source = umsr_port.pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)uniqueBlockObj.Func, 0);
                    // The parent item gets no DataContext and no Click handler, so only the child
                    // items below it can start a replacement.
                    MenuItem newMenuItem = new MenuItem()
                    {
                        Header = grouping.Key,
                        Icon = image
                    };
                    InternBlockListCM.Items.Add(newMenuItem);
                    foreach (var item in grouping)
                    {
                        var image2 = new Image() { MaxWidth = 25, MaxHeight = 22 };
                        image2.Source = umsr_port.pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)uniqueBlockObj.Func, item.SubFunc);
                        MenuItem newMenuItem2 = new MenuItem()
                        {
                            Header = item.SubFuncTitel,
                            DataContext = item,
                            Icon = image2
                        };
                        newMenuItem2.Click += newMenuItem2_Click;
                        newMenuItem.Items.Add(newMenuItem2);
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the block selected in the internal grid with a freshly created block of the
        /// chosen function and the same Id. The user confirms it in a settings window where type
        /// and function are locked. Only when the dialog returns true is the new block stored,
        /// written and the grid refreshed; on cancel the old block stays in BlockList.
        /// </summary>
        private void newMenuItem2_Click(object sender, RoutedEventArgs e)
        {
            if (umsr_port.umsr_data.MainPMSystem == null)
            {
                return;
            }

            // The target is the current selection of the internal grid; with no selection nothing
            // happens.
            var block = umsr_internBlockConfigDataGrid.SelectedItem as pmBlock;
            if (block == null)
            {
                return;
            }

            var clickedItem = sender as MenuItem;
            if (clickedItem == null)
            {
                return;
            }

            // Parent items that group sub-functions carry no BlockOption, so clicks on them end
            // here.
            var blockOption = clickedItem.DataContext as BlockOption;
            if (blockOption == null)
            {
                return;
            }

            // The factory builds a new block object for the same Id. The sub-function is then set
            // as Function before the defaults and the default meta info are applied.
            var blockObj = umsr_port.pmBlockFactory.GetBlock(block.Id, (BLOCK_FUNCTION)blockOption.Func);
            blockObj.Function = blockOption.SubFunc;
            blockObj.SetDefault();
            blockObj.SetDefaultMetaInfo();
            var blockwin = new BlockSettingsWindow();
            blockwin.block = blockObj;
            blockwin.CanTypEdit = false;
            blockwin.CanFuncEdit = false;
            var result = blockwin.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // BlockList is indexed by block Id, so the new block takes the slot of the old
                // one. Meta parameters, parameters and config are then sent in that order.
                umsr_port.umsr_data.MainPMSystem.BlockList[(int)block.Id] = (blockwin.block);
                blockwin.block.WriteMetaParameter();
                blockwin.block.WriteParameter();
                blockwin.block.UpdateConfig();

                //Update List
                umsr_internBlockConfigDataGrid.ItemsSource = umsr_port.umsr_data.MainPMSystem.BlockList.Where(bs => bs.Id >= umsr_port.pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT).ToList();
            }
        }

        /// <summary>
        /// Kontextmenü für IO Port-Liste erstellen
        /// </summary>
        private void CreateContextMenuForIOBlockList()
        {
            // Builds the menu for the port selected in the physical grid. A function group is
            // offered only if the port's PortFunktionList contains that function's text.
            var symConvert = new BlockTypeToImageConverter();
            var convert = new BlockfunktionToTextConverter();
            var blockOption = umsr_port.pmBlockFactory.GetBlockOption();

            // The menu is cleared before the selection check, so with no port selected it stays
            // empty.
            DataGridCM.Items.Clear();

            var block = umsr_PortConfigDataGrid.SelectedItem as pmBlock;
            if (block == null)
            {
                return;
            }

            // The same grouping as the internal menu, but limited to real-IO options.
            var groupedBlockOption = blockOption.Where(b => b.IsRealIO && b.Func != (byte)BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION).GroupBy(b => b.Titel);
            var orderedGroupedBlockOption = groupedBlockOption.OrderBy(b => b.Key);
            //Wie oben aber IO Ports
            foreach (var grouping in orderedGroupedBlockOption)
            {
                var uniqueBlockObj = grouping.FirstOrDefault();
                // Ports list their allowed functions as display text, so the option's function is
                // turned into text with the same converter and compared with each entry. For
                // example, if a port's list holds only the text for function A, only the group for
                // A appears.
                var optionText = convert.TextConvert((BLOCK_FUNCTION)uniqueBlockObj.Func);
                if (block.PortFunktionList.Where(b => b == optionText).Count() > 0)
                {
                    if (grouping.Count() == 1)
                    {
                        var image = new Image() { MaxWidth = 25, MaxHeight = 22 };
                        image.Source = umsr_port.pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)uniqueBlockObj.Func, 0);
                        MenuItem newMenuItem = new MenuItem()
                        {
                            Header = grouping.Key,
                            DataContext = uniqueBlockObj,
                            Icon = image
                        };
                        newMenuItem.Click += newMenuItem1_Click;
                        DataGridCM.Items.Add(newMenuItem);
                    }
                    else
                    {
                        var image = new Image() { MaxWidth = 25, MaxHeight = 22 };
                        image.Source = umsr_port.pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)uniqueBlockObj.Func, 0);
                        MenuItem newMenuItem = new MenuItem()
                        {
                            Header = grouping.Key,
                            Icon = image
                        };
                        DataGridCM.Items.Add(newMenuItem);
                        foreach (var item in grouping)
                        {
                            var image2 = new Image() { MaxWidth = 25, MaxHeight = 22 };
                            image2.Source = umsr_port.pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)uniqueBlockObj.Func, item.SubFunc);
                            MenuItem newMenuItem2 = new MenuItem()
                            {
                                Header = item.SubFuncTitel,
                                DataContext = item,
                                Icon = image2
                            };
                            newMenuItem2.Click += newMenuItem1_Click;
                            newMenuItem.Items.Add(newMenuItem2);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Counterpart of newMenuItem2_Click for physical ports. It also calls InitExtValues, lets
        /// the user change the function in the window, and refreshes both grids through
        /// UpdateLists.
        /// </summary>
        private void newMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            if (umsr_port.umsr_data.MainPMSystem == null)
            {
                return;
            }

            var block = umsr_PortConfigDataGrid.SelectedItem as pmBlock;
            if (block == null)
            {
                return;
            }

            var clickedItem = sender as MenuItem;
            if (clickedItem == null)
            {
                return;
            }

            var blockOption = clickedItem.DataContext as BlockOption;
            if (blockOption == null)
            {
                return;
            }
            var blockObj = umsr_port.pmBlockFactory.GetBlock(block.Id, (BLOCK_FUNCTION)blockOption.Func);
            blockObj.Function = blockOption.SubFunc;
            blockObj.SetDefault();
            // InitExtValues runs only on this port path, between SetDefault and
            // SetDefaultMetaInfo.
            blockObj.InitExtValues();
            blockObj.SetDefaultMetaInfo();
            var blockwin = new BlockSettingsWindow();
            blockwin.block = blockObj;
            blockwin.CanTypEdit = false;
            // Unlike the internal-block path, the function stays editable in the settings window
            // here.
            blockwin.CanFuncEdit = true;
            var result = blockwin.ShowDialog();
            if (result.HasValue && result.Value)
            {
                // Stored at index Id and then written in the same order as for internal blocks:
                // meta parameters, parameters, then config update.
                umsr_port.umsr_data.MainPMSystem.BlockList[(int)block.Id] = (blockwin.block);
                blockwin.block.WriteMetaParameter();
                blockwin.block.WriteParameter();
                blockwin.block.UpdateConfig();
                UpdateLists();
            }
        }

        /// <summary>
        /// Checks the control's own Visibility property, not the new value of IsVisible. Hiding a
        /// parent therefore still leads to a refresh and a new report, as long as this control's
        /// own Visibility stays Visible.
        /// </summary>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if (Visibility != Visibility.Visible)
            {
                return;
            }
            if (!System.ComponentModel.DesignerProperties.GetIsInDesignMode(this))
            {
                UpdateLists();

                IsInit = true;

                // The report is built again on every refresh, so its footer date is the date of
                // the last time the control was shown.
                CreateConReport();
            }
        }

        /// <summary>
        /// Port grid: with FirmwareNr 3 it shows Ids below 36, otherwise Ids below
        /// MAX_UMSR_REALIOBLOCK_COUNT - 2. Internal grid: Ids from MAX_UMSR_REALIOBLOCK_COUNT up to
        /// 250 inclusive. For example, if MAX were 40 on other firmware, the port grid shows 0–37
        /// and the internal grid 40–250, so 38 and 39 appear in neither grid.
        /// </summary>
        private void UpdateLists()
        {
            if (umsr_port.umsr_data.MainPMSystem == null)
            {
                return;
            }
            if (umsr_port.umsr_data.MainPMSystem.FirmwareNr == 3)
            {
                umsr_PortConfigDataGrid.ItemsSource = umsr_port.umsr_data.MainPMSystem.BlockList.Where(b => b.Id < 36).ToList();
            }
            else
            {
                umsr_PortConfigDataGrid.ItemsSource = umsr_port.umsr_data.MainPMSystem.BlockList.Where(b => b.Id < umsr_port.pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT - 2).ToList();
            }
            umsr_internBlockConfigDataGrid.ItemsSource = umsr_port.umsr_data.MainPMSystem.BlockList.Where(b => b.Id >= umsr_port.pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT && b.Id <= 250).ToList();
        }

        #endregion

        #region Events für Buttons

        /// <summary>
        /// Reloads parameters and then meta parameters of the block that belongs to the clicked
        /// row's button.
        /// </summary>
        private void ReadPortDescBtn_Click(object sender, RoutedEventArgs e)
        {
            var block = (sender as Button).DataContext as pmBlock;

            if (block == null)
            {
                return;
            }

            block.ReadParameter();
            block.ReadMetaParameter();
        }

        /// <summary>
        /// Opens the settings window for the selected port block, then refreshes both grids whether
        /// or not the dialog was confirmed.
        /// </summary>
        private void newFunctionMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var block = umsr_PortConfigDataGrid.SelectedItem as pmBlock;
            NewBlockFunction(block);
            UpdateLists();
        }

        /// <summary>
        /// Same as newFunctionMenuItem_Click for the internal grid, but this refresh has no upper
        /// Id limit of 250.
        /// </summary>
        private void newInternBlockMenuItem_Click(object sender, RoutedEventArgs e)
        {
            var block = umsr_internBlockConfigDataGrid.SelectedItem as pmBlock;
            NewBlockFunction(block);
            umsr_internBlockConfigDataGrid.ItemsSource = umsr_port.umsr_data.MainPMSystem.BlockList.Where(bs => bs.Id >= umsr_port.pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT).ToList();
        }

        /// <summary>
        /// Hands the existing block object to the settings window instead of a new one. On OK,
        /// whatever object blockwin.block holds afterwards is stored at the block's Id. Nothing is
        /// written here.
        /// </summary>
        private void NewBlockFunction(pmBlock block)
        {
            if (block == null)
            {
                return;
            }

            BlockSettingsWindow blockwin = new BlockSettingsWindow();
            blockwin.block = block;
            var result = blockwin.ShowDialog();
            if (result.HasValue && result.Value)
            {
                umsr_port.umsr_data.MainPMSystem.BlockList[(int)block.Id] = (blockwin.block);
            }
        }

        /// <summary>
        /// Writes parameters and then meta parameters of the row's block, then sends
        /// SystemUpdateConfig for that block's Id.
        /// </summary>
        private void WritePortDescBtn_Click(object sender, RoutedEventArgs e)
        {
            var block = (sender as Button).DataContext as pmBlock;

            if (block == null)
            {
                return;
            }

            block.WriteParameter();
            block.WriteMetaParameter();

            umsr_port.umsr_data.MainPMSystem.command.SystemUpdateConfig("1", block.Id.ToString());
        }

        /// <summary>
        /// Builds a two-page report into DocViewer. The static DocumentPaginatorWrapper fields are
        /// reset before any page is inserted, and curpagenr is incremented after each insert. The
        /// page counter therefore starts at 0 for every rebuild, and each page is numbered in the
        /// order it was added.
        /// </summary>
        public void CreateConReport()
        {
            FixedDocumentSequence docSeq = new FixedDocumentSequence();

            DocumentPaginatorWrapper.curpagenr = 0;
            DocumentPaginatorWrapper.footertextleft = "footer";
            // The right footer holds the current date in short format for the current culture.
            DocumentPaginatorWrapper.footertextright = "footer " + DateTime.Now.ToShortDateString();

            HardwareConnectControl f0 = new HardwareConnectControl();
            DocHelper.InsertControlToFixedDocSeq(docSeq, f0, false);
            DocumentPaginatorWrapper.curpagenr++;

            HardwareConATM90Control f15 = new HardwareConATM90Control();
            DocHelper.InsertControlToFixedDocSeq(docSeq, f15, false);
            DocumentPaginatorWrapper.curpagenr++;

            DocViewer.Document = docSeq;
        }
        #endregion

        /// <summary>
        /// Reads all blocks of the active tab: tab 0 uses the port grid, tab 1 the internal grid,
        /// and any other tab does nothing. The cast works because every refresh assigns a
        /// List&lt;pmBlock&gt; made by ToList; before the first refresh ItemsSource is null and the
        /// method returns.
        /// </summary>
        private void ReadAllPortConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.Generic.List<pmBlock> blocklist;
            if (MainTabCtl.SelectedIndex == 0)
            {
                blocklist = umsr_PortConfigDataGrid.ItemsSource as System.Collections.Generic.List<pmBlock>;
            }
            else if (MainTabCtl.SelectedIndex == 1)
            {
                blocklist = umsr_internBlockConfigDataGrid.ItemsSource as System.Collections.Generic.List<pmBlock>;
            }
            else
            {
                return;
            }


            if (blocklist == null)
            {
                return;
            }

            foreach (var block in blocklist)
            {
                block.ReadParameter();
                block.ReadMetaParameter();
            }
        }

        /// <summary>
        /// Same tab choice as ReadAllPortConfigBtn_Click, writing parameters and meta parameters
        /// per block. Unlike WritePortDescBtn_Click, it sends no SystemUpdateConfig.
        /// </summary>
        private void WriteAllPortConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            System.Collections.Generic.List<pmBlock> blocklist;
            if (MainTabCtl.SelectedIndex == 0)
            {
                blocklist = umsr_PortConfigDataGrid.ItemsSource as System.Collections.Generic.List<pmBlock>;
            }
            else if (MainTabCtl.SelectedIndex == 1)
            {
                blocklist = umsr_internBlockConfigDataGrid.ItemsSource as System.Collections.Generic.List<pmBlock>;
            }
            else
            {
                return;
            }


            if (blocklist == null)
            {
                return;
            }

            foreach (var block in blocklist)
            {
                block.WriteParameter();
                block.WriteMetaParameter();
            }
        }

        /// <summary>
        /// After confirmation, each block of the active tab is replaced by a "no function" block
        /// with the same Id and marked IsConfEdit. No Write call is made here.
        /// </summary>
        private void ClearAllPortConfigBtn_Click(object sender, RoutedEventArgs e)
        {
            if (MessageBox.Show((String)FindResource("Text_170413_125620"), (String)FindResource("Text_170413_125629"), MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                return;
            }

            System.Collections.Generic.List<pmBlock> blocklist;
            if (MainTabCtl.SelectedIndex == 0)
            {
                blocklist = umsr_PortConfigDataGrid.ItemsSource as System.Collections.Generic.List<pmBlock>;
            }
            else if (MainTabCtl.SelectedIndex == 1)
            {
                blocklist = umsr_internBlockConfigDataGrid.ItemsSource as System.Collections.Generic.List<pmBlock>;
            }
            else
            {
                return;
            }


            if (blocklist == null)
            {
                return;
            }

            // Iterates the grid's snapshot list, not BlockList itself, so replacing entries in
            // BlockList does not disturb the loop.
            foreach (var block in blocklist)
            {
                var tempblock = new pmBlock_Keine_Funktion(block.Id);
                umsr_port.umsr_data.MainPMSystem.BlockList[(int)block.Id] = tempblock;
                // The flag is set on the new entry read back through the indexer, that is, on
                // tempblock.
                umsr_port.umsr_data.MainPMSystem.BlockList[(int)block.Id].IsConfEdit = true;
            }
            // The grids still hold the old block objects until this refresh.
            UpdateLists();
        }

        /// <summary>
        /// Left Ctrl + Delete clears the selected block with BlockList.ClearBlock. Holding Left
        /// Shift as well skips the confirmation dialog.
        /// </summary>
        private void umsr_PortConfigDataGrid_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var datagrid = sender as DataGrid;
            if (datagrid == null)
            {
                return;
            }

            var block = datagrid.SelectedItem as pmBlock;
            if (block == null)
            {
                return;
            }

            if ((Keyboard.GetKeyStates(Key.LeftCtrl) & KeyStates.Down) > 0)
            {
                if (e.Key == Key.Delete)
                {
                    // Because of the short-circuit OR, the message box is shown only when Left
                    // Shift is not held.
                    if ((Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) > 0 || MessageBox.Show((String)FindResource("Text_170413_125620"), (String)FindResource("Text_170413_125629"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        umsr_port.umsr_data.MainPMSystem.BlockList.ClearBlock(block.Id);
                    }
                }
            }
        }

        private void ClearParamBtn_Click(object sender, RoutedEventArgs e)
        {
            pmBlock block = (sender as Button).DataContext as pmBlock;
            if (block == null)
            {
                return;
            }

            // The row's button clears the block of the row it belongs to. Left Shift skips the
            // confirmation.
            if ((Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) > 0 || MessageBox.Show((String)FindResource("Text_170413_125620"), (String)FindResource("Text_170413_125629"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                umsr_port.umsr_data.MainPMSystem.BlockList.ClearBlock(block.Id);
            }
        }

        /// <summary>
        /// Double-clicking a block that has a function opens its module window. The window is
        /// modeless, so several can be open at once; "no function" blocks are ignored.
        /// </summary>
        private void umsr_PortConfigDataGrid_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            var datagrid = sender as DataGrid;
            if (datagrid == null)
            {
                return;
            }

            var block = datagrid.SelectedItem as pmBlock;
            if (block == null)
            {
                return;
            }
            if (block.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION)
            {
                return;
            }
            var newwin = new Window_modulconfig();
            newwin.SelectetBlock = block;
            newwin.Show();
        }

        /// <summary>
        /// Rebuilds the IO menu so it offers only the functions allowed on the newly selected port.
        /// </summary>
        private void umsr_PortConfigDataGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CreateContextMenuForIOBlockList();
        }

        /// <summary>
        /// Row-button equivalent of the double-click: opens a modeless module window for the row's
        /// block unless it has no function.
        /// </summary>
        private void OpenStateBlockInNewWindowBtn_Click(object sender, RoutedEventArgs e)
        {
            var btn = sender as Button;
            if (btn == null)
            {
                return;
            }
            var block = btn.DataContext as pmBlock;
            if (block == null)
            {
                return;
            }
            if (block.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION)
            {
                return;
            }
            var newwin = new Window_modulconfig();
            newwin.SelectetBlock = block;


            newwin.Show();
        }
    }
}
