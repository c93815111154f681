/*
 * Returns the part of an id before its first '@', so "alice@host" gives "alice". Null or empty
 * input gives an empty string. An id with no '@' is returned unchanged, because Substring throws
 * on index -1 and the catch returns the input.
 */
using System;

namespace DeleteDataRecover.Helper
{
    public static class Util
    {
        /// <summary>
        /// 取@前面的昵称
        /// </summary>
        public static String SendId2Name(String id)
        {
            try
            {
                if (!String.IsNullOrEmpty(id))
                {
                    return id.Substring(0, id.IndexOf('@'));
                }
                else
                {
                    return String.Empty;
                }
            }
            catch (Exception)
            {
                return id;
            }
        }
    }
}
