using System.ComponentModel;
using System.Reflection;

namespace jalteza.DataIssue.Resources
{
    /// <summary>
    /// The categories of the data issues; each member's description is its display name.
    /// </summary>
    public enum Category
    {
        [Description("Nicht definiert")]
        Undefined = 0,

        [Description("OP-Ausgleich")]
        OpenInvoiceBalancing,

        [Description("OP-Ausgleich (Warnungen)")]
        OpenInvoiceBalancingWarnings
    }

    /// <summary>
    /// Display names of the categories.
    /// </summary>
    public static class CategoryExtensions
    {
        /// <summary>
        /// The category's display name; the member name where it has none.
        /// </summary>
        public static string GetDisplayName(this Category category)
        {
            FieldInfo field = typeof(Category).GetField(category.ToString());
            var description = field?.GetCustomAttribute<DescriptionAttribute>();
            return description?.Description ?? category.ToString();
        }
    }

    /// <summary>
    /// The kinds of record a data issue refers to.
    /// </summary>
    public static class ReferenceType
    {
        /// <summary>
        /// An open item of the accounting.
        /// </summary>
        public const string OpenItem = "OpenItem";
    }
}
