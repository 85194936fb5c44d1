/*
 * Tests PdfTextExtractor on a shared seven-page PDF. The tests cover the demo limit and banner,
 * page counting, the start page, page separators, output encodings and errors for files that are
 * not PDFs.
 */
using System.Linq;
using lorrivik;
using Xunit;

public class TextExtractionTests
{
    /// <summary>
    /// Written once and shared by every test in the class, and no test changes it.
    /// </summary>
    private static readonly string SevenPages = TestPdf.Write(7);

    [Fact]
    public void ExtractsFirstFivePagesInDemoMode()
    {
        // Full is requested, yet after extraction the property reads Demo, which the last
        // assertion checks.
        PdfTextExtractor extractor = new PdfTextExtractor { PageSeparatorType = ConversionMode.Full };

        string text = extractor.ExtractText(SevenPages);

        Assert.StartsWith("*****", text);
        Assert.Contains("DEMO version", text);
        int previous = 0;
        for (int page = 1; page <= 5; page++)
        {
            // Each page's second line ends right before PageSeparator, and the rising positions
            // show that pages 1 to 5 come out in order.
            int at = text.IndexOf("\nPage " + page + " second line" + PdfTextExtractor.PageSeparator);
            Assert.True(at > previous, "page " + page);
            previous = at;
        }
        Assert.DoesNotContain("Page 6", text);
        Assert.DoesNotContain("Page 7", text);
        // One separator is written per extracted page, so five pages give five.
        Assert.Equal(5, text.Count(c => c == PdfTextExtractor.PageSeparator));
        Assert.Equal(ConversionMode.Demo, extractor.PageSeparatorType);
    }

    [Fact]
    public void CountsPages()
    {
        Assert.Equal(7, new PdfTextExtractor().CountPages(SevenPages));
    }

    [Fact]
    public void StartsAtStartPageNumber()
    {
        string text = new PdfTextExtractor { StartPageNumber = 3 }.ExtractText(SevenPages);

        Assert.DoesNotContain("Page 2", text);
        Assert.Contains("Page 3 second line", text);
        // Starting at page 3 of seven, only pages 3 to 5 come out within the five-page demo limit,
        // which gives three separators.
        Assert.Equal(3, text.Count(c => c == PdfTextExtractor.PageSeparator));
    }

    [Fact]
    public void RemoveInterruptingPhrasesLeavesOutSeparators()
    {
        string text = new PdfTextExtractor { RemoveInterruptingPhrases = true }.ExtractText(SevenPages);

        // With this option no separator is written, so page 1's last line runs straight into page
        // 2's first.
        Assert.Contains("Page 1 second linePage 2", text);
        Assert.DoesNotContain(PdfTextExtractor.PageSeparator.ToString(), text);
    }

    [Fact]
    public void OutputEncodingDecidesTheCharacters()
    {
        // PdfPig reads back the written e acute as another letter that is not ASCII either
        Assert.DoesNotContain("Page 1 caf?", new PdfTextExtractor().ExtractText(SevenPages));
        // US-ASCII turns the non-ASCII letter into '?', which the default output does not do.
        Assert.Contains("Page 1 caf?", new PdfTextExtractor { OutputEncoding = "us-ascii" }.ExtractText(SevenPages));
        // An unknown encoding name surfaces as ConverterException when extraction runs.
        Assert.Throws<ConverterException>(() => new PdfTextExtractor { OutputEncoding = "no-such-encoding" }.ExtractText(SevenPages));
    }

    [Fact]
    public void NonPdfThrowsConverterException()
    {
        string notPdf = System.IO.Path.Combine(TestPdf.NewFolder(), "note.pdf");
        System.IO.File.WriteAllText(notPdf, "not a PDF");

        // A file named .pdf without a PDF header makes even CountPages throw, and the message
        // mentions the version header.
        ConverterException error = Assert.Throws<ConverterException>(() => new PdfTextExtractor().CountPages(notPdf));
        Assert.Contains("version header", error.Message);
    }
}
