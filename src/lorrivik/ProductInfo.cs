/*
 * Static product strings; ProductCode names the license file, and ProductName and WebsiteUrl
 * appear in demo output.
 */
namespace lorrivik
{
	// Member Visibility.Internal
	internal class ProductInfo
	{
		// ProdName
		public static string ProductName = "Winnovative Demo";
		// AssemblyName
		public static string ProductCode = "wnvpdfimgextract";
		// SiteUrl
		public static string WebsiteUrl = "http://www.pdfcomponents.example";
		public static string[] SupportVersions = {"27", "15", "23"};
		public static string Version = "3.0";

		public static int ReleaseNumber = 6;

	}
}
