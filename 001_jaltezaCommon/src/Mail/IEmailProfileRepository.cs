/*
 * Repository contract that loads an email profile by integer id.
 */
namespace jalteza.Common.Mail
{
    public interface IEmailProfileRepository
    {
        EmailProfile Get(int id);
    }
}
