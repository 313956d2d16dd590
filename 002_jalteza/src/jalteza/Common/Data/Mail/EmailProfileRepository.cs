/*
 * Loads one email profile of the current client from LBSysEmailProfile and turns it into an
 * EmailProfile through AutoMapper. Get relies on the DTO-to-model map that AddMapping configures.
 */
namespace jalteza.Common.Data.Mail
{
    using AutoMapper;

    using Common.Data.Mail;
    using Common.Mail;

    internal class EmailProfileRepository : RepositoryBase<EmailProfile, EmailProfileDto>, IEmailProfileRepository
    {
        public static void AddMapping(IMappingExpression<EmailProfileDto, EmailProfile> expression)
        {
            expression
                .ForMember(d => d.BccAddresses, c => c.Ignore())
                .AfterMap((s, d) =>
                    {
                        d.BccAddresses = (s.BccAddresses ?? string.Empty).Split(new[] { ';', ',' }, System.StringSplitOptions.RemoveEmptyEntries);
                    });
        }

        public EmailProfileRepository(IClientContext clientContext, IMappingEngine mappingEngine)
            : base(clientContext, mappingEngine)
        {
        }

        public EmailProfile Get(int id)
        {
            // Matching on ClientId as well keeps a profile of another client with the same Id from
            // being returned. When no row matches, Get returns null.
            var dto = this.ClientContext.DataContext.GetResult<EmailProfileDto>(p => p.Id == id && p.ClientId == this.ClientContext.ClientId);
            if (dto != null)
            {
                return this.MappingEngine.Map<EmailProfileDto, EmailProfile>(dto);
            }

            return null;
        }
    }
}
