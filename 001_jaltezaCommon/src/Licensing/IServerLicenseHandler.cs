/*
 * Adds an initializer that takes a customer number, user name and password.
 */
using jalteza.Common.Licensing;

namespace jalteza.Common.Licensing
{
    public interface IServerLicenseHandler : ILicenseHandler
    {
        void Initialize(string customerNumber, string userName, string password);
    }
}
