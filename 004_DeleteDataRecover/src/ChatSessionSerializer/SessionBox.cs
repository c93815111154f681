/*
 * Wraps one chat message into an HTML block made of a timestamp heading, an optional sender
 * heading and a styled bubble holding whatever the Content element renders. FromMe chooses the
 * side and colours. BorderBrush and BorderThickness, taken from WPF types, become CSS borders on
 * the bubble.
 */
using System.Collections.Generic;

namespace ChatSessionSerializer
{
    public class SessionBox : IChatElement
    {
        public string SessionTime { get; set; }


        public string Sender { get; set; }


        public IChatElement Content { get; set; }


        public bool? FromMe { get; set; }


        public System.Windows.Media.SolidColorBrush BorderBrush { get; set; }


        public System.Windows.Thickness BorderThickness { get; set; }

        public Element GetElement()
        {
            var root = new DivElement();
            var tmeEle = new Element("h5");
            tmeEle.Content = SessionTime;
            root.Elements.Add(tmeEle);

            var senderEle = new Element("h4");
            senderEle.Content = Sender;
            senderEle.SetStyle("text-align:left;");

            var msgEle = new DivElement();
            string border = string.Empty;
            // Borders are emitted only when the thickness differs from uniform zero, and a missing
            // brush falls back to black.
            if (BorderThickness != new System.Windows.Thickness(0))
            {
                string brushcolorstr =string.Empty;
                if (BorderBrush != null)
                {
                    // The brush text has the form "#AARRGGBB", and removing the two characters
                    // after "#" drops the alpha, so "#FF1E90FF" becomes "#1E90FF".
                    brushcolorstr = BorderBrush.ToString().Remove(1, 2);
                }
                else
                {
                    brushcolorstr = "#000000";
                }

                
                border = string.Format("border-left: {0}px solid {1};border-top: {2}px solid {3};border-right: {4}px solid {5};border-bottom: {6}px solid {7};", 
                    BorderThickness.Left, brushcolorstr, 
                    BorderThickness.Top, brushcolorstr,
                    BorderThickness.Right, brushcolorstr, 
                    BorderThickness.Bottom, brushcolorstr);
            }

            // There are three states. true puts the bubble on the right with a green fill, false
            // puts it on the left in grey, preceded by the sender heading, and null centres it
            // with no sender and no fill.
            if (FromMe == true)
            {
                msgEle.SetStyle("margin-left:40%; text-align:right;" +
                    "background: #E7FAD4;" +
                    "border-radius: 10px; " + border);
                msgEle.AddAttribute("algin", "right", false);
            }
            else if (FromMe == false)
            {

                root.Elements.Add(senderEle);
                msgEle.SetStyle("margin-right:40%; text-align:left;" +
                    "background: #F2F2F2;" +
                    "border-radius: 10px; " + border);
                msgEle.AddAttribute("algin", "left", false);
            }
            else
            {

                msgEle.SetStyle("text-align:center;border-radius: 10px; " + border);
                msgEle.AddAttribute("algin", "left", false);
            }

            // A null Content leaves the bubble empty. The child is appended straight to Elements,
            // so its Parent isn't set.
            if (Content!=null)
            {
                var temp = Content.GetElement();
                msgEle.Elements.Add(temp);
            }

            root.Elements.Add(msgEle);

            return root;
        }
    }
}
