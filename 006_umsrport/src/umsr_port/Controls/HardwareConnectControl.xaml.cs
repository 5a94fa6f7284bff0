/*
 * Draws a two-sided terminal wiring table for the current system once the control is loaded at
 * runtime. The load handler fills the title and a timestamp with connection text, then
 * InitAnschlussTabelle refreshes conlist from the system block list. It walks one row counter
 * through fixed supply rows, one row per terminal and a closing row. Each row is assembled by
 * helper methods that place new elements into fixed columns of MainGridleft and MainGridright at
 * the same row index. The helpers only add children and never remove any.
 */
namespace umsr_port.Controls
{
  using System;
  using System.ComponentModel;
  using System.Linq;
  using System.Windows;
  using System.Windows.Controls;
  using System.Windows.Media;
  using static umsr_port.umsr_data;
  using umsr_port.converter;
  using umsr_port.system;

  /// <summary>Interaction logic for HardwareConnectControl.xaml</summary>
  public partial class HardwareConnectControl : UserControl
  {
    /// <summary>
    /// Thirty terminal entries, refreshed from the block list each time the table is built; being
    /// public, other code can read the same list the table shows.
    /// </summary>
    public FronAnschlussliste conlist = new FronAnschlussliste();

    /// <summary>
    /// Maps a terminal's function to the symbol shown in left column 1; parameter, culture and
    /// target type are passed as null.
    /// </summary>
    private TypeToImageConverter ic = new TypeToImageConverter();

    public HardwareConnectControl()
    {
      this.InitializeComponent();
    }

    /// <summary>
    /// Returns early in the designer so no system data is read and no rows are built there; at
    /// runtime the header texts are set before the table is built.
    /// </summary>
    private void UserControl_Loaded(object sender, RoutedEventArgs e)
    {
      if (DesignerProperties.GetIsInDesignMode(this))
      {
        return;
      }
      this.TitelTB.Text = MainPMSystem.SystemName;
      // DateTime.Now.ToString() uses the current culture's date format, followed by the
      // interface's connection text in parentheses.
      this.TimeTB.Text = DateTime.Now.ToString() + "      (" + MainPMSystem.pminterface.ConText + ")";
      this.InitAnschlussTabelle();
    }

    /// <summary>
    /// No column is set, so the terminal number lands in column 0 of the left grid.
    /// </summary>
    private void InsertAnschlussNumber_Column1(int row, string text)
    {
      TextBlock child = new TextBlock
      {
        Text = text,
        VerticalAlignment = VerticalAlignment.Center,
        FontSize = 12.0,
        Margin = new Thickness(5.0, 0.0, 5.0, 0.0)
      };

      Grid.SetRow(child, row);
      this.MainGridleft.Children.Add(child);
    }

    /// <summary>
    /// Puts the function symbol in left column 1 at a fixed height of 18; a null source leaves the
    /// cell empty.
    /// </summary>
    private void InsertSymbol_Column2(int row, System.Windows.Media.Imaging.BitmapImage s)
    {
      System.Windows.Controls.Image child = new System.Windows.Controls.Image
      {
        Height = 18.0,
        Source = s
      };

      Grid.SetRow(child, row);
      Grid.SetColumn(child, 1);
      this.MainGridleft.Children.Add(child);
    }

    /// <summary>
    /// Frames one row in both grids and adds its decorations: a border over left columns 0 to 4 and
    /// over right columns 1 to 3, filled grey when enable is false. It also adds the one-based row
    /// number in left column 4 and right column 1, and an edge image in left column 5 and right
    /// column 0. For example, row 0 is labelled 1.
    /// </summary>
    private void SetRowBG(int row, bool enable)
    {
      Border border = new Border();
      if (!enable)
      {
        border.Background = new SolidColorBrush(Colors.LightGray);
      }

      border.BorderBrush = new SolidColorBrush(Colors.DarkGreen);
      border.BorderThickness = new Thickness(1.0);
      Grid.SetRow(border, row);
      Grid.SetColumnSpan(border, 5);
      this.MainGridleft.Children.Add(border);
      Border border2 = new Border();
      if (!enable)
      {
        border2.Background = new SolidColorBrush(Colors.LightGray);
      }

      border2.BorderBrush = new SolidColorBrush(Colors.DarkGreen);
      border2.BorderThickness = new Thickness(1.0);
      Grid.SetRow(border2, row);
      Grid.SetColumn(border2, 1);
      Grid.SetColumnSpan(border2, 3);
      this.MainGridright.Children.Add(border2);
      TextBlock textBlock = new TextBlock
      {
        Text = (row + 1).ToString(),
        VerticalAlignment = VerticalAlignment.Center,
        HorizontalAlignment = HorizontalAlignment.Right,
        FontSize = 16.0,
        FontWeight = FontWeights.Bold,
        Foreground = new SolidColorBrush(Colors.DarkGreen),
        Margin = new Thickness(8.0, 4.0, 8.0, 4.0)
      };

      Grid.SetRow(textBlock, row);
      Grid.SetColumn(textBlock, 4);
      this.MainGridleft.Children.Add(textBlock);
      textBlock = new TextBlock
      {
        Text = (row + 1).ToString(),
        VerticalAlignment = VerticalAlignment.Center,
        FontSize = 16.0,
        FontWeight = FontWeights.Bold,
        Foreground = new SolidColorBrush(Colors.DarkGreen),
        Margin = new Thickness(8.0, 4.0, 8.0, 4.0)
      };

      Grid.SetRow(textBlock, row);
      Grid.SetColumn(textBlock, 1);
      this.MainGridright.Children.Add(textBlock);
      System.Windows.Controls.Image image = new System.Windows.Controls.Image();
      // Pack URIs load both edge images from the umsr_port assembly's resources, and Stretch Fill
      // makes each image fill its whole cell.
      Uri uriSource = new Uri("pack://application:,,,/umsr_port;component/img/xpinhu.png");
      image.Source = new System.Windows.Media.Imaging.BitmapImage(uriSource);
      Grid.SetRow(image, row);
      Grid.SetColumn(image, 5);
      image.Stretch = System.Windows.Media.Stretch.Fill;
      this.MainGridleft.Children.Add(image);
      image = new System.Windows.Controls.Image();
      uriSource = new Uri("pack://application:,,,/umsr_port;component/img/xpinho.png");
      image.Source = new System.Windows.Media.Imaging.BitmapImage(uriSource);
      Grid.SetRow(image, row);
      Grid.SetColumn(image, 0);
      image.Stretch = System.Windows.Media.Stretch.Fill;
      this.MainGridright.Children.Add(image);
    }

    /// <summary>
    /// Labels go into left column 2, with a wider margin on the right than on the left.
    /// </summary>
    private void InsertLabel(int row, string label)
    {
      TextBlock child = new TextBlock
      {
        VerticalAlignment = VerticalAlignment.Center,
        FontSize = 12.0,
        Margin = new Thickness(15.0, 0.0, 25.0, 0.0),
        Text = label
      };

      Grid.SetRow(child, row);
      Grid.SetColumn(child, 2);
      this.MainGridleft.Children.Add(child);
    }

    /// <summary>
    /// The lower text goes to left column 3 and the upper text to right column 2, so each row's
    /// pair of terminal texts is split across the two grids.
    /// </summary>
    public void InsertAnschlussText(int row, string textunten, string textoben)
    {
      TextBlock child = new TextBlock
      {
        Text = textunten,
        VerticalAlignment = VerticalAlignment.Center,
        FontSize = 12.0,
        FontWeight = FontWeights.Bold,
        Margin = new Thickness(5.0, 0.0, 5.0, 0.0)
      };

      Grid.SetRow(child, row);
      Grid.SetColumn(child, 3);
      this.MainGridleft.Children.Add(child);
      child = new TextBlock
      {
        Text = textoben,
        VerticalAlignment = VerticalAlignment.Center,
        FontSize = 12.0,
        FontWeight = FontWeights.Bold,
        Margin = new Thickness(5.0, 0.0, 5.0, 0.0)
      };

      Grid.SetRow(child, row);
      Grid.SetColumn(child, 2);
      this.MainGridright.Children.Add(child);
    }

    /// <summary>
    /// Builds every row in one pass with a shared counter: rows 0 to 6 are fixed, terminals 0 to 13
    /// fill rows 7 to 20, and row 21 is a fixed spacer. Terminals 14 to 29 then fill rows 22 to 37,
    /// and row 38 closes the table. For example, terminal 24 lands at 22 + (24 − 14) = 32.
    /// </summary>
    private void InitAnschlussTabelle()
    {
      // Only blocks with ids below 30 are passed; UpdateFromPortList matches them by id, so
      // entries without a block keep their former values.
      this.conlist.UpdateFromPortList(MainPMSystem.BlockList.Where(b => (int)b.Id < 30).ToList());
      // The counter is declared outside the loops so its value carries from each loop into the
      // next and on into the terminal loop.
      int row = 0;
      // Rows 0 to 3 share the same label and a +24V upper text.
      for (; row < 4; row++)
      {
        this.SetRowBG(row, true);
        this.InsertLabel(row, (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_141953"));
        this.InsertAnschlussText(row, (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142326"), "+24V");
      }
      // Continues from row 4 to row 6, three fixed rows with their own label and texts.
      for (; row < 7; row++)
      {
        this.SetRowBG(row, true);
        this.InsertLabel(row, (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142343"));
        this.InsertAnschlussText(row, (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405"), (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142417"));
      }
      bool hasThermocouple = false;

      // Terminals 24 to 29 are the ones drawn at rows 32 to 37, which is the range the
      // thermocouple rule below rewrites.
      for (int i = 24; i < 30; i++)
      {
        if (this.conlist[i].Typ == BLOCK_FUNCTION.BLOCK_FUNCTION_THERMOCOUPLE)
        {
          hasThermocouple = true;
        }
      }
      foreach (Anschluss anschluss in this.conlist)
      {
        // The counter reaches 21 right after terminal 13 at row 20; a spacer row is added there
        // and the counter moves on, so terminal 14 takes row 22.
        if (row == 21)
        {
          this.SetRowBG(row, true);
          this.InsertLabel(row, "");
          this.InsertAnschlussText(row, (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405"), (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405"));
          row++;
        }
        this.InsertAnschlussNumber_Column1(row, anschluss.IdText);
        // If the converter returns anything other than a BitmapImage, the as cast yields null and
        // the symbol cell stays empty.
        this.InsertSymbol_Column2(row, this.ic.Convert(anschluss.Typ, null, null, null) as System.Windows.Media.Imaging.BitmapImage);
        // Rows of terminals without a function get the grey background.
        this.SetRowBG(row, anschluss.Typ != BLOCK_FUNCTION.BLOCK_FUNCTION_KEINE_FUNKTION);
        string lowerText = "";
        string upperText = "";
        // Modules without a case, and the cases that only break, leave both terminal texts empty.
        switch (anschluss.Modul)
        {
          case PORTMODUL.MODUL_USER_DEF:
            lowerText = "o";
            upperText = "o";
            break;
          case PORTMODUL.MODUL_VCC_24V_24V:
            lowerText = "+24V";
            upperText = "+24V";
            break;
          case PORTMODUL.MODUL_VCC_GND_5V:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = "+5V";
            break;
          case PORTMODUL.MODUL_VCC_GND_12V:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = "+12V";
            break;
          case PORTMODUL.MODUL_VCC_GND_24V:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = "+24V";
            break;
          case PORTMODUL.MODUL_VCC_GND_GND:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            break;
          case PORTMODUL.MODUL_DIGITAL_OK_IN:
            lowerText = "-24V In";
            upperText = "+24V In";
            break;
          case PORTMODUL.MODUL_DIGITAL_OK_IN_GROUND:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = "+24V In";
            break;
          case PORTMODUL.MODUL_ANALOG_100Ohm_IN:
          case PORTMODUL.MODUL_ANALOG_500Ohm_IN:
          case PORTMODUL.MODUL_ANALOG_1kOhm_IN:
            lowerText = "R-";
            upperText = "R+";
            break;
          case PORTMODUL.MODUL_DIGITAL_5V_OUT:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = "+5V Out";
            break;
          case PORTMODUL.MODUL_DIGITAL_3V_OUT:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = "+3,3 Out";
            break;
          case PORTMODUL.MODUL_DIGITAL_ITS4142_OUT:
          case PORTMODUL.MODUL_DIGITAL_BTS6143_OUT:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142712");
            break;
          case PORTMODUL.MODUL_DIGITAL_OK_OUT:
            // Unlike the other lookups, TryFindResource on the application returns null instead of
            // throwing when the key is missing, and it does not search this control's own
            // resources.
            lowerText = (string)Application.Current.TryFindResource("Text_HardwareConnectControl.xaml_170416_142722");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142739");
            break;
          case PORTMODUL.MODUL_DIGITAL_OK_OUT_GND:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142739");
            break;
          case PORTMODUL.MODUL_DIGITAL_OK_OUT_24V:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142906");
            upperText = "+24V";
            break;
          case PORTMODUL.MODUL_AANALOG_300MA24V_OUT:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142848");
            break;
          case PORTMODUL.MODUL_AANALOG_300MA10V_OUT:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142918");
            break;
          case PORTMODUL.MODUL_AANALOG_1MA10V_OUT:
            break;
          case PORTMODUL.MODUL_AANALOG_1MA24V_OUT:
            break;
          case PORTMODUL.MODUL_ANALOG_120V_IN:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = "0 .. 120V In";
            break;
          case PORTMODUL.MODUL_ANALOG_24V_IN:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142929");
            break;
          case PORTMODUL.MODUL_ANALOG_10V_IN:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142942");
            break;
          case PORTMODUL.MODUL_ANALOG_5V_IN:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142956");
            break;
          case PORTMODUL.MODUL_ANALOG_1V_IN:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_143006");
            break;
          case PORTMODUL.MODUL_ANALOG_100mV_IN:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_143015");
            break;
          case PORTMODUL.MODUL_ANALOG_20MAHS_IN:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_143026");
            break;
          case PORTMODUL.MODUL_ANALOG_20MALS_IN:
            lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
            upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_143036");
            break;
          case PORTMODUL.MODUL_ATM_3X3P_V21_R94:
            break;
          case PORTMODUL.MMODUL_ATM_3P_V12_R20:
            break;
          default:
            break;
        }
        // Rows 32 and above hold terminals 24 to 29. If any of them is a thermocouple, all six get
        // the ex label and fixed texts, replacing their own label and module texts.
        if (row >= 32 & hasThermocouple)
        {
          this.InsertLabel(row, "ex");
          lowerText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405");
          upperText = (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142417");
        }
        else
        {
          this.InsertLabel(row, anschluss.Label);
        }
        this.InsertAnschlussText(row, lowerText, upperText);
        row++;
      }
      // After the last terminal the counter stands at 38, so the closing row sits directly below
      // terminal 29.
      this.SetRowBG(row, true);
      this.InsertLabel(row, "");
      this.InsertAnschlussText(row, (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405"), (string)this.FindResource("Text_HardwareConnectControl.xaml_170416_142405"));
    }

    private void PrintBtn_Click(object sender, RoutedEventArgs e)
    {
    }
  }
}
