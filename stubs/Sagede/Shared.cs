// Stands in for the ERP SDK (Sagede.OfficeLine.Shared*, Sagede.Shared.*): shared value objects, report catalogue, report viewer.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using Sagede.Core.Tools;
using Sagede.Shared.RealTimeData.Common;
using Sagede.Shared.RealTimeData.Common.Enumerations;

namespace Sagede.OfficeLine.Shared
{
    /// <summary>Account types of the ERP (only the alias target of the add-on).</summary>
    public enum AccountTypes
    {
        /// <summary>Customer.</summary>
        Debitor = 0,

        /// <summary>Supplier.</summary>
        Kreditor = 1,
    }

    /// <summary>Base of the ERP's exceptions.</summary>
    public class OfficeLineException : Exception
    {
        /// <summary>Creates the exception.</summary>
        public OfficeLineException(string message)
            : base(message)
        {
        }
    }

    /// <summary>An error entry.</summary>
    public class ErrorItem
    {
        internal ErrorItem(string description) => Description = description;

        internal string Description { get; }
    }

    /// <summary>A list of errors.</summary>
    public class ErrorCollection : IEnumerable<ErrorItem>
    {
        private readonly List<ErrorItem> _items = new List<ErrorItem>();

        /// <summary>Number of entries.</summary>
        public int Count => _items.Count;

        /// <summary>Number of errors.</summary>
        public int NumberOfErrors => _items.Count;

        /// <summary>All texts, one per line.</summary>
        public string GetDescriptionSummary() => string.Join(Environment.NewLine, _items.Select(i => i.Description));

        /// <summary>Enumerates the errors.</summary>
        public IEnumerator<ErrorItem> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal void Add(string description) => _items.Add(new ErrorItem(description));

        internal void Clear() => _items.Clear();
    }

    /// <summary>Parameters of the "common method" hooks.</summary>
    public class ParameterBag
    {
        /// <summary>Object values by name.</summary>
        public Dictionary<string, object> ObjectValues { get; } = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        /// <summary>String values by name.</summary>
        public Dictionary<string, string> StringValues { get; } = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        /// <summary>True when a value of that name exists.</summary>
        public bool ExistParameter(string name) => ObjectValues.ContainsKey(name) || StringValues.ContainsKey(name);
    }

    /// <summary>An accounting period.</summary>
    public struct PeriodenWert : IEquatable<PeriodenWert>
    {
        /// <summary>No period (failure sentinel).</summary>
        public static readonly PeriodenWert Empty = default(PeriodenWert);

        public int Value { get; set; }
        public short Jahr { get; set; }

        /// <summary>Equality.</summary>
        public static bool operator ==(PeriodenWert a, PeriodenWert b) => a.Equals(b);

        /// <summary>Inequality.</summary>
        public static bool operator !=(PeriodenWert a, PeriodenWert b) => !a.Equals(b);

        /// <summary>Equality.</summary>
        public bool Equals(PeriodenWert other) => Value == other.Value && Jahr == other.Jahr;

        /// <summary>Equality.</summary>
        public override bool Equals(object obj) => obj is PeriodenWert other && Equals(other);

        /// <summary>Hash.</summary>
        public override int GetHashCode() => Value ^ (Jahr << 16);
    }

    /// <summary>Server data of the application.</summary>
    public class ServerInfo
    {
        internal ServerInfo()
        {
        }

        public string Endpoint { get; internal set; }
        public string Application { get; internal set; }
        public string DataSet { get; internal set; }
    }

    /// <summary>Application information.</summary>
    public class ApplicationInfoExt
    {
        internal ApplicationInfoExt(ServerInfo serverInfo) => ServerInfo = serverInfo;

        /// <summary>Server data.</summary>
        public ServerInfo ServerInfo { get; }
    }

    /// <summary>Provides application information.</summary>
    public static class ApplicationContextProvider
    {
        /// <summary>The application information of a client.</summary>
        public static ApplicationInfoExt GetApplicationInfoExt(Sagede.OfficeLine.Engine.Mandant mandant, ParameterBag parameters, bool flag)
        {
            string application = null;
            parameters?.StringValues.TryGetValue("ApplicationId", out application);
            return new ApplicationInfoExt(new ServerInfo { Endpoint = string.Empty, Application = application ?? "OfficeLine", DataSet = mandant.DatasetName });
        }
    }
}

namespace Sagede.OfficeLine.Shared.DataAccess
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_SharedDataAccess
    {
    }
}

namespace Sagede.OfficeLine.Shared.Workflows
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_SharedWorkflows
    {
    }
}

namespace Sagede.OfficeLine.ControlCenter.Shared
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_ControlCenterShared
    {
    }
}

namespace Sagede.OfficeLine.Shared.RealTimeData
{
    /// <summary>Connection information of a client for the report catalogue.</summary>
    public class OfficeLineConnectionInfo : ApplicationContext
    {
        /// <summary>Creates the information.</summary>
        public OfficeLineConnectionInfo(Sagede.OfficeLine.Engine.Mandant mandant, string applicationId, string a, string b, PartType partType)
            : base(mandant)
        {
        }
    }
}

namespace Sagede.Shared.Core.Data
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_SharedCoreData
    {
    }
}

namespace Sagede.Shared.RealTimeData.Common.Enumerations
{
    /// <summary>Simple data types of report parameters.</summary>
    public enum DataTypeSimple
    {
        /// <summary>String.</summary>
        dtstrLL = 0,

        /// <summary>Integer.</summary>
        dtstrInteger = 1,
    }

    /// <summary>Report part types.</summary>
    public enum PartType
    {
        /// <summary>Correspondence.</summary>
        Correspondence = 0,
    }
}

namespace Sagede.Shared.RealTimeData.Common.Enums
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_CommonEnums
    {
    }
}

namespace Sagede.Shared.RealTimeData.Common
{
    /// <summary>Application context of the report catalogue.</summary>
    public class ApplicationContext
    {
        internal ApplicationContext(Sagede.OfficeLine.Engine.Mandant mandant) => Mandant = mandant;

        internal Sagede.OfficeLine.Engine.Mandant Mandant { get; }
    }

    /// <summary>A country of a report.</summary>
    public class Country
    {
        /// <summary>Any country.</summary>
        public static readonly Country ANY = new Country { IntegerValue = -1 };

        public int IntegerValue { get; set; }
    }

    /// <summary>A report parameter.</summary>
    public class NamedParameter
    {
        public string Name { get; set; }
        public DataTypeSimple DataType { get; set; }
        public string Value { get; set; }
    }

    /// <summary>Report parameters.</summary>
    public class NamedParameters : IEnumerable<NamedParameter>
    {
        private readonly List<NamedParameter> _items = new List<NamedParameter>();

        /// <summary>Adds a parameter.</summary>
        public void Add(NamedParameter parameter) => _items.Add(parameter);

        /// <summary>Sets (or adds) a string parameter.</summary>
        public void SetParameter(string name, string value)
        {
            var item = _items.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            if (item == null)
            {
                _items.Add(new NamedParameter { Name = name, Value = value });
            }
            else
            {
                item.Value = value;
            }
        }

        /// <summary>Enumerates the parameters.</summary>
        public IEnumerator<NamedParameter> GetEnumerator() => _items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>A report of the catalogue.</summary>
    public class ReportPart
    {
        internal ReportPart()
        {
        }

        public Country Country { get; internal set; } = Country.ANY;

        public string Name { get; internal set; }
        public string Title { get; internal set; }
        public string PartnerId { get; internal set; }
        public string PackageId { get; internal set; }
        public string AppendToPackageId { get; internal set; }
    }

    /// <summary>The report catalogue: the reports registered in KHKDruckbelege.</summary>
    public class ReportProvider
    {
        /// <summary>The correspondence reports (filter ignored).</summary>
        public IEnumerable<ReportPart> GetCorrespondence(string filter, ApplicationContext applicationContext)
        {
            var db = applicationContext?.Mandant?.Db;
            if (db == null)
            {
                return Enumerable.Empty<ReportPart>();
            }

            return db.Rows("SELECT Report, Bezeichnung, PartnerId, LoesungId FROM KHKDruckbelege WHERE Report IS NOT NULL")
                .Select(r => new ReportPart
                {
                    Name = (string)r["Report"],
                    Title = (string)r["Bezeichnung"],
                    PartnerId = (string)r["PartnerId"],
                    PackageId = (string)r["LoesungId"],
                })
                .ToList();
        }
    }
}

namespace Sagede.Shared.ReportViewerControl
{
    /// <summary>Report viewer; there is no report server here, so printing ends with an error.</summary>
    public class ReportViewerViewModel : IDisposable
    {
        /// <summary>Raised when printing fails.</summary>
        public event EventHandler<EventArgs<Exception>> OnError;

        public string ReportName { get; set; }
        public NamedParameters ReportNamedParameters { get; set; }
        public bool WaitForPrintCommand { get; set; }
        public bool HasErrors { get; private set; }
        public bool Printed { get; private set; }
        public bool ReadyForPrinting { get; private set; } = true;

        public bool Printing { get; private set; }

        /// <summary>Prints the report set up in the properties.</summary>
        public void PrintReport() => Fail(ReportName);

        /// <summary>Prints a report from a report server.</summary>
        public void PrintReport(string endpoint, string user, SecureString password, string applicationId, string key, NamedParameters namedParameters, string language)
        {
            ReportName = key;
            ReportNamedParameters = namedParameters;
            Fail(key);
        }

        /// <summary>Releases the viewer.</summary>
        public void Dispose()
        {
        }

        private void Fail(string report)
        {
            Printing = false;
            HasErrors = true;
            OnError?.Invoke(this, new EventArgs<Exception>(new InvalidOperationException($"No report server is available to print '{report}'.")));
        }
    }
}

namespace Sagede.Shared.ReportViewerControl.Types
{
    /// <summary>Anchor so that the namespace exists.</summary>
    public static class _Placeholder_ReportViewerTypes
    {
    }
}
