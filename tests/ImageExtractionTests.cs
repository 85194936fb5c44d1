/*
 * Tests PdfImgExtract on PDFs generated by TestPdf, with no licence key set. They check the page
 * numbers reported by each image event, the files written to ExtractPath, extraction from a
 * stream, page ranges, page counts and user passwords.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Winnovative;
using Xunit;

public class ImageExtractionTests
{
    /// <summary>
    /// The returned list fills up as events fire, so callers read it only after extraction has
    /// finished.
    /// </summary>
    private static List<int> PagesOfEvents(PdfImgExtract extractor)
    {
        List<int> pages = new List<int>();
        extractor.ImageExtractedEvent += arguments => pages.Add(arguments.PageNumber);
        return pages;
    }

    [Fact]
    public void ExtractsImagesToFolderWithDemoNotice()
    {
        string pdf = TestPdf.Write(3, 2);
        PdfImgExtract extractor = new PdfImgExtract { ExtractPath = TestPdf.NewFolder(), ExtractImageFormat = ImageFormat.Png };
        List<int> pages = PagesOfEvents(extractor);

        // Passing true writes each image as a file, named by page and image index. The images sit
        // only on page 2 of three, so there are two events and two files.
        extractor.ExtractImages(pdf, true);

        Assert.Equal(new[] { 2, 2 }, pages);
        string[] files = Directory.GetFiles(extractor.ExtractPath).Select(Path.GetFileName).OrderBy(name => name).ToArray();
        Assert.Equal(new[] { "pdfimage_2_1.png", "pdfimage_2_2.png" }, files);
        foreach (string file in files)
            using (Bitmap saved = new Bitmap(Path.Combine(extractor.ExtractPath, file)))
            {
                Assert.Equal(ImageFormat.Png, saved.RawFormat);
                // The size matches the 200x60 image TestPdf embeds, and the red pixels are the
                // demo notice drawn onto it.
                Assert.Equal(new Size(200, 60), saved.Size);
                Assert.True(TestPdf.HasRed(saved));
            }
    }

    [Fact]
    public void ExtractsImagesFromStreamWithoutFiles()
    {
        string pdf = TestPdf.Write(2, 1, 2);
        PdfImgExtract extractor = new PdfImgExtract { ExtractPath = TestPdf.NewFolder() };
        List<Bitmap> bitmaps = new List<Bitmap>();
        extractor.ImageExtractedEvent += arguments => bitmaps.Add(arguments.ExtractedBitmap);

        // The stream overload is called without the flag and writes no files, even though
        // ExtractPath is set. Pages 1 and 2 each hold two images, so four bitmaps arrive.
        using (Stream stream = File.OpenRead(pdf))
            extractor.ExtractImages(stream);

        Assert.Equal(4, bitmaps.Count);
        Assert.All(bitmaps, bitmap => Assert.True(TestPdf.HasRed(bitmap)));
        Assert.Empty(Directory.GetFiles(extractor.ExtractPath));
    }

    [Fact]
    public void ExtractsOnlyThePageRange()
    {
        string pdf = TestPdf.Write(4, 1, 2, 3, 4);
        PdfImgExtract extractor = new PdfImgExtract { StartPageNumber = 2, EndPageNumber = 3 };
        List<int> pages = PagesOfEvents(extractor);

        extractor.ExtractImages(pdf);
        Assert.Equal(new[] { 2, 2, 3, 3 }, pages);

        pages.Clear();
        // An end page of 99 past the fourth and last page does not throw, and only page 4 is
        // extracted.
        extractor.StartPageNumber = 4;
        extractor.EndPageNumber = 99;
        extractor.ExtractImages(pdf);
        Assert.Equal(new[] { 4, 4 }, pages);
    }

    [Fact]
    public void CountsPages()
    {
        Assert.Equal(3, new PdfImgExtract().GetPageCount(TestPdf.Write(3)));
    }

    [Fact]
    public void OpensEncryptedPdfOnlyWithItsPassword()
    {
        // The encrypted PDF is read from the test assembly's base folder.
        string pdf = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "encrypted.pdf");
        PdfImgExtract extractor = new PdfImgExtract { UserPassword = "user" };
        Assert.Equal(1, extractor.GetPageCount(pdf));

        extractor.UserPassword = "wrong";
        // The right password lets GetPageCount open the file, while a wrong one makes extraction
        // throw with a message that mentions the password.
        PdfImgExtractException error = Assert.Throws<PdfImgExtractException>(() => extractor.ExtractImages(pdf));
        Assert.Contains("password", error.Message);
    }
}
