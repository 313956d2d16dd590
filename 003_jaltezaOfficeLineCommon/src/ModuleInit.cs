/*
 * Binds this assembly's interfaces to their implementations in the IoC container and adds one
 * mapping for import definitions. InitializeComposition reads the registrar's data access
 * namespace once and passes it to GetConcreteDataAccessType for each repository whose class
 * depends on the database layer; every other interface is bound straight to a fixed class. The
 * import services are each registered under two interfaces, the local one and the shared model
 * one, so both resolve to the same class. InitializeModuleMappingProfile only defines how the
 * stored encoding name becomes an Encoding.
 */
using System;
using jalteza.Common.Composition;
using jalteza.Common.GPSR.Data;
using jalteza.Common.Import.Data;
using jalteza.Common.Mapping;
using jalteza.Common.Utilities;
using jalteza.OfficeLine.Common.Client;
using jalteza.OfficeLine.Common.Data;
using jalteza.OfficeLine.Common.Documents;
using jalteza.OfficeLine.Common.Financial;
using jalteza.OfficeLine.Common.Financial.Data;
using jalteza.OfficeLine.Common.GPSR.Data;
using jalteza.OfficeLine.Common.Import;
using jalteza.OfficeLine.Common.Import.Data;
using jalteza.OfficeLine.Common.Printing;
using jalteza.OfficeLine.Common.Printing.Data;

namespace jalteza.OfficeLine.Common
{
    /// <summary>
    /// Registers the types of this assembly with the IoC container; abstract repositories are
    /// bound to their subclass in the data access namespace (e.g. Sql.SqlPrintingRepository).
    /// </summary>
    internal class ModuleInit : IModuleInit, IModuleMappingProfileInit
    {
        public void InitializeComposition(IModuleRegistrar registrar)
        {
            // The same value serves as the sub-namespace and as the class-name prefix of each
            // looked-up repository, so it must match both the folder namespace and the class
            // names.
            string dataAccessNamespace = registrar.DataAccessNamespace;

            // Each database-specific binding goes through the name lookup; a namespace value with
            // no matching subclass yields a null type here.
            registrar.RegisterType(typeof(IAccountingRepository), GetConcreteDataAccessType(typeof(AccountingRepository), dataAccessNamespace));
            registrar.RegisterType<ICustomerRepository, CustomerRepository>();
            registrar.RegisterType<ILastCreatedKtoSuffixRepository, LastCreatedKtoSuffixRepository>();
            registrar.RegisterType<ITaxClassRepository, TaxClassRepository>();
            registrar.RegisterType<IDeliveryThresholdRepository, DeliveryThresholdRepository>();
            registrar.RegisterType<IAdditionRepository, AdditionRepository>();
            registrar.RegisterType<ITaxManager, TaxManager>();
            registrar.RegisterType<IClientDetailsProvider, ClientDetailsProvider>();
            registrar.RegisterType<IErpTranslationService, TranslationService>();

            // Open invoice balancing: the balancing logic, its offset engine and the
            // database-specific repository of balance items.
            registrar.RegisterType<IOpenInvoiceBalancing, OpenInvoiceBalancing>();
            registrar.RegisterType<IOffsetEngine, OfficeLineOffsetEngine>();
            registrar.RegisterType(typeof(IOpenInvoiceBalanceItemRepository), GetConcreteDataAccessType(typeof(OpenInvoiceBalanceItemRepository), dataAccessNamespace));

            // Printing: three database-specific repositories, then fixed classes for print
            // records, reports and the separate purchase (Ek) and sales (Vk) PDF exports.
            registrar.RegisterType(typeof(IPrintingRepository), GetConcreteDataAccessType(typeof(PrintingRepository), dataAccessNamespace));
            registrar.RegisterType(typeof(IDocumentRepository), GetConcreteDataAccessType(typeof(DocumentRepository), dataAccessNamespace));
            registrar.RegisterType(typeof(IPrinterSettingsRepository), GetConcreteDataAccessType(typeof(PrinterSettingsRepository), dataAccessNamespace));
            registrar.RegisterType<IDocumentPrintRecordRepository, DocumentPrintRecordRepository>();
            registrar.RegisterType<IReportRepository, ReportRepository>();
            registrar.RegisterType<IDocumentPdfExportEk, DocumentPdfExportEk>();
            registrar.RegisterType<IDocumentPdfExportVk, DocumentPdfExportVk>();

            registrar.RegisterType<IGpsrAddressRepository, GpsrAddressRepository>();

            // Each import class is registered twice, under this assembly's interface and under the
            // jalteza.Common.Import.Models one, so callers of either get the same implementation.
            registrar.RegisterType<Import.IAccountImport, AccountImport>();
            registrar.RegisterType<jalteza.Common.Import.Models.IAccountImport, AccountImport>();
            registrar.RegisterType<Import.IPurchaseDocumentImport, PurchaseDocumentImport>();
            registrar.RegisterType<jalteza.Common.Import.Models.IPurchaseDocumentImport, PurchaseDocumentImport>();
            registrar.RegisterType<ISalesDocumentImport, SalesDocumentImport>();
            registrar.RegisterType<jalteza.Common.Import.Models.ISalesDocumentImport, SalesDocumentImport>();
            registrar.RegisterType<IImportDefinitionRepository, ImportDefinitionRepository>();
            registrar.RegisterType<IImportSupplierRepository, ImportSupplierRepository>();
            registrar.RegisterType(typeof(IImportAccountRepository), GetConcreteDataAccessType(typeof(ImportAccountRepository), dataAccessNamespace));
            registrar.RegisterType(typeof(IImportSalesDocumentRepository), GetConcreteDataAccessType(typeof(ImportSalesDocumentRepository), dataAccessNamespace));
            registrar.RegisterType(typeof(IImportPurchaseDocumentRepository), GetConcreteDataAccessType(typeof(ImportPurchaseDocumentRepository), dataAccessNamespace));
        }

        /// <summary>
        /// The encoding name stored with an import definition becomes its <see cref="System.Text.Encoding"/>
        /// (none when empty); the other members map by name.
        /// </summary>
        public void InitializeModuleMappingProfile(ModuleProfile moduleProfile)
        {
            // Surrounding blanks are trimmed, so "utf-8 " becomes the UTF-8 encoding and "   "
            // becomes null; a name Encoding.GetEncoding does not know throws an ArgumentException
            // during mapping.
            moduleProfile.CreateMap<Import.Entities.ImportDefinition, jalteza.Common.Import.Models.ImportDefinition>()
                .ForMember(d => d.Encoding, o => o.MapFrom(s => string.IsNullOrWhiteSpace(s.Encoding) ? null : System.Text.Encoding.GetEncoding(s.Encoding.Trim())));
        }

        /// <summary>
        /// The subclass of this assembly in the data access namespace below the base type's,
        /// named with the namespace as prefix (e.g. Data.Sql.SqlAccountingRepository); null when
        /// there is none.
        /// </summary>
        private static Type GetConcreteDataAccessType(Type baseType, string dataAccessNamespace)
        {
            // With base type X.Data.PrintingRepository and namespace "Sql" the name is
            // "X.Data.Sql.SqlPrintingRepository"; the lookup ignores case, returns null rather
            // than throwing, and, as no assembly is named, searches only the executing assembly
            // and mscorlib.
            return Type.GetType(baseType.Namespace + "." + dataAccessNamespace + "." + dataAccessNamespace + baseType.Name, false, true);
        }
    }
}
