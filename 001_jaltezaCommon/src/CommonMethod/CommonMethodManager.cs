/*
 * Caches, per property, whether a custom method exists for one fixed client context, token and
 * method, and hands out runnable entries for those that do. Register must be called for a property
 * before Get can return it. Register asks a CommonMethodsHandler once per distinct key and stores
 * the yes/no answer. Get returns null both for unregistered properties and for those where no
 * method was found. Each returned CommonMethod creates a fresh handler on every Execute call and
 * passes the context's assembly path to it.
 */
namespace jalteza.Common.CommonMethod
{
    #region

    using System.Collections.Generic;

    #endregion

    public class CommonMethodManager
    {
        #region CommonMethod

        public class CommonMethod
        {
            private IClientContext ClientContext { get; set; }
            public string Token { get; set; }

            public string Method { get; set; }

            public string Property { get; set; }

            public CommonMethod(IClientContext clientContext, string token, string method, string property)
            {
                this.ClientContext = clientContext;
                Token = token;
                Method = method;
                Property = property;
            }

            public bool Execute(ref CommonMethodContext context, ref string errorMsg)
            {
                // A new handler is built per call, so no handler state carries over between
                // executions of the same entry.
                CommonMethodsHandler handler = new CommonMethodsHandler(this.ClientContext);
                return handler.ExecCommonMethod(ref context, Token, Method, Property, this.ClientContext.AssemblyPath, ref errorMsg);
            }

            public override bool Equals(object obj)
            {
                CommonMethod other = obj as CommonMethod;
                if (other == null)
                {
                    return false;
                }

                // Value equality over all four fields lets a freshly built instance with the same
                // context, token, method and property find the existing dictionary key. The
                // context is compared with its own Equals.
                return Equals(this.ClientContext, other.ClientContext) && string.Equals(Token, other.Token) && string.Equals(Method, other.Method) && string.Equals(Property, other.Property);
            }

            public override int GetHashCode()
            {
                unchecked
                {
                    // Combines the same four fields as Equals by multiplying by 397 and XOR-ing
                    // each in. Null fields count as 0, and unchecked lets the product wrap instead
                    // of throwing on overflow.
                    int hashCode = (this.ClientContext?.GetHashCode() ?? 0);
                    hashCode = (hashCode * 397) ^ (Token?.GetHashCode() ?? 0);
                    hashCode = (hashCode * 397) ^ (Method?.GetHashCode() ?? 0);
                    hashCode = (hashCode * 397) ^ (Property?.GetHashCode() ?? 0);
                    return hashCode;
                }
            }
        }
        #endregion

        #region Constructors

        public CommonMethodManager(IClientContext clientContext, string token, string method)
        {
            this.ClientContext = clientContext;
            Token = token;
            Method = method;
            CommonMethodList = new Dictionary<CommonMethod, bool>();

        }

        #endregion

        #region Properties

        /// <summary>
        /// Maps each registered key to whether the handler reported the method as existing. False
        /// entries are kept too, so a repeated Register does not ask the handler again.
        /// </summary>
        private Dictionary<CommonMethod, bool> CommonMethodList { get; set; }

        private IClientContext ClientContext { get; set; }
        private string Token { get; set; }

        private string Method { get; set; }

        #endregion

        #region Methods
        public void Register(string property)
        {
            CommonMethod cm = new CommonMethod(this.ClientContext, Token, Method, property);
            if (!CommonMethodList.ContainsKey(cm))
            {
                CommonMethodsHandler handler = new CommonMethodsHandler(this.ClientContext);
                CommonMethodList.Add(cm, handler.ExistsCommonMethod(Token, Method, property));
            }
        }

        public CommonMethod Get(string property)
        {
            CommonMethod cm = new CommonMethod(this.ClientContext, Token, Method, property);
            // An unknown key and a key stored as false both lead to null.
            if (CommonMethodList.ContainsKey(cm) && CommonMethodList[cm])
            {
                return cm;
            }
            return null;
        }
        #endregion
    }
}
