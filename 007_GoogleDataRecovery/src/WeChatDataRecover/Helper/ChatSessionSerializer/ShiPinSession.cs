/*
 * Builds a one-line file bubble: an icon in a 20% column and the name in the other, inside a
 * 280-pixel card whose colour depends on which side the message is on.
 */
namespace WeChatDataRecover.Helper.ChatSessionSerializer
{
    public class ShiPinSession : FileSession
    {
        /// <summary>
        /// size goes to the base class and is read back as Size.
        /// </summary>
        public ShiPinSession(string name, string size, string algin) : base(name, size, algin)
        {
            this.Icon = System.IO.Path.Combine(baseIconPath, "whatsapp@2x.png");
        }
        public override Element GetElement()
        {
            var MainDiv = new DivElement();
            MainDiv.SetStyle("background: rgb(255, 255, 255);width:100%;");
            MainDiv.AddAttribute("align", this.Align);
            var div = new DivElement();
            string color = string.Empty;
            // "left" gives grey and "right" gives green; any other Align leaves color empty, so
            // the style reads "width: 280px;; border-radius" and the card has no background of its
            // own.
            if (this.Align == "left")
            {
                color = "background: #F2F2F2";
            }
            else if (this.Align == "right")
            {
                color = "background: #E7FAD4";
            }
            div.SetStyle($"display: grid;grid-template-columns: 20% auto; width: 280px;{color}; border-radius: 10px;");
            var divIcon = new DivElement();
            divIcon.SetStyle($"grid-column:1;height:100%;display: flex;");
            var img = new ImgElement(this.Icon);
            img.SetStyle("margin: auto;vertical-align:middle;height:50%;");
            img.AddAttribute("align", "center");
            divIcon.AddElement(img);
            div.AddElement(divIcon);

            var divContent = new DivElement();
            divContent.SetStyle("grid-column:2; display: grid;margin: 10px;");
            var fileName = new DivElement();
            // nowrap plus hidden overflow and an ellipsis keep long names on one line, cut as
            // "very_long_na…".
            fileName.SetStyle("grid-row:1;text-align: left;overflow : hidden;text-overflow: ellipsis;-webkit-line-clamp: 1;-webkit-box-orient: vertical;height: fit-content;white-space: nowrap;");
            fileName.Content = this.Name;
            divContent.AddElement(fileName);
            div.AddElement(divContent);

            MainDiv.AddElement(div);
            return MainDiv;
        }
    }
}
