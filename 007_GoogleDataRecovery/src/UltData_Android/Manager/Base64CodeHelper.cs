/*
 * Encodes strings as Base64 and then replaces some characters with fixed tokens, so the result
 * holds none of the replaced characters. Decoding swaps the tokens back before converting.
 * Standard Base64 uses only letters, digits, '+', '/' and '=', so '/' is the only listed character
 * that can actually appear.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Security.Cryptography;
using System.IO;

namespace UltData_Android.Manager
{
   public class Base64CodeHelper
    {
       /// <summary>
       /// Each pair maps a character to an 18-character token. The tokens contain '-', which Base64
       /// never emits, so no Base64 text can be mistaken for a token when decoding.
       /// </summary>
       static List<Tuple<string, string>> specialCode = new List<Tuple<string, string>>()
       {
           Tuple.Create("\\","QWE-abAtyc-Hssahfa"),
           Tuple.Create("/","Sgf-fafAFv-Gshghgg"),
           Tuple.Create(":","ASs-gsvvas-Lksghss"),
           Tuple.Create("*","Sfg-SKshha-vaffaLk"),
           Tuple.Create("?","GHS-Fgshsj-RFgsaka"),
           Tuple.Create("\"","IJg-hssffI-hsjjkYG"),
           Tuple.Create("<","HGs-Fshtah-hadPjhE"),
           Tuple.Create(">","Gfs-FSkshh-Fskkhsg"),
           Tuple.Create("|","DFr-EfsasO-FSdvasA"),
       };

        public static string Base64Encode(string source)
        {
            return Base64Encode(Encoding.UTF8, source);
        }

        public static string Base64Encode(Encoding encodeType, string source)
        {
            string encode = string.Empty;
            // Runs outside the try, so a null source throws ArgumentNullException instead of
            // falling back.
            byte[] bytes = encodeType.GetBytes(source);
            try
            {
                encode = Convert.ToBase64String(bytes);
                foreach (var keyValue in specialCode)
                {
                    // For example, the Base64 text "a/b=" becomes "a", then the second entry's
                    // token, then "b=".
                    encode = encode.Replace(keyValue.Item1, keyValue.Item2);
                }
            }
            catch (Exception)
            {
                // If conversion fails, the source text is returned unencoded.
                encode = source;
            }
            return encode;
        }

        public static string Base64Decode(string result)
        {
            return Base64Decode(Encoding.UTF8, result);
        }

        public static string Base64Decode(Encoding encodeType, string result)
        {
            string decode = string.Empty;
            foreach (var keyValue in specialCode)
            {
                // Undoing the tokens first restores plain Base64; because tokens cannot overlap
                // each other, the order of replacement does not matter.
                result = result.Replace(keyValue.Item2, keyValue.Item1);
            }
            // Sits outside the try, so text that is not valid Base64 throws FormatException to the
            // caller.
            byte[] bytes = Convert.FromBase64String(result);
            try
            {
                decode = encodeType.GetString(bytes);
            }
            catch (Exception )
            {
                // Returns the restored Base64 text if the bytes cannot be decoded.
                decode = result;
            }
            return decode;
        }

        static byte[] Keys = new byte[] { 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00, 0x00 };
    }
}
