namespace lorrivik
{
	// Member Visibility.Internal
	internal class LicenseSettings
	{
		// The state a licence takes when its signature verifies with KeyXml
		public LicenseState State;
		// The RSA public key as XML
		public string KeyXml;
	}
}
