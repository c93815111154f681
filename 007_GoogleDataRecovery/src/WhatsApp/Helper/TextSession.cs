/*
 * Renders a plain text message as an encoded paragraph; NotifySession reuses the text for centered
 * notices without colour.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace WhatsApp.Helper
{
    public class TextSession : IChatElement
    {
        public SolidColorBrush Forground
        {
            get;
            set;
        }
        public string Text
        {
            get;
            set;
        }
        public TextSession()
        {
            // Defaults to black; GetElement needs a non-null brush because it calls ToString on
            // it.
            Forground = new SolidColorBrush(Colors.Black);
        }
        public virtual Element GetElement()
        {
            // Drops the alpha digits of #AARRGGBB, so the default black #FF000000 becomes #000000.
            string colorString = Forground.ToString().Remove(1, 2);
            DivElement divElement = new DivElement();
            // pre-line keeps the text's line breaks, and break-all lets long unbroken strings wrap
            // inside the bubble.
            divElement.SetStyle(" word-break: break-all; height: auto; text-align: left; border: 1px solid rgba(255, 255, 255, 0); margin: 20px;" +
                "overflow-wrap: break-word;" +
                "white-space: pre-line;");
            Element textElement = new Element("p");
            textElement.SetStyle("color:" + colorString + ";");
            textElement.Content = System.Net.WebUtility.HtmlEncode(Text);
            divElement.Elements.Add(textElement);
            return divElement;
        }
    }
    public class NotifySession : TextSession
    {
        /// <summary>
        /// Ignores Forground and the wrapping styles; only the encoded text is centered with a
        /// margin.
        /// </summary>
        public override Element GetElement()
        {
            DivElement divElement = new DivElement();
            divElement.SetStyle("text-align: center;margin:20px;");
            Element textElement = new Element("p");
            textElement.Content = System.Net.WebUtility.HtmlEncode(Text);
            divElement.Elements.Add(textElement);
            return divElement;
        }
    }
}
