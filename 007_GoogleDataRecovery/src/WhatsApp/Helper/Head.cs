/*
 * Renders a fixed head section holding only a UTF-8 Content-Type meta tag; Title, attributes and
 * child elements do not affect the output.
 */
using System;
using System.Linq;
using System.Text;

namespace WhatsApp.Helper
{
    public class Head : Element
    {
        public string Title;
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<head>");
            sb.AppendLine();
            sb.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset = utf-8\" />");
            sb.AppendLine();
            sb.Append("</head>");
            return sb.ToString();
        }
    }
}
