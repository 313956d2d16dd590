/*
 * Typed DataContainer set of RequestJson items, used as the child collection of
 * DynamicRequestParameter.
 */
using Sagede.Core.Data;

namespace jalteza.OfficeLine.Common.SData.Contracts
{
    public class RequestJsons : DataContainerSet<RequestJson>
    {
    }
}
