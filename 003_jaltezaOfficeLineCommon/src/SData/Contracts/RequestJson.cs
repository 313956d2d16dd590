/*
 * One JSON request string held in a DataContainer under the key RequestJsonValue; the items of the
 * RequestJsons set.
 */
using Sagede.Core.Data;

namespace jalteza.OfficeLine.Common.SData.Contracts
{
    public class RequestJson : DataContainer
    {
        public string RequestJsonValue
        {
            get {
                return GetValue<string>("RequestJsonValue");
            }
            set {
                this["RequestJsonValue"] = value;
            }
        }
    }
}
