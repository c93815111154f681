/*
 * Top-level page that writes a doctype and an html wrapper around its Head and Body, in that
 * order.
 */
using System.Linq;
using System.Text;

namespace ChatSessionSerializer
{
    /// <summary>
    /// Html文档
    /// </summary>
    public class Document : Element
    {
        public Head HtmlHead { get; set; }


        public Body HtmlBody { get; set; }

        /// <summary>
        /// Both parts are created here because ToString dereferences both. Page content goes into
        /// HtmlBody, since Document's own Elements aren't written.
        /// </summary>
        public Document()
        {
            HtmlHead = new Head();
            HtmlBody = new Body();
        }

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("<!doctype html>");
            sb.AppendLine();
            sb.Append("<html>");
            sb.AppendLine();
            sb.Append(HtmlHead.ToString());
            sb.AppendLine();
            sb.Append(HtmlBody.ToString());
            sb.AppendLine();
            sb.Append("</html>");
            return sb.ToString();
        }
    }
}
