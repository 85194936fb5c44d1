/*
 * Decides a licence's state from parsed licence info. Missing, demo, expired and
 * older-major-version licences leave the state Unlicensed. Otherwise the RSA SHA-256 signature is
 * checked against the primary key settings and then the secondary ones, and the licence takes the
 * state of the first that verifies.
 */
using System;
using System.Security;
using System.Security.Cryptography;

namespace lorrivik
{
	// Member Visibility.Internal
	internal class License
	{
		/// <summary>
		/// Every early return in the constructor leaves this default.
		/// </summary>
		private LicenseState _state = LicenseState.Unlicensed;

		// A null licence info (no licence file) gives an Unlicensed licence
		public License(LicenseInfo licenseInfo) {
			if(licenseInfo == null || licenseInfo.Type == LicenseType.Demo)
				return;
			if(licenseInfo.Term == LicenseTerm.Limited && licenseInfo.ExpiryDate < DateTime.Today)
				return;
			// A licence made for an older major version is rejected, for example a 2.x licence
			// when the product is at 3.
			if(licenseInfo.MajorVersion < VersionParser.ParseMajorVersion(ProductInfo.Version))
				return;

			// The primary key is tried first, so if both keys verify, the primary state wins.
			if(Verifies(licenseInfo, RsaKeyProvider.PrimarySettings))
				_state = RsaKeyProvider.PrimarySettings.State;
			else if(Verifies(licenseInfo, RsaKeyProvider.SecondarySettings))
				_state = RsaKeyProvider.SecondarySettings.State;
		}

		public LicenseState State {
			get {
				return _state;
			}
		}

		/// <summary>
		/// Malformed key XML or a crypto failure counts as not verifying, so the constructor never
		/// throws here.
		/// </summary>
		private static bool Verifies(LicenseInfo licenseInfo, LicenseSettings settings) {
			using(RSACryptoServiceProvider rsa = new RSACryptoServiceProvider())
			{
				try
				{
					rsa.FromXmlString(settings.KeyXml);
					return rsa.VerifyData(licenseInfo.SignedData, "SHA256", licenseInfo.Signature);
				}
				catch(CryptographicException)
				{
					return false;
				}
				catch(XmlSyntaxException)
				{
					return false;
				}
			}
		}
	}
}
