namespace Winnovative
{
	using lorrivik;
	using System.Drawing;

	/// <summary>
	/// Represents the event arguments passed to the ImageExtractedEvent
	/// </summary>
	public class ImageExtractedEventArgs
	{
		/// <summary>
		/// The bitmap extracted
		/// </summary>
		public Bitmap ExtractedBitmap;

		/// <summary>
		/// The number of the page from where the image has been extracted
		/// </summary>
		public int PageNumber;
	}
}
