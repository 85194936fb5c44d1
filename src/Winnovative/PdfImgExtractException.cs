using System;

namespace Winnovative
{
	/// <summary>
	/// Represents the exception raised by this assembly
	/// </summary>
	public class PdfImgExtractException : Exception
	{		
		/// <summary>
		/// Constructs a new PdfImgExtractException instance by providing the exception message
		/// </summary>
		/// <param name="message">Exception message</param>
		public PdfImgExtractException(string message) : base(message)  // Message
		{
		}

		/// <summary>
		/// For callers that throw without a message.
		/// </summary>
		public PdfImgExtractException() : base()  // Message
		{
		}

	}
}
