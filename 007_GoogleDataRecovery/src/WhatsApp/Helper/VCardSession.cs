/*
 * Renders a contact card message inside a 280 by 120 pixel grey card, with an icon, name and
 * number on the top row and a type label below. It reuses FileSession's Name and Size for the name
 * and the number, and keeps the label in its own field.
 */
using VCardReader;

namespace WhatsApp.Helper
{
    public class VCardSession : FileSession
    {
        private string typeStr = string.Empty;
        /// <summary>
        /// name and number go to the base as Name and Size; typeString is stored separately for the
        /// bottom row.
        /// </summary>
        public VCardSession(string name, string number, string algin, string typeString) : base(name, number, algin)
        {
            typeStr = typeString;
            Icon = System.IO.Path.Combine(baseIconPath, "user@2x.png");
        }
        public override Element GetElement()
        {
            DivElement divElement = new DivElement();
            divElement.SetStyle("background:rgba(255,255,255,1);width:100%;");
            divElement.AddAttribute("align", Align);

            DivElement rootDiv1 = new DivElement();
            // The top row takes the remaining height and the label row takes 30%. The grey
            // background is the same whatever Align says.
            rootDiv1.SetStyle("display: grid; vertical-align:middle; grid-template-rows: auto 30%; width: 280px; height: 120px; background: rgba(242, 242, 242, 1); border-radius: 10px; ");

            DivElement rootDiv2 = new DivElement();
            rootDiv2.SetStyle("grid-row:1;grid-template-columns: 20% auto;display: grid;border-bottom: 1px solid rgb(207, 207, 207);");
            DivElement iconDiv = new DivElement();
            iconDiv.SetStyle("grid-column: 1;display: flex;");
            ImgElement phoneIconElement = new ImgElement(Icon);
            phoneIconElement.SetStyle("height: 50%;align-self: center;margin-left: 10px;");
            iconDiv.AddElement(phoneIconElement);
            rootDiv2.AddElement(iconDiv);
            DivElement rootDiv3 = new DivElement();
            // The name sits at the bottom of its half with the number below it, so the pair stays
            // grouped in the middle of the row.
            rootDiv3.SetStyle("grid-column: 2;display: grid;grid-template-rows: 50% 50%;text-align: left;margin-left: 10px;");
            DivElement nameDiv = new DivElement();
            nameDiv.SetStyle("grid-row: 1;height:auto;align-self: end;");
            nameDiv.Content = System.Net.WebUtility.HtmlEncode(Name);
            rootDiv3.AddElement(nameDiv);
            DivElement phoneDiv = new DivElement();
            phoneDiv.SetStyle("grid-row: 2;height:auto");
            phoneDiv.Content = System.Net.WebUtility.HtmlEncode(Size);
            rootDiv3.AddElement(phoneDiv);
            rootDiv2.AddElement(rootDiv3);

            rootDiv1.AddElement(rootDiv2);

            DivElement rootDiv4 = new DivElement();
            rootDiv4.SetStyle("grid-row:2;display: flex;margin-left: 10px;align-self: center;");
            // The label is encoded like the other text, since Element.ToString writes Content raw.
            rootDiv4.Content = System.Net.WebUtility.HtmlEncode(typeStr);

            rootDiv1.AddElement(rootDiv4);

            divElement.AddElement(rootDiv1);

            return divElement;
        }
    }
}
