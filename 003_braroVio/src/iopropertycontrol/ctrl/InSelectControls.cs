using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using umsr_port;
using umsr_port.pm;

namespace braroVio.iopropertycontrol.ctrl
{
    /// <summary>
    /// Shows and selects the source of one input of the block in the DataContext. The input is
    /// the n-th input of its kind, n taken from the control's name (Ch1SelCtrl = first, Ch2... =
    /// second); a name without a number (ChStopCtrl, ChModeCtrl) takes the input whose label holds
    /// the word between "Ch" and "Ctrl".
    /// </summary>
    public abstract class InSelectControlBase : UserControl
    {
        protected readonly TextBlock LabelTB = new TextBlock() { Width = 150, VerticalAlignment = VerticalAlignment.Center };
        protected readonly ComboBox SourceCb = new ComboBox() { Width = 220, DisplayMemberPath = "NameIdText" };
        protected readonly StackPanel Panel = new StackPanel() { Orientation = Orientation.Horizontal, Margin = new Thickness(2) };
        private bool filling;

        protected InSelectControlBase(bool digital)
        {
            IsDigitalIn = digital;
            Panel.Children.Add(LabelTB);
            Panel.Children.Add(SourceCb);
            Content = Panel;
            DataContextChanged += (s, e) => Fill();
            Loaded += (s, e) => Fill();
            SourceCb.SelectionChanged += SourceCb_SelectionChanged;
        }

        private readonly bool IsDigitalIn;

        protected pmBlock Block { get { return DataContext as pmBlock; } }

        /// <summary>The input descriptor this control stands for, or null.</summary>
        protected pmBlockIODesc InDesc
        {
            get
            {
                pmBlock b = Block;
                if (b == null || b.IODescList == null) return null;
                List<pmBlockIODesc> ins = b.IODescList.Where(d => d.IsIn && d.IsDigital == IsDigitalIn).ToList();
                string digits = new string((Name ?? "").SkipWhile(c => !char.IsDigit(c)).TakeWhile(char.IsDigit).ToArray());
                if (digits.Length > 0)
                {
                    int n = int.Parse(digits) - 1;
                    return n >= 0 && n < ins.Count ? ins[n] : null;
                }
                string word = (Name ?? "").Replace("Ctrl", "");
                word = word.StartsWith("Ch") ? word.Substring(2) : word;
                return word.Length == 0 ? null : ins.FirstOrDefault(d => d.Label != null && d.Label.IndexOf(word, StringComparison.OrdinalIgnoreCase) >= 0);
            }
        }

        /// <summary>The block the input is linked to (Ch), or null when it is unlinked (255).</summary>
        protected pmBlock SourceBlock
        {
            get
            {
                pmBlockIODesc d = InDesc;
                if (d == null || d.Ch == 255 || umsr_data.MainPMSystem == null) return null;
                return umsr_data.MainPMSystem.BlockList[d.Ch];
            }
        }

        protected abstract string Caption { get; }

        private void Fill()
        {
            pmBlockIODesc d = InDesc;
            LabelTB.Text = Caption ?? (d != null ? d.Label : "");
            filling = true;
            if (d == null || umsr_data.MainPMSystem == null)
            {
                SourceCb.ItemsSource = null;
            }
            else
            {
                SourceCb.ItemsSource = umsr_data.MainPMSystem.BlockList.Where(b => b.BlockFunction != BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION
                    && (IsDigitalIn ? b.HasDigitalValues : b.HasNumericValues)).ToList();
                SourceCb.SelectedItem = SourceBlock;
            }
            filling = false;
        }

        /// <summary>Links the input to the chosen block's first output of the input's kind.</summary>
        private void SourceCb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            pmBlock b = Block;
            pmBlockIODesc d = InDesc;
            pmBlock src = SourceCb.SelectedItem as pmBlock;
            if (filling || b == null || d == null || src == null || src.Id == d.Ch) return;
            pmBlockIODesc outdesc = src.IODescList == null ? null : src.IODescList.FirstOrDefault(o => !o.IsIn && o.IsDigital == IsDigitalIn);
            byte chsel = outdesc != null ? outdesc.ChSel : (IsDigitalIn ? (byte)pmBlock.IOValSel.Normal : (byte)0);
            b.SetInToBlock(d.InIndex, src.Id, chsel);
        }
    }

    /// <summary>Selector of a digital input; UpdateState reads the linked output from the device.</summary>
    public class DigitalInSelectControl : InSelectControlBase
    {
        private readonly Ellipse StateEllipse = new Ellipse() { Width = 12, Height = 12, Margin = new Thickness(4, 0, 0, 0), Stroke = Brushes.Gray, Fill = Brushes.White };
        private string bezeichnung;

        public DigitalInSelectControl() : base(true)
        {
            Panel.Children.Add(StateEllipse);
        }

        public string Bezeichnung
        {
            get { return bezeichnung; }
            set { bezeichnung = value; LabelTB.Text = value; }
        }

        protected override string Caption { get { return bezeichnung; } }

        /// <summary>State of the linked output at the last UpdateState.</summary>
        public bool IsSet { get; private set; }

        public void UpdateState()
        {
            pmBlock src = SourceBlock;
            pmBlockIODesc d = InDesc;
            if (src == null || d == null)
            {
                IsSet = false;
            }
            else
            {
                src.UpdateValues();
                IsSet = src.GetlOutValueByIndex(d.ChSel) != 0;
            }
            StateEllipse.Fill = IsSet ? Brushes.LimeGreen : Brushes.White;
        }
    }

    /// <summary>Selector of a numeric input, captioned with Desc.</summary>
    public class AnalogInSelectedControl : InSelectControlBase
    {
        private string desc;

        public AnalogInSelectedControl() : base(false) { }

        public string Desc
        {
            get { return desc; }
            set { desc = value; LabelTB.Text = value; }
        }

        protected override string Caption { get { return desc; } }
    }

    /// <summary>The blocks whose inputs are linked to the block in the DataContext, side by side.</summary>
    public class ConnectetBlockListWrapPannelControl : UserControl
    {
        private readonly WrapPanel panel = new WrapPanel();

        public ConnectetBlockListWrapPannelControl()
        {
            Content = panel;
            DataContextChanged += (s, e) => Fill();
            Loaded += (s, e) => Fill();
        }

        private void Fill()
        {
            panel.Children.Clear();
            foreach (pmBlock b in ConnectedBlocks.Of(DataContext as pmBlock))
                panel.Children.Add(new TextBlock() { Text = b.NameIdText, Margin = new Thickness(0, 0, 8, 0) });
        }
    }

    /// <summary>The blocks whose inputs are linked to the block in the DataContext, as a list.</summary>
    public class ConnectedBlockListControl : UserControl
    {
        private readonly ListBox list = new ListBox() { DisplayMemberPath = "NameIdText" };

        public ConnectedBlockListControl()
        {
            Content = list;
            DataContextChanged += (s, e) => list.ItemsSource = ConnectedBlocks.Of(DataContext as pmBlock);
        }
    }

    internal static class ConnectedBlocks
    {
        public static List<pmBlock> Of(pmBlock block)
        {
            if (block == null || umsr_data.MainPMSystem == null || umsr_data.MainPMSystem.BlockList == null)
                return new List<pmBlock>();
            return umsr_data.MainPMSystem.BlockList.Where(b => b != block && b.BlockFunction != BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION && b.IfChannelLinkTo(block.Id)).ToList();
        }
    }
}
