/*
 * Model for a JSON object that lists the user's running processes by name.
 */
using System.Collections.Generic;

namespace UltData_Android.Models
{
    public class ProcessRuningInfos
    {
        public ProcessInfo process { get; set; }
    }

    public class ProcessInfo
    { 
        public List<string> user_process { get; set; }
    
    }
}
