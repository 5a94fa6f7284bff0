/*
 * Fills a WPF hardware-connection panel from the global umsr_data.MainPMSystem block list when the
 * control loads. The Loaded handler checks for a usable system, writes the title and a timestamp
 * with the connection text, and then runs four routines in fixed order. Each routine looks blocks
 * up by Id and decides whether its bordered group is shown and what its labels say. The two ATM
 * groups appear when any of their three blocks has function ATM90_IN, while each thermocouple
 * group depends on one gating block having function EXSPI. Blocks 36, 37 and 38 are read both by
 * ATM_R36_vis and by ThermR_vis, each applying its own function test.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace umsr_port.Controls
{
    /// <summary>
    /// Interaction logic for HardwareConATM90Control.xaml
    /// </summary>
    public partial class HardwareConATM90Control : UserControl
    {
        public HardwareConATM90Control()
        {
            InitializeComponent();
        }

        /// <summary>
        /// WPF can raise Loaded again when the control is re-added to the visual tree, and every
        /// step here is then redone from the current block list, since nothing is cached.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            // In design mode there is no live MainPMSystem to read, so the handler stops before
            // touching it.
            if (DesignerProperties.GetIsInDesignMode(this))
                return;

            //check if there are at least 40 Blöcke
            if (umsr_data.MainPMSystem == null || umsr_data.MainPMSystem.BlockList == null
                || umsr_data.MainPMSystem.BlockList.Count < 40)
            {
                // With no system, no list, or fewer than 40 entries, only the title is set from a
                // resource, and the four groups keep whatever visibility and text they already
                // had. The check counts entries and does not look at Ids, so a list of 40 can
                // still lack a given Id; the routines cope with that because FirstOrDefault then
                // gives null.
                TitelTB.Text = (string)FindResource("Text_170413_141919");
                return;
            }

            TitelTB.Text = umsr_data.MainPMSystem.SystemName;
            // The time is taken once at load in the current culture's format and is not refreshed
            // afterwards.
            TimeTB.Text = DateTime.Now.ToString() + "      (" + umsr_data.MainPMSystem.pminterface.ConText + ")";

            //ATM L33 bis 35 
            ATM_L33_vis();
            //ATM R36 bis 38 
            ATM_R36_vis();
            //Therm L39 bis 47
            ThermL_vis();
            //Therm R24 bis 29, 38, 37 
            ThermR_vis();
        }

        /// <summary>
        /// Shows the right thermocouple group only when block 36 has function EXSPI, then labels
        /// slots 24–29, 38 and 37. For example, if block 36 is ATM90_IN, ATM_R36_vis shows the
        /// right ATM group while this group collapses.
        /// </summary>
        private void ThermR_vis()
        {
            //visible or not?
            pmBlock b24 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 24).FirstOrDefault();
            pmBlock b25 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 25).FirstOrDefault();
            pmBlock b26 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 26).FirstOrDefault();
            pmBlock b27 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 27).FirstOrDefault();
            pmBlock b28 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 28).FirstOrDefault();
            pmBlock b29 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 29).FirstOrDefault();
            pmBlock b38 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 38).FirstOrDefault();
            pmBlock b37 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 37).FirstOrDefault();
            pmBlock b36 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 36).FirstOrDefault();

            // On this early return the Label24–Label38 texts are not touched, so they keep their
            // earlier text while hidden.
            if (b36 == null || b36.BlockFunction != BLOCK_FUNCTION.BLOCK_FUNCTION_EXSPI)
            {
                ThermRBorder.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            ThermRBorder.Visibility = System.Windows.Visibility.Visible;

            //input
            Label24.Text = (b24 != null && b24.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b24.Label : " ";
            // A block that is missing or is not a thermocouple gets a single-space label, so its
            // slot shows blank while the group stays visible.
            Label25.Text = (b25 != null && b25.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b25.Label : " ";
            Label26.Text = (b26 != null && b26.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b26.Label : " ";
            Label27.Text = (b27 != null && b27.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b27.Label : " ";
            Label28.Text = (b28 != null && b28.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b28.Label : " ";
            Label29.Text = (b29 != null && b29.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b29.Label : " ";

            Label38.Text = (b38 != null && b38.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b38.Label : " ";
            Label37.Text = (b37 != null && b37.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b37.Label : " ";

        }
        /// <summary>
        /// Same pattern as ThermR_vis, with block 39 gating the group and slots 40–47 labeled;
        /// block 39 itself gets no label here.
        /// </summary>
        private void ThermL_vis()
        {

            //visible or not?
            pmBlock b40 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 40).FirstOrDefault();
            pmBlock b41 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 41).FirstOrDefault();
            pmBlock b42 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 42).FirstOrDefault();
            pmBlock b43 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 43).FirstOrDefault();
            pmBlock b44 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 44).FirstOrDefault();
            pmBlock b45 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 45).FirstOrDefault();
            pmBlock b46 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 46).FirstOrDefault();
            pmBlock b47 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 47).FirstOrDefault();
            pmBlock b39 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 39).FirstOrDefault();



            // Hidden when block 39 is absent or not EXSPI, with labels 40–47 left as they were.
            if (b39 == null || b39.BlockFunction != BLOCK_FUNCTION.BLOCK_FUNCTION_EXSPI)
            {
                ThermLBorder.Visibility = System.Windows.Visibility.Collapsed;
                return;
            }
            ThermLBorder.Visibility = System.Windows.Visibility.Visible;

            //input
            Label40.Text = (b40 != null && b40.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b40.Label : " ";
            Label41.Text = (b41 != null && b41.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b41.Label : " ";
            Label42.Text = (b42 != null && b42.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b42.Label : " ";
            Label43.Text = (b43 != null && b43.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b43.Label : " ";
            Label44.Text = (b44 != null && b44.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b44.Label : " ";
            Label45.Text = (b45 != null && b45.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b45.Label : " ";

            Label46.Text = (b46 != null && b46.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b46.Label : " ";
            Label47.Text = (b47 != null && b47.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE) ? b47.Label : " ";

        }
        /// <summary>
        /// Shows the left ATM group if at least one of blocks 33, 34 and 35 has function ATM90_IN.
        /// Slots whose block fails that test show a resource text instead of a block label.
        /// </summary>
        private void ATM_L33_vis()
        {
            //visible or not?
            pmBlock b33 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 33).FirstOrDefault();
            pmBlock b34 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 34).FirstOrDefault();
            pmBlock b35 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 35).FirstOrDefault();

            // bVis is only ever switched on, so it ends up as the OR of the three tests. Example:
            // 33 and 35 are thermocouples and 34 is ATM90_IN, so the group is visible, x34Label
            // shows block 34's label, and x33Label and x35Label show the resource text.
            bool bVis = false;
            if (b33 != null && b33.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN)
            {
                x33Label.Text = b33.Label;
                bVis = true;
            }
            else
            {
                x33Label.Text = (string)FindResource("Text_170413_141933");
            }

            if (b34 != null && b34.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN)
            {
                x34Label.Text = b34.Label;
                bVis = true;
            }
            else
            {
                x34Label.Text = (string)FindResource("Text_170413_141933");
            }

            if (b35 != null && b35.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN)
            {
                x35Label.Text = b35.Label;
                bVis = true;
            }
            else
            {
                x35Label.Text = (string)FindResource("Text_170413_141933");
            }

            // The border and all three labels share one visibility, so slots are never hidden one
            // by one.
            ATM_L33_Border.Visibility = (bVis ? Visibility.Visible : Visibility.Collapsed);
            x33Label.Visibility = (bVis ? Visibility.Visible : Visibility.Collapsed);
            x34Label.Visibility = (bVis ? Visibility.Visible : Visibility.Collapsed);
            x35Label.Visibility = (bVis ? Visibility.Visible : Visibility.Collapsed);
        }

        /// <summary>
        /// Mirrors ATM_L33_vis for blocks 36–38. Block 36 cannot be both ATM90_IN and EXSPI, so
        /// this group and the right thermocouple group are never both shown because of block 36.
        /// </summary>
        private void ATM_R36_vis()
        {
            //visible or not?
            pmBlock b36 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 36).FirstOrDefault();
            pmBlock b37 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 37).FirstOrDefault();
            // Blocks 37 and 38 are also labeled in ThermR_vis. A block carries one function, so
            // its own label is shown in at most one of the two groups, while the other group shows
            // the resource text or a blank.
            pmBlock b38 = umsr_data.MainPMSystem.BlockList.Where(b => b.Id == 38).FirstOrDefault();

            bool bVis = false;
            if (b36 != null && b36.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN)
            {
                x36Label.Text = b36.Label;
                bVis = true;
            }
            else
            {
                x36Label.Text = (string)FindResource("Text_170413_141933");
            }

            if (b37 != null && b37.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN)
            {
                x37Label.Text = b37.Label;
                bVis = true;
            }
            else
            {
                x37Label.Text = (string)FindResource("Text_170413_141933");
            }

            if (b38 != null && b38.BlockFunction == BLOCK_FUNCTION.BLOCK_FUNCTION_ATM90_IN)
            {
                x38Label.Text = b38.Label;
                bVis = true;
            }
            else
            {
                x38Label.Text = (string)FindResource("Text_170413_141933");
            }

            // When none of blocks 36–38 is ATM90_IN, the border and labels collapse, and their
            // placeholder texts stay set but unseen.
            ATM_R36_Border.Visibility = (bVis ? Visibility.Visible : Visibility.Collapsed);
            x36Label.Visibility = (bVis ? Visibility.Visible : Visibility.Collapsed);
            x37Label.Visibility = (bVis ? Visibility.Visible : Visibility.Collapsed);
            x38Label.Visibility = (bVis ? Visibility.Visible : Visibility.Collapsed);
        }
    }
}
