// Stands in for the vCard reading library (namespace VCardReader: VCardReader.ReadInto, VCard,
// VCardPhone). The served vCard package cannot be restored for .NET Framework here (a dependency of
// it is not served), so this is a small reader of the fields the program uses: FN and TEL, with
// folded lines, backslash escapes and QUOTED-PRINTABLE values (vCard 2.1).
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace VCardReader
{
    public class VCardPhone
    {
        public string FullNumber { get; set; }
    }

    public class VCard
    {
        public string FormattedName { get; set; }
        public List<VCardPhone> Phones { get; } = new List<VCardPhone>();
    }

    public class VCardReader
    {
        public void ReadInto(VCard card, TextReader reader)
        {
            foreach (var line in UnfoldedLines(reader))
            {
                int colon = line.IndexOf(':');
                if (colon <= 0)
                    continue;
                string[] head = line.Substring(0, colon).Split(';');
                string name = head[0].Substring(head[0].LastIndexOf('.') + 1).ToUpperInvariant();
                if (name != "FN" && name != "TEL")
                    continue;
                string value = Decode(head, line.Substring(colon + 1));
                if (name == "FN" && card.FormattedName == null)
                    card.FormattedName = value;
                else if (name == "TEL")
                    card.Phones.Add(new VCardPhone { FullNumber = value });
            }
        }

        private static IEnumerable<string> UnfoldedLines(TextReader reader)
        {
            string current = null, line;
            while ((line = reader.ReadLine()) != null)
            {
                if (current != null && line.Length > 0 && (line[0] == ' ' || line[0] == '\t'))
                    current += line.Substring(1);
                else if (current != null && current.EndsWith("=") && current.ToUpperInvariant().Contains("QUOTED-PRINTABLE"))
                    current = current.Substring(0, current.Length - 1) + line;
                else
                {
                    if (current != null)
                        yield return current;
                    current = line;
                }
            }
            if (current != null)
                yield return current;
        }

        private static string Decode(string[] parameters, string value)
        {
            Encoding charset = Encoding.UTF8;
            bool quotedPrintable = false;
            foreach (var p in parameters)
            {
                string u = p.ToUpperInvariant();
                if (u == "ENCODING=QUOTED-PRINTABLE" || u == "QUOTED-PRINTABLE")
                    quotedPrintable = true;
                else if (u.StartsWith("CHARSET="))
                {
                    try { charset = Encoding.GetEncoding(p.Substring(8)); } catch (ArgumentException) { }
                }
            }
            if (quotedPrintable)
            {
                var bytes = new List<byte>();
                for (int i = 0; i < value.Length; i++)
                {
                    if (value[i] == '=' && i + 2 < value.Length && Uri.IsHexDigit(value[i + 1]) && Uri.IsHexDigit(value[i + 2]))
                    {
                        bytes.Add(Convert.ToByte(value.Substring(i + 1, 2), 16));
                        i += 2;
                    }
                    else
                        bytes.AddRange(charset.GetBytes(value[i].ToString()));
                }
                return charset.GetString(bytes.ToArray()).Trim();
            }
            var text = new StringBuilder();
            for (int i = 0; i < value.Length; i++)
            {
                char c = value[i];
                if (c == '\\' && i + 1 < value.Length)
                {
                    c = value[++i];
                    if (c == 'n' || c == 'N')
                        c = '\n';
                }
                text.Append(c);
            }
            return text.ToString().Trim();
        }
    }
}
