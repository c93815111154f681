/*
 * Returns the part of an id before its first '@', so "name@server" gives "name"; null or empty
 * gives an empty string.
 */
using System;

namespace BusinessDataRecovery.Helper
{
    public static class Util
    {
        public static string SendId2Name(string id)
        {
            try
            {
                if (!string.IsNullOrEmpty(id))
                {
                    var name = id.Substring(0, id.IndexOf('@'));
                    return name;
                }
                return string.Empty;
            }
            catch (Exception)
            {
                // An id without '@' makes Substring throw on index -1, so the id is returned
                // unchanged.
                return id;
            }
        }
    }
}
