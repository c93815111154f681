/*
 * Renders a voice message as an HTML bubble that shows the file name beside a speaker icon, built
 * from the same Element tree types as the other sessions. The constructor keeps the shared
 * FileSession fields and adds a left and a right icon path. GetElement then picks one of two
 * mirrored layouts from Align.
 */
namespace WhatsApp.Helper
{
    public class AudioSession : FileSession
    {
        /// <summary>
        /// Icon path used when the bubble sits on the left; iconR is used for every other Align
        /// value.
        /// </summary>
        protected string iconL;
        protected string iconR;

        public AudioSession(string name, string size, string algin) : base(name, size, algin)
        {
            iconL = System.IO.Path.Combine(baseIconPath, "voice_left@2x.png");
            iconR = System.IO.Path.Combine(baseIconPath, "voice_right@2x.png");
        }

        public override Element GetElement()
        {
            DivElement divElement = new DivElement();
            divElement.SetStyle("background: rgb(255, 255, 255);width:100%;");
            divElement.AddAttribute("align", Align);
            // Any Align other than exactly "left" takes the right-hand layout, with the name
            // column first and the icon in the last 20% column.
            if (Align == "left")
            {
                DivElement contentDiv = new DivElement();
                contentDiv.SetStyle("display: grid;grid-template-columns: 20% auto;width: 280px;background:rgba(231,250,212,1);border-radius: 10px;height: 60px;");
                DivElement iconDiv = new DivElement();
                iconDiv.SetStyle("grid-column:1;align-self: center;text-align: left;margin-left: 10px;");
                ImgElement imgElement = new ImgElement(iconL);
                imgElement.SetStyle("height:50%;");
                imgElement.AddAttribute("align", "center");
                iconDiv.AddElement(imgElement);
                contentDiv.AddElement(iconDiv);
                DivElement nameDiv = new DivElement();
                nameDiv.SetStyle("grid-column:2;text-align: left;align-self: center;");
                // Element.ToString writes Content unencoded, so the name is encoded here.
                nameDiv.Content = System.Net.WebUtility.HtmlEncode(Name);
                contentDiv.AddElement(nameDiv);
                divElement.AddElement(contentDiv);
            }
            else
            {
                DivElement contentDiv = new DivElement();
                // Both sides share the same green background; only column order, text alignment
                // and icon margin differ. Size is not shown in either layout.
                contentDiv.SetStyle("display: grid;grid-template-columns: auto 20%;width: 280px;background:rgba(231,250,212,1);border-radius: 10px;height: 60px;");
                DivElement nameDiv = new DivElement();
                nameDiv.SetStyle("grid-column:1;text-align: right;align-self: center;");
                nameDiv.Content = System.Net.WebUtility.HtmlEncode(Name);
                contentDiv.AddElement(nameDiv);

                DivElement iconDiv = new DivElement();
                iconDiv.SetStyle("grid-column:2;align-self: center;text-align: right;margin-right: 10px;");
                ImgElement imgElement = new ImgElement(iconR);
                imgElement.SetStyle("height:50%;");
                imgElement.AddAttribute("align", "center");
                iconDiv.AddElement(imgElement);
                contentDiv.AddElement(iconDiv);
                divElement.AddElement(contentDiv);
            }

            return divElement;
        }
    }
}
