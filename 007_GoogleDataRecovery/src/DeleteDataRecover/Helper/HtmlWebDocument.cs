/*
 * A small HTML tree. Element holds a tag name, attributes, raw content and children, and ToString
 * serialises the tree recursively. Head, Body and Document override ToString with fixed wrappers,
 * so a Document prints as a doctype, a UTF-8 meta head and the body's children. Attribute values
 * and Content are emitted verbatim, so callers must encode any text themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeleteDataRecover.Helper
{
    public class Attribute
    {
        public string Name;
        public string Value;
    }

    public class Element
    {
        public string Name { get; set; }
        public string Content { get; set; }
        public Element Parent { get; set; }
        public List<Attribute> Attributes { get; set; }

        public List<Element> Elements { get; set; }

        public Element()
        {
            Attributes = new List<Attribute>();
            Elements = new List<Element>();
        }

        public Element(string name)
        {
            Name = name;
            Attributes = new List<Attribute>();
            Elements = new List<Element>();
        }

        public void SetId(string value)
        {
            AddAttribute("id", value, false);
        }

        public void SetStyle(string value)
        {
            AddAttribute("style", value, false);
        }

        public void SetIlass(string value)
        {
            AddAttribute("class", value, false);
        }

        /// <summary>
        /// With allowDuplicate false, an existing attribute of the same name is overwritten, so
        /// calling SetStyle twice keeps only the last style. With true, a second attribute of that
        /// name is added.
        /// </summary>
        public void AddAttribute(string key, string value, bool allowDuplicate)
        {
            if (allowDuplicate)
            {
                Attributes.Add(new Attribute() { Name = key, Value = value });
                return;
            }
            var attr = Attributes.Find(p => p.Name == key);
            if (attr == null)
            {
                Attributes.Add(new Attribute() { Name = key, Value = value });
            }
            else
            {
                attr.Value = value;
            }
        }

        public void AddElement(Element child)
        {
            // Each instance is added only once; Element does not override Equals, so this compares
            // references.
            if (Elements.Contains(child))
                return;
            child.Parent = this;
            Elements.Add(child);
        }

        /// <summary>
        /// Writes &lt;name attributes&gt;, the content, a newline, each child followed by a
        /// newline, and then &lt;/name&gt;. Every element gets a closing tag, img included.
        /// </summary>
        public override string ToString()
        {
            StringBuilder world = new StringBuilder();
            world.Append("<" + this.Name);
            foreach (var attr in this.Attributes)
            {
                world.Append(" " + attr.Name + "=\"" + attr.Value + "\"");
            }
            world.Append(">");
            world.Append(this.Content);
            world.AppendLine();
            foreach (var child in this.Elements)
            {
                world.Append(child.ToString());
                world.AppendLine();
            }
            world.Append("</" + this.Name + ">");
            return world.ToString();
        }
    }

    public class DivElement : Element
    {
        public DivElement()
        {
            this.Name = "div";
        }
    }

    public class SpanElement : Element
    {
        public SpanElement()
        {
            this.Name = "span";
        }
    }

    public class ULElement : Element
    {
        public ULElement()
        {
            this.Name = "ul";
        }
    }

    public class ImgElement : Element
    {
        public ImgElement(string src)
        {
            this.Name = "img";
            AddAttribute("src", src, false);
        }
    }

    public class Head : Element
    {
        public string Title;

        /// <summary>
        /// Title and any children are ignored; the head is always just the UTF-8 content-type meta
        /// tag.
        /// </summary>
        public override string ToString()
        {
            StringBuilder world = new StringBuilder();
            world.Append("<head>");
            world.AppendLine();
            world.Append("<meta http-equiv=\"Content-Type\" content=\"text/html; charset = utf-8\" />");
            world.AppendLine();
            world.Append("</head>");
            return world.ToString();
        }
    }

    public class Body : Element
    {
        /// <summary>
        /// Only the children are written; Body's own attributes and Content are left out.
        /// </summary>
        public override string ToString()
        {
            StringBuilder world = new StringBuilder();
            world.Append("<body>");
            world.AppendLine();
            if (Elements != null)
            {
                foreach (var child in this.Elements)
                {
                    world.Append(child.ToString());
                    world.AppendLine();
                }
            }
            world.Append("</body>");
            return world.ToString();
        }

    }

    public class Document : Element
    {

        public Head HtmlHead { get; set; }

        public Body HtmlBody { get; set; }

        public Document()
        {
            HtmlHead = new Head();
            HtmlBody = new Body();
        }

        /// <summary>
        /// Only HtmlHead and HtmlBody are written; anything placed in the Document's own Elements
        /// or Attributes is left out. Assigning HtmlBody, as the chat export does, swaps in a new
        /// body.
        /// </summary>
        public override string ToString()
        {
            StringBuilder world = new StringBuilder();
            world.Append("<!doctype html>");
            world.AppendLine();
            world.Append("<html>");
            world.AppendLine();
            world.Append(this.HtmlHead.ToString());
            world.AppendLine();
            world.Append(this.HtmlBody.ToString());
            world.AppendLine();
            world.Append("</html>");
            return world.ToString();
        }
    }
}
