/*
 * Extracts text from PDF pages with PdfPig, in content order, page by page. The file-path methods
 * open a read-only, shared stream, pass it to the stream methods and close it in a finally block.
 * Each extraction reloads the license from the file beside the assembly. Without a valid license,
 * the page range is capped at five pages and the text is wrapped in a demo banner and footer. The
 * result is passed through the chosen output encoding before it is returned.
 */
namespace lorrivik {
    using System;
    using System.IO;
    using System.Text;
    using UglyToad.PdfPig;
    using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

    public partial class PdfTextExtractor {
        /// <summary>
        /// Page range 1 to 0, where an end of 0 means "through the last page". Demo mode holds only
        /// until an extraction checks the license.
        /// </summary>
        public PdfTextExtractor() {
            _userPassword = null;
            _startPageNumber = 1;
            _endPageNumber = 0;
            _htmlOutput = false;
            _removeInterruptingPhrases = false;
            _outputEncoding = "UTF-8";
            _licenseKey = null;
            _conversionMode = ConversionMode.Demo;
        }
        
        /// <summary>
        /// Other readers may keep the file open while it is read, and the stream is closed even
        /// when extraction throws.
        /// </summary>
        public string ExtractText(string pdfFilePath) {
            if (pdfFilePath == null) {
                throw new ConverterException("The PDF file path is null.");
            }
            System.IO.FileStream pdfFileStream = new System.IO.FileStream(pdfFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            string text;
            try {
                text = this.ExtractTextFromStream(pdfFileStream);
            } finally {
                pdfFileStream.Close();
            }
            return text;
        }
        
        /// <summary>
        /// Counting pages needs no license and ignores the page range.
        /// </summary>
        public int CountPages(string pdfFilePath) {
            if (pdfFilePath == null) {
                throw new ConverterException("The PDF file path is null.");
            }
            System.IO.FileStream pdfFileStream = new System.IO.FileStream(pdfFilePath, System.IO.FileMode.Open, System.IO.FileAccess.Read, System.IO.FileShare.Read);
            int pageCount;
            try {
                pageCount = this.CountPagesFromStream(pdfFileStream);
            } finally {
                pdfFileStream.Close();
            }
            return pageCount;
        }
        
        public string ExtractTextFromStream(Stream pdfStream) {
            Encoding encoding;
            try {
                // The encoding name is resolved before the license is loaded and the PDF is
                // parsed, so an unknown name fails first.
                encoding = Encoding.GetEncoding(_outputEncoding);
            } catch (ArgumentException ex) {
                throw new ConverterException(string.Format("The output encoding '{0}' is not supported. {1}", _outputEncoding, ex.Message));
            }
            License license;
            try {
                // Only the license file is consulted; LicenseException is rethrown as
                // ConverterException with the same message.
                license = new LicenseManager().LoadLicense(ProductInfo.ProductCode);
            } catch (LicenseException ex) {
                throw new ConverterException(ex.Message);
            }
            // The mode is recomputed on every call, so a value stored earlier through
            // PageSeparatorType is replaced here.
            _conversionMode = license.State == LicenseState.Licensed ? ConversionMode.Full : ConversionMode.Demo;
            StringBuilder text = new StringBuilder();
            using (PdfDocument document = this.OpenPdfDocument(pdfStream)) {
                // An end page of 0, or one past the document end, means the last page. For a
                // 12-page document, an end of 0 or 20 gives 12, and an end of 7 gives 7.
                int lastPage = (_endPageNumber == 0 || _endPageNumber > document.NumberOfPages) ? document.NumberOfPages : _endPageNumber;
                // In demo mode, a 12-page document stops after page 5. If the start page is
                // greater than lastPage, no page is read and the text is empty.
                if (_conversionMode == ConversionMode.Demo && lastPage > 5) {
                    lastPage = 5;
                }
                for (int pageNumber = _startPageNumber; pageNumber <= lastPage; pageNumber++) {
                    text.Append(ContentOrderTextExtractor.GetText(document.GetPage(pageNumber)));
                    // The separator follows every page, including the last one, so three pages
                    // yield three '\f' characters. With RemoveInterruptingPhrases set, pages are
                    // joined with nothing between them.
                    if (!_removeInterruptingPhrases) {
                        text.Append(_pageSeparator);
                    }
                }
            }
            // The round trip through the encoding swaps characters it cannot represent for its
            // fallback; with "us-ascii", "é" becomes "?".
            string encodedText = encoding.GetString(encoding.GetBytes(text.ToString()));
            // Demo output gets the banner before the text and the product line after it.
            return _conversionMode == ConversionMode.Demo ? BuildDemoText(encodedText, _htmlOutput) : encodedText;
        }
        
        public int CountPagesFromStream(Stream pdfStream) {
            using (PdfDocument document = this.OpenPdfDocument(pdfStream)) {
                return document.NumberOfPages;
            }
        }
        
        /// <summary>
        /// A null password still opens unencrypted documents. Every parsing error is wrapped, with
        /// its message appended.
        /// </summary>
        private PdfDocument OpenPdfDocument(Stream pdfStream) {
            try {
                return PdfDocument.Open(pdfStream, new ParsingOptions { Password = _userPassword });
            } catch (Exception ex) {
                throw new ConverterException("Could not open the PDF document. " + ex.Message);
            }
        }
        
        /// <summary>
        /// Copies exactly length bytes and decodes them as UTF-8; a null pointer or a zero length
        /// gives an empty string.
        /// </summary>
        private unsafe string GetStringFromUnmanagedString(byte* pString, int length) {
            if (pString != null && length != 0) {
                byte[] rawBytes = new byte[length];
                System.Runtime.InteropServices.Marshal.Copy((System.IntPtr)pString, rawBytes, 0, length);
                return System.Text.Encoding.UTF8.GetString(rawBytes);
            }
            return System.String.Empty;
        }
        
        /// <summary>
        /// Same as the UTF-8 reader, but decodes as ASCII.
        /// </summary>
        private unsafe string GetASCIIStringFromUnmanagedString(byte* pString, int length) {
            if (pString != null && length != 0) {
                byte[] rawBytes = new byte[length];
                System.Runtime.InteropServices.Marshal.Copy((System.IntPtr)pString, rawBytes, 0, length);
                return System.Text.Encoding.ASCII.GetString(rawBytes);
            }
            return System.String.Empty;
        }
        
        /// <summary>
        /// Allocates one byte more than the text needs and writes a zero terminator, so "abc" takes
        /// 4 bytes: 'a', 'b', 'c', 0. An empty string gets a zero-length block.
        /// </summary>
        private unsafe byte* MarshalASCIIStringToUnmanaged(string stringToMarshal) {
            if (stringToMarshal.Equals(System.String.Empty)) {
                return (byte*)UnmanagedMemory.Malloc(0);
            }
            byte[] strBytes = System.Text.Encoding.ASCII.GetBytes(stringToMarshal);
            byte* unmanagedString = (byte*)UnmanagedMemory.Malloc((uint)(strBytes.Length + 1));
            System.Runtime.InteropServices.Marshal.Copy(strBytes, 0, (System.IntPtr)unmanagedString, strBytes.Length);
            unmanagedString[strBytes.Length] = 0;
            return unmanagedString;
        }
        
        /// <summary>
        /// Unlike the ASCII version, no terminator is written, so a receiver needs the byte count
        /// from elsewhere; "é" alone takes 2 bytes.
        /// </summary>
        private unsafe byte* MarshalStringToUnmanaged(string stringToMarshal) {
            if (stringToMarshal.Equals(System.String.Empty)) {
                return (byte*)UnmanagedMemory.Malloc(0);
            }
            byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(stringToMarshal);
            byte* unmanagedString = (byte*)UnmanagedMemory.Malloc((uint)strBytes.Length);
            System.Runtime.InteropServices.Marshal.Copy(strBytes, 0, (System.IntPtr)unmanagedString, strBytes.Length);
            return unmanagedString;
        }
        
        /// <summary>
        /// With asHtml, the website appears as an anchor in both the banner and the footer.
        /// Otherwise it is plain text.
        /// </summary>
        private string BuildDemoText(string text, bool asHtml) {
            System.Text.StringBuilder builder = new System.Text.StringBuilder();
            builder.AppendLine("**************************************************************************************************************");
            builder.AppendLine("* You are currently running a DEMO version of the PDF to Text Converter for .NET. With the DEMO version only *");
            builder.AppendLine("* the first 5 pages of the PDF document are converted to text.                                               *");
            builder.AppendLine("* For a full featured 30-day evaluation version please use the license key obtained after product download   *");
            if (asHtml) {
                builder.AppendFormat("* or request by email a new license from support at <a href=\"{0}\">{0}</a>.", ProductInfo.WebsiteUrl);
            }
            else {
                builder.AppendFormat("* or request by email a new license from support at {0}.", ProductInfo.WebsiteUrl);
            }
            builder.AppendLine("");
            builder.AppendLine("**************************************************************************************************************");
            builder.AppendLine("");
            builder.AppendLine("");
            builder.Append(text);
            builder.AppendLine("");
            if (asHtml) {
                builder.AppendFormat("{0} - <a href=\"{1}\">{1}</a>", ProductInfo.ProductName, ProductInfo.WebsiteUrl);
            } else {
                builder.AppendFormat("{0} - {1}", ProductInfo.ProductName, ProductInfo.WebsiteUrl);
            }
            builder.AppendLine("");
            return builder.ToString();
        }
        
        /// <summary>
        /// Reads and writes the conversion mode, which ExtractTextFromStream overwrites from the
        /// license.
        /// </summary>
        public ConversionMode PageSeparatorType {
            get {
                return _conversionMode;
            }
            set {
                _conversionMode = value;
            }
        }
        
        /// <summary>
        /// When true, the '\f' after each page is left out.
        /// </summary>
        public bool RemoveInterruptingPhrases {
            get {
                return _removeInterruptingPhrases;
            }
            set {
                _removeInterruptingPhrases = value;
            }
        }
        
        /// <summary>
        /// The name is resolved only when text is extracted, so an unsupported value fails at that
        /// point.
        /// </summary>
        public string OutputEncoding {
            get {
                return _outputEncoding;
            }
            set {
                _outputEncoding = value;
            }
        }
        
        /// <summary>
        /// One-based number of the first page to extract.
        /// </summary>
        public int StartPageNumber {
            get {
                return _startPageNumber;
            }
            set {
                _startPageNumber = value;
            }
        }
        
        /// <summary>
        /// Static, so every instance shares the form-feed character that is appended after each
        /// page.
        /// </summary>
        public static char PageSeparator {
            get {
                return _pageSeparator;
            }
        }
        private string _userPassword;
        private int _startPageNumber;
        private int _endPageNumber;
        private bool _htmlOutput = false;
        private bool _removeInterruptingPhrases = false;
        private static char _pageSeparator = '\f';
        private ConversionMode _conversionMode;
        private string _outputEncoding = "UTF-8";
        private string _licenseKey = null;
    }
}
