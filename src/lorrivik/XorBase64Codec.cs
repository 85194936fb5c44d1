using System;
using System.Text;

namespace lorrivik
{
	// Member Visibility.Internal
	internal class XorBase64Codec
	{
		/// <summary>
		/// Encode and Decode must share this value, or existing keys stop decoding.
		/// </summary>
		private static byte keyByte = 0xca;

		static public string Encode(string s)
		{
			// convert string into byte array
			byte[] asciiBytes = GetASCII_Bytes(s);

			// create secret array
			byte[] convertedBytes = new byte[asciiBytes.Length + 1];

			// generate a random secret number
			Random rndGenerator = RandomSource.NewRandom();
			// A fresh random byte per call makes two encodings of the same text differ. It is
			// stored masked in byte 0 so that Decode can recover it.
			byte secret = (byte)rndGenerator.Next(256);


			// set secret value as first byte
			convertedBytes[0] = (byte)(keyByte ^ secret);

			// convert rest of bytes
			for(int i = 0; i < asciiBytes.Length; i++)
			{
				byte crypted = asciiBytes[i];

				// n characters become n+1 bytes, e.g. 4 characters give 5 bytes, which is 8 Base64
				// characters.
				convertedBytes[i+1] = (byte)(keyByte ^ crypted ^ secret);
			}

			// convert array into base-64 string
			return Convert.ToBase64String(convertedBytes);
		}

		/// <summary>
		/// Invalid Base64 throws FormatException. The input must hold at least the masked secret
		/// byte.
		/// </summary>
		static public string Decode(string ds) {
			// convert string into byte array
			byte[] convertedBytes = Convert.FromBase64String(ds);

			// create deciphered array
			byte[] asciiBytes = new byte[convertedBytes.Length - 1];

			byte crypted, decrypted, secret;

			// get secret from first byte
			secret = (byte)(keyByte ^ convertedBytes[0]);

			// decode rest of bytes
			for(int i = 1; i < convertedBytes.Length; i++)
			{
				crypted = convertedBytes[i];
				decrypted = (byte)(keyByte ^ crypted ^ secret);

				asciiBytes[i - 1] = decrypted;
			}

			return GetASCII_String(asciiBytes);
		}
	    
		/// <summary>
		/// Characters outside ASCII become '?', so they do not survive a round trip.
		/// </summary>
		static private byte[] GetASCII_Bytes(string s)
		{
			ASCIIEncoding ae = new ASCIIEncoding();

			return ae.GetBytes(s);  
		}
	    
		static private string GetASCII_String(byte[] bs)
		{
			ASCIIEncoding ae = new ASCIIEncoding();

			return ae.GetString(bs);  
		}
	}
}
