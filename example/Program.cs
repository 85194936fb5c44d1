using System;
using System.IO;
using lorrivik;
using Winnovative;

// Usage: mono Example.exe <PDF file> <folder for the images>
// No license key is set, so both components run in demo mode.
class Program
{
    static void Main(string[] args)
    {
        PdfImgExtract imageExtractor = new PdfImgExtract();
        PdfTextExtractor textExtractor = new PdfTextExtractor();

        Console.WriteLine("Pages (image extractor): " + imageExtractor.GetPageCount(args[0]));
        Console.WriteLine("Pages (text extractor): " + textExtractor.CountPages(args[0]));

        Directory.CreateDirectory(args[1]);
        imageExtractor.ExtractPath = args[1];
        imageExtractor.ImageExtractedEvent += arguments =>
            Console.WriteLine("Image on page {0}: {1}x{2}", arguments.PageNumber, arguments.ExtractedBitmap.Width, arguments.ExtractedBitmap.Height);
        imageExtractor.ExtractImages(args[0], true);

        Console.WriteLine(textExtractor.ExtractText(args[0]));
    }
}
