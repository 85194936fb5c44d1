using System;
using System.Globalization;
using System.Text;

namespace lorrivik
{
	// Member Visibility.Internal
	internal class LicenseInfo
	{
		public LicenseType Type;
		public LicenseTerm Term;
		public DateTime ExpiryDate;
		public int MajorVersion;
		public byte[] SignedData;
		public byte[] Signature;

		// The licence text is "type|term|expiry date|version|signature": the type and term by name, the expiry date
		// as yyyy-MM-dd (empty for a Permanent term), the product version, and the Base64 RSA SHA-256 signature
		// of the text before the last '|'.
		public static LicenseInfo FromByteArray(string licenseText) {
			string[] fields = licenseText.Split('|');
			if(fields.Length != 5)
				throw new FormatException("The license text does not have 5 fields separated by '|'");

			LicenseInfo licenseInfo = new LicenseInfo();
			licenseInfo.Type = (LicenseType) Enum.Parse(typeof(LicenseType), fields[0]);
			licenseInfo.Term = (LicenseTerm) Enum.Parse(typeof(LicenseTerm), fields[1]);
			if(licenseInfo.Term == LicenseTerm.Limited)
				licenseInfo.ExpiryDate = DateTime.ParseExact(fields[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
			licenseInfo.MajorVersion = VersionParser.ParseMajorVersion(fields[3]);
			licenseInfo.SignedData = Encoding.ASCII.GetBytes(licenseText.Substring(0, licenseText.LastIndexOf('|')));
			licenseInfo.Signature = Convert.FromBase64String(fields[4]);
			return licenseInfo;
		}
	}
}
