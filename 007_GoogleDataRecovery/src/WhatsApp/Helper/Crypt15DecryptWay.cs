/*
 * Crypt15 decryption method: none, by key, or by password.
 */
namespace WhatsApp.Helper
{
    public enum Crypt15DecryptWay
    {
        None,
        Key,
        Password
    }
}
