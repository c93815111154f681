/*
 * Decrypt error codes chained from ERR_CRYPT12_READ_KEY = 100, each later code adding one to the
 * previous, ending at ERR_CRYPT12_MD5 = 111.
 */
namespace GoogleDataRecovery.ViewModels
{
    public enum DecryptResult
    {
        ERR_CRYPT12_NONE = 0,
        ERR_CRYPT12_READ_KEY = 100,
        /// <summary>
        /// Adds two, not one, so 101 is unused: 100 + 2 = 102.
        /// </summary>
        ERR_CRYPT12_READ_CRYPT12 = ERR_CRYPT12_READ_KEY + 2,
        ERR_CRYPT12_WRITE_HEADER = ERR_CRYPT12_READ_CRYPT12 + 1,
        ERR_CRYPT12_WRITE_TRAILER = ERR_CRYPT12_WRITE_HEADER+ 1,
        ERR_CRYPT12_WRITE_HASH = ERR_CRYPT12_WRITE_TRAILER + 1,
        ERR_CRYPT12_COMPRESS = ERR_CRYPT12_WRITE_HASH + 1,
        ERR_CRYPT12_ENCRYPT = ERR_CRYPT12_COMPRESS + 1,
        ERR_CRYPT12_UNCOMPRESS = ERR_CRYPT12_ENCRYPT + 1,
        ERR_CRYPT12_DECRYPT = ERR_CRYPT12_UNCOMPRESS + 1,
        ERR_CRYPT12_APPEND_ENCRYPT = ERR_CRYPT12_DECRYPT + 1,
        ERR_CRYPT12_MD5 = ERR_CRYPT12_APPEND_ENCRYPT + 1
    }
}
