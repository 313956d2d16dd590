/*
 * Loads logos for any number of ids, or a single logo by id.
 */
using jalteza.Common.Logos.Model;
using System.Collections.Generic;

namespace jalteza.Common.Logos.Data
{
    public interface ILogoRepository
    {
        ICollection<Logo> GetLogos(params int[] ids);

        Logo GetLogo(int id);
    }
}
