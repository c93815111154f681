/*
 * Writes a fixed document head holding only a UTF-8 content-type meta tag, whatever Title or child
 * Elements are set, so non-ASCII message text is read with the right encoding.
 */
using System;
using System.Linq;
using System.Text;

namespace ChatSessionSerializer
{
    /// <summary>
    /// Html文档头
    /// </summary>
    public class Head : Element
    {
        public string Title;

        public override string ToString()
        {
            var sb = new System.Text.StringBuilder();
            sb.Append("<head>");
            sb.AppendLine();
            //设置编码
            sb.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset = utf-8\" />");
            sb.AppendLine();
            sb.Append("</head>");
            return sb.ToString();
        }
    }
}
