// Stands in for the ERP SDK (Sagede.OfficeLine.Shared*, Sagede.Shared.*): shared value objects, report catalogue, report viewer
// (which prints a blank one-page placeholder PDF: the ERP's report engine is a host part and not rebuilt).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security;
using System.Text;
using Sagede.Core.Tools;
using Sagede.Shared.RealTimeData.Common;
using Sagede.Shared.RealTimeData.Common.Enumerations;

namespace Sagede.OfficeLine.Shared
{
    /// <summary>Account types of the ERP (only the alias target of the add-on).</summary>
    public enum AccountTypes
    {
        Debitor = 0,
        Kreditor = 1,
    }

    /// <summary>Base of the ERP's exceptions.</summary>
    public class OfficeLineException : Exception
    {
        public OfficeLineException(string message)
            : base(message)
        {
        }
    }

    public class ErrorItem
    {
        internal ErrorItem(string description) => Description = description;

        internal string Description { get; }
    }

    /// <summary>Base of the stand-in's lists: enumerates the items it holds.</summary>
    public abstract class StandInCollection<T> : IEnumerable<T>
    {
        internal readonly List<T> Items = new List<T>();

        internal StandInCollection()
        {
        }

        public IEnumerator<T> GetEnumerator() => Items.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        internal T Append(T item)
        {
            Items.Add(item);
            return item;
        }
    }

    public class ErrorCollection : StandInCollection<ErrorItem>
    {
        public int Count => Items.Count;

        public int NumberOfErrors => Items.Count;

        /// <summary>All texts, one per line.</summary>
        public string GetDescriptionSummary() => string.Join(Environment.NewLine, Items.Select(i => i.Description));

        internal void Add(string description) => Items.Add(new ErrorItem(description));

        internal void Clear() => Items.Clear();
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

    public struct PeriodenWert : IEquatable<PeriodenWert>
    {
        /// <summary>No period (failure sentinel).</summary>
        public static readonly PeriodenWert Empty = default(PeriodenWert);

        public int Value { get; set; }
        public short Jahr { get; set; }

        public static bool operator ==(PeriodenWert a, PeriodenWert b) => a.Equals(b);
        public static bool operator !=(PeriodenWert a, PeriodenWert b) => !a.Equals(b);

        public bool Equals(PeriodenWert other) => Value == other.Value && Jahr == other.Jahr;
        public override bool Equals(object obj) => obj is PeriodenWert other && Equals(other);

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

    public class ApplicationInfoExt
    {
        internal ApplicationInfoExt(ServerInfo serverInfo) => ServerInfo = serverInfo;

        public ServerInfo ServerInfo { get; }
    }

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
        dtstrLL = 0,
        dtstrInteger = 1,
    }

    public enum PartType
    {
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
        public static readonly Country ANY = new Country { IntegerValue = -1 };

        public int IntegerValue { get; set; }
    }

    public class NamedParameter
    {
        public string Name { get; set; }
        public DataTypeSimple DataType { get; set; }
        public string Value { get; set; }
    }

    public class NamedParameters : IEnumerable<NamedParameter>
    {
        private readonly List<NamedParameter> _items = new List<NamedParameter>();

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
    /// <summary>
    /// Report viewer; there is no report engine here, so printing writes a blank one-page placeholder PDF
    /// into the file that the named parameter <c>$StandardPrinter</c> points at (a file URI).
    /// </summary>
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

        /// <summary>Prints the report set up in the properties (the placeholder PDF to the standard printer's file).</summary>
        public void PrintReport()
        {
            var printer = ReportNamedParameters?.FirstOrDefault(p => string.Equals(p.Name, "$StandardPrinter", StringComparison.OrdinalIgnoreCase))?.Value;
            if (string.IsNullOrEmpty(printer))
            {
                Fail(ReportName);
                return;
            }

            File.WriteAllBytes(new Uri(printer).LocalPath, BlankPdf());
            Printed = true;
        }

        /// <summary>Prints a report from a report server (at once unless <see cref="WaitForPrintCommand"/> is set).</summary>
        public void PrintReport(string endpoint, string user, SecureString password, string applicationId, string key, NamedParameters namedParameters, string language)
        {
            ReportName = key;
            ReportNamedParameters = namedParameters;
            if (!WaitForPrintCommand)
            {
                PrintReport();
            }
        }

        public void Dispose()
        {
        }

        private void Fail(string report)
        {
            Printing = false;
            HasErrors = true;
            OnError?.Invoke(this, new EventArgs<Exception>(new InvalidOperationException($"No standard printer is set to print '{report}'.")));
        }

        // A minimal valid PDF: catalogue, page tree and one empty A4 page, with the cross-reference table.
        private static byte[] BlankPdf()
        {
            var objects = new[] { "<< /Type /Catalog /Pages 2 0 R >>", "<< /Type /Pages /Kids [3 0 R] /Count 1 >>", "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << >> >>" };
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Length; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }

            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
            offsets.ForEach(offset => pdf.Append($"{offset:D10} 00000 n \n"));
            pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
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
