/*
 * Draws the loaded block system as an editable diagram, lets the user add, configure,
 * connect-label and delete blocks, and polls live values along the drawn connections.
 * RefreshDiagramView rebuilds the whole canvas from umsr_data.MainPMSystem: it creates one
 * designer item per used block, then error items and title labels, then a Connection for every
 * wired input. Layout data (positions, sizes, label flags, label-connection IDs) lives in the
 * shared ds settings object, indexed by block Id. The menu handlers and key handlers change the
 * block list or ds and then redraw, and a one-second timer can repeatedly fetch values for all
 * drawn connections.
 */
using Microsoft.Win32;
using braroVio.contr;
using System;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;
using DiagramDesigner;
using umsr_port;
using umsr_port.converter;
using umsr_port.pm;
using umsr_port.pm.controls;
using umsr_port.pm.error;

namespace braroVio
{
    public partial class DiagramWindow : Window, INotifyPropertyChanged
    {
        /// <summary>
        /// Set to true only while ContentRendered runs the first refresh, so
        /// CreateDesignerBlockItem uses the initial stacking layout instead of placing new blocks
        /// at the window centre.
        /// </summary>
        private bool Window_Init = false;
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises PropertyChanged only when something has subscribed, so a window with no bindings
        /// does not throw.
        /// </summary>
        public virtual void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, e);
            }
        }

        /// <summary>
        /// Shared layout store: blocklist is indexed by block Id and holds position, size and label
        /// flag, and error items use the slots from 250 upward. labellist holds the free title
        /// labels and LabelConList the IDs of connections drawn as labels.
        /// </summary>
        DesignerSettings ds = new DesignerSettings(1);
        /// <summary>
        /// Not started here. RunValueUpdateTimer turns it on and off, and closing the window stops
        /// it.
        /// </summary>
        DispatcherTimer ValueUpdateTimer = new DispatcherTimer();
        public DiagramWindow()
        {
            InitializeComponent();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Binds the raster controls panel to the designer canvas, so its settings act on the
            // drawing surface.
            this.RasterSP.DataContext = this.DigramDesignCtrl;

            // Offers only non-real-I/O block types with a non-zero function. Options sharing a
            // title are grouped and the groups are sorted by title.
            var plist = umsr_port.pmBlockFactory.GetBlockOption().Where(b => b.IsRealIO == false && b.Func != 0);
            var group = plist.GroupBy(b => b.Titel).OrderBy(b => b.Key);

            foreach (var gitem in group)
            {
                var fi = gitem.FirstOrDefault();

                // A title with one option becomes a direct menu entry. Titles with several options
                // become a submenu with one entry per sub-function.
                if (gitem.Count() == 1)
                {
                    Image img = new Image();
                    img.MaxWidth = 25;
                    img.MaxHeight = 22;
                    // The option is stored as the item's DataContext so newMenuItem1_Click can
                    // read back which function and sub-function to create.
                    img.Source = umsr_port.pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)fi.Func);

                    MenuItem newMenuItem1 = new MenuItem();
                    newMenuItem1.Header = gitem.Key;
                    newMenuItem1.DataContext = fi;
                    newMenuItem1.Icon = img;
                    newMenuItem1.Click += new RoutedEventHandler(newMenuItem1_Click);
                    AddMenu.Items.Add(newMenuItem1);
                }
                else
                {
                    Image img = new Image();
                    img.MaxWidth = 25;
                    img.MaxHeight = 22;
                    img.Source = umsr_port.pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)fi.Func);
                    // The group's parent item carries no DataContext and no click handler, so only
                    // the leaf entries below can create blocks.
                    MenuItem tmpMenu = new MenuItem();
                    tmpMenu.Header = gitem.Key;
                    tmpMenu.Icon = img;
                    this.AddMenu.Items.Add(tmpMenu);

                    foreach (var item in gitem)
                    {
                        Image img2 = new Image();
                        img2.MaxWidth = 25;
                        img2.MaxHeight = 22;
                        // The icon uses the first option's function together with each entry's own
                        // sub-function, so entries can show different symbols.
                        img2.Source = umsr_port.pmBlockFactory.GetBlockSymbol((BLOCK_FUNCTION)fi.Func, item.SubFunc);
                        MenuItem newMenuItem1 = new MenuItem();
                        newMenuItem1.Header = item.SubFuncTitel;
                        newMenuItem1.DataContext = item;
                        newMenuItem1.Icon = img2;
                        newMenuItem1.Click += new RoutedEventHandler(newMenuItem1_Click);
                        tmpMenu.Items.Add(newMenuItem1);
                    }
                }
            }

            // A one-second poll interval. Each tick triggers a full request for all drawn
            // connections.
            ValueUpdateTimer.Interval = TimeSpan.FromMilliseconds(1000);
            ValueUpdateTimer.Tick += new EventHandler(ValueUpdateTimer_Tick);
            // Gives the checkbox this window as its DataContext, so its bindings resolve against
            // this window's properties.
            UpdateTimerCB.DataContext = this;
        }

        /// <summary>
        /// Any exception during a value refresh stops the timer, so a failing read is not retried
        /// every second. The user must re-enable polling.
        /// </summary>
        private void ValueUpdateTimer_Tick(object sender, EventArgs e)
        {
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
        /// Reports the timer's own IsEnabled state. Setting the property starts or stops the timer
        /// and then notifies bindings.
        /// </summary>
        public bool RunValueUpdateTimer
        {
            get { return ValueUpdateTimer.IsEnabled; }
            set
            {
                if(value)
                    ValueUpdateTimer.Start();
                else
                    ValueUpdateTimer.Stop();

                OnPropertyChanged(new PropertyChangedEventArgs("RunValueUpdateTimer"));
            }
        }

        /// <summary>
        /// Creates a block of the chosen type in the first free slot. A free slot is a block with
        /// no function whose Id is at or above the real-I/O count. If no system is loaded, no slot
        /// is free, or the sender carries no BlockOption, nothing happens.
        /// </summary>
        private void newMenuItem1_Click(object sender, RoutedEventArgs e)
        {
            if (umsr_data.MainPMSystem == null)
                return;

            var block = umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION && b.Id >= umsr_port.pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT).FirstOrDefault();
            if (block == null)
                return;

            var menu = sender as MenuItem;
            if (menu == null) return;
            var bop = menu.DataContext as BlockOption;
            if (bop == null) return;

            // The new block reuses the free slot's Id. Its sub-function, defaults and metadata are
            // set before the dialog opens, so the dialog shows a ready-made block.
            var newBlock = umsr_port.pmBlockFactory.GetBlock(block.Id, (BLOCK_FUNCTION)bop.Func);
            newBlock.Function = bop.SubFunc;
            newBlock.SetDefault();
            newBlock.SetDefaultMetaInfo();


            // Type and function are locked because they were already chosen from the menu. Only
            // the remaining settings can be edited.
            var winConfigBlock = new BlockSettingsWindow();
            winConfigBlock.block = newBlock;
            winConfigBlock.CanTypEdit = false;
            winConfigBlock.CanFuncEdit = false;
            var dr = winConfigBlock.ShowDialog();

            // The block list is changed only on OK. Cancelling leaves the free slot untouched and
            // does not redraw.
            if (dr == true)
            {
                // Stores the dialog's block into the slot, writes its meta and normal parameters,
                // then redraws so the new block appears.
                umsr_data.MainPMSystem.BlockList[block.Id] = winConfigBlock.block;
                winConfigBlock.block.WriteMetaParameter();
                winConfigBlock.block.WriteParameter();
                RefreshDiagramView();
            }
        }

        /// <summary>
        /// Rebuilds the title navigation menu from ds.labellist. It has to be called again after
        /// labels are added, removed or recreated.
        /// </summary>
        public void UpdateTitelListMenu()
        {
            TitelListMenu.Items.Clear();
            foreach (var item in ds.labellist)
            {
                MenuItem newMenuItem1 = new MenuItem();
                // Line breaks become spaces and the header is cut to 50 characters. For example, a
                // 70-character title shows only its first 50.
                string str = item.Text.Replace('\n', ' ');
                if (str.Length > 50)
                    str = str.Substring(0, 50);

                newMenuItem1.Header = str;
                newMenuItem1.DataContext = item;
                newMenuItem1.Click += new RoutedEventHandler(zoomtomenuitem_Click);
                TitelListMenu.Items.Add(newMenuItem1);
            }
        }

        /// <summary>
        /// Zooms the view to the label's stored rectangle, shifted by 30 px right and down. A label
        /// at (100, 200) is therefore zoomed at (130, 230) with its border size.
        /// </summary>
        private void zoomtomenuitem_Click(object sender, RoutedEventArgs e)
        {
            var menu = sender as MenuItem;
            if (menu == null) return;

            var item = menu.DataContext as desT;
            Vector des = new Vector(30.0, 30.0);
            Rect r = new Rect(item.pos + des, item.bordersize);
            ZoomCtrl.ZoomTo2(r);
        }

        /// <summary>
        /// Rebuilds the canvas from scratch in a fixed order: blocks, then their input connections,
        /// title labels, error items and error connections. Connections look up their end items
        /// through ds.blocklist[...].Item, so the items must exist before them.
        /// </summary>
        public void RefreshDiagramView()
        {
            // Copies the current on-canvas positions back into ds before clearing. This only
            // happens if there is something on the canvas, so a user's drags are not lost on
            // redraw.
            if (DigramDesignCtrl.Children.Count != 0)
                ds.UpdatePositionFromCtrl();

            DigramDesignCtrl.Children.Clear();

            int ic = 0;

            // Detaches blocks from the previous designer items, so any items still held in ds no
            // longer point at block objects that may since have changed.
            foreach (var item in ds.blocklist)
            {
                var ditm = item.Item as DesignerItem_Block;
                if(ditm != null)
                    ditm.block = null;
            }

            // Only blocks with a function get an item. ic counts blocks that needed a default
            // position, so each gets its own spot.
            foreach (var item in umsr_data.MainPMSystem.BlockList.Where(c => c.BlockFunction != BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION))
            {
                var blockItem = CreateDesignerBlockItem(ref ic, item);
                DigramDesignCtrl.Children.Add(blockItem);
            }

            // Waits for queued dispatcher work above ContextIdle priority, such as layout, so the
            // new block items are measured before connections are attached to them.
            this.Dispatcher.Invoke(() => { }, DispatcherPriority.ContextIdle);

            // Collects the label-connection IDs that still exist in this drawing. It replaces
            // ds.LabelConList at the end, so IDs of connections that are gone are dropped.
            var lblList = new ObservableCollection<Int32>();

            foreach (var item in ds.blocklist)
            {
                // Connections are built from the target side. Each input of a drawn block names
                // its source block in Ch and the source output in ChSel.
                if (item.Item != null && item.Item is DesignerItem_Block && (item.Item as DesignerItem_Block).block != null)
                {
                    foreach (var subitm in (item.Item as DesignerItem_Block).block.IODescList)
                    {
                        if (subitm.IsIn == true)
                        {
                            // Inputs with Ch 255 are treated as unconnected and get no line. The
                            // Delete key writes 255 to disconnect an input.
                            if (subitm.Ch != 255)
                            {
                                var cc = (DesignerItem_Block)ds.blocklist[subitm.Ch].Item;
                                if (cc != null)
                                {
                                    var newConnection = new Connection(cc, subitm.ChSel, item.Item as DesignerItem_Block, subitm.InIndex);
                                    // A connection whose ID is in the saved label list is drawn as
                                    // a label instead of a line.
                                    if (ds.LabelConList.Where(tbb => tbb == newConnection.ConnectionID).Count() > 0)
                                    {
                                        newConnection.ShowAsLabel = true;
                                        lblList.Add(newConnection.ConnectionID);
                                    }
                                    // Connections share z-index 10 with blocks. Title labels are
                                    // drawn at -10 so they stay behind both.
                                    Panel.SetZIndex(newConnection, 10);
                                    newConnection.IsAnalogConnection = !subitm.IsDigital;
                                    newConnection.IsfullBlockSelect = subitm.IsfullBlockSelect;
                                    DigramDesignCtrl.Children.Add(newConnection);
                                }
                            }
                        }

                    }
                }
            }

            // Recreates each title label from its stored position and size. Negative coordinates
            // are clamped to 0 so a label never lands off the canvas's top-left.
            foreach (var item in ds.labellist)
            {
                DesignerItem_TITEL newLabel = new DesignerItem_TITEL();
                newLabel.designsettings = item;
                item.Item = newLabel;
                newLabel.Width = item.bordersize.Width;
                newLabel.Height = item.bordersize.Height;
                Canvas.SetLeft(newLabel, Math.Max(0, item.pos.X));
                Canvas.SetTop(newLabel, Math.Max(0, item.pos.Y));
                Panel.SetZIndex(newLabel, -10);
                DigramDesignCtrl.Children.Add(newLabel);
            }
            UpdateTitelListMenu();


            // Error entries with IO_Nr 255 are not drawn. The others become a rounded,
            // non-interactive badge with the error symbol and "Nr: <Id>".
            foreach (var item in umsr_data.MainPMSystem.UserDefErrorList)
            {
                if (item.IO_Nr != 255)
                {
                    DesignerItem_Error da = null;

                    var sp = new StackPanel();
                    Border b = new Border()
                    {
                        BorderThickness = new Thickness(1.0),
                        CornerRadius = new CornerRadius(35.0),
                        BorderBrush = new SolidColorBrush(Colors.DarkRed),
                        ToolTip = item.DescText(),
                        Child = sp,
                        Background = new SolidColorBrush(Colors.White),
                        IsHitTestVisible = false,
                        Padding = new Thickness(2.0),
                        MinWidth = 50
                    };

                    Image simg = new Image()
                    {
                        MaxWidth = 32,
                        MaxHeight = 32,
                        HorizontalAlignment = HorizontalAlignment.Center,
                        Source = item.ErrorSymbol,
                        IsHitTestVisible = false,
                        ToolTip = item.DescText()
                    };

                    Panel.SetZIndex(simg, 11);

                    sp.Children.Add(simg);
                    TextBlock ltxt = new TextBlock();
                    ltxt.Text = "Nr: " + item.Id.ToString();
                    ltxt.IsHitTestVisible = false;
                    ltxt.FontWeight = FontWeights.Bold;
                    ltxt.FontSize = 12;
                    ltxt.Foreground = new SolidColorBrush(Colors.Black);
                    ltxt.HorizontalAlignment = HorizontalAlignment.Center;
                    sp.Children.Add(ltxt);

                    if (b != null)
                    {
                        da = new DesignerItem_Error();
                        da.MouseDoubleClick += new MouseButtonEventHandler(newItem_MouseDoubleClick);

                        // Error item layout is stored at index 250 plus the error Id. For example,
                        // error 3 uses ds.blocklist[253].
                        da.pos = ds.blocklist[250 + item.Id];
                        da.Content = b;
                        da.errconf = item;

                        ds.blocklist[250 + item.Id].Item = da;
                        // An error without a stored position goes on a row at y 10. It shifts by
                        // 60 px per placed item: if ic was 2 it becomes 3, so x = 300 + 3 * 60 =
                        // 480.
                        if (ds.blocklist[250 + item.Id] == null || ds.blocklist[250 + item.Id].pos.X < 0)
                        {
                            ic++;
                            ds.blocklist[250 + item.Id].pos = new Point(300 + ic * 60, 10);
                        }

                        Canvas.SetLeft(da, Math.Max(0, ds.blocklist[250 + item.Id].pos.X));
                        Canvas.SetTop(da, Math.Max(0, ds.blocklist[250 + item.Id].pos.Y));
                        DigramDesignCtrl.Children.Add(da);
                    }
                }
            }

            // Second pass over the finished error items. Each one gets a connection from its
            // monitored block's output ValSelect into input 1.
            foreach (var item in ds.blocklist)
            {
                if (item.Item != null && item.Item is DesignerItem_Error && (item.Item as DesignerItem_Error).errconf != null)
                {
                    var itm = (item.Item as DesignerItem_Error).errconf;

                    if (itm.IO_Nr != 255)
                    {
                        // Looks up the source item by the error's IO_Nr. If that block has no
                        // drawn item, no connection is added.
                        var da1 = (DesignerItem_Block)ds.blocklist[itm.IO_Nr].Item;
                        if (da1 != null)
                        {
                            var newConnection = new Connection(da1, itm.ValSelect, item.Item as DesignerItem_Block, 1);
                            Panel.SetZIndex(newConnection, 10);
                            if (ds.LabelConList.Where(tbb => tbb == newConnection.ConnectionID).Count() > 0)
                            {
                                newConnection.ShowAsLabel = true;
                                lblList.Add(newConnection.ConnectionID);
                            }
                            newConnection.IsfullBlockSelect = true;

                            DigramDesignCtrl.Children.Add(newConnection);
                        }
                    }
                }
            }

            // From here on, the label list holds only connections that were drawn in this pass.
            ds.LabelConList = lblList;
        }

        /// <summary>
        /// Builds one block's visual and registers it in ds.blocklist[block.Id].Item. ic is shared
        /// with the caller to spread out blocks that have no saved position.
        /// </summary>
        private DesignerItem_Block CreateDesignerBlockItem(ref int ic, pmBlock block)
        {
            DesignerItem_Block ritm = null;

            // The background shows the block kind: real I/O is gray, state blocks are green, and
            // all other blocks keep the border's default.
            Border b = new Border()
            {
                BorderThickness = new Thickness(1.0),
                BorderBrush = new SolidColorBrush(Colors.DarkBlue),
                IsHitTestVisible = true
            };

            // The real I/O test (Id below 50) comes first, so those blocks stay gray whatever their
            // function is.
            if (block.Id < umsr_port.pmBlockFactory.MAX_UMSR_REALIOBLOCK_COUNT)
                b.Background = new SolidColorBrush(Colors.LightGray);
            else if (block.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_STATE)
            {
                b.Background = new SolidColorBrush(Colors.PaleGreen);
                var stateBlock = block as pmBlock_State;

                if(stateBlock != null)
                {
                    // State block colouring: Function 0 to 4 is drawn green, 5 to 8 gets a dark
                    // red border, and above 8 keeps the pale green background.
                    if (stateBlock.Function <= 4)
                    {
                        b.BorderBrush = new SolidColorBrush(Colors.DarkGreen);
                        b.Background = new SolidColorBrush(Colors.LimeGreen);
                    }
                    else if (stateBlock.Function <= 8)
                    {
                        b.BorderBrush = new SolidColorBrush(Colors.DarkRed);
                    }
                }
            }

            // Layout: a dark gray header row with the symbol plus Id and function texts, followed
            // by either the block's own control or its label.
            var mainStackPanel = new StackPanel();
            b.Child = mainStackPanel;

            var linkStackPanel = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(5.0, 2.0, 5.0, 2.0), HorizontalAlignment = HorizontalAlignment.Left };
            var linkBorder = new Border();
            linkBorder.Background = new SolidColorBrush(Colors.DarkGray);
            linkBorder.Child = linkStackPanel;
            mainStackPanel.Children.Add(linkBorder);
            linkBorder.IsHitTestVisible = false;

            Image img = new Image() { MaxWidth = 32, MaxHeight = 32, HorizontalAlignment = HorizontalAlignment.Left, IsHitTestVisible = false, Margin = new Thickness(0, 0, 0, 0) };
            img.Source = block.Symbol;
            linkStackPanel.Children.Add(img);

            var sp1 = new StackPanel();
            sp1.Orientation = Orientation.Vertical;
            sp1.Background = new SolidColorBrush(Colors.DarkGray);
            sp1.Margin = new Thickness(5.0, 1.0, 5.0, 1.0);
            linkStackPanel.Children.Add(sp1);


            TextBlock mtxt = new TextBlock() { FontWeight = FontWeights.Normal, FontSize = 15, Margin = new Thickness(0.0, 0.0, 5.0, 0.0), IsHitTestVisible = false, Foreground = new SolidColorBrush(Colors.White) };
            mtxt.Text = block.IdText;
            mtxt.VerticalAlignment = VerticalAlignment.Center;
            sp1.Children.Add(mtxt);
            mtxt = new TextBlock() { FontWeight = FontWeights.Normal, FontSize = 8, Margin = new Thickness(0.0), IsHitTestVisible = false };
            mtxt.Text = block.FunctText;
            sp1.Children.Add(mtxt);
            linkStackPanel.IsHitTestVisible = false;

            // If the block supplies its own UI element, it sits beside the header and stays
            // clickable above other content. The Id and function texts are then hidden.
            var binelement = block.uiElement;
            if (binelement != null)
            {
                mainStackPanel.Orientation = Orientation.Horizontal;
                sp1.Visibility = Visibility.Collapsed;
                linkBorder.Background = new SolidColorBrush(Colors.Transparent);
                binelement.IsHitTestVisible = true;
                Panel.SetZIndex(binelement, 30);
                mainStackPanel.Children.Add(binelement);
            }
            else
            {
                // Binds to the block's Label property rather than copying it, so the shown label
                // follows later changes to the block.
                TextBlock txt = new TextBlock() { FontSize = 12, FontWeight = FontWeights.Bold, IsHitTestVisible = false, HorizontalAlignment=HorizontalAlignment.Center};
                Binding bind1 = new Binding("Label") { Source = block};
                txt.SetBinding(TextBlock.TextProperty, bind1);
                mainStackPanel.Children.Add(txt);
            }

            ritm = new DesignerItem_Block();
            ritm.MouseDoubleClick += new MouseButtonEventHandler(newItem_MouseDoubleClick);
            ritm.MouseDown += new MouseButtonEventHandler(newItem_MouseDown);

            // The item keeps a reference to its ds entry in pos. SelectBlock reads the position
            // through that reference.
            ritm.block = block;
            ritm.pos = ds.blocklist[block.Id];
            ritm.Content = b;
            ds.blocklist[block.Id].Item = ritm;

            // During the first render, blocks without a position (X < 0) are stacked down the left
            // edge 70 px apart. ic 0 gives y 0, ic 1 gives y 70, and so on.
            if (Window_Init == true)
            {
                if (ds.blocklist[block.Id] == null)
                    ds.blocklist[block.Id] = new desB() { pos = new Point(-1, -1) };

                if (ds.blocklist[block.Id].pos.X < 0)
                {
                    ds.blocklist[block.Id].pos = new Point(0, (ic * 70));
                    ic++;
                }
            }
            else
            {
                // On later refreshes, a missing entry gets a default of (100 + ic * 40, 100). A
                // stored X below zero instead places the block at the window centre, translated
                // into canvas coordinates.
                if (ds.blocklist[block.Id] == null)
                    ds.blocklist[block.Id] = new desB() { pos = new Point(100 + ic * 40, 100) };

                if (ds.blocklist[block.Id].pos.X < 0)
                {
                    Point pp = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
                    pp = this.TranslatePoint(pp, DigramDesignCtrl);
                    ds.blocklist[block.Id].pos = pp;
                }
            }

            Panel.SetZIndex(ritm, 10);
            // Negative stored coordinates are clamped to 0 for display, while ds keeps the stored
            // value.
            Canvas.SetLeft(ritm, Math.Max(0, ds.blocklist[block.Id].pos.X));
            Canvas.SetTop(ritm, Math.Max(0, ds.blocklist[block.Id].pos.Y));

            // A saved size is applied only if it is positive. Zero or negative width or height
            // keeps the automatic size.
            if (ds.blocklist[block.Id].bs != null)
            {
                if (ds.blocklist[block.Id].bs.Width > 0)
                    ritm.Width = ds.blocklist[block.Id].bs.Width;

                if (ds.blocklist[block.Id].bs.Height > 0)
                    ritm.Height = ds.blocklist[block.Id].bs.Height;
            }

            // Restores the per-block label toggle. A right click on the block flips it.
            ritm.showlabel = ds.blocklist[block.Id].sl;
            return ritm;
        }

        /// <summary>
        /// Only block items react: a right mouse press toggles that block's label.
        /// </summary>
        private void newItem_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is DesignerItem_Block block)) return;
            if (e.ChangedButton == MouseButton.Right)
            {
                block.showlabel = !block.showlabel;
            }
        }

        /// <summary>
        /// A double click opens a non-modal configuration window for the block. Items without a
        /// block, such as deleted ones, are ignored.
        /// </summary>
        private void newItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is DesignerItem_Block block)) return;
            if (block.block == null) return;

            var tmp = new Window_modulconfig();
            tmp.SelectetBlock = block.block;
            tmp.Show();
        }

        private void Window_Unloaded(object sender, RoutedEventArgs e)
        {
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            RefreshDiagramView();
        }

        /// <summary>
        /// The first full draw happens after rendering, so window sizes are known. Window_Init is
        /// true only during this one call.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            Window_Init = true;
            RefreshDiagramView();
            Window_Init = false;
        }

        /// <summary>
        /// Keyboard commands for the diagram: F1 to F3 act on connection labels and selection, F5
        /// or Escape clears, F6 to F8 select groups, F9 reads values once, and Delete removes.
        /// </summary>
        private void ZoomCtrl_KeyDown(object sender, KeyEventArgs e)
        {
            // F1 draws the selected connections as labels and records their IDs so the next redraw
            // keeps them as labels.
            if (e.Key == Key.F1)
            {
                var lst = DigramDesignCtrl.SelectedItems.Where(b => b is Connection);
                foreach (var ss in lst)
                {
                    var cc = (Connection)ss;
                    cc.ShowAsLabel = true;
                    ds.LabelConList.Add(cc.ConnectionID);
                }
            }

            // F2 returns the selected connections to normal lines and removes their IDs from the
            // label list.
            if (e.Key == Key.F2)
            {
                var lst = DigramDesignCtrl.SelectedItems.Where(b => b is Connection);
                foreach (var ss in lst)
                {
                    var cc = (Connection)ss;
                    cc.ShowAsLabel = false;
                    ds.LabelConList.Remove(cc.ConnectionID);
                }
            }

            // F3 adds every connection touching a selected block to the selection. Both lists are
            // copied first because SelectedItems grows inside the loop.
            if (e.Key == Key.F3)
            {
                var clst = DigramDesignCtrl.Children.OfType<Connection>().ToList();
                var lst = DigramDesignCtrl.SelectedItems.Where(b => b is DesignerItem_Block).ToList();
                foreach (var sitm in lst)
                {
                    var cc = sitm as DesignerItem_Block;
                    if (cc.IsSelected == false)
                        continue;

                    foreach (var ss in clst.Where(b => b != null && (b.From == cc || b.To == cc)).ToList())
                    {
                        ss.IsSelected = true;
                        DigramDesignCtrl.SelectedItems.Add(ss);
                    }
                }
            }

            // F5 or Escape deselects everything and hides all value labels on the connections.
            if (e.Key == Key.F5 || e.Key == Key.Escape)
            {
                foreach (var itm in DigramDesignCtrl.SelectedItems.ToList())
                    itm.IsSelected = false;

                DigramDesignCtrl.SelectedItems.Clear();

                var clst = DigramDesignCtrl.Children.OfType<Connection>().ToList();
                if (clst == null || clst.Count == 0)
                    return;
                foreach (var sitem201 in clst)
                    sitem201.ShowCenterLabel = false;       
            }

            // F6 replaces the selection with every selectable child, both blocks and connections.
            if (e.Key == Key.F6)
            {
                DigramDesignCtrl.SelectedItems.Clear();
                foreach (var sitm in DigramDesignCtrl.Children.OfType<ISelectable>().ToList())
                {
                    sitm.IsSelected = true;
                    DigramDesignCtrl.SelectedItems.Add(sitm);
                }
            }

            // F7 adds all blocks to the current selection without clearing it first.
            if (e.Key == Key.F7)
            {
                foreach (var sitm in DigramDesignCtrl.Children.OfType<DesignerItem_Block>().ToList())
                {
                    sitm.IsSelected = true;
                    DigramDesignCtrl.SelectedItems.Add(sitm);
                }
            }

            // F8 adds all connections to the current selection.
            if (e.Key == Key.F8)
            {
                foreach (var sitm in DigramDesignCtrl.Children.OfType<Connection>().ToList())
                {
                    sitm.IsSelected = true;
                    DigramDesignCtrl.SelectedItems.Add(sitm);
                }
            }

            // F9 performs one value read, independent of the timer.
            if (e.Key == Key.F9)
            {
                ShowAndUpdateConnectionValus();                

            }

            // Delete runs in two passes. Selected connections are removed first, and each one's
            // target input is reset to 255 (unconnected).
            if (e.Key == Key.Delete)
            {
                if (DigramDesignCtrl.SelectedItems == null || DigramDesignCtrl.SelectedItems.Count == 0)
                    return;

                foreach (var sitem in DigramDesignCtrl.SelectedItems)
                {
                    var cc = sitem as Connection;
                    if (cc != null && cc.To != null && cc.To.block != null)
                    {
                        cc.To.block.SetInToBlock(cc.ToPos, 255, 0);
                        DigramDesignCtrl.Children.Remove(cc);
                    }
                }

                // Second pass: blocks are removed only if DeleteBlock confirms. Title labels are
                // removed from both the canvas and ds.labellist.
                foreach (var sitem in DigramDesignCtrl.SelectedItems)
                {
                    var item = sitem as DesignerItem_Block;
                    if (item != null && item.block != null)
                    {
                        var nr = item.block.Id;
                        if (DeleteBlock(item.block))
                        {
                            // Removes every line into or out of the deleted block. Inputs on other
                            // blocks are reset to 255, while the deleted block's own inputs are
                            // left alone.
                            var leitung = DigramDesignCtrl.Children.OfType<Connection>().ToList();

                            foreach (var sitem_con in leitung.Where(b => b != null && (b.From == item || b.To == item)).ToList())
                            {
                                if (sitem_con.To.block != item.block)
                                    sitem_con.To.block?.SetInToBlock(sitem_con.ToPos, 255, 0);

                                DigramDesignCtrl.Children.Remove(sitem_con);
                            }

                            item.block = null;

                            // Frees the layout slot and moves its stored position to (50, canvas
                            // height), so a block later created there does not reappear at the old
                            // spot.
                            ds.blocklist[nr].Item = null;
                            ds.blocklist[nr].pos = new Point(50, DigramDesignCtrl.ActualHeight);
                            DigramDesignCtrl.Children.Remove(item);
                        }
                    }

                    var item1 = sitem as DesignerItem_TITEL;
                    if (item1 != null)
                    {
                        DigramDesignCtrl.Children.Remove(item1);
                        ds.labellist.Remove(item1.designsettings);
                    }
                }
            }
        }

        /// <summary>
        /// Fetches current values for all drawn connections in one request and shows them as centre
        /// labels.
        /// </summary>
        public void ShowAndUpdateConnectionValus()
        {
            var clst = DigramDesignCtrl.Children.OfType<Connection>().ToList();
            if (clst == null || clst.Count == 0)
                return;
            int i = 0;
            // Request layout: a 2-byte little-endian count, then a (source block Id, source
            // output) byte pair per connection. Three connections give 8 bytes: 3, 0, id1, pos1,
            // id2, pos2, id3, pos3.
            byte[] nodeid = new byte[clst.Count * 2 + 2];
            ushort cnt = (ushort)clst.Count;
            nodeid[i++] = (byte)cnt;
            nodeid[i++] = (byte)(cnt >> 8);
            foreach (var sitem in clst)
            {
                nodeid[i++] = sitem.From.block.Id;
                nodeid[i++] = (byte)sitem.FromPos;
            }


            // The reply is read in the same order as the request. A null reply leaves all labels
            // unchanged.
            var res = umsr_data.MainPMSystem.command.SystemReadValues(nodeid);
            int offs = 0;

            if (res != null)
            {
                bool berr = false;
                foreach (var sitem in clst)
                {
                    try
                    {
                        // After the first read failure, for example when the reply is too short,
                        // all later connections hide their label, because the offset can no longer
                        // be trusted.
                        if (berr == true)
                        {
                            sitem.ShowCenterLabel = false;
                        }
                        else if (sitem.FromPos < 100)
                        {
                            // Outputs below 100 are 4-byte floats, shown with the block's format
                            // and unit. A value of 12.5 with format "0.0" and unit "V" shows "12.5
                            // V".
                            float val = BitConverter.ToSingle(res, offs);
                            sitem.CurrentValue = string.Format("{0} {1}", val.ToString(sitem.From.block.Format), sitem.From.block.Unit);
                            offs += 4;
                        }
                        else if (sitem.FromPos < 200)
                        {                            
                            // Outputs from 100 to 199 are 4-byte unsigned integers, shown with the
                            // unit.
                            uint val = BitConverter.ToUInt32(res, offs);
                            sitem.CurrentValue = string.Format("{0} {1}", val, sitem.From.block.Unit);
                            offs += 4;
                        }
                        else if (sitem.FromPos == 201)
                        {                            
                            // Output 201 is one byte, where 0 shows "Off" and anything else "On".
                            // Output 200 and outputs above 201 read no bytes and keep their
                            // previous text.
                            sitem.CurrentValue = (res[offs] == 0) ? "Off" : "On";                            
                            offs++;
                        }

                        // Reached for every connection that did not fail, including those whose
                        // output matched no branch above.
                        sitem.ShowCenterLabel = true;
                    }
                    catch (Exception)
                    {
                        berr = true;
                    }
                }
            }            
        }

        /// <summary>
        /// Asks the user before clearing a block from the system's block list. Returns true only if
        /// the block was cleared, which lets the caller remove its item.
        /// </summary>
        private bool DeleteBlock(pmBlock SelectetBlock)
        {
            if (SelectetBlock == null) return false;
            string str = string.Format((string)this.FindResource("Text_YY0412_145823"), SelectetBlock.NameIdText);
            // Holding Left Shift skips the question: bit 1 of KeyStates is the Down flag.
            // Otherwise only a Yes answer clears the block.
            if (((int)Keyboard.GetKeyStates(Key.LeftShift) & 1) > 0 || MessageBox.Show(str, (string)this.FindResource("Text_YY0413_113855"), MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
            {
                umsr_port.umsr_data.MainPMSystem.BlockList.ClearBlock(SelectetBlock.Id);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates a new title label near the middle of the window with default text and size 16,
        /// and refreshes the title menu.
        /// </summary>
        private void AddTitel_Click(object sender, RoutedEventArgs e)
        {           
            var newitem = new DesignerItem_TITEL();
            Point pp = new Point(this.ActualWidth / 2, this.ActualHeight / 2);
            pp = DigramDesignCtrl.PointFromScreen(pp);
            desT t = new desT();
            t.pos = pp;
            t.Text = "Neuer Titel";
            t.Size = 16;
            // Adding the label to ds.labellist keeps it across redraws, because RefreshDiagramView
            // recreates labels from this list.
            ds.labellist.Add(t);
            newitem.designsettings = t;
            t.Item = newitem;
            Canvas.SetLeft(newitem, Math.Max(0, t.pos.X));
            Canvas.SetTop(newitem, Math.Max(0, t.pos.Y));
            DigramDesignCtrl.Children.Add(newitem);
            UpdateTitelListMenu();

        }

        /// <summary>
        /// Acts only while Left Ctrl or Left Shift is held: the selection is replaced by the given
        /// block's item. A null block just clears the selection.
        /// </summary>
        public void SelectBlock(pmBlock block)
        {
            if (Keyboard.IsKeyDown(Key.LeftCtrl) == true || Keyboard.IsKeyDown(Key.LeftShift) == true)
            {
                foreach (var itm in DigramDesignCtrl.SelectedItems)
                    itm.IsSelected = false;
                DigramDesignCtrl.SelectedItems.Clear();

                if (block == null) return;

                foreach (var itm in DigramDesignCtrl.Children)
                {
                    if (itm is DesignerItem_Block && (itm as DesignerItem_Block).block == block)
                    {
                        var newitm = itm as DesignerItem_Block;
                        newitm.IsSelected = true;
                        DigramDesignCtrl.SelectedItems.Add(newitm);

                        // Ctrl moves the view to the block, offset by 30 px, without changing the
                        // zoom.
                        if (Keyboard.IsKeyDown(Key.LeftCtrl))
                        {                                                      
                            Vector des = new Vector(30.0, 30.0);
                            Rect r = new Rect(newitm.pos.pos + des, new Size(newitm.ActualWidth, newitm.ActualHeight));
                            ZoomCtrl.MoveTo(r);
                        }

                        if (Keyboard.IsKeyDown(Key.LeftShift))
                        {                            
                            // Shift zooms to the block with a 30 px margin on each side. A block
                            // at (200, 100) sized 80 x 40 gives the rectangle (170, 70) with size
                            // 200 x 160.
                            Vector des = new Vector(-30.0, -30.0);
                            Rect r = new Rect(newitm.pos.pos + des, new Size(newitm.ActualWidth + 120, newitm.ActualHeight + 120));
                            ZoomCtrl.ZoomTo2(r);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Saves the design area as a PNG at the path the user picks. Cancelling the dialog writes
        /// nothing.
        /// </summary>
        private void ExportImageMenu_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog dialog = new SaveFileDialog();
            dialog.FileName = "design";
            dialog.DefaultExt = ".txt";
            dialog.Filter = "Image (.png)|*.png";

            var result = dialog.ShowDialog();
            if (result != true)
                return;

            string filename = dialog.FileName;           
            CreateBitmapFromVisual(DesignAreaBorder, filename);
        }

        /// <summary>
        /// Renders the visual at 96 dpi into a bitmap the size of its descendant bounds and encodes
        /// it as PNG. An existing file at that path is overwritten.
        /// </summary>
        private void CreateBitmapFromVisual(Visual target, string filename)
        {
            if (target == null)
                return;

            Rect bounds = VisualTreeHelper.GetDescendantBounds(target);

            RenderTargetBitmap rtb = new RenderTargetBitmap((int)bounds.Width, (int)bounds.Height, 96, 96, PixelFormats.Pbgra32);

            rtb.Render(target);

            PngBitmapEncoder pngEncoder = new PngBitmapEncoder();
            pngEncoder.Frames.Add(BitmapFrame.Create(rtb));

            using (var fs = System.IO.File.Create(filename))
            {
                pngEncoder.Save(fs);
            }
        }

        /// <summary>
        /// Layout changes are saved whenever the window closes, then polling is stopped.
        /// </summary>
        private void Window_Closing(object sender, CancelEventArgs e)
        {            
            SaveChange();
            ValueUpdateTimer.Stop();
        }

        /// <summary>
        /// Writes the ds layout data (positions, labels, label-connection IDs) through
        /// DesignerSettings.Save.
        /// </summary>
        public void SaveChange()
        {
            ds.Save();
        }

        private void Button_Click_1(object sender, RoutedEventArgs e)
        {
            MainWindow.ShowMerkerToolsWindow();
        }
    }
}
