using System;
using System.Linq;
using System.Reflection;
using System.Security;
using jalteza.OfficeLine.Common.Properties;
using Sagede.Shared.ReportViewerControl;
using Sagede.Shared.RealTimeData.Common;

namespace jalteza.OfficeLine.Common.Printing
{
    /// <summary>
    /// This class extends the ReportViewerViewModel with a missing but required method in the concrete version of the customers.
    /// It adapts the print method to the required concrete one.
    /// </summary>
    /// <remarks>
    /// Versions under .NET 5 did not throw the MissingMethodException. The method was simply not called.
    /// </remarks>
    public class ReportViewerViewModelAdapter : ReportViewerViewModel
    {
        private const bool IsAsync = true;

        /// <summary>
        /// Declared as bool? so that boxing yields a Boolean value, matching the overloads that
        /// take a bool argument.
        /// </summary>
        private static readonly bool? IsInitial = true;

        private static readonly string TrackingId = string.Empty;

        private Type ReportViewerViewModel => this.GetType().BaseType;

        /// <summary>
        /// Adapter for ReportViewerViewModel.PrintReport.
        /// Checks for several known implementations and calls them.
        /// </summary>
        /// <param name="endpoint">The report manager endpoint.</param>
        /// <param name="user">The report manager user.</param>
        /// <param name="password">The password of the report manager user.</param>
        /// <param name="applicationId">The application identifier.</param>
        /// <param name="key">The report key.</param>
        /// <param name="namedParameters">Named parameters to the report.</param>
        /// <param name="language">The language.</param>
        /// <exception cref="MissingMethodException"></exception>
        // ReSharper disable once VSTHRD200 required name from externally calling side
        public void PrintReport(
            string endpoint,
            string user,
            SecureString password,
            string applicationId,
            string key,
            NamedParameters namedParameters,
            string language)
        {
            // Overloads are tried from fewest to most parameters; the first one found on the base
            // type is invoked and the rest are skipped.
            if (CallPrintReportFromBase(endpoint, user, password, applicationId, key, namedParameters, language))
            {
                return;
            }

            if (CallPrintReportFromBase(endpoint, user, password, applicationId, key, namedParameters, language, IsInitial))
            {
                return;
            }

            if (CallPrintReportFromBase(endpoint, user, password, applicationId, key, namedParameters, language, IsAsync, IsInitial, TrackingId))
            {
                return;
            }

            // Reached only when none of the three known signatures exists on the base type.
            throw new MissingMethodException(Resources.ReportViewerViewModelAdapter_MissingMethodPrintReportError);
        }

        /// <summary>
        /// Builds the method signature from the runtime types of the arguments; a null argument
        /// matches any parameter that accepts null.
        /// </summary>
        private bool CallPrintReportFromBase(params object[] parameters)
        {
            // The types come from the values, not the declared parameters; a null argument
            // leaves its type open.
            var signature = parameters.Select(parameter => parameter?.GetType()).ToArray();

            // The lookup runs on the base type so that this class's own PrintReport, with the same
            // seven parameters, is never found and called again.
            var printReportMethod = this.ReportViewerViewModel.GetMethods()
                .FirstOrDefault(method => method.Name == "PrintReport" && Accepts(method.GetParameters(), signature));

            if (printReportMethod == null)
            {
                return false;
            }

            printReportMethod.Invoke(this, parameters);

            return true;
        }

        private static bool Accepts(ParameterInfo[] declared, Type[] actual)
        {
            return declared.Length == actual.Length
                && declared.Zip(actual, (parameter, type) => type == null
                    ? !parameter.ParameterType.IsValueType || Nullable.GetUnderlyingType(parameter.ParameterType) != null
                    : parameter.ParameterType.IsAssignableFrom(type)).All(match => match);
        }
    }
}
