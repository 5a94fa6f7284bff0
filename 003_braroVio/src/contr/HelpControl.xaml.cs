/*
 * Loads a help document in XPS format into the DocViewer control once this control is initialized,
 * picking an English file only for the en-GB culture and otherwise a default file. If no file is
 * found, or opening it throws, the user sees a message box, the problem is logged and the viewer
 * is left without a document.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Xps.Packaging;
using umsr_port;

namespace braroVio.contr
{
    /// <summary>
    /// Interaction logic for HelpControl.xaml
    /// </summary>
    public partial class HelpControl : UserControl
    {
        public HelpControl()
        {
            InitializeComponent();
        }

        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
        }

        private void UserControl_Initialized(object sender, EventArgs e)
        {
            // Skips all file access when the control is shown in the designer.
            if (DesignerProperties.GetIsInDesignMode(this))
            {
                return;
            }

            string helpFilename = "help.xps";
            // Only an exact match counts, so en-US or en keep help.xps. The file names are
            // relative, so they resolve against the current working directory.
            if( Thread.CurrentThread.CurrentCulture.ToString() == "en-GB" ) 
            {
                helpFilename = "help_en.xps";
            }
            // A missing English file falls back to the default one.
            if (!System.IO.File.Exists(helpFilename))
            {
                helpFilename = "help.xps";
            }
            // With neither file present, the log entry names the file last tried, which is always
            // help.xps here.
            if (!System.IO.File.Exists(helpFilename))
            {
                var str = (string)FindResource("Text_170413_120502");
                MessageBox.Show(str);
                Logging.LogErr((string)FindResource("Text_170413_120513") + helpFilename + (string)FindResource("Text_170413_120537"));
                return;
            }
            try
            {
                XpsDocument xpsDocument = new XpsDocument(helpFilename, FileAccess.Read);
                DocViewer.Document = xpsDocument.GetFixedDocumentSequence();
            }
            catch (Exception ex)
            {
                MessageBox.Show((string)FindResource("Text_170413_120552") + ex.Message);
                Logging.LogErr((string)FindResource("Text_170413_120552") + ex.ToString());
            }
        }
    }
}
