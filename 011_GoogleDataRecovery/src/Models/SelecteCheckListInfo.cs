/*
 * Pairs a data name with a nullable selection flag for a check list.
 */
using System;

namespace GoogleDataRecovery.Models
{
    public class SelecteCheckListInfo
    {
        public Nullable<bool> IsSelected { get; set; }

        public string DataName { get; set; }
    }
}
