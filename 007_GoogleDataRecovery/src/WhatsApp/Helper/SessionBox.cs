/*
 * Wraps one chat message in a time heading, then the sender's name for incoming messages, then a
 * bubble holding the rendered Content. FromMe picks the side and the colours. A non-zero
 * BorderThickness adds a CSS border drawn in BorderBrush's colour.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace WhatsApp.Helper
{
    public class SessionBox : IChatElement
    {
        public string SessionTime
        {
            get;
            set;
        }
        public string Sender
        {
            get;
            set;
        }
        public IChatElement Content
        {
            get;
            set;
        }
        public bool? FromMe
        {
            get;
            set;
        }
        public SolidColorBrush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }
        public Element GetElement()
        {
            DivElement div = new DivElement();

            Element sessionTimeElement = new Element("h5");
            sessionTimeElement.Content = System.Net.WebUtility.HtmlEncode(SessionTime);
            div.Elements.Add(sessionTimeElement);
            Element senderElement = new Element("h4");
            senderElement.Content = System.Net.WebUtility.HtmlEncode(Sender);
            senderElement.SetStyle("text-align:left;");

            DivElement contentDiv = new DivElement();
            string strBorder = string.Empty;
            string borderColor;
            // A Thickness of 0 on all sides means no border, and strBorder stays empty.
            if (BorderThickness != new Thickness(0))
            {
                borderColor = string.Empty;
                if (BorderBrush != null)
                {
                    ///#FFFF0000
                    borderColor = BorderBrush.ToString().Remove(1, 2);
                }
                else
                {
                    borderColor = "#000000";
                }
                // Each side uses its own width, so Thickness(1,0,1,0) draws only 1px left and
                // right borders.
                strBorder = string.Format($"border-left: {BorderThickness.Left}px solid {borderColor};border-top: {BorderThickness.Top}px solid {borderColor};border-right: {BorderThickness.Right}px solid {borderColor};border-bottom: {BorderThickness.Bottom}px solid {borderColor};");
            }
            // true gives a right-aligned green bubble, false a sender heading plus a left grey
            // bubble, and null a centered bubble with no background.
            if (FromMe == true)
            {
                contentDiv.SetStyle("margin-left:40%; text-align:right;background: #E7FAD4;border-radius: 10px; " + strBorder);
                contentDiv.AddAttribute("algin", "right");
            }
            else if (FromMe == false)
            {
                // The sender heading is added only here, which places it between the time and the
                // bubble.
                div.Elements.Add(senderElement);
                contentDiv.SetStyle("margin-right:40%; text-align:left;background: #F2F2F2;border-radius: 10px; " + strBorder);
                contentDiv.AddAttribute("algin", "left");
            }
            else
            {
                contentDiv.SetStyle("text-align:center;border-radius: 10px; " + strBorder);
                contentDiv.AddAttribute("algin", "left");
            }
            // Null Content leaves an empty bubble. Nodes here are added through Elements.Add, so
            // their Parent is not set.
            if (Content != null)
            {
                Element contentElement = Content.GetElement();
                contentDiv.Elements.Add(contentElement);
            }
            div.Elements.Add(contentDiv);
            return div;
        }
    }
}
