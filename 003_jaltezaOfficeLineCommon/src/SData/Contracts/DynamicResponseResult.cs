/*
 * Result contract for a dynamic call: a DataContainer carrying one JSON response string under the
 * key ResponseJson.
 */
using Sagede.Core.Data;

namespace jalteza.OfficeLine.Common.SData.Contracts
{
    public class DynamicResponseResult : DataContainer
    {
        public string ResponseJson
        {
            get {
                return GetValue<string>("ResponseJson");
            }
            set {
                this["ResponseJson"] = value;
            }
        }
    }
}
