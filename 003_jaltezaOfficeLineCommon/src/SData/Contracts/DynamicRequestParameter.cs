/*
 * Request contract for a dynamic call, kept as a DataContainer whose properties read and write
 * entries keyed by their own names. It holds the target assembly, type and method, a module id and
 * a child set of JSON request strings. The parameterless constructor yields an empty container;
 * the other builds on an existing container element.
 */
using Sagede.Core.Data;

namespace jalteza.OfficeLine.Common.SData.Contracts
{
    public class DynamicRequestParameter : DataContainer
    {
        public DynamicRequestParameter()
        {

        } 
        
        public DynamicRequestParameter(IDataContainerElement dataContainer)
            : base(dataContainer)
        {
            
        }

        public string AssemblyName
        {
            get {
                return GetValue<string>("AssemblyName");
            }
            set {
                this["AssemblyName"] = value;
            }
        }

        public string TypeName
        {
            get {
                return GetValue<string>("TypeName");
            }
            set {
                this["TypeName"] = value;
            }
        }

        public string MethodName
        {
            get {
                return GetValue<string>("MethodName");
            }
            set {
                this["MethodName"] = value;
            }
        }

        public int ModuleId
        {
            get {
                return GetValue<int>("ModuleId");
            }
            set {
                this["ModuleId"] = value;
            }
        }

        /// <summary>
        /// Stored as a child container rather than a plain value, so it is read with GetChild and
        /// written with SetChild.
        /// </summary>
        public RequestJsons RequestJsons
        {
            get {
                return GetChild<RequestJsons>("RequestJsons");
            }
            set {
                SetChild("RequestJsons", value);
            }
        }
    }
}
