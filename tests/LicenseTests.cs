/*
 * Tests how PdfImgExtract treats licence keys: unreadable keys throw, and a readable key whose
 * signature does not verify still gives demo output.
 */
using System;
using System.Drawing;
using lorrivik;
using Winnovative;
using Xunit;

public class LicenseTests
{
    [Theory]
    [InlineData("not a license key")]
    [InlineData("bm90IGEgbGljZW5zZQ==")]
    public void UnreadableKeyThrows(string licenseKey)
    {
        PdfImgExtract extractor = new PdfImgExtract { LicenseKey = licenseKey };

        PdfImgExtractException error = Assert.Throws<PdfImgExtractException>(() => extractor.ExtractImages(TestPdf.Write(1, 1)));
        Assert.Contains("Could not get license info", error.Message);
    }

    [Fact]
    public void UnsignedKeyGivesDemoOutput()
    {
        // The text follows the type|term|expiry|version|signature layout with an empty expiry, and
        // it is encoded with XorBase64Codec before being set as the key.
        string unsigned = "Company|Permanent||3.0|" + Convert.ToBase64String(new byte[128]);
        PdfImgExtract extractor = new PdfImgExtract { LicenseKey = XorBase64Codec.Encode(unsigned) };
        Bitmap extracted = null;
        extractor.ImageExtractedEvent += arguments => extracted = arguments.ExtractedBitmap;

        extractor.ExtractImages(TestPdf.Write(1, 1));

        // Red pixels mean the demo notice was drawn, so this key did not license the extractor.
        Assert.True(TestPdf.HasRed(extracted));
    }
}
