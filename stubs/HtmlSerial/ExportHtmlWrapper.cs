// Stands in for the HTML export library (HtmlSerial.ExportHtmlWrapper): writes the contact table it
// is given as one HTML page with a search box. Each row is [head picture?, name, (label, value)*]
// with one delete flag and one file flag for the name and one for each pair; a value whose file
// flag is set is a picture path, shown as an image relative to the page.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace HtmlSerial
{
    public class ExportHtmlWrapper
    {
        /// <summary>Writes the page; 0 on success, 1 when the input does not fit that layout or the file cannot be written.</summary>
        public int ExportContacts(string htmlPath, string title, string searchTip,
            List<List<string>> datas, List<List<int>> deleteFlags, List<List<bool>> fileFlags)
        {
            if (datas == null || deleteFlags == null || fileFlags == null
                || deleteFlags.Count != datas.Count || fileFlags.Count != datas.Count)
                return 1;
            string dir = Path.GetDirectoryName(Path.GetFullPath(htmlPath));
            var html = new StringBuilder();
            html.Append("<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>").Append(Encode(title)).Append("</title>\n")
                .Append("<style>table{border-collapse:collapse}td{border:1px solid #ccc;padding:4px;vertical-align:top}")
                .Append(".deleted{color:#d33}img{max-width:96px;max-height:96px}</style></head><body>\n")
                .Append("<h1>").Append(Encode(title)).Append("</h1>\n")
                .Append("<input id=\"search\" placeholder=\"").Append(Encode(searchTip)).Append("\" oninput=\"filter(this.value)\">\n<table>\n");
            for (int r = 0; r < datas.Count; r++)
            {
                List<string> row = datas[r];
                List<int> deleted = deleteFlags[r];
                List<bool> isFile = fileFlags[r];
                if (row == null || deleted == null || isFile == null || deleted.Count != isFile.Count || deleted.Count == 0)
                    return 1;
                int head = row.Count - (2 * deleted.Count - 1);
                if (head != 0 && head != 1)
                    return 1;
                html.Append(deleted[0] != 0 ? "<tr class=\"deleted\">" : "<tr>");
                html.Append("<td>").Append(head == 1 ? Image(row[0], dir) : "").Append("</td>");
                html.Append("<td>").Append(Encode(row[head])).Append("</td><td>");
                for (int i = 1; i < deleted.Count; i++)
                {
                    string label = row[head + 2 * i - 1], value = row[head + 2 * i];
                    html.Append("<div").Append(deleted[i] != 0 ? " class=\"deleted\"" : "").Append(">")
                        .Append(Encode(label)).Append(": ").Append(isFile[i] ? Image(value, dir) : Encode(value)).Append("</div>");
                }
                html.Append("</td></tr>\n");
            }
            html.Append("</table>\n<script>function filter(q){q=q.toLowerCase();")
                .Append("document.querySelectorAll('tr').forEach(function(r){r.style.display=r.textContent.toLowerCase().indexOf(q)<0?'none':''});}</script>\n")
                .Append("</body></html>\n");
            try
            {
                File.WriteAllText(htmlPath, html.ToString(), new UTF8Encoding(false));
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return 1;
            }
            return 0;
        }

        private static string Encode(string text) => WebUtility.HtmlEncode(text ?? string.Empty);

        private static string Image(string path, string baseDir)
        {
            string full = Path.GetFullPath(path);
            string src = full.StartsWith(baseDir + Path.DirectorySeparatorChar, StringComparison.OrdinalIgnoreCase)
                ? string.Join("/", full.Substring(baseDir.Length + 1).Split('\\', '/').Select(Uri.EscapeDataString))
                : new Uri(full).AbsoluteUri;
            return "<img src=\"" + Encode(src) + "\">";
        }
    }
}
