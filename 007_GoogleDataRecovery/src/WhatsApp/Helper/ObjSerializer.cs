/*
 * Converts objects to and from XML through XmlSerializer, .NET binary through BinaryFormatter, and
 * JSON through Newtonsoft.Json; it also reads a whole file into a byte array. The methods are
 * static and share no state. JSON writing and reading both use a JavaScriptDateTimeConverter and
 * ignore nulls, so files written by ObjectToJson read back with dates in the same form. Failures
 * are handled differently per method: some return null, some rethrow, and some rethrow only the
 * message in a plain Exception.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Runtime.Serialization;
using log4net;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace WhatsApp.Helper
{
    public class ObjSerializer
    {
        #region Xml
        /// <summary>
        /// save object to xml
        /// </summary>
        public static void SaveXml(string filePath, object obj)
        {
            // The runtime type of obj selects the serializer, so obj must not be null; GetType on
            // null throws.
            SaveXml(filePath, obj, obj.GetType());
        }

        public static void SaveXml(string filePath, object obj, Type type)
        {
            // StreamWriter creates the file or overwrites an existing one, writing UTF-8.
            using (StreamWriter writer = new StreamWriter(filePath))
            {
                XmlSerializer serializer = new XmlSerializer(type);
                serializer.Serialize(writer, obj);
                writer.Close();
            }
        }

        public static object LoadXml(string filePath, Type type)
        {
            // A missing file and any open or parse failure both return null, so callers cannot
            // tell the two apart.
            if (!File.Exists(filePath))
                return null;

            try
            {
                // FileShare.ReadWrite lets the file be read while another handle has it open for
                // writing.
                using (FileStream _Fs = new FileStream(filePath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    using (StreamReader _Sr = new StreamReader(_Fs))
                    {
                        XmlSerializer serializer = new XmlSerializer(type);
                        object _Object = serializer.Deserialize(_Sr);
                        _Sr.Close();
                        return _Object;
                    }
                }
            }
            catch (Exception ex)
            {
                return null;
            }

        }

        /// <summary>
        /// Disposing the StreamReader also closes the caller's stream, so the stream cannot be used
        /// afterwards. Parse failures reach the caller.
        /// </summary>
        public static object LoadXml(Stream stream, Type type)
        {
            try
            {
                using (StreamReader _Sr = new StreamReader(stream))
                {
                    XmlSerializer serializer = new XmlSerializer(type);
                    object _Object = serializer.Deserialize(_Sr);
                    _Sr.Close();
                    return _Object;
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

        #region object与系列化二进制帧格式数据之间相互转换

        /// <summary>
        /// object系列化为二进制流
        /// </summary>
        /// <param name="pObj"></param>
        /// <returns></returns>
        public static byte[] Object2Binary(object pObj)
        {
            // Null input returns null rather than throwing. Every object in the graph must be
            // marked serializable, or BinaryFormatter throws.
            if (pObj == null) return null;
            MemoryStream memStream = new MemoryStream();
            BinaryFormatter binFormatter = new BinaryFormatter();
            binFormatter.Serialize(memStream, pObj);
            // Serialize leaves the position at the end, so the stream must be rewound before the
            // bytes are copied out.
            memStream.Position = 0;
            byte[] buffer = new byte[memStream.Length];
            memStream.Read(buffer, 0, buffer.Length);
            memStream.Close();
            return buffer;
        }

        /// <summary>
        /// 系列化二进制帧格式数据转换为object
        /// </summary>
        /// <param name="buff"></param>
        /// <returns></returns>
        public static object Binary2Object(byte[] buff)
        {
            // Deserialization failures are rethrown as a plain Exception carrying only the
            // original message, so callers cannot catch them by their original type.
            if (buff == null)
                throw new ArgumentNullException("buff");
            object _object;
            try
            {
                using (MemoryStream memStream = new MemoryStream(buff))
                {
                    //创建序列化的实例 
                    IFormatter binFormatter = new BinaryFormatter();
                    //反序列化对象 
                    _object = binFormatter.Deserialize(memStream);
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }

            return _object;
        }

        /// <summary>
        /// 将图片转换为Byte
        /// </summary>
        /// <param name="imgPath"></param>
        /// <returns></returns>
        public static byte[] SetImgToBytes(string imgPath)
        {
            if (string.IsNullOrEmpty(imgPath))
                throw new ArgumentNullException(imgPath);

            try
            {
                // The file is read with one Read call into a buffer sized to its length. Open or
                // read failures are rethrown as a plain Exception with the original message.
                using (FileStream fsView = new FileStream(imgPath, FileMode.Open, FileAccess.Read))
                {
                    byte[] pVSimgdata = new byte[fsView.Length];
                    fsView.Read(pVSimgdata, 0, pVSimgdata.Length);
                    fsView.Close();
                    return pVSimgdata;
                }
            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
        }
        #endregion

        #region Json序列化
        /// <summary>        
        /// 把指定对象序列化成json到文件        
        /// </summary>        
        /// <param name="obj">要序列化的对象</param>        
        /// <param name="fileName">文件路径</param>        
        public static void ObjectToJson(object obj, string fileName)
        {
            // The target file is created or overwritten. Null members are left out, and dates are
            // written in the JavaScript Date constructor form that the JsonToObject overloads read
            // back.
            using (StreamWriter streamWriter = new StreamWriter(fileName))
            {
                try
                {
                    var json = new JsonSerializer();
                    json.Converters.Add(new JavaScriptDateTimeConverter());
                    json.NullValueHandling = NullValueHandling.Ignore;
                    JsonWriter writer = new JsonTextWriter(streamWriter);
                    json.Serialize(writer, obj);
                    writer.Close();
                    streamWriter.Close();
                }
                catch (Exception ex)
                {
                    throw;
                }

            }
        }

        /// <summary>        
        /// 根据Json流的内容转换为指定类型的对象        
        /// </summary>        
        /// <param name="stream">包含Json字符串的流</param>        
        /// <param name="ObjType">目标类型</param>        
        /// <returns>指定类型的对象</returns>        
        public static object JsonToObject(StreamReader stream, Type ObjType)
        {
            // The using disposes the StreamReader passed in, and with it the stream underneath, so
            // the caller cannot reuse it.
            using (StreamReader sr = stream)
            {
                var json = new JsonSerializer();
                json.Converters.Add(new JavaScriptDateTimeConverter());
                json.NullValueHandling = NullValueHandling.Ignore;
                JsonReader reader = new JsonTextReader(sr);
                return json.Deserialize(reader, ObjType);
            }
        }

        /// <summary>        
        /// 根据Json数据的内容转换为对象        
        /// </summary>        
        /// <param name="buffer">包含Json字符串的数据</param>        
        /// <returns>对象</returns>        
        public static object JsonToObject(byte[] buffer)
        {
            // Without a target type, JSON objects and arrays come back as JObject and JArray
            // rather than typed instances.
            using (MemoryStream stream = new MemoryStream(buffer))
            {
                using (StreamReader sr = new StreamReader(stream))
                {
                    var json = new JsonSerializer();
                    json.Converters.Add(new JavaScriptDateTimeConverter());
                    json.NullValueHandling = NullValueHandling.Ignore;
                    JsonReader reader = new JsonTextReader(sr);

                    return json.Deserialize(reader);
                }
            }
        }

        /// <summary>        
        /// 根据Json文件的内容转换为指定类型的对象        
        /// </summary>        
        /// <param name="fileName">包含Json字符串的文本文件路径</param>        
        /// <param name="type">目标类型</param>        
        /// <returns>指定类型的对象</returns>        
        public static object JsonToObject(string fileName, Type type)
        {
            try
            {
                using (FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                {
                    var json = new JsonSerializer();
                    json.Converters.Add(new JavaScriptDateTimeConverter());
                    json.NullValueHandling = NullValueHandling.Ignore;

                    // Encoding.Default is used only when the file has no byte order mark; a BOM,
                    // if present, still determines the encoding.
                    using (StreamReader sr = new StreamReader(stream, Encoding.Default))
                    {
                        JsonReader reader = new JsonTextReader(sr);

                        return json.Deserialize(reader, type);
                    }
                }
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
        #endregion

    }
}
