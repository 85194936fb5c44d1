/*
 * Exception that the text extractor throws for a null path, an unsupported encoding, a license
 * error or an unreadable PDF.
 */
using System;

namespace lorrivik
{
	// Member Visibility.Public
	public class ConverterException : Exception
	{
		public ConverterException(string message) : base(message)  // Message
		{
		}

		public ConverterException() : base()  // Message
		{
		}
	}
}
