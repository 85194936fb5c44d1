namespace Winnovative
{
	/// <summary>
	/// hooking up ImageExtractedEvent notifications for individual ImageExtractedEventArgs objects.
	/// </summary>
	public delegate void ImageExtractedEventHandler(ImageExtractedEventArgs arguments);
}
