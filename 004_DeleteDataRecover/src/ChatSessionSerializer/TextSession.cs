/*
 * Renders plain message text as a paragraph coloured by the Forground brush. Pre-line white space
 * keeps line breaks in Text, and long words wrap.
 */
using System.Collections.Generic;

namespace ChatSessionSerializer
{
    /// <summary>
    /// 文本记录
    /// </summary>
    public class TextSession : IChatElement
    {
        public System.Windows.Media.SolidColorBrush Forground { get; set; } 

        public string Text { get; set; }

        public TextSession()
        {
            Forground = new System.Windows.Media.SolidColorBrush(System.Windows.Media.Colors.Black);
        }

        public virtual Element GetElement()
        {
            // Strips the alpha digits from "#AARRGGBB" to get a CSS colour, so the default black
            // brush turns "#FF000000" into "#000000".
            var tmpForStr = Forground.ToString().Remove(1,2);
            var root = new DivElement();
            root.SetStyle(" word-break: break-all; height: auto; text-align: left; " +
                    "border: 1px solid rgba(255, 255, 255, 0); margin: 20px;overflow-wrap: break-word;white-space: pre-line;");

            //内容
            var text = new Element("p");
            text.SetStyle("color:" + tmpForStr + ";");
            text.Content = Text;

            root.Elements.Add(text);

            return root;
        }
    }
}
