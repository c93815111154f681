/*
 * Builds a complete HTML page string: a doctype, then an html tag wrapping the Head and Body
 * renderings, each on its own line.
 */
using System.Linq;
using System.Text;

namespace WhatsApp.Helper
{
    public class Document : Element
    {
        public Head HtmlHead
        {
            get;
            set;
        }
        public Body HtmlBody
        {
            get;
            set;
        }
        public Document()
        {
            // Both parts are created here because ToString calls their ToString without null
            // checks; assigning null later makes rendering throw.
            HtmlHead = new Head();
            HtmlBody = new Body();

        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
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
