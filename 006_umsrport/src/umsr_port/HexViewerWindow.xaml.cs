/*
 * Shows data and bindata side by side in rows of ccount entries. Each row gives a row number, the
 * start offset, the hex of the matching bytes, and the text with line breaks shown as '?'. Loading
 * the window and the refresh button both run UpdateView with the current ccount.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;

namespace umsr_port
{
    /// <summary>
    /// HexViewerWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class HexViewerWindow : Window
    {
        /// <summary>
        /// Entries per row; the constructor sets it to 50.
        /// </summary>
        public int ccount { get; set; }

        public HexViewerWindow()
        {
            InitializeComponent();
            ccount = 50;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Makes this window the data context of PropSP, so its bindings resolve against this
            // window.
            PropSP.DataContext = this;
            UpdateView();
        }

        public byte[] bindata;
        public string data = "";

        public void UpdateView()
        {
            var asciiStringBuilder = new StringBuilder();

            int start = 0;
            int i = 0;
            while (true)
            {
                try
                {
                    i++;
                    string text;
                    // The last chunk is cut at the end of data; e.g. 120 characters with ccount 50
                    // gives rows at 0, 50 and a 20-character row at 100.
                    if (start + ccount > data.Length)
                    {
                        text = data.Substring(start, data.Length - start).Replace('\n', '?').Replace('\u000B', '?').Replace('\r', '?');
                    }
                    else
                    {
                        text = data.Substring(start, ccount).Replace('\n', '?').Replace('\u000B', '?').Replace('\r', '?');
                    }
                    byte[] tmp = bindata.Skip(start).Take(ccount).ToArray();
                    asciiStringBuilder.Append(string.Format("{0,-4}  {1,-4}   \t{3} \t {4} \n", i, start, start + ccount, ByteArrayToString(tmp, ccount), text));
                    start += ccount;
                    // When data's length is a multiple of ccount, the final row has empty text.
                    if (text.Length < ccount) { break; }
                }
                catch (Exception)
                {
                    // An exception, for example from a null bindata, ends the loop but keeps the
                    // rows built so far.
                    break;
                }
            }

            DataTB.Text = asciiStringBuilder.ToString();
        }

        public static string ByteArrayToString(byte[] ba, int formatcount)
        {
            var hex = new StringBuilder(ba.Length * 2);
            int tabcount = 0;
            int i = 0;
            foreach (byte b in ba)
            {
                i++;
                // The counter resets to 0 without counting this byte, so an extra space lands
                // before the 11th, 22nd, 33rd... byte.
                if (tabcount++ == 10)
                {
                    hex.Append(" ");
                    tabcount = 0;
                }
                hex.AppendFormat(" {0:x2}", b);
            }
            // Pads each missing byte with three spaces, using the same grouping, so a short last
            // row stays aligned.
            for (int j = i; j < formatcount; j++)
            {
                if (tabcount++ == 10)
                {
                    hex.Append(" ");
                    tabcount = 0;
                }
                hex.Append("   ");
            }
            return hex.ToString();
        }

        private void RefreshBtn_Click(object sender, RoutedEventArgs e)
        {
            UpdateView();
        }
    }
}
