/*
 * Reads license keys for the extractors. A key string is decoded into license info, and a license
 * file named after the product is looked for in a given folder or, by default, in the folder of
 * the executing assembly.
 */
using System;
using System.IO;

namespace lorrivik
{
	// Member Visibility.Internal
	internal partial class LicenseManager
	{
		public LicenseManager() {
		}

		// GetLicenseInfoFromLic
		public LicenseInfo LoadLicenseFromKey(string licenseKey) {
			LicenseInfo licenseInfo;

			try
			{
				// Any failure, including a string that is not valid Base64, is rethrown as a
				// LicenseException that quotes the key and the inner message.
				licenseInfo = LicenseInfo.FromByteArray(XorBase64Codec.Decode(licenseKey));
			}
			catch(Exception ex)
			{
				throw new LicenseException(string.Format("Could not get license info from license key string '{0}'. {1}.", licenseKey, ex.Message));
			}

			return licenseInfo;
		}

		// GetLicenseFromLicenseFile
		public License LoadLicenseFromDirectory(string productAssemblyName, string licFilesDir) {

			// A null or empty folder falls back to the assembly's own folder, so product code
			// "wnvpdfimgextract" reads "wnvpdfimgextract.lic" beside the assembly.
			if(licFilesDir == null || licFilesDir.Equals(string.Empty))
				licFilesDir = Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location );

			string licFilePath = Path.Combine(licFilesDir, string.Format("{0}.lic", productAssemblyName));

			return LoadLicenseFromFile(licFilePath);
		}

		// The file holds a license key; no file gives an Unlicensed license
		public License LoadLicenseFromFile(string licFilePath) {
			if(!File.Exists(licFilePath))
				return new License(null);

			// Surrounding whitespace in the file is trimmed before the key is decoded.
			return new License(LoadLicenseFromKey(File.ReadAllText(licFilePath).Trim()));
		}

		// GetLicenseFromLicenseFile
		public License LoadLicense(string productAssemblyName) {
			return LoadLicenseFromDirectory(productAssemblyName, null);
		}

		private string GetCurrentAssemblyPath() {
			return Path.GetDirectoryName( System.Reflection.Assembly.GetExecutingAssembly().Location );
		}
	} 
}
