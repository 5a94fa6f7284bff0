/*
 * Turns WPF flow documents and user controls into fixed pages for a printable
 * FixedDocumentSequence. Flow documents are serialized into in-memory XPS packages registered in
 * PackageStore under pack URIs, and the resulting document references are copied into the caller's
 * sequence. User controls are placed directly on a single new fixed page. DocumentPaginatorWrapper
 * shrinks the inner paginator's page size by twice the margin, offsets each page and draws a
 * footer from static text fields and a static page number that every instance shares. Load builds
 * a flow document from raw bytes in a DataFormats format.
 */
using System;
using System.Windows.Documents;
using System.IO.Packaging;
using System.Windows.Xps.Packaging;
using System.IO;
using System.Windows.Xps.Serialization;
using System.Windows.Markup;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Media;

namespace umsr_port.Controls
{
    public class DocHelper
    {
        //Creates a XpsDocument that wraps the provided flow-document. 
        //Use this when it isn't known how many pages the flow-document will contain
        public static XpsDocument CreateXpsDocument(FlowDocument document)
        {
            // The stream is not disposed here; the package and the returned XpsDocument keep
            // reading from it after this method returns.
            MemoryStream ms = new MemoryStream();
            Package package = Package.Open(ms, FileMode.Create, FileAccess.ReadWrite);

            string xpsUriString = "pack://report.xps";

            // The URI is fixed, so an earlier registration is removed first;
            // PackageStore.AddPackage throws if the URI is already registered.
            PackageStore.RemovePackage(new Uri(xpsUriString));
            PackageStore.AddPackage(new Uri(xpsUriString), package);

            XpsDocument xpsdoc = new XpsDocument(package, CompressionOption.NotCompressed, xpsUriString);
            XpsSerializationManager xpsSerializationManager = new XpsSerializationManager(new XpsPackagingPolicy(xpsdoc), false);
            DocumentPaginator paginator = ((IDocumentPaginatorSource)document).DocumentPaginator;
            // Paginates the flow document at its current page size and writes every page into the
            // package.
            xpsSerializationManager.SaveAsXaml(paginator);

            return xpsdoc;
        
        }
        /// <summary>
        /// Gives each package built by InsertFlowDocToFixedDocSeq its own URI (temp0, temp1, ...),
        /// so earlier packages stay registered and their copied references can still resolve.
        /// </summary>
        private static int counter;

        public static void InsertFlowDocToFixedDocSeq(FixedDocumentSequence fixedDocumentSequence, FlowDocument fd)
        {
            // Defaults to portrait layout.
            InsertFlowDocToFixedDocSeq(fixedDocumentSequence, fd, false);
        }
        
        //Insert a FlowDocument to a FixedDocumentSequence
        public static void InsertFlowDocToFixedDocSeq(FixedDocumentSequence fixedDocumentSequence, FlowDocument fd, bool horizontal_format)
        {   
            // Create a xps memory package   
            MemoryStream ms = new MemoryStream();
            Package package = Package.Open(ms, FileMode.Create, FileAccess.ReadWrite);
            
            //Url where the file will be temporarily stored   
            Uri u = new Uri(string.Format("pack://temp{0}.xps", counter++));
            PackageStore.RemovePackage(u);
            PackageStore.AddPackage(u, package);

            //Create XPS document
            XpsDocument xpsdoc = new XpsDocument(package, System.IO.Packaging.CompressionOption.SuperFast, u.ToString());

            // Portrait gives the flow content 680 x 1046; landscape swaps the two values.
            if (horizontal_format == false)
            {
                fd.PageWidth = 680;
                fd.PageHeight = 1046;
            } else
            {
                fd.PageWidth = 1046;
                fd.PageHeight = 680;
            }
            
            //Get the paginator for the FlowDocument
            DocumentPaginator paginator = ((IDocumentPaginatorSource)fd).DocumentPaginator;
            paginator.PageSize = new Size(793, 1122);
            if (horizontal_format)
            {
                // The wrapper's constructor replaces the inner page size with the page minus twice
                // the margin: 1122 - 134 = 988 wide and 793 - 150 = 643 tall.
                DocumentPaginatorWrapper dpw6 = new DocumentPaginatorWrapper(paginator, new Size(1122, 793), new Size(67, 75));
                paginator = dpw6;
            } else
            {
                // The wrapper's constructor replaces the inner page size with the page minus twice
                // the margin: 793 - 200 = 593 wide and 1122 - 134 = 988 tall.
                DocumentPaginatorWrapper dpw6 = new DocumentPaginatorWrapper(paginator, new Size(793, 1122), new Size(100, 67));
                paginator = dpw6;
            }

            //Save the paginator as pages
            XpsSerializationManager rsm = new XpsSerializationManager(new XpsPackagingPolicy(xpsdoc), false);
            // The serializer calls the wrapper's GetPage once per page, so footers are drawn and
            // curpagenr advances during this call.
            rsm.SaveAsXaml(paginator);

            //Copy the result to the FixedDocumentSequence
            foreach (DocumentReference doc in xpsdoc.GetFixedDocumentSequence().References)
            {   
                DocumentReference dr = new DocumentReference();
                dr.Source = doc.Source;
                ((IUriContext)dr).BaseUri = ((IUriContext)doc).BaseUri;
                // Loads with forceReload true from the package registered under u, so the caller's
                // sequence holds a loaded FixedDocument rather than only a Source reference.
                FixedDocument doc1 = dr.GetDocument(true);
                dr.SetDocument(doc1);
                fixedDocumentSequence.References.Add(dr);
            }
        }
        
        //Insert a wpf UserControl to a FixedDocumentSequence, scale if needed.
        //Note: the UserControl is sized to 680 x 1046 before it is placed on the page.
        public static void InsertControlToFixedDocSeq(FixedDocumentSequence fixedDocumentSequence, UserControl control, bool scale)
        {
            FixedDocument newFixedDoc = new FixedDocument();
            PageContent newPageContent = new PageContent();
            FixedPage page1 = new FixedPage();

            // The control's fixed size is applied before the optional scale and layout steps
            // below.
            control.Width = 680;
            control.Height = 1046;
            control.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            control.VerticalAlignment = System.Windows.VerticalAlignment.Top;
            // The margin works out to 72 left, 37 top, 37 right and 37 bottom.
            control.Margin = new Thickness(100 - 28, 67 - 30, 37, 37);
            newFixedDoc.DocumentPaginator.PageSize = new Size(793, 1122);
            // Scaling never distorts, because the smaller factor is applied to both axes. For
            // example, width (793 - 109) / 680 ≈ 1.0059 and height (1122 - 72) / 1046 ≈ 1.0038, so
            // both axes use 1.0038.
            if (scale)
            {
                //ScaleWidth is the Scaling if control.Width is used.
                double scaleWidth = (newFixedDoc.DocumentPaginator.PageSize.Width - 109) / control.Width;
                //ScaleHeight is the Scaling if control.Height is used.
                double scaleHeight = (newFixedDoc.DocumentPaginator.PageSize.Height - 72) / control.Height;
                //The smaller of both scalings is used.
                double scaleFactor = scaleWidth > scaleHeight ? scaleHeight : scaleWidth;

                //Applying the scale.
                control.LayoutTransform = new ScaleTransform(scaleFactor, scaleFactor);
            }

            // Forces a layout pass so the control's size, margin and transform are applied before
            // it is placed on the page.
            control.UpdateLayout();
            page1.Children.Add(control);
            ((IAddChild)newPageContent).AddChild(page1);
            newFixedDoc.Pages.Add(newPageContent);
            //Copy the result to the FixedDocumentSequence
            DocumentReference dr = new DocumentReference();
            // The document is set in memory with no Source, unlike the package-backed references
            // in InsertFlowDocToFixedDocSeq.
            dr.SetDocument(newFixedDoc);
            fixedDocumentSequence.References.Add(dr);
        }
        //Give the flow-document content to load & format. 
        //Note: Format is a DataFormats string such as DataFormats.Rtf or DataFormats.Xaml
        public static FlowDocument Load(byte[] dataByte,string format)
        {
            try
            {
                MemoryStream ms = new MemoryStream(dataByte);
                FlowDocument d = new FlowDocument();
                TextRange range = new TextRange(d.ContentStart, d.ContentEnd);
                // The range spans the whole empty document, so loading replaces it with the parsed
                // content. An unsupported format or malformed data throws, and the exception
                // reaches the caller.
                range.Load(ms, format);
                return d;
            }
            catch (Exception e)
            {
                throw e;
            }
        }
    }


    //Wrapper to construct the Margins and the Layout in FlowDocument.
    public class DocumentPaginatorWrapper : DocumentPaginator
    {
        // Print-related member variables.
        public static int curpagenr = 0;
        /// <summary>
        /// Footer texts are static, so every wrapper instance uses the values set last before
        /// serialization.
        /// </summary>
        public static string footertextleft = "";
        public static string footertextright = "";

        private Size m_PageSize;
        private Size m_Margin;
        private DocumentPaginator m_Paginator;
        private Typeface m_Typeface;

        public DocumentPaginatorWrapper(DocumentPaginator paginator,
                                        Size pageSize, Size margin)
        {
            m_PageSize = pageSize;
            m_Margin = margin;
            m_Paginator = paginator;
            // Shrinks the wrapped paginator so content plus margins on both sides fits the outer
            // page size.
            m_Paginator.PageSize = new Size(m_PageSize.Width -
                                            margin.Width * 2,
                                            m_PageSize.Height -
                                            margin.Height * 2);
        }
        //Defining the Margins
        private Rect Move(Rect rect)
        {
            // An empty Rect has negative-infinity width and height, which the Rect constructor
            // would reject, so it is returned unchanged.
            if (rect.IsEmpty)
            {
                return rect;
            }
            else
            {
                return new Rect(rect.Left + m_Margin.Width,
                                rect.Top + m_Margin.Height,
                                rect.Width, rect.Height);
            }
        }
        //Adding the Footer
        public override DocumentPage GetPage(int pageNumber)
        {
            DocumentPage page = m_Paginator.GetPage(pageNumber);

            ContainerVisual newpage = new ContainerVisual();
            ContainerVisual newpage1 = new ContainerVisual();
            newpage1.Children.Add(page.Visual);
            newpage.Children.Add(newpage1);
            // Uses the static counter rather than pageNumber, so numbering continues across every
            // wrapper and every document until curpagenr is reset.
            newpage.Children.Add(GetFooter(m_PageSize.Width, m_PageSize.Height, curpagenr++));
            // Shifts page content and footer right by the margin width and down by a fixed 30. The
            // bleed and content boxes below are moved by the margin height instead.
            newpage.Transform = new TranslateTransform(m_Margin.Width, 30);
            return new DocumentPage(newpage, m_PageSize, Move(page.BleedBox), Move(page.ContentBox));
        }
        //Renders the Footers
        public static Visual GetFooter(double width, double height, int pagenr)
        {
            DrawingVisual drawingVisual = new DrawingVisual();
            using (DrawingContext dc = drawingVisual.RenderOpen())
            {
                Typeface typeface = new Typeface("Arial");
                FormattedText ft = new FormattedText(footertextright + " " + pagenr.ToString(), System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
                    typeface, 12, Brushes.Black);
                // The right footer ends 180 before the page's right edge and sits 80 above its
                // bottom. For example, on a 793-wide page, text 50 wide starts at 563.
                dc.DrawText(ft, new System.Windows.Point(width - ft.WidthIncludingTrailingWhitespace - 180, height - 80));
                ft = new FormattedText(footertextleft, System.Globalization.CultureInfo.CurrentCulture, System.Windows.FlowDirection.LeftToRight,
                    typeface, 12, Brushes.Black);
                
                // The left footer starts at 0, so after the page transform it lines up with the
                // left margin.
                dc.DrawText(ft, new System.Windows.Point(0, height - 80));
                

            }
            return drawingVisual;
        }
        //Whether the page count of the wrapped paginator is final
        public override bool IsPageCountValid
        {
            get
            {
                // Forwarded to the wrapped paginator, since the wrapper neither adds nor removes
                // pages.
                return m_Paginator.IsPageCountValid;
            }
        }
        //Page count of the wrapped paginator
        public override int PageCount
        {
            get
            {
                return m_Paginator.PageCount;

            }
        }
        //PageSize described by the saved DocumentPaginator
        public override Size PageSize
        {
            get
            {
                return m_Paginator.PageSize;
            }
            set
            {
                // Forwarded unchanged: unlike the constructor, this setter does not subtract the
                // margins.
                m_Paginator.PageSize = value;
            }
        }
        //Paginator source document
        public override IDocumentPaginatorSource Source
        {
            get
            {
                return m_Paginator.Source;
            }
        }
    }
}
