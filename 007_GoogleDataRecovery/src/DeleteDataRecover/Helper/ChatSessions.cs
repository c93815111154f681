/*
 * Models the parts of one chat message and turns each into an Element subtree for the HTML export
 * through IChatElement.GetElement. SessionBox is the outer bubble: it shows the time, adds a
 * sender line for received messages, then asks its Content, any other IChatElement, for the inner
 * element. The content classes render text, centred notices, local images and file-style cards.
 * Audio, video, location and contact cards derive from FileSession and reuse its Name, Size, Align
 * and icon folder. Text, names and sizes pass through HtmlEncode because Element writes Content
 * unescaped.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;

namespace DeleteDataRecover.Helper
{
    public class SessionBox : IChatElement
    {
        public string SessionTime { get; set; }
        public string Sender { get; set; }
        public IChatElement Content { get; set; }
        public bool? FromMe { get; set; }

        /// <summary>
        /// Optional border; with the default Thickness (all zero) no border CSS is produced.
        /// </summary>
        public System.Windows.Media.SolidColorBrush BorderBrush { get; set; }
        public Thickness BorderThickness { get; set; }

        /// <summary>
        /// FromMe chooses the layout. True right-aligns the bubble on green. False left-aligns it
        /// on grey and puts the encoded Sender above it. Null centres it with no background. The
        /// border style is appended to whichever style is chosen.
        /// </summary>
        public Element GetElement()
        {
            DivElement uiSession = new DivElement();
            Element sessionDate = new Element("h5");
            sessionDate.Content = SessionTime;
            uiSession.Elements.Add(sessionDate);
            Element senderMD5 = new Element("h4");
            senderMD5.Content = System.Net.WebUtility.HtmlEncode(Sender);
            senderMD5.SetStyle("text-align:left;");
            DivElement sessionContent = new DivElement();
            var borderStyle = string.Empty;
            if (BorderThickness != new Thickness(0))
            {
                var _color = string.Empty;
                if (BorderBrush != null)
                {
                    // A SolidColorBrush prints as #AARRGGBB; removing characters 1 and 2 drops the
                    // alpha, so #FF336699 becomes #336699 for CSS.
                    _color = BorderBrush.ToString().Remove(1, 2);
                }
                else
                {
                    // A border without a brush is drawn black.
                    _color = "#000000";
                }
                // Each side gets its own width with the same colour. For example,
                // Thickness(1,0,1,2) with a red brush yields left 1px, top 0px, right 1px and
                // bottom 2px, all #FF0000.
                borderStyle = string.Format("border-left: {0}px solid {1};border-top: {2}px solid {3};border-right: {4}px solid {5};border-bottom: {6}px solid {7};", BorderThickness.Left, _color, BorderThickness.Top, _color, BorderThickness.Right, _color, BorderThickness.Bottom, _color);
            }
            if (this.FromMe == true)
            {
                sessionContent.SetStyle("margin-left:40%; text-align:right;background: #E7FAD4;border-radius: 10px; " + borderStyle);
                sessionContent.AddAttribute("algin", "right", false);
            }
            else if (this.FromMe == false)
            {
                uiSession.Elements.Add(senderMD5);
                sessionContent.SetStyle("margin-right:40%; text-align:left;background: #F2F2F2;border-radius: 10px; " + borderStyle);
                sessionContent.AddAttribute("algin", "left", false);
            }
            else
            {
                sessionContent.SetStyle("text-align:center;border-radius: 10px; " + borderStyle);
                sessionContent.AddAttribute("algin", "left", false);
            }

            // Without Content, the bubble below the time stays empty.
            if (this.Content != null)
            {
                var contentItem = this.Content.GetElement();
                sessionContent.Elements.Add(contentItem);
            }

            uiSession.Elements.Add(sessionContent);

            return uiSession;
        }
    }

    /// <summary>
    /// Plain text content. The foreground defaults to black and is converted to #RRGGBB for the
    /// paragraph colour.
    /// </summary>
    public class TextSession : IChatElement
    {
        public TextSession()
        {
            this.Forground = new SolidColorBrush(Colors.Black);
        }

        public SolidColorBrush Forground { get; set; }

        public string Text { get; set; }

        public virtual Element GetElement()
        {
            // Forground must not be null here; the constructor sets it to black.
            string color = Forground.ToString().Remove(1, 2);
            DivElement divItemContent = new DivElement();
            // pre-line keeps the text's own line breaks, and break-all wraps long unbroken strings
            // inside the bubble.
            divItemContent.SetStyle(" word-break: break-all; height: auto; text-align: left; border: 1px solid rgba(255, 255, 255, 0); margin: 20px;overflow-wrap: break-word;white-space: pre-line;");
            Element textContent = new Element("p");
            textContent.SetStyle("color:" + color + ";");
            textContent.Content = System.Net.WebUtility.HtmlEncode(Text);
            divItemContent.Elements.Add(textContent);
            return divItemContent;
        }
    }

    /// <summary>
    /// Centred notice text; Forground is ignored and only the encoded Text is rendered.
    /// </summary>
    public class NotifySession : TextSession
    {
        public override Element GetElement()
        {
            DivElement divItemContent = new DivElement();
            divItemContent.SetStyle("text-align: center;margin:20px;");
            Element el = new Element("p");
            el.Content = System.Net.WebUtility.HtmlEncode(Text);
            divItemContent.Elements.Add(el);
            return divItemContent;
        }
    }

    public class ImageSession : IChatElement
    {
        public ImageSession(string imgPath)
        {
            this.Path = "file:///" + imgPath;
        }
        public string Path { get; set; }

        public Element GetElement()
        {
            DivElement divItemContent = new DivElement();
            divItemContent.SetStyle("background: rgb(255, 255, 255);");
            ImgElement img = new ImgElement(Path);
            img.SetStyle("max-width: 40%;max-height: 40%;");
            divItemContent.AddElement(img);
            return divItemContent;
        }
    }

    /// <summary>
    /// Card with an icon beside a name and a size. Icons come from config\icons under the
    /// application's base directory, so the page refers to files of the installed application.
    /// </summary>
    public class FileSession : IChatElement
    {
        protected string baseIconPath;
        protected string Icon;

        public string Name { get; set; }
        public string Size { get; set; }
        /// <summary>
        /// Expected to be "left" or "right". It sets the outer align attribute and picks the grey
        /// or green background; any other value gets no background.
        /// </summary>
        public string Align { get; set; }

        public FileSession(string name, string size, string align)
        {
            baseIconPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "config", "icons");
            this.Name = name;
            this.Size = size;
            this.Align = align;
            // Subclasses replace Icon in their constructors after this default is set.
            Icon = System.IO.Path.Combine(baseIconPath, "file@2x.png");
        }

        public virtual Element GetElement()
        {
            DivElement content = new DivElement();
            content.SetStyle("background: rgb(255, 255, 255);width:100%;");
            content.AddAttribute("align", Align, false);
            DivElement contentItem = new DivElement();
            var style = string.Empty;
            if (Align == "left")
            {
                style = "background: #F2F2F2";
            }
            else if (Align == "right")
            {
                style = "background: #E7FAD4";
            }
            // Two-column grid: the icon takes 20%, and the name above the size takes the rest.
            contentItem.SetStyle("display: grid;grid-template-columns: 20% auto; width: 280px;" + style + "; border-radius: 10px;");
            DivElement iconDiv = new DivElement();
            iconDiv.SetStyle("grid-column:1;height:100%;display: flex;");
            ImgElement icon = new ImgElement(Icon);
            icon.SetStyle("margin: auto;vertical-align:middle;height:50%;");
            icon.AddAttribute("align", "center", false);
            iconDiv.AddElement(icon);
            contentItem.AddElement(iconDiv);
            DivElement title = new DivElement();
            title.SetStyle("grid-column:2; display: grid;grid-template-rows: 50% 50%; height:53px;margin: 10px;");
            DivElement txt = new DivElement();
            // Keeps the name on one line and cuts it with an ellipsis when it overflows.
            txt.SetStyle("grid-row:1;text-align: left;overflow : hidden;text-overflow: ellipsis;-webkit-line-clamp: 1;-webkit-box-orient: vertical;height: fit-content;white-space: nowrap;");
            txt.Content = System.Net.WebUtility.HtmlEncode(Name);
            title.AddElement(txt);
            DivElement size = new DivElement();
            size.SetStyle("grid-row:2; text-align: left;");
            size.Content = System.Net.WebUtility.HtmlEncode(Size);
            title.AddElement(size);
            contentItem.AddElement(title);
            content.AddElement(contentItem);
            return content;
        }
    }

    /// <summary>
    /// Voice-message card. Only Name is shown, not Size. "left" puts the left-facing icon first;
    /// any other Align mirrors the layout with the right-facing icon last. Both sides use the same
    /// green background.
    /// </summary>
    public class AudioSession : FileSession
    {
        protected string iconL;
        protected string iconR;
        public AudioSession(string name, string size, string algin) : base(name, size, algin)
        {
            iconL = System.IO.Path.Combine(baseIconPath, "voice_left@2x.png");
            iconR = System.IO.Path.Combine(baseIconPath, "voice_right@2x.png");
        }

        public override Element GetElement()
        {
            DivElement content = new DivElement();
            content.SetStyle("background: rgb(255, 255, 255);width:100%;");
            content.AddAttribute("align", Align, false);
            if (Align == "left")
            {
                DivElement contentItem = new DivElement();
                contentItem.SetStyle("display: grid;grid-template-columns: 20% auto;width: 280px;background:rgba(231,250,212,1);border-radius: 10px;height: 60px;");
                DivElement iconDiv = new DivElement();
                iconDiv.SetStyle("grid-column:1;align-self: center;text-align: left;margin-left: 10px;");
                ImgElement icon = new ImgElement(iconL);
                icon.SetStyle("height:50%;");
                icon.AddAttribute("align", "center", false);
                iconDiv.AddElement(icon);
                contentItem.AddElement(iconDiv);
                DivElement title = new DivElement();
                title.SetStyle("grid-column:2;text-align: left;align-self: center;");
                title.Content = System.Net.WebUtility.HtmlEncode(Name);
                contentItem.AddElement(title);
                content.AddElement(contentItem);
            }
            else
            {
                DivElement contentItem = new DivElement();
                contentItem.SetStyle("display: grid;grid-template-columns: auto 20%;width: 280px;background:rgba(231,250,212,1);border-radius: 10px;height: 60px;");
                DivElement title = new DivElement();
                title.SetStyle("grid-column:1;text-align: right;align-self: center;");
                title.Content = System.Net.WebUtility.HtmlEncode(Name);
                contentItem.AddElement(title);
                DivElement iconDiv = new DivElement();
                iconDiv.SetStyle("grid-column:2;align-self: center;text-align: right;margin-right: 10px;");
                ImgElement icon = new ImgElement(iconR);
                icon.SetStyle("height:50%;");
                icon.AddAttribute("align", "center", false);
                iconDiv.AddElement(icon);
                contentItem.AddElement(iconDiv);
                content.AddElement(contentItem);
            }
            return content;
        }
    }

    /// <summary>
    /// Renders exactly like FileSession; only the icon differs.
    /// </summary>
    public class VideoSession : FileSession
    {
        public VideoSession(string name, string size, string algin) : base(name, size, algin)
        {
            Icon = System.IO.Path.Combine(baseIconPath, "video@2x.png");
        }
    }

    /// <summary>
    /// Location card. The location text is held in Name and shown in a small heading row above a
    /// centred position icon. The locationMap argument is stored in Size, which this layout does
    /// not display.
    /// </summary>
    public class LocationSession : FileSession
    {
        public LocationSession(string location, string locationMap, string algin) : base(location, locationMap, algin)
        {
            Icon = System.IO.Path.Combine(baseIconPath, "position@2x.png");
        }

        public override Element GetElement()
        {
            DivElement content = new DivElement();
            content.SetStyle("background: rgb(255, 255, 255);width:100%;");
            content.AddAttribute("align", Align, false);
            DivElement contentItem = new DivElement();
            // Two rows: 20% for the location text and the rest for the icon.
            contentItem.SetStyle("display: grid;grid-template-rows: 20% auto; width: 280px;height:150px;background:rgba(231,250,212,1); border-radius: 10px;");
            DivElement location = new DivElement();
            location.SetStyle("grid-row:1;display: flex;border-bottom: 1px solid rgb(207, 207, 207);");
            Element locationName = new Element("p");
            locationName.SetStyle("font-size:12px");
            locationName.Content = System.Net.WebUtility.HtmlEncode(Name);
            location.AddElement(locationName);
            Element locationMap = new Element("p");
            locationMap.SetStyle("font-size:11px");
            locationMap.Content = "";
            location.AddElement(locationMap);
            contentItem.AddElement(location);
            DivElement iconDiv = new DivElement();
            iconDiv.SetStyle("grid-row:2;display: flex;");
            ImgElement icon = new ImgElement(Icon);
            icon.SetStyle("margin: auto;vertical-align:middle;");
            icon.AddAttribute("align", "center", false);
            iconDiv.AddElement(icon);
            contentItem.AddElement(iconDiv);
            content.AddElement(contentItem);
            return content;
        }
    }

    /// <summary>
    /// Contact card. Name holds the contact's name, Size carries the number, and typeStr is shown
    /// on a bottom row below a divider.
    /// </summary>
    public class VCardSession : FileSession
    {
        string typeStr = string.Empty;
        public VCardSession(string name, string number, string algin, string typeString) : base(name, number, algin)
        {
            typeStr = typeString;
            Icon = System.IO.Path.Combine(baseIconPath, "user@2x.png");
        }

        public override Element GetElement()
        {
            DivElement content = new DivElement();
            content.SetStyle("background:rgba(255,255,255,1);width:100%;");
            content.AddAttribute("align", Align, false);
            DivElement contentItem = new DivElement();
            // The top row holds the icon and the name and number block; the bottom 30% holds the
            // type text.
            contentItem.SetStyle("display: grid; vertical-align:middle; grid-template-rows: auto 30%; width: 280px; height: 120px; background: rgba(242, 242, 242, 1); border-radius: 10px; ");

            DivElement uiContactInfo = new DivElement();
            uiContactInfo.SetStyle("grid-row:1;grid-template-columns: 20% auto;display: grid;border-bottom: 1px solid rgb(207, 207, 207);");
            DivElement iconDiv = new DivElement();
            iconDiv.SetStyle("grid-column: 1;display: flex;");
            ImgElement icon = new ImgElement(Icon);
            icon.SetStyle("height: 50%;align-self: center;margin-left: 10px;");
            iconDiv.AddElement(icon);
            uiContactInfo.AddElement(iconDiv);
            DivElement title = new DivElement();
            title.SetStyle("grid-column: 2;display: grid;grid-template-rows: 50% 50%;text-align: left;margin-left: 10px;");
            DivElement contactName = new DivElement();
            contactName.SetStyle("grid-row: 1;height:auto;align-self: end;");
            contactName.Content = System.Net.WebUtility.HtmlEncode(Name);
            title.AddElement(contactName);
            DivElement contactNumber = new DivElement();
            contactNumber.SetStyle("grid-row: 2;height:auto");
            contactNumber.Content = System.Net.WebUtility.HtmlEncode(Size);
            title.AddElement(contactNumber);
            uiContactInfo.AddElement(title);
            contentItem.AddElement(uiContactInfo);

            DivElement txt = new DivElement();
            txt.SetStyle("grid-row:2;display: flex;margin-left: 10px;align-self: center;");
            txt.Content = System.Net.WebUtility.HtmlEncode(typeStr);
            contentItem.AddElement(txt);
            content.AddElement(contentItem);
            return content;
        }
    }
}
