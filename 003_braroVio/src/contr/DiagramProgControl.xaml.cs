/*
 * Shows the program's blocks as an editable diagram on a designer canvas, built from the global
 * block list and the layout kept in ds. RefreshDiagramView is the central path: it stores the
 * current item positions in ds, clears the canvas, and recreates one item per used block slot, the
 * input connections between them, the title labels, and the user error markers with their links.
 * It waits for layout between these stages. ds.blocklist is indexed by block id, or by 250 plus
 * the error id for error markers, and links each layout entry to its canvas item. Menu clicks add
 * blocks into free slots, and keys on the zoom control change selection, labels and deletions. A
 * one-second timer or F9 reads live values for every connection through the system command
 * interface, and the layout is saved when the window closes.
 */
using DiagramDesigner;
using Microsoft.Win32;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Effects;
using System.Windows.Threading;
using umsr_port;
using umsr_port.pm;
using umsr_port.converter;

namespace braroVio.contr
{
    /// <summary>
    /// Interaction logic for DiagramProgControl.xaml
    /// </summary>
    public partial class DiagramProgControl : UserControl, INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Holds the persisted layout: one entry per block id or error marker in blocklist, the
        /// title labels in labellist, and the IDs of connections drawn as labels in LabelConList.
        /// Every view rebuild reads and writes it.
        /// </summary>
        DesignerSettings ds = new DesignerSettings(1);

        /// <summary>
        /// Raises PropertyChanged only when a handler is attached; RunValueUpdateTimer uses it so
        /// the bound checkbox follows the timer state.
        /// </summary>
        public virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, e);
            }
        }

        public DiagramProgControl()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Lets the raster controls next to the canvas bind directly to the designer canvas.
            RasterSP.DataContext = this.DigramDesignCtrl;
            //Fill Add ME

            var options = pmBlockFactory.GetBlockOption().Where(b => !b.IsRealIO && b.Func != 0).OrderBy(b => b.Titel).GroupBy(b => b.Titel);
            // Options are grouped by title, so a title shared by several sub functions becomes one
            // submenu instead of several top-level entries.
            foreach (var c in options)
            {
                // The first option of the group supplies the function for the group's icon, and in
                // the submenu branch for every child icon too.
                var fb = c.FirstOrDefault();

                if (c.Count() == 1)
                {
                    //Einzeleintrag
                    Image img = new Image()
                    {
                        MaxWidth = 25,
                        MaxHeight = 22,
                        Source = pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)fb.Func),
                    };
                    // The option itself is stored as DataContext, so the shared click handler
                    // knows which function and sub function to create.
                    MenuItem newMenuItem1 = new MenuItem() { Header = c.Key, DataContext = fb, Icon = img };
                    newMenuItem1.Click += newMenuItem1_Click;
                    AddMenu.Items.Add(newMenuItem1);
                }
                else
                {
                    //MultiKeys
                    Image img = new Image()
                    {
                        MaxWidth = 25,
                        MaxHeight = 22,
                        Source = pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)fb.Func),
                    };
                    MenuItem newMenuMain = new MenuItem() { Header = c.Key, Icon = img };
                    AddMenu.Items.Add(newMenuMain);

                    foreach (var c2 in c)
                    {
                        img = new Image()
                        {
                            MaxWidth = 25,
                            MaxHeight = 22,
                            Source = pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)fb.Func, c2.SubFunc),
                        };

                        // Each child keeps its own option as DataContext, while its icon combines
                        // the group's function with the child's sub function.
                        MenuItem newMenuItem2 = new MenuItem() { Header = c2.SubFuncTitel, DataContext = c2, Icon = img };
                        newMenuItem2.Click += newMenuItem1_Click;
                        newMenuMain.Items.Add(newMenuItem2);
                    }
                }
            }
            // Performs the first render with Window_Init set, so blocks without a stored position
            // are stacked in a column rather than placed at the view center.
            Window_ContentRendered(null, null);

            // Only configures the one-second update timer; it runs only when RunValueUpdateTimer
            // is set, for example through the bound checkbox.
            ValueUpdateTimer.Interval = TimeSpan.FromMilliseconds(1000);
            ValueUpdateTimer.Tick += ValueUpdateTimer_Tick;
            // The checkbox binds to RunValueUpdateTimer on this control.
            UpdateTimerCB.DataContext = this;
        }

        private void ValueUpdateTimer_Tick(object sender, EventArgs e)
        {
            // Any failure while reading or showing values stops the periodic refresh, so a failing
            // read is not retried every second.
            try
            {
                ShowAndUpdateConnectionValus();
            }
            catch (Exception)
            {
                ValueUpdateTimer.Stop();
            }
        }

        /// <summary>
        /// The getter reports the live timer state and does not keep a separate flag. The setter
        /// starts or stops the timer and then notifies bindings.
        /// </summary>
        public bool RunValueUpdateTimer
        {
            get
            {
                return ValueUpdateTimer.IsEnabled;
            }
            set
            {
                if(value)
                {
                    ValueUpdateTimer.Start();
                }
                else
                {
                    ValueUpdateTimer.Stop();
                }
                OnPropertyChanged(new PropertyChangedEventArgs("RunValueUpdateTimer"));
            }
        }

        /// <summary>
        /// True only while Window_ContentRendered runs its refresh; CreateDesignerBlockItem uses it
        /// to choose how blocks without a stored position are placed.
        /// </summary>
        bool Window_Init = false;
        bool _runValueUpdateTimer = false;
        /// <summary>
        /// Drives ValueUpdateTimer_Tick on the UI thread, so connection labels can be changed
        /// directly from the tick.
        /// </summary>
        DispatcherTimer ValueUpdateTimer = new DispatcherTimer();

        private void newMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            // Without a loaded system there is no block list to insert into.
            if (umsr_data.MainPMSystem == null)
                return;

            // Takes the first empty slot above the real IO range, since a new function block can
            // only occupy a free non-IO slot. If every slot is used, nothing is added.
            pmBlock SelectetBlock = umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION && b.Id >= pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT).FirstOrDefault();
            if (SelectetBlock == null)
                return;


            if (!(sender is MenuItem tb))
                return;

            if (!(tb.DataContext is BlockOption bo))
                return;

            // The new block is created with the id of the free slot, so it replaces that slot
            // directly when stored.
            pmBlock nb = pmBlockFactory.GetBlock(SelectetBlock.Id, (BLOCK_FUNCTION)bo.Func);
            nb.Function = bo.SubFunc;
            nb.SetDefault();
            nb.SetDefaultMetaInfo();
            // Type and function are locked in the dialog because the menu entry has already fixed
            // them; the user only edits the parameters.
            umsr_port.pm.controls.BlockSettingsWindow bcw = new umsr_port.pm.controls.BlockSettingsWindow() { block = nb, CanTypEdit = false, CanFuncEdit = false };
            bool? result = bcw.ShowDialog();
            // On Cancel, or when the dialog closes without a result, the block is discarded and
            // the slot stays empty.
            if (result.HasValue && result.Value)
            {
                // Stores the block at the slot index, then writes meta and normal parameters, then
                // rebuilds the view so the new block appears.
                umsr_data.MainPMSystem.BlockList[SelectetBlock.Id] = bcw.block;
                bcw.block.WriteMetaParameter();
                bcw.block.WriteParameter();

                RefreshDiagramView();
            }
        }

        /// <summary>
        /// Rebuilds the title jump menu from ds.labellist, with one entry per title label.
        /// </summary>
        public void UpdateTitelListMenu()
        {
            TitelListMenu.Items.Clear();

            foreach (var c in ds.labellist)
            {
                MenuItem newMenuItem = new MenuItem();
                // Multi-line titles become one line, and titles longer than 50 characters are cut.
                // A 70-character title shows its first 50 characters.
                String ttxt = c.Text.Replace('\n', ' ');
                if (ttxt.Length > 50)
                    ttxt = ttxt.Substring(0, 50);
                newMenuItem.Header = ttxt;
                newMenuItem.DataContext = c;
                newMenuItem.Click += zoomtomenuitem_Click;
                TitelListMenu.Items.Add(newMenuItem);
            }
        }

        /// <summary>
        /// Zooms to the title label stored in the clicked entry.
        /// </summary>
        private void zoomtomenuitem_Click(object sender, RoutedEventArgs e)
        {
            if (!(sender is MenuItem tb))
                return;

            if (!(tb.DataContext is desT d))
                return;

            // The rectangle starts 30 units right and below the label position and has the label's
            // size. A label at (100,200) sized 200x40 zooms to (130,230,200,40).
            Vector move_Offset = new Vector(30, 30);
            System.Windows.Rect r = new System.Windows.Rect(d.pos + move_Offset, d.bordersize);
            ZoomCtrl.ZoomTo2(r);
        }

        /// <summary>
        /// Rebuilds all canvas content from the system block list and ds. Blocks must be created
        /// before connections, because connections look up their end items through
        /// ds.blocklist[].Item.
        /// </summary>
        public void RefreshDiagramView()
        {
            // Saves positions moved on the canvas into ds before clearing. On the very first
            // render the canvas is empty, so the stored positions are used unchanged.
            if (this.DigramDesignCtrl.Children.Count != 0)
                ds.UpdatePositionFromCtrl();

            //Clear Visible Canvas
            DigramDesignCtrl.Children.Clear();

            //Erstelle Block objekte
            BlockTypeToImageConverter blockConverter = new BlockTypeToImageConverter();
            // Counts blocks and error markers placed automatically in this rebuild, so each one
            // gets the next offset.
            int ic = 0;

            //Block delete connection object
            foreach (desB dob in ds.blocklist)
            {
                // Detaches the items from the previous rebuild from their blocks. Entries whose
                // slot is now empty keep their stale item, and the null block makes the connection
                // pass below skip them.
                DesignerItem_Block bDoB = dob.Item as DesignerItem_Block;
                if (bDoB != null)
                    bDoB.block = null;
            }

            // Empty slots are not drawn.
            foreach (var c in umsr_data.MainPMSystem.BlockList.Where(c => c.BlockFunction != BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION))
            {
                // Also registers the new item in ds.blocklist[c.Id].Item, which the connection
                // pass depends on.
                DesignerItem_Block b = CreateDesignerBlockItem(ref ic, c);
                this.DigramDesignCtrl.Children.Add(b);
            }

            //Refresh UI
            this.Dispatcher.Invoke(DispatcherPriority.ContextIdle, new Action(delegate { }));

            //New Labellist
            ObservableCollection<int> newLabellist = new ObservableCollection<int>();


            //Erstelle Verbindungen
            foreach (var c in ds.blocklist)
            {
                // Only blocks that got a new item in this rebuild contribute connections; detached
                // items have a null block.
                if(c.Item!=null && c.Item is DesignerItem_Block DoB && DoB.block != null)
                {
                    int index = 0;

                    foreach(var pmIOList in DoB.block.IODescList)
                    {
                        if(pmIOList.IsIn)
                        {
                            // Channel 255 marks an unconnected input. The Delete handling writes
                            // the same value to unlink an input.
                            if(pmIOList.Ch != 255)
                            {
                                // The channel number is the source block id, so the source item
                                // comes from that layout entry.
                                DesignerItem_Block conDoB = ds.blocklist[((pmIOList.Ch))].Item as DesignerItem_Block;
                                if (conDoB != null)
                                {
                                    // Links the source output ChSel to this block's input InIndex.
                                    Connection newConnection = new Connection(conDoB, pmIOList.ChSel, DoB, pmIOList.InIndex);

                                    // Connections listed in LabelConList are drawn as labels, and
                                    // their IDs are carried into the new list so the list keeps
                                    // only connections that still exist.
                                    if (ds.LabelConList.Where(tbb => tbb == newConnection.ConnectionID).Count() > 0)
                                    {
                                        newConnection.ShowAsLabel = true;
                                        newLabellist.Add(newConnection.ConnectionID);
                                    }

                                    // Connections sit above the title labels (z -10) and at the
                                    // same z level as the blocks.
                                    Canvas.SetZIndex(newConnection, 10);

                                    newConnection.IsAnalogConnection = !pmIOList.IsDigital;
                                    newConnection.IsfullBlockSelect = pmIOList.IsfullBlockSelect;
                                    this.DigramDesignCtrl.Children.Add(newConnection);
                                }
                            }
                            index++;
                        }
                    }
                }
            }

            foreach (var c in ds.labellist)
            {
                // Title items are recreated from ds.labellist and linked both ways, so changes
                // made on the canvas reach the saved settings.
                DesignerItem_TITEL newItem = new DesignerItem_TITEL();

                newItem.designsettings = c;
                c.Item = newItem;
                newItem.Width = c.bordersize.Width;
                newItem.Height = c.bordersize.Height;
                Canvas.SetLeft(newItem, Math.Max(0, c.pos.X));
                Canvas.SetTop(newItem, Math.Max(0, c.pos.Y));
                // The negative z index keeps titles behind blocks and connections, so they can act
                // as background captions.
                Canvas.SetZIndex(newItem, -10);
                this.DigramDesignCtrl.Children.Add(newItem);
            }

            // The title list changes with each rebuild, so the jump menu is rebuilt as well.
            UpdateTitelListMenu();

            //Add Error Elements

            foreach (umsr_port.pm.error.pmUserErrorConfig c in umsr_data.MainPMSystem.UserDefErrorList)
            {
                // An error with IO_Nr 255 has no monitored block, so no marker is drawn for it.
                if (c.IO_Nr != 255)
                {
                    DesignerItem_Error newItem = null;

                    {
                        StackPanel sc = new StackPanel();

                        // The round border with symbol and number is only visual and is not
                        // hit-testable. Mouse handling belongs to the DesignerItem_Error around
                        // it.
                        Border b = new Border()
                        {
                            BorderThickness = new Thickness(1),
                            CornerRadius = new CornerRadius(35),
                            BorderBrush = new SolidColorBrush(Colors.DarkRed),
                            ToolTip = c.DescText(),
                            Child = sc,
                            Background = new SolidColorBrush(Colors.White),
                            IsHitTestVisible = false,
                            Padding = new Thickness(2),
                            MinWidth = 50,
                        };


                        Image i = new Image()
                        {
                            MaxWidth = 32,
                            MaxHeight = 32,
                            HorizontalAlignment = HorizontalAlignment.Center,
                            Source = c.ErrorSymbol,
                            IsHitTestVisible = false,
                            ToolTip = c.DescText()
                        };
                        Panel.SetZIndex(i, 11);

                        sc.Children.Add(i);

                        TextBlock l = new TextBlock();
                        l.Text = "Nr: " + c.Id.ToString();
                        l.IsHitTestVisible = false;
                        l.FontWeight = FontWeights.Bold;
                        l.FontSize = 12;
                        l.Foreground = new SolidColorBrush(Colors.Black);

                        l.HorizontalAlignment = HorizontalAlignment.Center;

                        sc.Children.Add(l);

                        if (b != null)
                        {
                            newItem = new DesignerItem_Error();
                            newItem.MouseDoubleClick += this.newItem_MouseDoubleClick;
                            // Error markers keep their layout in ds.blocklist at 250 plus the
                            // error id, after the block id range.
                            newItem.pos = ds.blocklist[250 + c.Id];
                            newItem.Content = b;

                            newItem.errconf = c;

                            ds.blocklist[250 + c.Id].Item = newItem;

                            // An unplaced marker goes in a row at y 10. ic continues from block
                            // creation, so if ic was 3, the first unplaced marker gets x = 300 +
                            // 4*60 = 540.
                            if (ds.blocklist[250 + c.Id] == null || ds.blocklist[250 + c.Id].pos.X < 0)
                            {
                                ic++;
                                ds.blocklist[250 + c.Id].pos = new System.Windows.Point(300 + ic * 60, 10);
                            }

                            Canvas.SetLeft(newItem, Math.Max(0, ds.blocklist[250 + c.Id].pos.X));
                            Canvas.SetTop(newItem, Math.Max(0, ds.blocklist[250 + c.Id].pos.Y));

                            this.DigramDesignCtrl.Children.Add(newItem);
                        }
                    }
                }
            }

            //Refresh UI
            this.Dispatcher.Invoke(DispatcherPriority.ContextIdle, new Action(delegate { }));

            //Erstelle Verbindungen
            foreach (var c in ds.blocklist)
            {
                // Builds the connections from each monitored block to its error marker; only
                // entries holding an error item with a configuration qualify.
                if (c.Item != null && c.Item is DesignerItem_Error error && error.errconf != null)
                {
                    umsr_port.pm.error.pmUserErrorConfig Uerror = ((DesignerItem_Error)c.Item).errconf;
                    if (Uerror.IO_Nr != 255)
                    {
                        // IO_Nr is the id of the monitored block, so its item is the connection
                        // source.
                        DesignerItem_Block conDoB = ds.blocklist[Uerror.IO_Nr].Item as DesignerItem_Block;
                        if (conDoB != null)
                        {
                            // The connection always enters the marker at input 1 and leaves the
                            // block at the output chosen by ValSelect.
                            Connection newConnection = new Connection(conDoB, Uerror.ValSelect, ((DesignerItem_Error)c.Item), 1);

                            Canvas.SetZIndex(newConnection, 10);

                            if (ds.LabelConList.Where(tbb => tbb == newConnection.ConnectionID).Count() > 0)
                            {
                                newConnection.ShowAsLabel = true;
                                newLabellist.Add(newConnection.ConnectionID);
                            }

                            newConnection.IsfullBlockSelect = true;
                            this.DigramDesignCtrl.Children.Add(newConnection);
                        }
                    }
                }
            }

            // Replaces the label ID list with the IDs actually drawn in this rebuild, so the IDs
            // of removed connections are dropped.
            ds.LabelConList = newLabellist;
        }

        /// <summary>
        /// Builds the canvas item for one block and links it to the block and to its layout entry.
        /// It also sets a position for blocks without one and, during the first render, increments
        /// ic for each block it places.
        /// </summary>
        private DesignerItem_Block CreateDesignerBlockItem(ref int ic, pmBlock b)
        {
            DesignerItem_Block newBlock = null;

            Border blockUI = new Border();


            blockUI.BorderThickness = new Thickness(2);
            blockUI.BorderBrush = new SolidColorBrush(Colors.DarkBlue);

            // Block ids below MAX_UMSR_REALIOBLOCK_COUNT are real IO blocks and are drawn gray.
            if (b.Id < pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT)
            {
                //IO
                blockUI.Background = new SolidColorBrush(Colors.LightGray);
            }
            else if (b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_STATE)
            {
                blockUI.Background = new SolidColorBrush(Colors.PaleGreen);

                pmBlock_State bs = b as pmBlock_State;
                if (bs != null)
                {
                    // State blocks with sub function up to 4 get green fill and border; sub
                    // functions 5 to 8 keep the pale green fill with a dark red border; higher
                    // values keep the default state look.
                    if ( bs.Function <= 0x04 )
                    {
                        //Status
                        blockUI.BorderBrush = new SolidColorBrush(Colors.DarkGreen);
                        blockUI.Background = new SolidColorBrush(Colors.LimeGreen);
                    }
                    else if (bs.Function <= 0x08)
                    {
                        //Error
                        blockUI.BorderBrush = new SolidColorBrush(Colors.DarkRed);
                    }
                }
            }

            // Visual content is not hit-testable, so mouse input reaches the DesignerItem_Block
            // around it.
            blockUI.IsHitTestVisible = false;

            object newContent = blockUI;
            StackPanel uiStackPanel = new StackPanel();
            blockUI.Child = uiStackPanel;


            StackPanel titel = new StackPanel();
            titel.Orientation = Orientation.Horizontal;
            titel.Margin = new Thickness(5, 2, 5, 2);
            titel.HorizontalAlignment = HorizontalAlignment.Left;

            Border titelB = new Border();
            titelB.Background = new SolidColorBrush(Colors.DarkGray);
            titelB.Child = titel;
            uiStackPanel.Children.Add(titelB);

            Image i = new Image();
            i.MaxWidth = 32;
            i.MaxHeight = 32;
            i.HorizontalAlignment = HorizontalAlignment.Left;
            i.Source = b.Symbol;
            i.IsHitTestVisible = false;
            i.Margin = new Thickness(1, 0, 0, 0);
            titel.Children.Add(i);

            StackPanel titel2 = new StackPanel();
            titel2.Orientation = Orientation.Vertical;
            titel2.Background = new SolidColorBrush(Colors.DarkGray);
            titel2.Margin = new Thickness(5, 1, 5, 1);
            titel.Children.Add(titel2);


            TextBlock idtx = new TextBlock();
            idtx.Text = b.IdText;
            idtx.IsHitTestVisible = false;
            idtx.FontWeight = FontWeights.Normal;
            
            idtx.FontSize = 13;
            idtx.Margin = new Thickness(0, 0, 5, 0);
            idtx.Foreground = new SolidColorBrush(Colors.White);
            idtx.VerticalAlignment = VerticalAlignment.Center;
            titel2.Children.Add(idtx);


            idtx = new TextBlock();
            idtx.FontWeight = FontWeights.Normal;
            idtx.FontSize = 9;
            idtx.Margin = new Thickness(0,0,0,0);
            idtx.Text = b.FunctText;
            idtx.IsHitTestVisible = false;
            titel2.Children.Add(idtx);


            // A block that supplies its own UI element shows that below the header; otherwise its
            // label is shown in bold.
            UIElement extcont = b.uiElement;

            if (extcont != null)
            {
                uiStackPanel.Children.Add(extcont);
            }
            else
            {
                TextBlock titelTB = new TextBlock();
                titelTB.FontSize = 12;
                titelTB.FontWeight = FontWeights.Bold;
                titelTB.Text = b.Label;
                titelTB.IsHitTestVisible = false;
                titelTB.HorizontalAlignment = HorizontalAlignment.Center;
                uiStackPanel.Children.Add(titelTB);
            }

            //Link Visiual Content Block <--> Designer Block <--> System Block                         


            newBlock = new DesignerItem_Block();
            newBlock.MouseDoubleClick += this.newItem_MouseDoubleClick;
            newBlock.MouseDown += this.newItem_MouseDown;
            // The block, the designer item and the layout entry must all reference each other. The
            // layout entry is shared with the item as pos, and blocklist[].Item is how connections
            // find the item.
            newBlock.block = b;
            newBlock.pos = ds.blocklist[b.Id];
            newBlock.Content = newContent;

            ds.blocklist[b.Id].Item = newBlock;

            // During the first render, blocks without a position (X below 0) are stacked at x 0
            // with 70 units per block. The third such block gets y 140.
            if (Window_Init)
            {
                //Initialisierung
                if (ds.blocklist[b.Id] == null)
                    ds.blocklist[b.Id] = new desB() { pos = new Point(-1, -1) };

                if (ds.blocklist[b.Id].pos.X < 0)
                {
                    ds.blocklist[b.Id].pos = new Point(0, ic * 70);
                    ic++;
                }
            }
            else
            {
                //New Block
                if (ds.blocklist[b.Id] == null)
                    ds.blocklist[b.Id] = new desB() { pos = new Point(100 + ic * 40, 100) };

                // After the first render, a block without a position is placed at the center of
                // this control, converted into canvas coordinates.
                if (ds.blocklist[b.Id].pos.X < 0)
                {
                    Point p = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
                    p = TranslatePoint(p, this.DigramDesignCtrl);
                    ds.blocklist[b.Id].pos = p;
                }
            }

            Canvas.SetZIndex(newBlock, 10);
            Canvas.SetLeft(newBlock, Math.Max(0, ds.blocklist[b.Id].pos.X));
            Canvas.SetTop(newBlock, Math.Max(0, ds.blocklist[b.Id].pos.Y));

            // A stored size is applied only when it is positive, so the item otherwise sizes to
            // its content.
            if (ds.blocklist[b.Id].bs.Width > 0)
                newBlock.Width = ds.blocklist[b.Id].bs.Width;

            if (ds.blocklist[b.Id].bs.Height > 0)
                newBlock.Height = ds.blocklist[b.Id].bs.Height;

            newBlock.showlabel = ds.blocklist[b.Id].sl;
            
            return newBlock;
        }

        /// <summary>
        /// A right click toggles whether the block shows its label, and the setting is read from
        /// and stored through the layout entry.
        /// </summary>
        private void newItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is DesignerItem_Block b))
                return;

            if (e.ChangedButton == MouseButton.Right)
            {
                b.showlabel = !b.showlabel;
            }
        }

        /// <summary>
        /// Double-clicking a block opens its configuration in a non-modal window; items without a
        /// block do nothing.
        /// </summary>
        private void newItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is DesignerItem_Block b))
                return;

            if (b.block == null)
                return;

            Window_modulconfig ModulCon = new Window_modulconfig();

            ModulCon.SelectetBlock = b.block;
            ModulCon.Show();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
            //Konfiguration nicht aus dem DIagramm speichern
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RefreshDiagramView();
        }

        /// <summary>
        /// Sets the initialization flag only for the duration of this refresh, which selects column
        /// placement in CreateDesignerBlockItem.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            Window_Init = true;
            RefreshDiagramView();
            Window_Init = false;
        }

        /// <summary>
        /// Keyboard commands for the diagram: F1/F2 set and clear connection labels, F3 extends the
        /// selection to connections, F5/Esc clear the selection, F6-F8 select items, F9 reads
        /// values once, and Delete removes items.
        /// </summary>
        private void ZoomCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.F1)
            {
                foreach (var c in DigramDesignCtrl.SelectedItems.Where(b => b is Connection))
                {
                    ((Connection)c).ShowAsLabel = true;
                    // The connection ID is recorded so the label survives the next rebuild.
                    ds.LabelConList.Add(((Connection)c).ConnectionID); 
                }
            }

            if (e.Key == Key.F2)
            {
                foreach (var c in DigramDesignCtrl.SelectedItems.Where(b => b is Connection))
                {
                    ((Connection)c).ShowAsLabel = false;
                    ds.LabelConList.Remove(((Connection)c).ConnectionID);
                }
            }


            if (e.Key == Key.F3)
            {
                var connlist = DigramDesignCtrl.Children.OfType<Connection>().ToList<Connection>();
                // The selection is copied first because connections are added to SelectedItems
                // inside the loop.
                foreach (var DoB in DigramDesignCtrl.SelectedItems.Where(b => b is DesignerItem_Block).ToList<ISelectable>())
                {
                    var block = (DesignerItem_Block)DoB;
                    if (block.IsSelected)
                    {
                        // Selects every connection that starts or ends at a selected block.
                        foreach (var c in connlist.Where(b => b != null && (b.From == block || b.To == block)).ToList())
                        {
                            c.IsSelected = true;
                            DigramDesignCtrl.SelectedItems.Add(c);
                        }
                    }
                }
            }


            if (e.Key == Key.F5 || e.Key == Key.Escape)
            {
                // Each item's own flag is cleared before the collection is cleared, so the visual
                // state matches the empty selection.
                foreach(var c in DigramDesignCtrl.SelectedItems.ToList())
                {
                    c.IsSelected = false;
                }
                DigramDesignCtrl.SelectedItems.Clear();




                // With no connections there are no value labels to hide; the return also ends the
                // key handling.
                if (!(DigramDesignCtrl.Children.OfType<Connection>().ToList<Connection>() is List<Connection> connlist) || connlist.Count == 0)
                    return;
                
                foreach (var c in connlist)
                    c.ShowCenterLabel = false;
            }

            if (e.Key == Key.F6)
            {
                DigramDesignCtrl.SelectedItems.Clear();
                foreach (var c in DigramDesignCtrl.Children.OfType<ISelectable>().ToList<ISelectable>() )
                {
                    c.IsSelected = true;
                    DigramDesignCtrl.SelectedItems.Add(c);
                }
            }

            if (e.Key == Key.F7)
            {
                //Select Block
                foreach (var c in DigramDesignCtrl.Children.OfType<DesignerItem_Block>().ToList())
                {
                    c.IsSelected = true;
                    DigramDesignCtrl.SelectedItems.Add(c);
                }
            }

            if (e.Key == Key.F8)
            {
                //Select Connections
                foreach (var c in DigramDesignCtrl.Children.OfType<Connection>().ToList())
                {
                    c.IsSelected = true;
                    DigramDesignCtrl.SelectedItems.Add(c);
                }
            }
            if (e.Key == Key.F9)
            {
                //Show Values
                ShowAndUpdateConnectionValus();
            }

            // Connections are handled first, then blocks and titles, so individually selected
            // connections are unlinked before their blocks are deleted.
            if (e.Key == Key.Delete && DigramDesignCtrl.SelectedItems != null && DigramDesignCtrl.SelectedItems.Count > 0)
            {
                foreach (var selection in DigramDesignCtrl.SelectedItems)
                {
                    //selected Connections
                    if ((selection as Connection) is Connection c && c.To?.block is pmBlock b)
                    {
                        // Writing channel 255 unlinks the target input in the block itself, so the
                        // connection does not return after a rebuild.
                        c.To.block.SetInToBlock(c.ToPos, 255, 0);
                        DigramDesignCtrl.Children.Remove(c);
                    }
                }

                //selected Block
                foreach (var selection in DigramDesignCtrl.SelectedItems)
                {
                    if (((selection as DesignerItem_Block) is DesignerItem_Block di) && di.block != null)
                    {
                        int blockindex = di.block.Id;
                        // DeleteBlock asks for confirmation and clears the slot. Canvas cleanup
                        // happens only when it returns true.
                        if (DeleteBlock(di.block))
                        {
                            // Removes every connection touching the deleted block. Inputs of other
                            // blocks fed by it are reset to 255; the deleted block's own inputs
                            // are skipped because its slot has already been cleared.
                            foreach (var c in DigramDesignCtrl.Children.OfType<Connection>().ToList().Where(b => b != null && (b.From == di || b.To == di)).ToList())
                            {
                                if (c.To.block != di.block)
                                    c.To.block?.SetInToBlock(c.ToPos, 255, 0);

                                DigramDesignCtrl.Children.Remove(c);

                            }

                            di.block = null;
                            ds.blocklist[blockindex].Item = null;
                            // Moves the stored position of the freed slot to the left edge at the
                            // canvas height, where a new block for this slot will appear.
                            ds.blocklist[blockindex].pos = new Point(50, DigramDesignCtrl.ActualHeight);
                            DigramDesignCtrl.Children.Remove(di);
                        }
                    }
                    else
                    if (selection is DesignerItem_TITEL titelItem)
                    {
                        // A title removed from both the canvas and labellist stays deleted after
                        // the next rebuild and save.
                        DigramDesignCtrl.Children.Remove(titelItem);
                        ds.labellist.Remove(titelItem.designsettings);
                    }
                }
            }
        }

        /// <summary>
        /// Sends one request listing the source output of every connection and writes the returned
        /// values into the connection labels. It is used by the timer and by F9.
        /// </summary>
        public void ShowAndUpdateConnectionValus()
        {
            List<Connection> conlist = DigramDesignCtrl.Children.OfType<Connection>().ToList<Connection>();
            if (conlist == null || conlist.Count == 0)
                return;

            int index = 0;
            // Request layout: a 16-bit little-endian count followed by two bytes (source block id,
            // output position) per connection. For 3 connections the request is 8 bytes: 03 00 and
            // three pairs.
            byte[] dataToSend = new byte[(conlist.Count * 2) + 2];
            UInt16 u = (UInt16)conlist.Count;


            dataToSend[index++] = (byte)(u);
            dataToSend[index++] = (byte)(u >> 8);

            foreach (var c in conlist)
            {
                dataToSend[index++] = c.From.block.Id;
                dataToSend[index++] = (byte)c.FromPos;
            }

            // Values come back in the same order as the request, so the reply is read with one
            // running offset vi.
            byte[] rval = umsr_data.MainPMSystem.command.SystemReadValues(dataToSend);

            int vi = 0;
            // With no reply, the labels keep their previous values.
            if (rval != null)
            {
                bool ErrorFlag = false;
                foreach (var c in conlist)
                {
                    try
                    {
                        if (ErrorFlag)
                        {
                            c.ShowCenterLabel = false;
                        }
                        else if (c.FromPos < 100)
                        {
                            c.CurrentValue = $"{ BitConverter.ToSingle(rval, vi).ToString(c.From.block.Format)} {c.From.block.Unit}";
                            vi += 4;
                        }
                        else if (c.FromPos < 200)
                        {
                            UInt32 ull = BitConverter.ToUInt32(rval, vi);
                            c.CurrentValue = $"{ull} {c.From.block.Unit}";
                            vi += 4;
                        }
                        else if (c.FromPos == 201)
                        {
                            //Digital
                            c.CurrentValue = (rval[vi] == 0) ? "Off" : "On";
                            vi += 1;
                        }
                        c.ShowCenterLabel = true;

                    }
                    catch (Exception)
                    {
                        // After the first failed read, for example a reply too short for the next
                        // value, every later connection hides its label because the offset can no
                        // longer be trusted.
                        ErrorFlag = true;
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the block's slot was cleared. The caller then removes the
        /// matching canvas items.
        /// </summary>
        bool DeleteBlock(pmBlock SelectetBlock)
        {
            if (SelectetBlock == null)
                return false;


            string DeleteText = String.Format((string)this.FindResource("Text_YY0412_145823"), SelectetBlock.NameIdText);
            // Holding left Shift deletes without asking; otherwise the user must answer Yes in the
            // dialog.
            if (((Keyboard.GetKeyStates(Key.LeftShift) & KeyStates.Down) > 0) || MessageBox.Show(DeleteText,
                (string)this.FindResource("Text_YY0413_113855"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                umsr_data.MainPMSystem.BlockList.ClearBlock(SelectetBlock.Id);
                return true;
            }
            return false;
        }


        /// <summary>
        /// Adds a new default title, 'Neuer Titel' in size 16, to labellist and the canvas at once,
        /// so it appears without a rebuild and is saved with the layout.
        /// </summary>
        private void AddTitel_Click(object sender, RoutedEventArgs e)
        {
            DesignerItem_TITEL tc = new DesignerItem_TITEL();

            Point pos = new Point(this.ActualWidth / 2, this.ActualHeight / 2);

            pos = DigramDesignCtrl.PointFromScreen(pos);


            desT dt = new desT();
            dt.pos = pos;
            dt.Text = "Neuer Titel";
            dt.Size = 16;

            ds.labellist.Add(dt);
            tc.designsettings = dt;
            dt.Item = tc;


            Canvas.SetLeft(tc, Math.Max(0, dt.pos.X));
            Canvas.SetTop(tc, Math.Max(0, dt.pos.Y));

            this.DigramDesignCtrl.Children.Add(tc);
            UpdateTitelListMenu();
        }


        /// <summary>
        /// Does nothing unless left Ctrl or left Shift is held; then it clears the selection and
        /// selects the item of the given block. Ctrl pans to it and Shift zooms to it.
        /// </summary>
        public void SelectBlock(pmBlock block)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) || Keyboard.IsKeyDown(Key.LeftShift))
            {
                foreach (var c in DigramDesignCtrl.SelectedItems)
                {
                    c.IsSelected = false;
                }
                DigramDesignCtrl.SelectedItems.Clear();

                if (block == null)
                    return;


                foreach (var c in DigramDesignCtrl.Children)
                {
                    if (c is DesignerItem_Block && (c as DesignerItem_Block).block == block)
                    {
                        DesignerItem_Block DoB = c as DesignerItem_Block;

                        DoB.IsSelected = true;
                        DigramDesignCtrl.SelectedItems.Add(DoB);

                        if (Keyboard.IsKeyDown(Key.LeftCtrl))
                        {
                            // Pans to a rectangle offset 30 right and down from the block
                            // position, with the block's size.
                            Vector move_Offset = new Vector(30, 30);
                            System.Windows.Rect r = new System.Windows.Rect(DoB.pos.pos + move_Offset, new System.Windows.Size(DoB.ActualWidth, DoB.ActualHeight));
                            ZoomCtrl.MoveTo(r);
                        }
                        if (Keyboard.IsKeyDown(Key.LeftShift))
                        {
                            // Zooms to the block with a margin: the rectangle starts 30 above and
                            // left of the block and is 120 wider and higher. A block at (200,100)
                            // sized 100x50 gives (170,70,220,170).
                            Vector move_Offset = new Vector(-30, -30);
                            System.Windows.Rect r = new System.Windows.Rect(DoB.pos.pos + move_Offset, new System.Windows.Size((DoB.ActualWidth + 120), DoB.ActualHeight + 120));
                            ZoomCtrl.ZoomTo2(r);
                        }
                    }
                }
            }
        }

        private void ExportImageMenu_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.FileName = "design";
            saveFileDialog.DefaultExt = ".txt";
            saveFileDialog.Filter = "Image (.png)|*.png";

            bool? result = saveFileDialog.ShowDialog();
            if (!result.HasValue || !result.Value)
                return;

            string filename = saveFileDialog.FileName;
            // Exports the design area border and everything inside it as a PNG.
            CreateBitmapFromVisual(DesignAreaBorder, filename);
        }

        /// <summary>
        /// Saves the specified element as an image.
        /// </summary>
        /// <param name="target">The element that will be saved.</param>
        /// <param name="filename">The filename of the place where to save the image.</param>
        private void CreateBitmapFromVisual(System.Windows.Media.Visual target, string filename)
        {
            if (target == null)
            { return; }

            // The bitmap size is the bounds of all drawn descendants, truncated to whole pixels at
            // 96 dpi so one unit maps to one pixel.
            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);

            var renderTarget = new RenderTargetBitmap
                (
                (int)bounds.Width,
                (int)bounds.Height,
                96, //  WPF (Avalon) units are 96 dpi.  
                96,
                PixelFormats.Pbgra32
                );

            renderTarget.Render(target);

            using (Stream stream = File.Create(filename))
            {
                var encoder = new PngBitmapEncoder();
                encoder.Frames.Add(BitmapFrame.Create(renderTarget));
                encoder.Save(stream);
            }
        }

        /// <summary>
        /// Saves the layout and stops the value timer when the hosting window closes.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {
            SaveChange();
            ValueUpdateTimer.Stop();

        }

        /// <summary>
        /// Writes the layout held in ds, which is not saved anywhere else in this control except on
        /// closing.
        /// </summary>
        public void SaveChange()
        {
            ds.Save();
        }
    }
}
