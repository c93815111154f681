/*
 * Renders a body tag that holds each child element on its own line, ignoring Name, attributes and
 * Content.
 */
using System.Linq;
using System.Text;

namespace WhatsApp.Helper
{
    public class Body : Element
    {
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("<body>");
            sb.AppendLine();
            // Elements has a public setter and may be null; in that case an empty body is written.
            if (Elements != null)
            {
                foreach (var item in Elements)
                {
                    sb.Append(item.ToString());
                    sb.AppendLine();
                }
            }
            sb.Append("</body>");
            return sb.ToString();
        }
    }
}
