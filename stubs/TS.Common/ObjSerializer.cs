// Stand-in for the maker's common library TS.Common: JSON file and string (de)serialization,
// handed on to Newtonsoft.Json. Missing files and bad JSON give null (an empty list for lists).
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace TS.Common.Helper
{
    public class ObjSerializer
    {
        public static T JsonFileToObject<T>(string fileName)
        {
            if (string.IsNullOrEmpty(fileName) || !File.Exists(fileName))
                return default(T);
            return JsonStrToObject<T>(File.ReadAllText(fileName));
        }

        public static T JsonStrToObject<T>(string json)
        {
            try
            {
                return JsonConvert.DeserializeObject<T>(json);
            }
            catch (JsonException)
            {
                return default(T);
            }
        }

        public static List<T> GetJsonList<T>(string fileName)
        {
            return JsonFileToObject<List<T>>(fileName) ?? new List<T>();
        }

        public static string ObjectToJsonStr(object obj)
        {
            return JsonConvert.SerializeObject(obj);
        }
    }
}
