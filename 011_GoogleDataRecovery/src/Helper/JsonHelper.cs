/*
 * Generic helpers that write an object of type T to a JSON file and read one back with the same
 * serializer settings: DateTime values use the JavaScriptDateTimeConverter's new Date(...) form
 * and null properties are omitted.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.IO;

namespace GoogleDataRecovery.Helper {
  public class JsonHelper<T> {
    /// <summary>
    /// 将一个对象以JSON格式写入文件
    /// </summary>
    /// <param name="obj">要转换的对象</param>
    /// <param name="fileName">json文件路径</param>

    public static void ObjectToJson(T obj, string fileName) {
      // The file is opened outside the try, so a bad path or locked file throws to the caller,
      // while serialization errors are caught and discarded, which can leave a truncated file.
      using (StreamWriter file = new StreamWriter(fileName)) {
        try {
          JsonSerializer serializer = new JsonSerializer();
          serializer.Converters.Add(new JavaScriptDateTimeConverter());
          serializer.NullValueHandling = NullValueHandling.Ignore;
          JsonWriter writer = new JsonTextWriter(file);
          serializer.Serialize(writer, obj);

          writer.Close();
          file.Close();
        }
        catch (Exception ex) {
          string str = ex.Message.ToString();
        }
      }
    }

    /// <summary>
    /// 读取Json信息
    /// </summary>
    /// <param name="stream">json文件流</param>
    /// <returns>对象模型</returns>
    public static T JsonToObject(StreamReader stream) {
      // The caller's reader is disposed when this returns.
      using (StreamReader file = stream) {
        JsonSerializer serializer = new JsonSerializer();
        serializer.Converters.Add(new JavaScriptDateTimeConverter());
        serializer.NullValueHandling = NullValueHandling.Ignore;

        JsonReader reader = new JsonTextReader(file);
        // An empty input gives default(T), e.g. null for a list.
        return serializer.Deserialize<T>(reader);
      }
    }

    /// <summary>
    /// 读取Json信息
    /// </summary>
    /// <param name="fileName">json文件路径</param>
    /// <returns>对象模型</returns>
    public static T JsonToObject(string fileName) {
      using (StreamReader file = new StreamReader(fileName)) {
        JsonSerializer serializer = new JsonSerializer();
        serializer.Converters.Add(new JavaScriptDateTimeConverter());
        serializer.NullValueHandling = NullValueHandling.Ignore;

        JsonReader reader = new JsonTextReader(file);
        return serializer.Deserialize<T>(reader);
      }
    }
  }
}
