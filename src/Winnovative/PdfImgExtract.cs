namespace Winnovative
{
	using System;
	using System.IO;
	using System.Text;
	using System.Drawing;
	using System.Drawing.Imaging;

	using lorrivik;
	using UglyToad.PdfPig;
	using UglyToad.PdfPig.Content;

	/// <summary>
	/// The main component that allows you to analyze a PDF document and extract the images from the PDF document.
	/// </summary>
	public partial class PdfImgExtract
	{
		#region Constructor
		/// <summary>
		/// Constructs a new PdfImgExtract instance with the default settings
		/// </summary>
		public PdfImgExtract() {
			// An end page of 0 means "up to the last page of the document". Images go to the
			// working directory as BMP files named pdfimage_<page>_<n>.
			_password = null;
			_startPageNumber = 1;
			_endPageNumber = 0;
			_licenseKey = null;
			_extractPath = ".";
			_extractPrefix = "pdfimage_";
			_extractImageFormat = ImageFormat.Bmp;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Extract all the images from a PDF file
		/// </summary>
		/// <param name="pdfFilePath">Full path to PDF document from where to extract the images</param>
		/// <param name="extractToFolder">
		/// Extract every image to a different file (and also to a different folder). 
		/// Set this parameter to True if you want to extract the PDF images into separate image files.
		/// If this parameters is set to False then the images are extracted in one single Metafile that can be used to show the images.
		/// </param>
		public void ExtractImages(string pdfFilePath, bool extractToFolder) {
			if(pdfFilePath == null)
				throw new PdfImgExtractException("The PDF file path is null.");

			// The file is opened read-only and shared for reading. The finally block closes it
			// even when extraction throws.
			FileStream pdfFileStream = new FileStream(pdfFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);

			try 
			{
				ExtractImages(pdfFileStream, extractToFolder);
			}
			finally
			{
				pdfFileStream.Close(); 
			}
		}

		/// <summary>
		/// Extract all the images from a PDF file
		/// </summary>
		/// <param name="pdfFilePath">Full path to PDF document from where to extract the images</param>
		public void ExtractImages(string pdfFilePath) {
			if(pdfFilePath == null)
				throw new PdfImgExtractException("The PDF file path is null.");

			// The file is closed in the finally block even when extraction throws.
			FileStream pdfFileStream = new FileStream(pdfFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);

			try 
			{
				ExtractImages(pdfFileStream, false);
			}
			finally
			{
				pdfFileStream.Close(); 
			}
		
		}

		/// <summary>
		/// Extract all the images from a PDF file 
		/// </summary>
		/// <param name="pdfStream">the stream that contains PDF document</param>
		public void ExtractImages(Stream pdfStream) {
			// Nothing is written to disk; images reach the caller only through
			// ImageExtractedEvent.
			ExtractImages(pdfStream, false);
		}

		/// <summary>
		/// Allows to obtain a page count for a given PDF document.
		/// </summary>
		/// <param name="pdfFilePath">Full path to PDF document from where to extract the images</param>
		public int GetPageCount(string pdfFilePath) {
			if(pdfFilePath == null)
				throw new PdfImgExtractException("The PDF file path is null.");

			// The file is closed in the finally block even when parsing throws.
			FileStream pdfFileStream = new FileStream(pdfFilePath, FileMode.Open, FileAccess.Read, FileShare.Read);

			int iPdfPageCount;

			try 
			{
				iPdfPageCount = GetPageCount(pdfFileStream);
			}
			finally
			{
				pdfFileStream.Close(); 
			}

			return iPdfPageCount;
		}

		/// <summary>
		/// Extract the images of the pages StartPageNumber to EndPageNumber from a PDF document
		/// </summary>
		/// <param name="pdfStream">the stream that contains PDF document</param>
		/// <param name="extractToFolder">Set this parameter to True to also save every image to a file in ExtractPath</param>
		public void ExtractImages(Stream pdfStream, bool extractToFolder) {
			// The license is checked once per call, before the document is opened. A
			// LicenseException surfaces as PdfImgExtractException.
			bool demo = !IsLicensed();
			// The extension is resolved once per call rather than once per image, e.g. ".jpg" for
			// ImageFormat.Jpeg.
			string extension = GetFileExtension(_extractImageFormat);

			using(PdfDocument document = OpenPdfDocument(pdfStream))
			{
				// A range past the end is clipped. With 12 pages, EndPageNumber 0 or 20 gives 12,
				// and 7 gives 7. A StartPageNumber above lastPage extracts nothing.
				int lastPage = (_endPageNumber == 0 || _endPageNumber > document.NumberOfPages) ? document.NumberOfPages : _endPageNumber;

				for(int pageNumber = _startPageNumber; pageNumber <= lastPage; pageNumber++)
				{
					// Numbering restarts on every page, so a file name is unique only together
					// with its page number.
					int imageNumber = 0;
					foreach(IPdfImage pdfImage in document.GetPage(pageNumber).GetImages())
					{
						byte[] imageBytes;
						// When PdfPig cannot produce a PNG, the raw stream bytes are used. The
						// Bitmap constructor throws ArgumentException if GDI+ cannot decode them.
						if(!pdfImage.TryGetPng(out imageBytes))
							imageBytes = pdfImage.RawMemory.ToArray();  // a JPEG (DCT) image is its own file

						// GDI+ reads from the source stream for the whole life of the bitmap, so
						// this MemoryStream is deliberately not disposed.
						Bitmap bitmap = new Bitmap(new MemoryStream(imageBytes));
						if(demo)
						{
							// draw on a 32-bit copy, so that grey and indexed images take the text too
							Bitmap decoded = bitmap;
							bitmap = new Bitmap(decoded);
							// Only the 32-bit copy is passed on, so the decoded original can be
							// released here.
							decoded.Dispose();
							DrawText(bitmap, string.Format("{0} - {1}", ProductInfo.ProductName, ProductInfo.WebsiteUrl));
						}

						// The counter is incremented before the save, so the first image on page 3
						// becomes pdfimage_3_1 plus the extension.
						imageNumber++;
						if(extractToFolder)
							bitmap.Save(Path.Combine(_extractPath, _extractPrefix + pageNumber + "_" + imageNumber + extension), _extractImageFormat);

						// The bitmap is not disposed here. The event handler receives it, and it
						// is never released if no handler is attached.
						ImageExtractedEventArgs args = new ImageExtractedEventArgs();
						args.ExtractedBitmap = bitmap;
						args.PageNumber = pageNumber;
						raise_ImageExtractedEvent(args);
					}
				}
			}
		}

		/// <summary>
		/// Allows to obtain a page count for a given PDF document.
		/// </summary>
		/// <param name="pdfStream">the stream that contains PDF document</param>
		public int GetPageCount(Stream pdfStream) {
			using(PdfDocument document = OpenPdfDocument(pdfStream))
			{
				return document.NumberOfPages;
			}
		}
		#endregion

		#region Public Properties
		/// <summary>
		/// The page from where the image extraction should start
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
		/// The last page from which to extract the images 
		/// </summary>
		public int EndPageNumber {
			get {
				return _endPageNumber;
			}
			set {
				_endPageNumber = value;
			}
		}

		/// <summary>
		/// The user password of the PDF document
		/// </summary>
		public string UserPassword {
			get {
				return _password;
			}
			set {
				_password = value;
			}
		}

		/// <summary>
		/// The license key
		/// </summary>
		public string LicenseKey {
			get {
				return _licenseKey;
			}
			set {
				_licenseKey = value;
			}
		}

		/// <summary>
		/// The path where to save the extracted images
		/// </summary>
		public string ExtractPath {
			get {
				return _extractPath;
			}
			set {
				_extractPath = value;
			}
		}

		/// <summary>
		/// The prefix of the file name for the image that is extracted
		/// </summary>
		public string ExtractPrefix {
			get {
				return _extractPrefix;
			}
			set {
				_extractPrefix = value;
			}
		}


		/// <summary>
		/// The image format
		/// </summary>
		public ImageFormat ExtractImageFormat {
			get {
				return _extractImageFormat;
			}
			set {
				_extractImageFormat = value;
			}
		}
		#endregion

		#region Dispatchers
		/// <summary>
		/// Dispatches ImageExtractedEvent event.internal.
		/// </summary>
		/// <param name="args">Arguments passed to the event</param>
		public void raise_ImageExtractedEvent(ImageExtractedEventArgs args) {
			// With no subscribers the arguments are dropped.
			if (ImageExtractedEvent != null)
				ImageExtractedEvent(args);
		}
	    
		#endregion

		#region Events
		public event ImageExtractedEventHandler ImageExtractedEvent;
		#endregion

		#region Private Methods   

		/// <summary>
		/// Tells whether the license key, or else the license file beside the assembly, gives a valid license
		/// </summary>
		private bool IsLicensed() {
			// A LicenseKey that is set takes priority. Otherwise the .lic file beside the assembly
			// is read, and a missing file counts as unlicensed.
			LicenseManager licenseManager = new LicenseManager();
			try
			{
				License license = _licenseKey != null ? new License(licenseManager.LoadLicenseFromKey(_licenseKey)) : licenseManager.LoadLicense(ProductInfo.ProductCode);
				return license.State == LicenseState.Licensed;
			}
			catch(LicenseException ex)
			{
				// Rethrown so that callers only ever catch PdfImgExtractException.
				throw new PdfImgExtractException(ex.Message);
			}
		}

		private PdfDocument OpenPdfDocument(Stream pdfStream) {
			try
			{
				// Every PdfPig failure, including a wrong password, becomes
				// PdfImgExtractException. Only the message text is kept.
				return PdfDocument.Open(pdfStream, new ParsingOptions { Password = _password });
			}
			catch(Exception ex)
			{
				throw new PdfImgExtractException("Could not open the PDF document. " + ex.Message);
			}
		}

		/// <summary>
		/// Takes the first pattern in the encoder's list, e.g. "*.JPG;*.JPEG" gives ".jpg". A
		/// format with no installed encoder falls back to "." plus its lowercased ToString().
		/// </summary>
		private static string GetFileExtension(ImageFormat format) {
			foreach(ImageCodecInfo codec in ImageCodecInfo.GetImageEncoders())
			{
				if(codec.FormatID == format.Guid)
					return codec.FilenameExtension.Split(';')[0].TrimStart('*').ToLower();
			}
			return "." + format.ToString().ToLower();
		}
		
		/// <summary>
		/// Copies exactly length bytes and decodes them as UTF-8. A null pointer or zero length
		/// gives an empty string.
		/// </summary>
		private unsafe string GetStringFromUnmanagedString(byte *pString, int length) {
			if(pString == null || length == 0)
				return string.Empty;

			unsafe {
				byte[] rawBytes = new byte[length];

				System.Runtime.InteropServices.Marshal.Copy( (IntPtr) pString, rawBytes, 0, length);
	
				return System.Text.Encoding.UTF8.GetString(rawBytes);
			}
		}

		/// <summary>
		/// Copies exactly length bytes and decodes them as ASCII. A null pointer or zero length
		/// gives an empty string.
		/// </summary>
		private unsafe string GetASCIIStringFromUnmanagedString(byte *pString, int length) {
			if(pString == null || length == 0)
				return string.Empty;

			unsafe {
				byte[] rawBytes = new byte[length];

				System.Runtime.InteropServices.Marshal.Copy( (IntPtr) pString, rawBytes, 0, length);

				return System.Text.Encoding.ASCII.GetString(rawBytes);
			}
		}

		/// <summary>
		/// Allocates the memory for a string passed to the unmanaged function
		/// </summary>
		/// <param name="stringToMarshal">String that should be allocated</param>
		/// <returns>A pointer to allocated string</returns>
		private unsafe byte *MarshalASCIIStringToUnmanaged(string stringToMarshal) {
			// A null argument throws at Equals. The empty case allocates zero bytes and writes no
			// terminator.
			if(stringToMarshal.Equals(string.Empty))
				return (byte *) UnmanagedMemory.Malloc(0);

			byte[] strBytes =  System.Text.Encoding.ASCII.GetBytes(stringToMarshal);

			unsafe {
				// One extra byte holds the NUL terminator. Characters outside ASCII are encoded as
				// '?'.
				byte *unmanagedString = (byte *) UnmanagedMemory.Malloc( (uint) strBytes.Length + 1);
	
				System.Runtime.InteropServices.Marshal.Copy( strBytes, 0, (IntPtr) unmanagedString, strBytes.Length);

				unmanagedString [strBytes.Length] = 0;

				return unmanagedString;
			}
		}


		/// <summary>
		/// Allocates the memory for a string passed to the unmanaged function
		/// </summary>
		/// <param name="stringToMarshal">String that should be allocated</param>
		/// <returns>A pointer to allocated string</returns>
		private unsafe byte *MarshalStringToUnmanaged(string stringToMarshal) {
			if(stringToMarshal.Equals(string.Empty))
				return (byte *) UnmanagedMemory.Malloc(0);

			byte[] strBytes =  System.Text.Encoding.UTF8.GetBytes(stringToMarshal);

			unsafe {
				// No terminator is written, so the receiver needs the byte length separately.
				byte *unmanagedString = (byte *) UnmanagedMemory.Malloc( (uint) strBytes.Length );
	
				System.Runtime.InteropServices.Marshal.Copy( strBytes, 0, (IntPtr) unmanagedString, strBytes.Length);

				return unmanagedString;
			}
		}

		#endregion

		#region Drawing
		/// <summary>
		/// Draws text over image.
		/// </summary>
		/// <param name="image">The source image</param>
		/// <param name="strContent">The text added</param>
		private void DrawText(Image image, string strContent)
		{
			// Graphics.FromImage throws for indexed pixel formats, which is why the caller draws
			// on a 32-bit copy.
			Font font;
			Brush brush;
			Graphics graphics = Graphics.FromImage(image);

			brush = new SolidBrush(Color.Red);
			font = new Font("Times New Roman", 10);

			PointF point = new PointF(0, 0);
			// The text is drawn in red 10-point Times New Roman at the top-left corner.
			graphics.DrawString(strContent, font, brush, point);

			if (brush != null)
			{
				brush.Dispose();
			}
			if (font != null)
			{
				font.Dispose();
			}
			if (graphics != null)
			{
				graphics.Dispose();
			}
		}
		#endregion

		#region Member Variables
		private string _password;
		private int _startPageNumber;
		private int _endPageNumber;
		private string _licenseKey;
		private string _extractPath;
		private string _extractPrefix;

		private ImageFormat _extractImageFormat;
		#endregion
	}
}
