/*
 * Reads an embedded XML resource and collects the trimmed text of each sys:String element into a
 * list. If the resource is missing, it returns null. If reading fails partway, it logs the message
 * and returns the items gathered before the failure.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Xml;

namespace GoogleDataRecovery.Models
{
    public class PathConfigRead
    {
        static ILog logger = log4net.LogManager.GetLogger("PathConfigRead");

        public static List<string> ReadDevicePath()
        {
            List<string> devicePathList = new List<string>();

            // The manifest resource name must match exactly, or the stream is null and the method
            // returns null.
            Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("WeChatDataRecover.Models.PathDictionary.xaml");
            if (stream == null) { return null; }

            XmlTextReader reader = new XmlTextReader(stream);
            // Clearing the resolver stops the reader from fetching external references such as
            // DTDs.
            reader.XmlResolver = null;
            if (reader == null) { return null; }

            if (devicePathList == null || devicePathList.Count > 0) { return null; }
            try
            {

                while (reader.Read())
                {
                    if (XmlNodeType.Element == reader.NodeType)
                    {
                        if ("sys:String" != reader.Name) { continue; }
                        reader.GetAttribute("x:Key");
                        // ReadElementString throws on an element that has child elements; the
                        // catch below then ends the loop, leaving the list partly filled.
                        string outStr = reader.ReadElementString().Trim();
                        devicePathList.Add(outStr);
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the exception message is logged; the method still returns the partial list.
                logger.Error("PathConfigRead:" + ex.Message);
            }
            finally
            {
                if (reader != null)
                {
                    reader.Dispose();
                    reader = null;
                }
            }

            return devicePathList;
        }
    }
}
