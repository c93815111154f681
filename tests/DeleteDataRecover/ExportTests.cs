using DeleteDataRecover.Helper;
using Xunit;

namespace Tests.DeleteData
{
    // The exports themselves (ScanDataViewModel.CallExportToCSV / ContactsExportToCSV and
    // ChatSessionSerializer.ItemSessionToHtml) sit in classes with WPF-typed fields, which Mono
    // cannot load; these tests reach the parts of them that do not touch WPF.
    public class ExportTests
    {
        [Fact]
        public void CsvCellsAreQuotedOnlyWhenNeeded()
        {
            // Empty input gives null, not an empty string.
            Assert.Null(TempInfoHelper.WriteCellToCSV(""));
            Assert.Equal("Ann", TempInfoHelper.WriteCellToCSV("Ann"));
            Assert.Equal("\"Ann, Bob\"", TempInfoHelper.WriteCellToCSV("Ann, Bob"));
            Assert.Equal("\"1\n2\"", TempInfoHelper.WriteCellToCSV("1\n2"));
            // Inner quotes are doubled and the whole cell is quoted, because it holds a quote and
            // a comma.
            Assert.Equal("\"say \"\"hi\"\", ok\"", TempInfoHelper.WriteCellToCSV("say \"hi\", ok"));
        }

        [Fact]
        public void ChatPageRendersEachChildOnceAndOneValuePerAttribute()
        {
            var document = new Document();
            var chat = new DivElement();
            chat.SetId("main");
            // The second SetId replaces the first: only one id value may be rendered, so "main"
            // must not appear.
            chat.SetId("chat");
            var first = new Element("p") { Content = "hello" };
            chat.AddElement(first);
            // The same element added twice must be rendered once.
            chat.AddElement(first);
            chat.AddElement(new Element("p") { Content = "bye" });
            document.HtmlBody.AddElement(chat);

            var html = document.ToString();

            Assert.StartsWith("<!doctype html>", html);
            Assert.Contains("charset = utf-8", html);
            Assert.Contains("<div id=\"chat\">", html);
            Assert.DoesNotContain("main", html);
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(html, "<p>hello"));
            Assert.True(html.IndexOf("<p>hello") < html.IndexOf("<p>bye"));
        }
    }
}
