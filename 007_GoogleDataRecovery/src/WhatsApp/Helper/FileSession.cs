/*
 * Renders a generic file message as an HTML bubble with an icon and two text rows, one for the
 * name and one for the size. It is also the base for the audio, location, vCard and video
 * sessions. These reuse its icon folder, fields and alignment, and either swap Icon or override
 * GetElement.
 */
using System;

namespace WhatsApp.Helper
{
    public class FileSession : IChatElement
    {
        protected string baseIconPath;

        protected string Icon;

        public string Name
        {
            get;
            set;
        }
        public string Size
        {
            get;
            set;
        }
        public string Align
        {
            get;
            set;//left,right
        }
        public FileSession(string name, string size, string align)
        {
            // Icons are read from config\icons under the application base directory, so the
            // rendered page points at local files.
            baseIconPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons");
            Name = name;
            Size = size;
            Align = align;
            Icon = System.IO.Path.Combine(baseIconPath, "file@2x.png");
        }
        public virtual Element GetElement()
        {
            DivElement rootDiv = new DivElement();
            rootDiv.SetStyle("background: rgb(255, 255, 255);width:100%;");
            rootDiv.AddAttribute("align", Align);
            DivElement contentDiv = new DivElement();
            string backGround = string.Empty;
            // Only "left" and "right" get a background colour; any other Align leaves the bubble
            // uncoloured but still copies that value into the align attribute.
            if (Align == "left")
            {
                backGround = "background: #F2F2F2";
            }
            else if (Align == "right")
            {
                backGround = "background: #E7FAD4";
            }
            contentDiv.SetStyle("display: grid;grid-template-columns: 20% auto; width: 280px;" + backGround + "; border-radius: 10px;");
            DivElement iconDiv = new DivElement();
            iconDiv.SetStyle("grid-column:1;height:100%;display: flex;");
            ImgElement imgElement = new ImgElement(Icon);
            imgElement.SetStyle("margin: auto;vertical-align:middle;height:50%;");
            imgElement.AddAttribute("align", "center");
            iconDiv.AddElement(imgElement);
            contentDiv.AddElement(iconDiv);
            DivElement randomDiv = new DivElement();
            // The second column splits into two equal rows, with the name on top and the size
            // below.
            randomDiv.SetStyle("grid-column:2; display: grid;grid-template-rows: 50% 50%; height:53px;margin: 10px;");
            DivElement nameDiv = new DivElement();
            // The name stays on one line and is cut with an ellipsis when it is wider than the
            // column.
            nameDiv.SetStyle("grid-row:1;text-align: left;overflow : hidden;text-overflow: ellipsis;-webkit-line-clamp: 1;-webkit-box-orient: vertical;height: fit-content;white-space: nowrap;");
            nameDiv.Content = System.Net.WebUtility.HtmlEncode(Name);

            randomDiv.AddElement(nameDiv);

            DivElement phoneDiv = new DivElement();
            phoneDiv.SetStyle("grid-row:2; text-align: left;");
            phoneDiv.Content = System.Net.WebUtility.HtmlEncode(Size);
            randomDiv.AddElement(phoneDiv);

            contentDiv.AddElement(randomDiv);
            rootDiv.AddElement(contentDiv);
            return rootDiv;
        }
    }
}
