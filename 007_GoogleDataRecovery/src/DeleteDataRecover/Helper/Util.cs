/*
 * Returns the part of an id before its first '@', e.g. "name@host" gives "name".
 */
using System;

namespace DeleteDataRecover.Helper
{
    public static class Util
    {
        public static string SendId2Name(string id)
        {
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    // With no '@', IndexOf returns -1 and Substring throws, so the catch returns
                    // the id unchanged.
                    string mid = id.Substring(0, id.IndexOf('@'));
                    return mid;
                }
                else
                {
                    return string.Empty;
                }
            }
            catch (Exception)
            {
              return id;
            }  
        }
    }
}
