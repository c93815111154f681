using WhatsApp.Helper;
using Xunit;

namespace Tests.WhatsApp
{
    // ChatSessionSerializer.ItemSessionToHtml itself, and the text bubble, hold WPF types (brushes,
    // Thickness, a view), which Mono cannot load; this reaches the page and media bubbles it builds.
    public class HtmlExportTests
    {
        [Fact]
        public void ExportedPageShowsPicturesFromTheirLocalCopyAndEncodesFileNames()
        {
            var document = new Document();
            document.HtmlBody.AddElement(new ImageSession(@"C:\media\a&b.jpg").GetElement());
            document.HtmlBody.AddElement(new FileSession("<x>.pdf", "2 MB", "right").GetElement());

            string html = document.ToString();

            Assert.StartsWith("<!doctype html>", html);
            Assert.Contains("<img src=\"file:///C:\\media\\a&amp;b.jpg\"", html);
            Assert.Contains("&lt;x&gt;.pdf", html);
            Assert.Contains("#E7FAD4", html);
        }
    }
}
