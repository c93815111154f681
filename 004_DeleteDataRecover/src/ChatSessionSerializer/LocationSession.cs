/*
 * Builds a location message bubble: a 150px-high, 280px-wide green card. Its top row holds the
 * place Name and a fixed label, and its lower row holds the location icon, centred.
 */
using System.IO;

namespace ChatSessionSerializer
{
    public class LocationSession : FileSession
    {
        /// <summary>
        /// location becomes Name and locationMap becomes Size. The base constructor sets the file
        /// icon first, and this line replaces it with the position icon.
        /// </summary>
        public LocationSession(string location, string locationMap, string algin) : base(location, locationMap, algin)
        {
            this.Icon = Path.Combine(baseIconPath, "position@2x.png");
        }

        public override Element GetElement()
        {
            var root = new DivElement();
            root.SetStyle("background: rgb(255, 255, 255);width:100%;");
            root.AddAttribute("align", Align, false);
            //包裹div
            var div = new DivElement();

            // Rows split 20%/auto, so about 30px of the 150px goes to the name strip and the rest
            // to the icon.
            div.SetStyle("display: grid;" +
                "grid-template-rows: 20% auto; " +
                "width: 280px;" +
                "height:150px;" +
                "background:rgba(231,250,212,1); " +
                "border-radius: 10px;");

            //GPS Name
            var gpsNameDiv = new DivElement();
            // The flex row puts the name paragraph and the label side by side, with a grey bottom
            // border separating them from the icon area.
            gpsNameDiv.SetStyle("grid-row:1;display: flex;" +
                    "border-bottom: 1px solid rgb(207, 207, 207);");

            var gpsName = new Element("p");
            gpsName.SetStyle("font-size:12px");
            gpsName.Content = Name;
            gpsNameDiv.AddElement(gpsName);

            var gpsnameValue = new Element("p");
            gpsnameValue.SetStyle("font-size:11px");
            gpsnameValue.Content = "位置";
            gpsNameDiv.AddElement(gpsnameValue);

            div.AddElement(gpsNameDiv);

            //Location icon
            var icongpsdiv = new DivElement();
            icongpsdiv.SetStyle("grid-row:2;display: flex;");
            //position
            ImgElement imgElement = new ImgElement(Icon);
            imgElement.SetStyle("margin: auto;vertical-align:middle;");
            imgElement.AddAttribute("align", "center", false);
            icongpsdiv.AddElement(imgElement);

            div.AddElement(icongpsdiv);
            root.AddElement(div);

            return root;
        }
    }
}
