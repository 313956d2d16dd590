/*
 * Contract that turns a string into an encrypted string and back.
 */
namespace jalteza.Common.Cryptography
{
    public interface ICryptographyService
    {
        string Encrypt(string text);

        string Decrypt(string value);
    }
}
