/*
 * Serializes the HTML body by writing the body tags and each child's markup on its own line, in
 * insertion order; the element's own attributes and Content are not written.
 */
using System.Linq;
using System.Text;

namespace ChatSessionSerializer
{
    /// <summary>
    /// Html文档体
    /// </summary>
    public class Body : Element
    {
        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("<body>");
            sb.AppendLine();
            if (Elements != null)
            {
                foreach (var child in Elements)
                {
                    sb.Append(child.ToString());
                    sb.AppendLine();
                }
            }
            sb.Append("</body>");

            return sb.ToString();
        }
    }
}
