/*
 * Renders a location message as a 280 by 150 pixel card, with the place name in a top strip and a
 * centered map pin icon below.
 */
namespace WhatsApp.Helper
{
    public class LocationSession : FileSession
    {
        /// <summary>
        /// Through the base constructor, the location string becomes Name and locationMap becomes
        /// Size; this layout displays only Name.
        /// </summary>
        public LocationSession(string location, string locationMap, string algin) : base(location, locationMap, algin)
        {
            Icon = System.IO.Path.Combine(baseIconPath, "position@2x.png");
        }

        public override Element GetElement()
        {
            DivElement divElement = new DivElement();
            divElement.SetStyle("background: rgb(255, 255, 255);width:100%;");
            divElement.AddAttribute("align", Align);
            DivElement rootDiv = new DivElement();
            // The rows split 20% for the name strip and the rest for the icon. The card uses the
            // green background whatever Align is.
            rootDiv.SetStyle("display: grid;grid-template-rows: 20% auto; width: 280px;height:150px;background:rgba(231,250,212,1); border-radius: 10px;");

            DivElement rootDiv1 = new DivElement();
            rootDiv1.SetStyle("grid-row:1;display: flex;border-bottom: 1px solid rgb(207, 207, 207);");
            Element nameElement = new Element("p");
            nameElement.SetStyle("font-size:12px");
            nameElement.Content = System.Net.WebUtility.HtmlEncode(Name);
            rootDiv1.AddElement(nameElement);
            Element phoneElement = new Element("p");
            phoneElement.SetStyle("font-size:11px");
            phoneElement.Content = "";
            rootDiv1.AddElement(phoneElement);

            rootDiv.AddElement(rootDiv1);


            DivElement rootDiv2 = new DivElement();
            rootDiv2.SetStyle("grid-row:2;display: flex;");
            // Icon was replaced in the constructor, so this pin image is used rather than the
            // generic file icon.
            ImgElement mapIconElement = new ImgElement(Icon);
            mapIconElement.SetStyle("margin: auto;vertical-align:middle;");
            mapIconElement.AddAttribute("align", "center");
            rootDiv2.AddElement(mapIconElement);

            rootDiv.AddElement(rootDiv2);

            divElement.AddElement(rootDiv);

            return divElement;
        }
    }
}
