using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using UglyToad.PdfPig.Content;
using UglyToad.PdfPig.Core;
using UglyToad.PdfPig.Fonts.Standard14Fonts;
using UglyToad.PdfPig.Writer;

// libgdiplus draws text through pango, which crashes when two threads draw at once
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

// Makes the PDFs and folders that the tests need
internal static class TestPdf
{
    // pageCount pages, each with two lines of text; a PNG and then a JPEG image on each page of imagePages
    public static string Write(int pageCount, params int[] imagePages)
    {
        PdfDocumentBuilder builder = new PdfDocumentBuilder();
        PdfDocumentBuilder.AddedFont font = builder.AddStandard14Font(Standard14Font.Helvetica);
        for (int pageNumber = 1; pageNumber <= pageCount; pageNumber++)
        {
            PdfPageBuilder page = builder.AddPage(PageSize.A4);
            page.AddText("Page " + pageNumber + " caf\u00e9", 12, new PdfPoint(50, 700), font);
            page.AddText("Page " + pageNumber + " second line", 12, new PdfPoint(50, 680), font);
            if (Array.IndexOf(imagePages, pageNumber) >= 0)
            {
                page.AddPng(WhiteImage(ImageFormat.Png), new PdfRectangle(50, 400, 250, 460));
                page.AddJpeg(WhiteImage(ImageFormat.Jpeg), new PdfRectangle(50, 300, 250, 360));
            }
        }
        string path = Path.Combine(NewFolder(), "test.pdf");
        File.WriteAllBytes(path, builder.Build());
        return path;
    }

    public static string NewFolder()
    {
        string folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(folder);
        return folder;
    }

    // The demo notice is drawn in red
    public static bool HasRed(Bitmap bitmap)
    {
        for (int x = 0; x < bitmap.Width; x++)
            for (int y = 0; y < bitmap.Height; y++)
            {
                Color color = bitmap.GetPixel(x, y);
                if (color.R > 180 && color.G < 100 && color.B < 100)
                    return true;
            }
        return false;
    }

    private static byte[] WhiteImage(ImageFormat format)
    {
        using (Bitmap bitmap = new Bitmap(200, 60))
        using (MemoryStream stream = new MemoryStream())
        {
            using (Graphics graphics = Graphics.FromImage(bitmap))
                graphics.Clear(Color.White);
            bitmap.Save(stream, format);
            return stream.ToArray();
        }
    }
}
