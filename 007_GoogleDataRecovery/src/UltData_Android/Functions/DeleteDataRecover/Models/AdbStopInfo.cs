/*
 * Pairs a type string with its data string in public fields that the constructor sets.
 */
namespace UltData_Android.Functions.DeleteDataRecover.Models
{
    public class AdbStopInfo
    {
        public string type;
        public string data;

        public AdbStopInfo(string type, string data)
        {
            this.type = type;
            this.data = data;
        }
    }
}
