/*
 * Gives typed, read-only access to per-client configuration values, grouped into one module object
 * per functional area, all reading through a single abstract GetProperty lookup that a derived
 * manager implements. The base constructor builds every module object up front and passes itself
 * in, so the nested classes can call the protected lookup and reach the private email profile
 * repository. Each mail-capable module derives from a shared base that packs its SMTP and
 * notification getters into a Settings object. Those modules load their email profile lazily: the
 * first SMTP getter reads a profile id, fetches the profile once and caches it for that module
 * instance. A static helper converts raw stored values, splitting strings into arrays and retrying
 * float, double and decimal with invariant-culture parsing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalteza.Common.Accounting;
using jalteza.Common.Events;
using jalteza.Common.Mail;

namespace jalteza.Common
{
    /// <summary>
    /// Keeps this class hidden from COM clients even when the assembly as a whole is marked
    /// COM-visible.
    /// </summary>
    [System.Runtime.InteropServices.ComVisible(false)]
    public abstract class ClientPropertyManager
    {
        /// <summary>
        /// Only the nested module classes read this, inside their LoadEmailProfile methods. It is
        /// assigned only by the two-argument constructor, so a manager built through the
        /// parameterless constructor must not have a non-zero email profile id configured for any
        /// module whose profile gets loaded.
        /// </summary>
        private readonly IEmailProfileRepository _emailProfileRepository;
        /// <summary>
        /// Module objects are created once in the parameterless constructor and hold a back
        /// reference to this manager. The public setters let callers replace a module object, and
        /// the replacement then serves all later reads through that property.
        /// </summary>
        public PlattformProperties Plattform { get; set; }
        public EbayProperties Ebay { get; set; }
        public WebshopProperties Webshop { get; set; }
        public AmazonProperties Amazon { get; set; }
        public PspProperties Psp { get; set; }
        public MailmanagementProperties Mailmanagement { get; set; }
        public MotorsProperties Motors { get; set; }
        public LogisticProperties Logistic { get; set; }
        public ShopsystemBackOfficeProperties ShopsystemBackOffice { get; set; }
        public EtikettendruckProperties Etikettendruck { get; set; }
        public RakutenProperties Rakuten { get; set; }
        public MeinPaketProperties MeinPaket { get; set; }
        public TelesalesProperties Telesales { get; set; }
        public PrintingProperties Printing { get; set; }
        /// <summary>
        /// Set only by the two-argument constructor and get-only afterwards. A manager created
        /// through the parameterless constructor leaves it null, so derived code that reads it must
        /// come in through the two-argument path.
        /// </summary>
        protected IClientContext ClientContext { get; }

        /// <summary>
        /// Stellt ein PropertyManagement auf Basis des IClientContext bereit.
        /// </summary>
        /// <param name="clientContext">Die Clientcontext die verwendet werden soll.</param>
        /// <param name="emailProfileRepository">Repository zur Beschaffung appgewerter Mail-Einstellungen,</param>
        protected ClientPropertyManager(IClientContext clientContext, IEmailProfileRepository emailProfileRepository) : this()
        {
            // The chained this() call has already run, so every module object exists before the
            // context and repository are stored. That is fine because no module reads from the
            // manager while it is being constructed; the lazy profile loaders run later, on first
            // access, when the repository field is already set.
            ClientContext = clientContext;
            _emailProfileRepository = emailProfileRepository;
        }

        /// <summary>
        /// Builds one object per module and nothing else. Module constructors only store the
        /// manager reference and create Lazy wrappers. They must stay free of property reads,
        /// because at this point the constructor body of a derived manager has not run, so
        /// GetProperty could see uninitialized derived state.
        /// </summary>
        protected ClientPropertyManager()
        {
            // Passing this hands each module a reference to a partly constructed manager. That is
            // only acceptable as long as the module constructor just stores the reference and does
            // not call GetProperty or DoesPropertyExists right away.
            this.Plattform = new PlattformProperties(this);
            this.Ebay = new EbayProperties(this);
            this.Webshop = new WebshopProperties(this);
            this.Amazon = new AmazonProperties(this);
            this.Psp = new PspProperties(this);
            this.Mailmanagement = new MailmanagementProperties(this);
            this.Motors = new MotorsProperties(this);
            this.Logistic = new LogisticProperties(this);
            this.ShopsystemBackOffice = new ShopsystemBackOfficeProperties(this);
            this.Etikettendruck = new EtikettendruckProperties(this);
            this.Rakuten = new RakutenProperties(this);
            this.MeinPaket = new MeinPaketProperties(this);
            this.Telesales = new TelesalesProperties(this);
            // After this line every module property is non-null. Callers can therefore dereference
            // any module without a null check, unless they later assign null through a public
            // setter.
            this.Printing = new PrintingProperties(this);
        }

        /// <summary>
        /// Ruft einen Klosntantenwert ab.
        /// </summary>
        /// <typeparam name="T">Der Rückgabetyp</typeparam>
        /// <param name="clientProperty">Name der Konstante die abgerufen wird.</param>
        /// <param name="defaultValue">Default-Wert der bei Abrufen der Konstante zurückgegeben werden soll.</param>
        protected abstract T GetProperty<T>(ClientProperty clientProperty, T defaultValue);

        /// <summary>
        /// Prüft ob eine Property existiert.
        /// </summary>
        /// <param name="clientProperty">Der Name der Property die geprüft werden soll.</param>
        /// <returns>Ob die Property existiert.</returns>
        public virtual bool DoesPropertyExists(ClientProperty clientProperty)
        {
            // In the base class the answer is true for every property. The lazy "use email
            // profile" flags in the Ebay, Psp, Motors, Rakuten, MeinPaket and Amazon modules are
            // therefore true unless a derived manager overrides this. In that case those modules
            // behave exactly like the Plattform module and go straight to reading the profile id.
            return true;
        }

        /// <summary>
        /// Gets the endpoint for the jalteza license service.
        /// </summary>
        public string LicenseServicePath
        {
            // Falls back to a fixed local endpoint when no value is stored for the client. Callers
            // therefore always receive a non-null string unless the derived lookup itself returns
            // null.
            get { return GetProperty<string>(ClientProperty.LicenseHandlerEndpoint, "http://localhost:8080"); }
        }

        /// <summary>
        /// Castet einen Wert für eine Konstante auf einen definierten Typ.
        /// </summary>
        /// <typeparam name="T">Der Zieltyp.</typeparam>
        /// <param name="value">Der Wert.</param>
        protected static T CastPropertyValue<T>(ref object value)
        {
            // First branch: a stored string that must become an array. The element type of T is
            // passed to Converter.SplitStringIntoValueArray together with the string, and the
            // result replaces value. Because value is passed by ref, the caller's variable holds
            // the converted array afterwards, even if the later conversion throws.
            if ((value is string) && typeof(T).IsArray)
            {
                // For T = string[] the element type is string. For T = int[] it is int, so the
                // helper receives the target element type rather than the array type.
                value = Converter.SplitStringIntoValueArray(typeof(T).GetElementType(), value as string);
            }
            else if ((value is string) && Converter.IsNumberWithDigits(typeof(T)))
            {
                // Second branch: a stored string headed for a type that
                // Converter.IsNumberWithDigits accepts. The string is replaced by the output of
                // Converter.EnsureCurrentCultureNumberFormat before the generic conversion runs.
                // Non-string values, and strings headed for other types, reach the conversion
                // unchanged.
                value = Converter.EnsureCurrentCultureNumberFormat(value as string);
            }

            // The VisualBasic runtime conversion is tried first. Only an InvalidCastException
            // leads to a second attempt; any other exception type propagates to the caller
            // unchanged.
            try
            {
                // Converts the possibly rewritten value to T. This relies on the VisualBasic
                // runtime conversion rules, which differ from a plain C# cast: for example, they
                // convert strings to numbers and booleans instead of failing outright.
                return Microsoft.VisualBasic.CompilerServices.Conversions.ToGenericParameter<T>(value);
            }
            catch (InvalidCastException) // DecimalValues werden als Strings (mit Punkt als Trennzeichen gespeichert) daher führt Conversions.ToGenericParameter > T = Single und Value = "1.23" zu einer InvalidCastException
            {

                // The fallback only handles the three floating-point target types. For them the
                // value is parsed with the invariant culture, where the period is the decimal
                // separator.
                var type = typeof(T);
                if (type == typeof(float))
                {
                    // Example: with T = float and value "1.23", if the generic conversion threw,
                    // Convert.ToSingle with the invariant culture returns 1.23f. The double boxing
                    // through object is needed because C# cannot cast a float straight to an
                    // unconstrained T.
                    return (T)(object)Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                
                if (type == typeof(double))
                {
                    return (T)(object)Convert.ToDouble(value, System.Globalization.CultureInfo.InvariantCulture);
                }

                if (type == typeof(decimal))
                {
                    return (T)(object)Convert.ToDecimal(value, System.Globalization.CultureInfo.InvariantCulture);
                }

                // Every other target type, including int, bool, enums and arrays, rethrows the
                // original InvalidCastException. The bare throw keeps its original stack trace, so
                // the caller sees where the VisualBasic conversion failed.
                throw; //InvalidCastException werfen, da wir nicht wissen warum Conversions.ToGenericParameter eine nicht castet.
            }
        }

        /// <summary>
        /// Base for every module group. It only holds the back reference to the manager; nested
        /// placement lets derived modules call the manager's protected GetProperty and read its
        /// private repository field.
        /// </summary>
        public abstract class ModuleProperties
        {
            /// <summary>
            /// Shared by all derived modules and set once in the constructor, so a module always
            /// reads from the manager that created it.
            /// </summary>
            protected readonly ClientPropertyManager PropertyManager;

            protected ModuleProperties(ClientPropertyManager propertyManager)
            {
                PropertyManager = propertyManager;
            }

            /// <summary>
            /// Turns a configured value into null when it equals the given default. The lookup
            /// receives the same default, so a missing setting and a setting stored as exactly the
            /// default both come back as null; the two cases cannot be told apart.
            /// </summary>
            protected T? GetPropertyValueOrNullIfDefault<T>(ClientProperty clientProperty, T defaultValue = default(T))
                where T : struct
            {
                // The default is passed into the lookup, so a derived GetProperty that returns the
                // default for missing entries feeds directly into the null check below.
                var value = PropertyManager.GetProperty(clientProperty, defaultValue);
                // Uses the struct's own Equals. Example with T = int and the default 0: a stored 0
                // or a missing entry gives null, while a stored 7 gives 7 wrapped in an int?.
                if (!value.Equals(defaultValue))
                {
                    return value;
                }

                // Reached only when the value equals the default. Callers should treat null as
                // "not configured".
                return null;
            }
        }

        /// <summary>
        /// Shared shape for modules that can send mail. Subclasses answer each SMTP and
        /// notification getter, and GetMailSettings combines them. Every subclass in this file
        /// backs its SMTP getters with an email profile loaded lazily from the repository, and
        /// reads its notification settings directly through GetProperty.
        /// </summary>
        public abstract class MailProvidingModuleProperties : ModuleProperties
        {
            protected MailProvidingModuleProperties(ClientPropertyManager propertyManager) : base(propertyManager) {}

            /// <summary>
            /// Gets the configured SMTP server 
            /// </summary>
            /// <returns>String containing the name of the server</returns>
            public abstract string SmtpServer { get; }

            /// <summary>
            /// Gets the configured SMTP authentication flag
            /// </summary>
            /// <returns>The flag</returns>
            public abstract bool SmtpAuthentication { get; }

            /// <summary>
            /// Gets the configured Ssl flag
            /// </summary>
            /// <returns>The flag</returns>
            public abstract bool EnableSsl { get; }

            /// <summary>
            /// Gets the configured SMTP bcc address 
            /// </summary>
            /// <returns>String containing the address</returns>
            public abstract string SmtpBccAddress { get; }

            /// <summary>
            /// Gets the configured SMTP password 
            /// </summary>
            /// <returns>String containing the password</returns>
            public abstract string SmtpPassword { get; }

            /// <summary>
            /// Gets the configured SMTP sender 
            /// </summary>
            /// <returns>String containing the sender</returns>
            public abstract string SmtpSender { get; }

            /// <summary>
            /// Gets the configured SMTP port 
            /// </summary>
            /// <returns>The configured port</returns>
            public abstract int SmtpPort { get; }

            /// <summary>
            /// Gets the configured SMTP sender address 
            /// </summary>
            /// <returns>String containing the sender address</returns>
            public abstract string SmtpSenderAddress { get; }


            /// <summary>
            /// Gets the configured SMTP username 
            /// </summary>
            /// <returns>String containing the username</returns>
            public abstract string SmptUsername { get; }

            /// <summary>
            /// Gets the configured notification receiver
            /// </summary>
            /// <returns>String containing the receiver</returns>
            public abstract string NotificationRecipient { get; }

            /// <summary>
            /// Gets the configured notification code
            /// </summary>
            /// <returns>a value of EventLogMailSeverityCode containing the notification code</returns>
            public abstract EventLogMailSeverityCode NotificationCode { get; }

            /// <summary>
            /// Gets the mail settings.
            /// </summary>
            public virtual Settings GetMailSettings()
            {
                // Reads every abstract getter once to build the Settings object: the eight
                // constructor arguments first, then port, SSL flag and display name through the
                // initializer. For a profile-backed module, the first of these reads triggers the
                // lazy profile load, and the remaining reads use the cached profile. The Settings
                // member is named EnbableSsl and is used as it stands.
                return new Settings(NotificationCode, SmtpSenderAddress, SmtpServer, NotificationRecipient,
                    SmtpBccAddress, SmptUsername, SmtpPassword, SmtpAuthentication)
                {
                    Port = SmtpPort,
                    EnbableSsl = EnableSsl,
                    SenderDisplayName = SmtpSender
                };
            }
        }

        /// <summary>
        /// Settings for the core platform module. Its SMTP getters come from the email profile
        /// whose id is stored under ModulePlattformEmailProfileEventLog, with no existence check
        /// first. The remaining getters are plain typed reads with a default for each.
        /// </summary>
        public class PlattformProperties : MailProvidingModuleProperties
        {
            /// <summary>
            /// Caches the profile for the lifetime of this module object. The factory runs at most
            /// once, so later changes to the stored profile id or to the profile itself are not
            /// seen by this instance. If the factory throws, the default Lazy mode caches that
            /// exception and rethrows it on every later access.
            /// </summary>
            private readonly Lazy<EmailProfile> _emailProfileLazy;

            public PlattformProperties(ClientPropertyManager propertyManager)
                : base(propertyManager)
            {
                // Only the factory is stored here; nothing is read until the first getter touches
                // Value. This keeps the constructor free of lookups, which the manager constructor
                // depends on.
                _emailProfileLazy = new Lazy<EmailProfile>(LoadEmailProfile);
            }

            /// <summary>
            /// Gets the event-log email profile for this module. An id of 0, whether missing or
            /// stored, means no profile, and the method returns null without touching the
            /// repository.
            /// </summary>
            private EmailProfile LoadEmailProfile()
            {
                // Type inference makes this GetProperty<int>, with 0 as the default. A derived
                // lookup that stores the id as a string relies on its own conversion to produce
                // the int.
                var emailProfileId = PropertyManager.GetProperty(ClientProperty.ModulePlattformEmailProfileEventLog, 0);
                // Zero is the "not configured" sentinel here. Negative ids are not filtered and go
                // to the repository like any other non-zero value.
                if (emailProfileId == 0)
                {
                    return null;
                }

                // Reaches the manager's private repository field, which is allowed because this
                // class is nested inside the manager. The repository result is returned as is, so
                // a null from Get behaves the same as having no profile.
                return PropertyManager._emailProfileRepository.Get(emailProfileId);
            }

            public string ClientName
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformClientName, null); }
            }
            
            public override string SmtpServer
            {
                // With no profile, every string getter below returns null, because the
                // null-conditional operator stops at the missing profile.
                get { return _emailProfileLazy.Value?.SmtpServer; } 
            }

            public override int SmtpPort 
            {
                // Port 25 is used when there is no profile. Example: with a profile id of 0,
                // SmtpPort returns 25; with a loaded profile, the profile's own port is returned
                // unchanged.
                get { return _emailProfileLazy.Value?.SmtpPort ?? 25; } 
            }

            public override bool EnableSsl
            {
                // SSL is off unless a loaded profile turns it on.
                get { return _emailProfileLazy.Value?.SslActive ?? false; } 
            }

            public override bool SmtpAuthentication
            {
                // Authentication is off unless a loaded profile turns it on. UseAuthentification
                // is the profile member's name as it stands.
                get { return _emailProfileLazy.Value?.UseAuthentification ?? false; } 
            }

            public override string SmptUsername 
            {
                get { return _emailProfileLazy.Value?.UserName; }
            }

            public override string SmtpPassword
            {
                get { return _emailProfileLazy.Value?.Password; } 
            }

            public override string SmtpSender 
            {
                get { return _emailProfileLazy.Value?.SenderDisplayName; }
            }

            public override string SmtpSenderAddress 
            {
                get { return _emailProfileLazy.Value?.SenderAddress; }
            }

            public override string SmtpBccAddress
            {
                // Joins the profile's BCC list with semicolons. Example: ["one", "two"] becomes
                // "one;two". With no profile, or a profile whose list is null, it joins an empty
                // array and returns an empty string, not null.
                get { return string.Join(";", _emailProfileLazy.Value?.BccAddresses ?? new string[0]); } 
            }

            public override EventLogMailSeverityCode NotificationCode
            {
                // Read straight from configuration, independent of the profile, and NoMail when
                // unset. The conversion to the enum type is left to the derived GetProperty.
                get { return PropertyManager.GetProperty<EventLogMailSeverityCode>(ClientProperty.ModulePlattformNotificationCode, EventLogMailSeverityCode.NoMail); }
            }

            public override string NotificationRecipient
            {
                // The recipient also comes straight from configuration rather than from the email
                // profile, so it can be set even when no profile is configured, and the other way
                // round.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformNotificationRecipient, null); }
            }

            public bool DecomposePartsListsOnEmails
            {
                // Stored as a short and turned into a flag with Convert.ToBoolean: 0 gives false,
                // and any other value, for example 1 or -1, gives true.
                get { return Convert.ToBoolean(PropertyManager.GetProperty<short>(ClientProperty.ModulePlattformDecomposePartsListsOnEmails, 0)); }
            }

            public int MaxEmailsPerBatch
            {
                // Falls back to 250 when the client has no value stored.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformMaxEmailsPerBatch, 250); }
            }

            public string EasyLogDailyClosingImportPath
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformEasyLogDailyClosingImportPath, null); }
            }

            public string EasyLogDailyClosingArchivePath
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformEasyLogDailyClosingArchivePath, null); }
            }

            /// <summary>
            /// Returns the value of the "Zahlungsbedingung, die zur Unterdrückung der Teillieferung führt" property as a string array
            /// </summary>
            public string[] NoPartialShipmentPaymentConditions
            {
                // Asks the lookup for string[] directly. Splitting a stored string into items
                // depends on the derived GetProperty, for example through CastPropertyValue's
                // array branch. The default is a fresh empty array on each call, so callers may
                // enumerate the result without a null check.
                get { return PropertyManager.GetProperty<string[]>(ClientProperty.ModulePlattformNoPartialShipmentPaymentCondition, new string[0]); }
            }

            /// <summary>
            /// Returns the prepaid payment conditions as a string array
            /// </summary>
            public string[] PrepaidPaymentConditions
            {
                // Same contract as the other string-array settings: an empty array when unset,
                // never null from the default path.
                get { return PropertyManager.GetProperty<string[]>(ClientProperty.ModulePlattformPrepaidPaymentConditions, new string[0]); }
            }

            /// <summary>
            /// Returns the pickup payment conditions as a string array
            /// </summary>
            public string[] PickupPaymentConditions
            {
                get { return PropertyManager.GetProperty<string[]>(ClientProperty.ModulePlattformPickupPaymentConditions, new string[0]); }
            }

            /// <summary>
            /// Returns the value of the "Teilzahlungsbetrag" property
            /// </summary>
            public decimal PartialPaymentAmount
            {
                // Defaults to zero when unset. Whether a stored text such as "1.50" parses depends
                // on the derived lookup's number handling.
                get { return PropertyManager.GetProperty<decimal>(ClientProperty.ModulePlattformPartialPaymentAmount, 0m); }
            }

            /// <summary>
            /// Returns the value of the "Standard-E-Mail-Sprache" property
            /// </summary>
            public string DefaultLanguage
            {
                // The fallback language code is a fixed one-letter string, so callers always get a
                // non-null code unless the lookup returns null.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformDefaultLanguage, "D"); }
            }

            /// <summary>
            /// Returns true if Mdepicklisten is ticked in module plattform of jalteza Administration otherwise false
            /// </summary>
            public bool WriteMdePicklingListData
            {
                // Off unless explicitly stored as true.
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePlattformMdePicklistenErstellen, false); }
            }

            /// <summary>
            /// Returns the value of the "Maximale Länge des Logs,die im Client protokolliert werden soll" property
            /// </summary>
            public int MaximumEventLogLength
            {
                // Zero is returned when unset. Callers decide what a length of zero means.
                get { return PropertyManager.GetProperty<int>(ClientProperty.MaximumEventLogLength, 0); }
            }

            public string[] ConsignableDocumentTypes
            {
                // Empty array when unset, following the same string-array contract as the
                // payment-condition lists above.
                get { return PropertyManager.GetProperty<string[]>(ClientProperty.ModulePlattformConsignableDocumentTypes, new string[0]); }
            }

            public string ConsignmentFollowupDocumentType
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformConsignmentFollowupDocumentType, null); }
            }

            public int ConsignmentPrintingProcess
            {
                // Zero when unset. Unlike MdeRestorageStockBinId and ApiPdfDruckprozess, this id
                // is not mapped to null, so callers must treat 0 as "none" themselves.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformConsignmentPrintingProcess, 0); }
            }

            public string ConsignmentInvoiceCircleFollowupDocumentType
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformConsignmentInvoiceCircleFollowupDocumentType, null); }
            }

            public int ConsignmentInvoiceCirclePrintingProcess
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformConsignmentInvoiceCirclePrintingProcess, 0); }
            }

            public bool ConsignmentManualClosingAllowed
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePlattformConsignmentManualClosingAllowed, false); }
            }

            /// <summary>
            /// Maps the unset sentinel 0 to null so callers can use HasValue. Example: a stored 12
            /// yields 12, while a stored 0 or no entry yields null. Negative values pass through
            /// unchanged.
            /// </summary>
            public int? MdeRestorageStockBinId
            {
                get
                {
                    // Explicit int type and a default of 0, which the check below relies on as the
                    // "not configured" marker.
                    var val = PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformMdeRestorageStockBinId, 0);
                    if (val != 0)
                    {
                        return val;
                    }

                    return null;
                }
            }

            public string[] MdeCancelationDocumentTypes
            {
                get { return PropertyManager.GetProperty<string[]>(ClientProperty.ModulePlattformMdeCancelationDocumentTypes, new string[0]); }
            }  

            public decimal UnderpaymentTolerance
            {
                // Type inference picks GetProperty<decimal> because of the 0.1M default, so an
                // unset tolerance is one tenth rather than zero.
                get { return PropertyManager.GetProperty(ClientProperty.ModulePlattformFiBuPrepaymentDifferenceUnderpayment, 0.1M); }
            }

            public decimal OverpaymentTolerance
            {
                // Same default of 0.1M as the underpayment tolerance. The two limits are read
                // independently, so they can be set to different values.
                get { return PropertyManager.GetProperty(ClientProperty.ModulePlattformFiBuPrepaymentDifferenceOverpayment, 0.1M); }
            }

            public bool EmailRenderTextPositionsInDocumentOverview
            {
                // The three document-overview render flags are each off unless enabled, and are
                // read independently of each other.
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePlattformEmailRenderTextPositionsInDocumentOverview, false); }
            }

            public bool RenderLongTextInDocumentOverview
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePlattformEmailRenderLongTextInDocumentOverview, false); }
            }

            public bool RenderDimensionTextInDocumentOverview
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePlattformEmailRenderDimensionTextInDocumentOverview, false); }
            }

            public int DaysToReminder1
            {
                // The three reminder day counts are read independently and each defaults to 0.
                // Nothing here checks that reminder 2 comes after reminder 1.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformReminder1Days, 0); }
            }

            public int DaysToReminder2
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformReminder2Days, 0); }
            }

            public int DaysToReminder3
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformReminder3Days, 0); }
            }

            public UnpayedOrderClosingAction UnpayedOrderClosingAction
            {
                // Stored as an int and cast to the enum. A stored number with no matching enum
                // member is not rejected by the cast; it yields an undefined enum value that
                // callers' switch statements must handle.
                get { return (UnpayedOrderClosingAction)PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformUnpayedOrderClosingAction, (int)UnpayedOrderClosingAction.NoAction); }
            }

            public string[] UnpayedOrderClosingActionPaymentConditions
            {
                // Empty array when unset, like the other string-array settings.
                get { return PropertyManager.GetProperty<string[]>(ClientProperty.ModulePlattformUnpayedOrderClosingActionPaymentConditions, new string[0]); }
            }

            public int UnpayedOrderClosingActionDays
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformUnpayedOrderClosingActionDays, 0); }
            }

            public string UnpayedOrderClosingActionReceiver
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformUnpayedOrderClosingActionReceiver, null); }
            }

            /// <summary>
            /// Same 0-to-null mapping as MdeRestorageStockBinId. This profile id is only read here
            /// and is not used by LoadEmailProfile, which reads
            /// ModulePlattformEmailProfileEventLog.
            /// </summary>
            public int? UnpayedOrderClosingActionEmailProfileId
            {
                get
                {
                    var val = PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformEmailProfileClosingAction, 0);
                    if (val != 0)
                    {
                        return val;
                    }

                    return null;
                }
            }

            public string TrackingLink
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformTrackinglink, null); }
            }

            /// <summary>
            /// Returns null for 0 and the stored id otherwise. Negative values are kept, unlike
            /// ApiPdfDruckprozess further down.
            /// </summary>
            public int? PaymentDifferenceAdditionId
            {
                get
                {
                    var val = PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformPaymentDifferenceAdditionId, 0);
                    if (val != 0)
                    {
                        return val;
                    }

                    return null;
                }
            }

            public string CustomStockBinField
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlatformCustomStockBinField, null); }
            }

            public bool UseOssProcedure
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePlatformUseOssProcedure, false); }
            }

            public bool PdfInXInvoice
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePlattformPdfInXInvoice, false); }
            }

            /// <summary>
            /// Treats only positive ids as configured. Example: 5 yields 5, while 0, -1 or an unset
            /// entry yield null. This check is stricter than the != 0 checks used for the other
            /// nullable ids in this class.
            /// </summary>
            public int? ApiPdfDruckprozess
            {
                get
                {
                    var processId = PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformApiPdfDruckprozess, 0);
                    // The cast to int? is needed so that both branches of the conditional share
                    // one nullable type.
                    return processId > 0 ? processId : (int?) null;
                }
            }

            public bool ApiMemoVorneEinfuegen
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePlattformApiMemoVorneEinfuegen, false); }
            }

            public string ApiAuftragsstornoBelegart
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformApiAuftragsstornoBelegart, null); }
            }

            public string LicenseServerCustomerNumber
            {
                // The three license-server credentials default to an empty string rather than
                // null, so callers can call string methods on them directly.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformLicenseServerCustomerNumber, string.Empty); }
            }

            public string LicenseServerUserName
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformLicenseServerUserName, string.Empty); }
            }

            public string LicenseServerPassword
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformLicenseServerPassword, string.Empty); }
            }

            public bool UseLegacyLicenseService
            {
                // Off unless enabled. It is read separately from the license credentials, so the
                // two can be set independently.
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePlattformUseLegacyLicenseService, false); }
            }

            public int BookingAssignmentSearchForInvoiceDocumentDateLookBackDays
            {
                // Defaults to 360 when unset.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformBookingAssignmentSearchForInvoiceDocumentDateLookBackDays, 360); }
            }

            public string OpenInvoiceExcludedCustomerGroups
            {
                // Returned as one raw string; nothing in this class splits it into separate
                // groups. The Psp module's OpenInvoiceExcludedCustomergroups points callers here.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformOpenInvoiceExcludedCustomerGroups, string.Empty); }
            }
            /// <summary>
            /// Gets the configured link to Picture 1
            /// </summary>
            public string Bild1Link
            {
                // The 24 picture link getters that follow all work the same way: each reads its
                // own numbered key and returns null when nothing is stored. They are independent
                // entries, so a gap in the numbering, such as links 1 and 3 set with 2 missing, is
                // possible.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild1Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 2
            /// </summary>
            public string Bild2Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild2Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 3
            /// </summary>
            public string Bild3Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild3Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 4
            /// </summary>
            public string Bild4Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild4Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 5
            /// </summary>
            public string Bild5Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild5Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 6
            /// </summary>
            public string Bild6Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild6Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 7
            /// </summary>
            public string Bild7Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild7Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 8
            /// </summary>
            public string Bild8Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild8Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 9
            /// </summary>
            public string Bild9Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild9Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 10
            /// </summary>
            public string Bild10Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild10Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 11
            /// </summary>
            public string Bild11Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild11Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 12
            /// </summary>
            public string Bild12Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild12Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 13
            /// </summary>
            public string Bild13Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild13Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 14
            /// </summary>
            public string Bild14Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild14Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 15
            /// </summary>
            public string Bild15Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild15Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 16
            /// </summary>
            public string Bild16Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild16Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 17
            /// </summary>
            public string Bild17Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild17Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 18
            /// </summary>
            public string Bild18Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild18Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 19
            /// </summary>
            public string Bild19Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild19Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 20
            /// </summary>
            public string Bild20Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild20Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 21
            /// </summary>
            public string Bild21Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild21Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 22
            /// </summary>
            public string Bild22Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild22Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 23
            /// </summary>
            public string Bild23Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild23Link, null); }
            }
            /// <summary>
            /// Gets the configured link to Picture 24
            /// </summary>
            public string Bild24Link
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePlattformBild24Link, null); }
            }
        }

        /// <summary>
        /// Logistics and consignment settings. This module does not send mail, so it holds no email
        /// profile and has no Lazy fields. Every getter is a direct lookup with its own default.
        /// </summary>
        public class LogisticProperties : ModuleProperties
        {
            public LogisticProperties(ClientPropertyManager propertyManager) : base(propertyManager) {}

            public LogisticConsignmentItemHeaderField ClientConsignmentMainItemHeaderField
            {
                // The enum is stored as an int. A missing value gives ItemNumber for the main
                // header field, and any stored number is cast without a range check.
                get { return (LogisticConsignmentItemHeaderField) PropertyManager.GetProperty<int>(ClientProperty.ModuleLogisticClientConsignmentMainItemHeaderField, (int) LogisticConsignmentItemHeaderField.ItemNumber); }
            }

            public LogisticConsignmentItemHeaderField ClientConsignmentAdditionalItemHeaderField
            {
                // The additional header field defaults to None (0), so by default only the main
                // field is populated.
                get { return (LogisticConsignmentItemHeaderField) PropertyManager.GetProperty<int>(ClientProperty.ModuleLogisticClientConsignmentAdditionalItemHeaderField, (int) LogisticConsignmentItemHeaderField.None); }
            }

            public string CarryPickInventoryBookingSessionName
            {
                // The CarryPick inventory booking getters each fall back to a short fixed code or
                // name. Callers therefore always get a non-null string unless the lookup itself
                // returns null.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickInventoryBookingSessionName, "CarryPick"); }
            }

            public string CarryPickInventoryBookingAddStockBookingType
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickInventoryBookingAddStockBookingType, "ZM"); }
            }

            public string CarryPickInventoryBookingRemoveStockBookingType
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickInventoryBookingRemoveStockBookingType, "EM"); }
            }

            public string CarryPickInventoryBookingTransferStockBookingType
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickInventoryBookingTransferStockBookingType, "IU"); }
            }

            public string CarryPickWm6Endpoint
            {
                // No default endpoint: null means the endpoint has not been configured.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickWm6Endpoint, null); }
            }

            public string CarryPickWm6DefaultOrderTransportUnitType
            {
                // The Wm6 default getters return fixed fallback strings, except the replenishment
                // transport unit type, which is null when unset.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickWm6DefaultOrderTransportUnitType, "PickBox"); }
            }

            public string CarryPickWm6DefaultReplenishmentTransportUnitType
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickWm6DefaultReplenishmentTransportUnitType, null); }
            }
            
            public string CarryPickWm6DefaultAsnType
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickWm6DefaultAsnType, "Replenishment"); }
            }

            public string CarryPickWm6DefaultCustomer
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickWm6DefaultCustomer, "Default"); }
            }

            public string CarryPickWm6DefaultOrderType
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickWm6DefaultOrderType, "Standard"); }
            }

            public string CarryPickWm6MutlipleUnitOfMeasureId
            {
                // The key name and property name keep the spelling MutlipleUnitOfMeasureId as they
                // stand; renaming either would have to be done in step with the ClientProperty
                // enum and all callers.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickWm6MutlipleUnitOfMeasureId, "Pkg"); }
            }

            public string CarryPickWm6DefaultProductUnitOfMeasureTree
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulLogisticCarryPickWm6DefaultProductUnitOfMeasureTree, "Default"); }
            }

            public string CarryPickScanValidationMode
            {
                // Defaults to the text "Each". The value is returned as a raw string, not parsed
                // into an enum, so any stored text reaches callers unchanged.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogsticCarryPickScanValidationMode, "Each"); }
            }

            public string ClientConsignmentManualClosingBarcode
            {
                // The three barcode getters return null when unset, so callers must check for null
                // before comparing scanned input against them.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticClientConsignmentManualClosingBarcode, null); }
            }

            public string ClientConsignmentNewParcelBarcode
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticClientConsignmentNewParcelBarcode, null); }
            }

            public string ClientConsignmentCancelDocumentBarcode
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticClientConsignmentCancelDocumentBarcode, null); }
            }

            /// <summary>
            /// Gets a value indicating that the document should be unloaded from the working memory after the menu is closed.
            /// </summary>
            public bool ClientConsignmentUnloadDocuments
            {
                // One of the few flags in this class that default to true when unset.
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleLogisticClientConsignmentUnloadDocuments, true); }
            }

            /// <summary>
            /// Das Manuell Menge einblenden
            /// </summary>
            public decimal? ClientConsignmentManualQuantityInputQuantity
            {
                get
                {
                    // An explicit decimal type arguments means the literal 0 default is widened to
                    // 0m.
                    var quantity = PropertyManager.GetProperty<decimal>(ClientProperty.ModuleLogisticClientManualQuantityInputQuantity, 0);
                    // Zero turns into null, so callers can tell "no preset quantity" apart from a
                    // real one. Example: a stored 2.5 gives 2.5, a stored 0 gives null.
                    return quantity == 0 ? (decimal?) null : quantity;
                }
            }

            public int ErrorLabelConfiguration
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModuleLogisticErrorLabelConfiguration, 0); }
            }

            /// <summary>
            /// Gets the weight adjustment value for shipping boxes.
            /// </summary>
            public decimal ClientShippingBoxWeightAdjustmentValue
            {
                // Defaults to 1, not 0, when unset.
                get { return PropertyManager.GetProperty<decimal>(ClientProperty.ModuleLogisticClientShippingBoxWeightAdjustmentValue, 1); }
            }
            
            /// <summary>
            /// Nur das geöffnete Dokument kommisionieren.
            /// </summary>
            public bool ClientConsignmentOnlyConsignActiveDocument
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleLogisticClientConsignmentOnlyConsignActiveDocument, false); }
            }

            /// <summary>
            /// Erhält den Wert ob in der Mobilen Kommissionierung der Mitarbeiter über die Kacheln einen Beleg / Artikel etc. anspringen kann.
            /// </summary>
            public bool ClientConsignmentClickableTiles
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleLogisticClientConsignmentClickableTiles, false); }
            }

            public string ParcelLabUserName
            {
                // The credential getters for this integration default to an empty string rather
                // than null.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticParcelLabUserName, string.Empty); }
            }

            public string ParcelLabToken
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticParcelLabToken, string.Empty); }
            }

            /// <summary>
            /// Parses the stored text with DateTime.TryParse, which uses the current culture. An
            /// empty default, or text that does not parse, yields null instead of an exception. So
            /// a value written under one culture may fail to parse, or parse differently, under
            /// another.
            /// </summary>
            public DateTime? ParcelLabProcessFrom
            {
                get
                {
                    DateTime val;
                    var strValue = PropertyManager.GetProperty(ClientProperty.ModuleLogisticParcelLabProcessFrom, string.Empty);
                    // The string overload of GetProperty is inferred from the string.Empty
                    // default.
                    if (DateTime.TryParse(strValue, out val))
                    {
                        return val;
                    }

                    return null;
                }
            }

            /// <summary>
            /// Erhält den Wert ob in der Mobilen Kommissionierung eine Info Box angezeigt werden soll, wenn die eingescannte Artikelnummer nicht im Auftrag vorkommt.
            /// </summary>
            public bool ClientConsignmentConfirmMessageUnknownArticleNumberEntered
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleLogisticClientConsignmentConfirmMessageUnknownArticleNumberEntered, false); }
            }

            public bool ParcelLabArticleTransferEnabled
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleLogisticParcelLabArticleTransferEnabled, false); }
            }

            public string ParcelLabArticleTableOrView
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticParcelLabArticleTableOrView, string.Empty); }
            }

            public string ParcelLabDocumentFilter
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticParcelLabDocumentFilter, string.Empty); }
            }

            public string ParcelLabOrderNumberColumn
            {
                // The column name falls back to a fixed identifier, so query building always has a
                // column name unless the lookup returns null.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticParcelLabOrderNumberColumn, "USER_BelegjahrBelegnummer"); }
            }

            /// <summary>
            /// Gets the configured api url
            /// </summary>
            public string ReturnApiUrl
            {
                // The three return API settings default to an empty string. Callers test for empty
                // rather than null to see whether they are configured.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticReturnApiUrl, string.Empty); }
            }

            /// <summary>
            /// Gets the configured api username
            /// </summary>
            public string ReturnApiUserName
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticReturnApiUserName, string.Empty); }
            }

            /// <summary>
            /// Gets the configured api password
            /// </summary>

            public string ReturnApiPassword
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticReturnApiPassword, string.Empty); }
            }

            public int ReturnDefaultReturnTypeId
            {
                // int.MinValue is the "not configured" sentinel for both default return ids, so an
                // id of 0 counts as a real value. Callers must compare against int.MinValue, not
                // 0.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModuleLogisticReturnDefaultReturnTypeId, int.MinValue); }
            }

            public int ReturnDefaultReturnActionId
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModuleLogisticReturnDefaultReturnActionId, int.MinValue); }
            }

            public string ParcelLabRestrictedCustomerGroups
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticParcelLabRestrictedCustomerGroups, string.Empty); }
            }

            public int ParcelLabCustomerGroupRestrictionType
            {
                // Returned as a raw int; its meaning is left to callers.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModuleLogisticParcelLabCustomerGroupRestrictionType, 0); }
            }

            /// <summary>
            /// Same parsing rule as ParcelLabProcessFrom: culture-dependent TryParse, with null for
            /// empty or unparsable text.
            /// </summary>
            public DateTime? DeliveryCreationPreparationTimestamp
            {
                get
                {
                    DateTime val;
                    var strValue = PropertyManager.GetProperty(ClientProperty.ModuleLogisticDeliveryCreationPreparationTimestamp, string.Empty);
                    if (DateTime.TryParse(strValue, out val))
                    {
                        return val;
                    }

                    return null;
                }
            }

            /// <summary>
            /// Gets the configured CertificateMissing
            /// </summary>
            public bool IgnoreMissingCertificateBool
            {
                // Defaults to true when unset.
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleLogisticReturnIgnoreMissingCertificateBool, true); }
            }

            /// <summary>
            /// Das Manuell Menge einblenden
            /// </summary>
            public decimal ReturnManualQuantityInputQuantity
            {
                get
                {
                    var quantity = PropertyManager.GetProperty<decimal>(ClientProperty.ModuleLogisticReturnManualQuantityInputQuantity, 0);
                    return quantity == 0 ? 0 : quantity;
                }
            }

            /// <summary>
            /// "Stellt die Gewichtsanzeige im Packstellen Menü ein"
            /// </summary>
            public bool ClientConsignmentShowWeightInformationBool
            {
                // The key name keeps the spelling Consigment as it stands in the ClientProperty
                // enum.
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleLogisticClientConsigmentShowWeightInformationBool, false); }
            }

            public string ResetCarrierDCMDocumentFilter
            {
                // Empty string when unset, so a filter is only applied when text is stored.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleLogisticClientResetCarrierDCMDocumentFilter, string.Empty); }
            }

            /// <summary>
            /// Blendet den schnellen Scan-Modus ein, 
            /// welcher im BELEFAS-Standard denen der MDE Menü Variante entspricht
            /// </summary>
            public bool ClientConsignmentFastScanMode
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleLogisticClientConsignmentFastScanMode, false); }
            }
        }

        /// <summary>
        /// Values for the consignment header-field settings. Each value is stored as an int and
        /// cast back by the Logistic getters above. The explicit numbers are what gets persisted,
        /// so changing one would change the meaning of values already stored.
        /// </summary>
        public enum LogisticConsignmentItemHeaderField
        {
            None = 0,
            ItemNumber = 1,
            Manufacturer = 2,
            ManufacturerNumber = 3,
            Ean = 4
        }

        /// <summary>
        /// Mail-capable module whose email profile use is guarded by an existence check. If
        /// DoesPropertyExists reports the profile-id property as missing, no profile is loaded, and
        /// the string getters return null.
        /// </summary>
        public class EbayProperties : MailProvidingModuleProperties
        {
            /// <summary>
            /// Evaluates DoesPropertyExists once and caches the answer. In a manager that does not
            /// override that method, the answer is always true.
            /// </summary>
            private readonly Lazy<bool> _useEmailProfileLazy;
            /// <summary>
            /// Same caching rules as the Plattform profile: loaded at most once, and a thrown
            /// exception is cached and rethrown.
            /// </summary>
            private readonly Lazy<EmailProfile> _emailProfileLazy;
            public EbayProperties(ClientPropertyManager propertyManager) : base(propertyManager)
            {
                // Wrapping the existence check in a Lazy keeps it out of the constructor. That
                // matters because this constructor runs inside the base manager's constructor,
                // before a derived manager is fully built.
                _useEmailProfileLazy = new Lazy<bool>(() => PropertyManager.DoesPropertyExists(ClientProperty.ModuleEbayEmailProfileEventLog));
                _emailProfileLazy = new Lazy<EmailProfile>(LoadEmailProfile);
            }

            /// <summary>
            /// Checks the existence flag first, then the 0 sentinel, and only then calls the
            /// repository. Example: with the flag false, or with an id of 0, the result is null and
            /// the repository is never called.
            /// </summary>
            private EmailProfile LoadEmailProfile()
            {
                // Reading the flag here forces its Lazy, so the first mail getter evaluates both
                // Lazy values.
                if (!_useEmailProfileLazy.Value)
                {
                    return null;
                }

                // Reads the id only when the property exists; 0 is the "not set" sentinel here as
                // well.
                var emailProfileId = PropertyManager.GetProperty<int>(ClientProperty.ModuleEbayEmailProfileEventLog, 0);
                if (emailProfileId == 0)
                {
                    return null;
                }

                return PropertyManager._emailProfileRepository.Get(emailProfileId);
            }

            public override string SmtpServer
            {
                // Both checks are needed for null: the flag must be true and a profile must have
                // loaded. Because LoadEmailProfile already returns null when the flag is false,
                // the flag test here does not change the result; it only skips touching the
                // profile Lazy.
                get { return _useEmailProfileLazy.Value ? _emailProfileLazy.Value?.SmtpServer : null; }
            }

            public override int SmtpPort
            {
                // No flag test here. It still yields 25 when the flag is false, because
                // LoadEmailProfile returns null in that case.
                get { return _emailProfileLazy.Value?.SmtpPort ?? 25; }
            }

            public override bool EnableSsl
            {
                // SSL is likewise off whenever no profile was loaded, whether because of the flag,
                // a 0 id or a null from the repository.
                get { return _emailProfileLazy.Value?.SslActive ?? false; }
            }

            public override bool SmtpAuthentication
            {
                // The && short-circuits: with the flag false, the profile Lazy is not touched at
                // all by this getter.
                get { return _useEmailProfileLazy.Value && (_emailProfileLazy.Value?.UseAuthentification ?? false); }
            }

            public override string SmptUsername
            {
                // Username, password, sender name and sender address share this flag-then-profile
                // pattern, and each gives null when either step fails.
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.UserName : null; }
            }

            public override string SmtpPassword
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.Password : null; }
            }

            public override string SmtpSender
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderDisplayName : null; }
            }

            public override string SmtpSenderAddress
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderAddress : null; }
            }

            public override string SmtpBccAddress
            {
                // Unlike the Plattform version, this returns null rather than an empty string when
                // the flag is false. With the flag true but no profile loaded, it still returns an
                // empty string. Example: flag true, profile null gives ""; flag false gives null.
                get { return (_useEmailProfileLazy.Value) ? string.Join(";", _emailProfileLazy.Value?.BccAddresses ?? new string[0]) : null; }
            }

            public override EventLogMailSeverityCode NotificationCode
            {
                // The notification settings do not depend on the profile flag, so notifications
                // can be configured even when no profile is used.
                get { return PropertyManager.GetProperty<EventLogMailSeverityCode>(ClientProperty.ModuleEbayNotificationCode, EventLogMailSeverityCode.NoMail); }
            }

            public override string NotificationRecipient
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleEbayNotificationRecipient, null); }
            }

            /// <summary>
            /// Returns the value of the "Einstellmenge größer als Verfügbarkeit" property
            /// </summary>
            public int eBayEinstellmengeGroesserVerfuegbarkeit
            {
                // Defaults to 0 when unset. The property name keeps its lower-case prefix as it
                // stands.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModuleEbayEinstellmengeGroesserVerfuegbarkeit, 0); }
            }

            /// <summary>
            /// Gibt den Wert der Eigenschaft 'Mehrere Artikel eines einzelnen eBay-Verkäufers zu einem Auftrag zusammenfassen.' zurück.
            /// </summary>
            public bool EBayAuftragVerkaeuferZusammenfassen
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleEbayEBayAuftragVerkaeuferZusammenfassen, false); }
            }

            /// <summary>
            /// Gibt den Wert der Eigenschaft 'Bei allen Ebay-Artikeln aus EU-Ländern wird die MwSt. berechnet, wenn keine USt.-ID vorliegt' zurück.
            /// </summary>
            public bool AlwaysEuWithoutUStId
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleEbayAlwaysEuWithoutUStId, false); }
            }

            /// <summary>
            /// Gibt den Wert "Festpreisartikelbestand pro Artikel" für den Abgleich verwendeten Festpreisartikelbestand zurück.
            /// </summary>
            public int FestpreisartikelProArtikel
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModuleEbayFestpreisartikelProArtikel, 0); }
            }

            /// <summary>
            /// Gibt den Wert "Festpreisartikelbestand pro eBay-Artikel" für den Abgleich verwendeten Festpreisartikelbestand zurück.
            /// </summary>
            public int FestpreisartikelProEbayArtikel
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModuleEbayFestpreisartikelProEbayArtikel, 0); }
            }

            public int ZeitversatzMax
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModuleEbayZeitversatzMax, 0); }
            }
          
            /// <summary>
            /// Returns the value of the "Don't Decompose Parts Lists On Emails (Rule #5274931)" property
            /// </summary>
            public bool DecomposePartsListsOnEmails
            {
                // Same short-to-bool conversion as the Plattform flag, but from the module's own
                // key: 0 gives false, anything else true.
                get { return Convert.ToBoolean(PropertyManager.GetProperty<short>(ClientProperty.ModuleEbayDecomposePartsListsOnEmails, 0)); }
            }

            /// <summary>
            /// Geibt die E-Mail-Vorlagen Ids zurück für welche der Mailversand über die Plattform gemacht wird.
            /// </summary>
            public int[] EmailVorlagenIdsMitVersandDurchPlattform
            {
                // Turns the stored list into integer ids and silently drops entries that do not
                // parse.
                get
                {
                    // Relies on the derived lookup to produce a string array, and gets a fresh
                    // empty array when unset.
                    var ids = PropertyManager.GetProperty<string[]>(ClientProperty.ModuleEbayEmailByPlatform, new string[0]);
                    // Example: ["3", "x", "7"] gives [3, 7]. Blank entries and entries such as
                    // "2.5" are dropped because int.TryParse rejects them, and duplicates such as
                    // ["4", "4"] are kept as [4, 4].
                    return ids.Select(s =>
                        {
                            int i;
                            // Returning int? lets the following Where clause filter out failed
                            // parses without a second parse.
                            if (!int.TryParse(s, out i)) return (int?) null;

                            return i;
                        })
                        .Where(i => i.HasValue)
                        .Select(i => i.Value)
                        .ToArray();
                }
            }
        }

        /// <summary>
        /// Payment-service settings. It uses the same guarded profile pattern as EbayProperties,
        /// with its own profile-id key. Its list getters split a semicolon-separated string here
        /// instead of relying on the lookup to build an array.
        /// </summary>
        public class PspProperties : MailProvidingModuleProperties
        {
            private readonly Lazy<bool> _useEmailProfileLazy;
            private readonly Lazy<EmailProfile> _emailProfileLazy;
            public PspProperties(ClientPropertyManager propertyManager) : base(propertyManager)
            {
                // Evaluated once, on the first mail getter or the first profile load, and never
                // during construction.
                _useEmailProfileLazy = new Lazy<bool>(() => PropertyManager.DoesPropertyExists(ClientProperty.ModulePspEmailProfileEventLog));
                _emailProfileLazy = new Lazy<EmailProfile>(LoadEmailProfile);
            }

            private EmailProfile LoadEmailProfile()
            {
                if (!_useEmailProfileLazy.Value)
                {
                    return null;
                }

                var emailProfileId = PropertyManager.GetProperty<int>(ClientProperty.ModulePspEmailProfileEventLog, 0);
                if (emailProfileId == 0)
                {
                    return null;
                }

                return PropertyManager._emailProfileRepository.Get(emailProfileId);
            }

            public override string SmtpServer
            {
                get { return _useEmailProfileLazy.Value ? _emailProfileLazy.Value?.SmtpServer : null; }
            }

            public override int SmtpPort
            {
                // Port 25 whenever no profile loaded, including when the existence flag is false.
                get { return _emailProfileLazy.Value?.SmtpPort ?? 25; }
            }

            public override bool EnableSsl
            {
                get { return _emailProfileLazy.Value?.SslActive ?? false; }
            }

            public override bool SmtpAuthentication
            {
                get { return _useEmailProfileLazy.Value && (_emailProfileLazy.Value?.UseAuthentification ?? false); }
            }

            public override string SmptUsername
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.UserName : null; }
            }

            public override string SmtpPassword
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.Password : null; }
            }

            public override string SmtpSender
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderDisplayName : null; }
            }

            public override string SmtpSenderAddress
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderAddress : null; }
            }

            public override string SmtpBccAddress
            {
                get { return (_useEmailProfileLazy.Value) ? string.Join(";", _emailProfileLazy.Value?.BccAddresses ?? new string[0]) : null; }
            }

            public override EventLogMailSeverityCode NotificationCode
            {
                get { return PropertyManager.GetProperty<EventLogMailSeverityCode>(ClientProperty.ModulePspNotificationCode, EventLogMailSeverityCode.NoMail); }
            }

            public override string NotificationRecipient
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePspNotificationRecipient, null); }
            }

            public int PayPalBookingTimeShift
            {
                // 24 * 60 equals 1440, the same default that PaydirektBookingTimeShift writes as a
                // literal. The unit is left to callers.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePspPayPalBookingTimeShift, 24 * 60); }
            }

            public int PayPalBookingTimeShiftForNotAssignableTransactions
            {
                // Defaults to 15 when unset, separate from the main time shift above.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePspPayPalBookingTimeShiftForNotAssignableTransactions, 15); }
            }

            public bool PayPalBookOnCurrentPeriodIfLocked
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspPayPalBookOnCurrentPeriodIfLocked, false); }
            }

            public List<string> PayPalExcludedTransactionTypes
            {
                // Splits a semicolon-separated string and drops empty pieces. Example: "A;;B;"
                // gives a list with A and B, and an unset value gives an empty list. A new list is
                // built on every read, so changing it does not change the configuration.
                get { return new List<string>(PropertyManager.GetProperty<string>(ClientProperty.ModulePspPayPalExcludedTransactionTypes, string.Empty).Split(new[] {";"}, StringSplitOptions.RemoveEmptyEntries)); }
            }

            /// <summary>
            /// The Skrill getters are kept with their obsolete markers and still read their keys,
            /// so existing callers keep working.
            /// </summary>
            [Obsolete("Skrill wird nicht mehr unterstützt.")]
            public int SkrillBookingTimeShift
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePspSkrillBookingTimeShift, 24 * 60); }
            }

            [Obsolete("Skrill wird nicht mehr unterstützt.")]
            public List<string> SkrillExcludedTransactionTypes
            {
                get { return new List<string>(PropertyManager.GetProperty<string>(ClientProperty.ModulePspSkrillExcludedTransactionTypes, string.Empty).Split(new[] {";"}, StringSplitOptions.RemoveEmptyEntries)); }
            }

            public string BillSafePaymentconditions
            {
                // Returned as one raw string, unlike the split lists around it.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePspBillSafePaymentconditions, string.Empty); }
            }

            public bool BillSafeBookOnCurrentPeriodIfLocked
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspBillSafeBookOnCurrentPeriodIfLocked, false); }
            }

            public bool KlarnaBookOnCurrentPeriodIfLocked
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspKlarnaBookOnCurrentPeriodIfLocked, false); }
            }

            public int AmazonPaymentsBookingTimeShift
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePspAmazonPaymentsBookingTimeShift, 24 * 60); }
            }

            public int AmazonPaymentsBookingTimeShiftForNotAssignableTransactions
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePspAmazonPaymentsBookingTimeShiftForNotAssignableTransactions, 15); }
            }

            public bool AmazonPaymentsBookOnCurrentPeriodIfLocked
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspAmazonPaymentsBookOnCurrentPeriodIfLocked, false); }
            }

            public List<string> AmazonPaymentsExcludedTransactionTypes
            {
                get { return new List<string>(PropertyManager.GetProperty<string>(ClientProperty.ModulePspAmazonPaymentsExcludedTransactionTypes, string.Empty).Split(new[] {";"}, StringSplitOptions.RemoveEmptyEntries)); }
            }

            public bool BankBookOnCurrentPeriodIfLocked
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspBankBookOnCurrentPeriodIfLocked, false); }
            }

            public decimal PspBankUnderpaymentTolerance
            {
                // Both bank tolerances default to 0.0M, unlike the Plattform tolerances, which
                // default to 0.1M.
                get { return PropertyManager.GetProperty<decimal>(ClientProperty.ModulePspBankUnderpaymentTolerance, 0.0M); }
            }

            public decimal PspBankOverpaymentTolerance
            {
                get { return PropertyManager.GetProperty<decimal>(ClientProperty.ModulePspBankOverpaymentTolerance, 0.0M); }
            }

            public bool PspBankFindByNameParts
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspBankFindByNameParts, false); }
            }

            public bool PspBankBookAssetReservations
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspBankBookAssetReservations, false); }
            }

            public bool PspBankUseInvoiceTransfer
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspBankUseInvoiceTransfer, false); }
            }

            public List<string> BankPaymentConditionsForTransfer
            {
                // Same split rule as the other list getters: semicolons separate entries, empty
                // entries are removed, and each read returns a new list.
                get { return new List<string>(PropertyManager.GetProperty<string>(ClientProperty.ModulePspBankPaymentConditionsForTransfer, string.Empty).Split(new[] {";"}, StringSplitOptions.RemoveEmptyEntries)); }
            }

            /// <summary>
            /// Gibt an, ob die Rechnungsumbuchung für Gutschriften verwendet werden soll.
            /// </summary>
            public bool PspRefundUseInvoiceTransfer
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspRefundUseInvoiceTransfer, false); }
            }

            /// <summary>
            /// Gibt das Startdatum der Gutschriftenverbuchung an
            /// </summary>
            public DateTime? PspRefundStartDate
            {
                get
                {
                    DateTime val;
                    // Uses an empty-string default written as "", which has the same effect as
                    // string.Empty in the neighbouring getters.
                    var strValue = PropertyManager.GetProperty(ClientProperty.ModulePspRefundStartDate, "");
                    // TryParse uses the current culture. An empty or unparsable value gives null,
                    // meaning "no start date".
                    if (DateTime.TryParse(strValue, out val))
                    {
                        return val;
                    }

                    return null;
                }
            }

            /// <summary>
            /// Gibt die Belegarten an für die Rechnungsumbuchung durchgeführt werden soll. 
            /// </summary>
            public List<string> PspRefundOrderCancelDocumentTypes
            {
                // Both refund document-type lists follow the same split rule, and are empty rather
                // than null when unset.
                get { return new List<string>(PropertyManager.GetProperty<string>(ClientProperty.ModulePspRefundOrderCancelDocumentTypes, string.Empty).Split(new[] {";"}, StringSplitOptions.RemoveEmptyEntries)); }
            }

            /// <summary>
            /// Gibt die Belegartgruppen an für die Rechnungsumbuchung nicht berücksichtigt werden sollen. 
            /// </summary>
            public List<string> PspRefundExcludedDocumentTypes
            {
                get { return new List<string>(PropertyManager.GetProperty<string>(ClientProperty.ModulePspRefundExcludedDocumentTypes, string.Empty).Split(new[] {";"}, StringSplitOptions.RemoveEmptyEntries)); }
            }

            public string OpenInvoiceBalancingDocumentNumber
            {
                // Falls back to the fixed code "OP".
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePspOpenInvoiceBalancingDocumentNumber, "OP"); }
            }

            /// <summary>
            /// The obsolete marker points to Plattform.OpenInvoiceExcludedCustomerGroups. This
            /// getter still reads its own separate key, so the two values can differ.
            /// </summary>
            [Obsolete("Verschoben nach Plattform.OpenInvoiceExcludedCustomerGroups.")]
            public string OpenInvoiceExcludedCustomergroups
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePspOpenInvoiceExcludedCustomergroups, string.Empty); }
            }

            public int PaydirektBookingTimeShift
            {
                // 1440 when unset, equal to 24 * 60 as used for the other providers' booking time
                // shifts.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePspPaydirektBookingTimeShift, 1440); }
            }

            public int PaydirektBookingTimeShiftForNotAssignableTransactions
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePspPaydirektBookingTimeShiftForNotAssignableTransactions, 15); }
            }

            public bool PaydirektBookOnCurrentPeriodIfLocked
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspPaydirektBookOnCurrentPeriodIfLocked, false); }
            }

            /// <summary>
            /// Gibt an, ob der Auszahlungszeitpunkt als Buchungsdatum für den eBay-Abgleich verwendet werden soll.
            /// </summary>
            public bool EbayManagedPaymentsUsePayoutDateAsBookingDate
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspEbayManagedPaymentsUsePayoutDateAsBookingDate, false); }
            }

            public int PspEbayDelayedDays
            {
                // Defaults to 7 when unset. PspPayPalCheckoutDelayedDays uses the same default.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePspEbayDelayedDays, 7); }
            }

            /// <summary>
            /// Gets a value indicating that the full payment reference should be used for the accounting assignment in the klarna abgleich.
            /// </summary>
            public bool KlarnaPaymentsUseFullPaymentReferenceForAccounting
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModulePspKlarnaPaymentsUseFullPaymentReferenceForAccounting, false); }
            }

            public int PspPayPalCheckoutDelayedDays
            {
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModulePspPayPalCheckoutDelayedDays, 7); }
            }
        }

        /// <summary>
        /// Plain credential pair with no mail profile; both values are null when unset.
        /// </summary>
        public class MailmanagementProperties : ModuleProperties
        {
            public MailmanagementProperties(ClientPropertyManager propertyManager) : base(propertyManager) {}

            public string Username
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMailmanagementUsername, null); }
            }

            public string Password
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMailmanagementPassword, null); }
            }
        }

        /// <summary>
        /// Vehicle-data settings. It uses the guarded profile pattern and adds TecDoc settings,
        /// including 24 picture-column names.
        /// </summary>
        public class MotorsProperties : MailProvidingModuleProperties
        {
            private readonly Lazy<bool> _useEmailProfileLazy;
            private readonly Lazy<EmailProfile> _emailProfileLazy;

            public MotorsProperties(ClientPropertyManager propertyManager) : base(propertyManager)
            {
                // Uses this module's own profile-id key, both for the existence check and later
                // for loading the profile.
                _useEmailProfileLazy = new Lazy<bool>(() => PropertyManager.DoesPropertyExists(ClientProperty.ModuleMotorsEmailProfileEventLog));
                _emailProfileLazy = new Lazy<EmailProfile>(LoadEmailProfile);
            }

            private EmailProfile LoadEmailProfile()
            {
                if (!_useEmailProfileLazy.Value)
                {
                    return null;
                }

                var emailProfileId = PropertyManager.GetProperty<int>(ClientProperty.ModuleMotorsEmailProfileEventLog, 0);
                if (emailProfileId == 0)
                {
                    return null;
                }

                return PropertyManager._emailProfileRepository.Get(emailProfileId);
            }

            public override string SmtpServer
            {
                get { return _useEmailProfileLazy.Value ? _emailProfileLazy.Value?.SmtpServer : null; }
            }

            public override int SmtpPort
            {
                // Port 25 when no profile loaded. The SMTP getters here are listed in a different
                // order from the other modules, but behave the same way.
                get { return _emailProfileLazy.Value?.SmtpPort ?? 25; }
            }

            public override bool EnableSsl
            {
                get { return _emailProfileLazy.Value?.SslActive ?? false; }
            }

            public override bool SmtpAuthentication
            {
                get { return _useEmailProfileLazy.Value && (_emailProfileLazy.Value?.UseAuthentification ?? false); }
            }

            public override string SmtpBccAddress
            {
                get { return (_useEmailProfileLazy.Value) ? string.Join(";", _emailProfileLazy.Value?.BccAddresses ?? new string[0]) : null; }
            }

            public override string SmtpPassword
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.Password : null; }
            }

            public override string SmtpSender
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderDisplayName : null; }
            }

            public override string SmtpSenderAddress
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderAddress : null; }
            }

            public override string SmptUsername
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.UserName : null; }
            }

            public override string NotificationRecipient
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsMailNotificationRecipient, null); }
            }

            public override EventLogMailSeverityCode NotificationCode
            {
                get { return PropertyManager.GetProperty<EventLogMailSeverityCode>(ClientProperty.ModuleMotorsMailNotificationCode, EventLogMailSeverityCode.NoMail); }
            }

            public int? TecDocProviderId
            {
                get
                {
                    // Uses int.MinValue instead of 0 as the unset sentinel, so a stored provider
                    // id of 0 is returned as 0 and not as null. Example: an unset entry gives
                    // null, and a stored 0 gives 0.
                    var i = PropertyManager.GetProperty(ClientProperty.ModuleMotorsTecDocProviderId, int.MinValue);
                    if (i != int.MinValue)
                    {
                        return i;
                    }

                    return null;
                }
            }

            public bool TecDocPassengerCarActive
            {
                // The four TecDoc activity flags are independent and each is off unless enabled.
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleMotorsTecDocPassengerCarActive, false); }
            }

            public bool TecDocCommercialCarActive
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleMotorsTecDocCommercialCarActive, false); }
            }

            public bool TecDocPartialCommercialCarActive
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleMotorsTecDocPartialCommercialCarActive, false); }
            }

            public bool TecDocPilotSystemActive
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleMotorsTecDocPilotSystemActive, false); }
            }
            
            /// <summary>
            /// Gets the default value for textual warranty information for motors (deactivating any Asset warranty information).
            /// </summary> 
            public string GuaranteeDefault
            {
                // Null when unset, which callers can use to tell whether a default text exists.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsGuaranteeDefault, null); }
            }
            
            /// <summary>
            /// Erhält den Verzeichnispfad der TecDoc Bilddatenbank.
            /// </summary>
            public string TecDocPictureDownloadPath
            {
                // Null when no directory is configured.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPictureDownloadPath, null); }
            }
            
            /// <summary>
            /// The 24 picture-column getters each read their own numbered key and return null when
            /// unset. As with the Plattform picture links, gaps in the numbering are possible.
            /// </summary>
            public string TecDocPicture1Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture1Column, null); }
            }

            public string TecDocPicture2Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture2Column, null); }
            }

            public string TecDocPicture3Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture3Column, null); }
            }

            public string TecDocPicture4Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture4Column, null); }
            }

            public string TecDocPicture5Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture5Column, null); }
            }

            public string TecDocPicture6Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture6Column, null); }
            }

            public string TecDocPicture7Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture7Column, null); }
            }

            public string TecDocPicture8Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture8Column, null); }
            }

            public string TecDocPicture9Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture9Column, null); }
            }

            public string TecDocPicture10Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture10Column, null); }
            }

            public string TecDocPicture11Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture11Column, null); }
            }

            public string TecDocPicture12Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture12Column, null); }
            }

            public string TecDocPicture13Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture13Column, null); }
            }

            public string TecDocPicture14Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture14Column, null); }
            }

            public string TecDocPicture15Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture15Column, null); }
            }

            public string TecDocPicture16Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture16Column, null); }
            }

            public string TecDocPicture17Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture17Column, null); }
            }

            public string TecDocPicture18Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture18Column, null); }
            }

            public string TecDocPicture19Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture19Column, null); }
            }

            public string TecDocPicture20Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture20Column, null); }
            }

            public string TecDocPicture21Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture21Column, null); }
            }

            public string TecDocPicture22Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture22Column, null); }
            }

            public string TecDocPicture23Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture23Column, null); }
            }

            public string TecDocPicture24Column
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMotorsTecDocPicture24Column, null); }
            }
           
        }

        /// <summary>
        /// Connection settings for the back-office API: URL and credentials, each null when unset.
        /// </summary>
        public class ShopsystemBackOfficeProperties : ModuleProperties
        {
            public ShopsystemBackOfficeProperties(ClientPropertyManager propertyManager) : base(propertyManager) {}

            public string ApiUrl
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleShopsystemBackOfficeApiUrl, null); }
            }

            public string Username
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleShopsystemBackOfficeUsername, null); }
            }

            public string Password
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleShopsystemBackOfficePassword, null); }
            }
        }

        /// <summary>
        /// Label-printing settings. This module holds a single value.
        /// </summary>
        public class EtikettendruckProperties : ModuleProperties
        {
            public EtikettendruckProperties(ClientPropertyManager propertyManager) : base(propertyManager) {}

            public int PrintJobSize
            {
                // Defaults to 1 when unset.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModuleEtikettendruckPrintJobSize, 1); }
            }
        }

        /// <summary>
        /// Mail-capable module without an existence flag. Its profile loader reads
        /// ModulePlattformEmailProfileEventLog, the same key as PlattformProperties, so both
        /// modules resolve to the same profile id. Each still keeps its own cached copy.
        /// </summary>
        public class WebshopProperties : MailProvidingModuleProperties
        {
            private readonly Lazy<EmailProfile> _emailProfileLazy;
            public WebshopProperties(ClientPropertyManager propertyManager) : base(propertyManager)
            {
                _emailProfileLazy = new Lazy<EmailProfile>(LoadEmailProfile);
            }

            private EmailProfile LoadEmailProfile()
            {
                // Shares the profile-id key with the Plattform and Telesales modules, so changing
                // that one setting affects all three.
                var emailProfileId = PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformEmailProfileEventLog, 0);
                if (emailProfileId == 0)
                {
                    return null;
                }

                return PropertyManager._emailProfileRepository.Get(emailProfileId);
            }

            public override string SmtpServer
            {
                // The SMTP getters behave like Plattform's: null strings, port 25 and flags off
                // when no profile is loaded.
                get { return _emailProfileLazy.Value?.SmtpServer; }
            }

            public override int SmtpPort
            {
                get { return _emailProfileLazy.Value?.SmtpPort ?? 25; }
            }

            public override bool EnableSsl
            {
                get { return _emailProfileLazy.Value?.SslActive ?? false; }
            }

            public override bool SmtpAuthentication
            {
                get { return _emailProfileLazy.Value?.UseAuthentification ?? false; }
            }

            public override string SmptUsername
            {
                get { return _emailProfileLazy.Value?.UserName; }
            }

            public override string SmtpPassword
            {
                get { return _emailProfileLazy.Value?.Password; }
            }

            public override string SmtpSender
            {
                get { return _emailProfileLazy.Value?.SenderDisplayName; }
            }

            public override string SmtpSenderAddress
            {
                get { return _emailProfileLazy.Value?.SenderAddress; }
            }

            public override string SmtpBccAddress
            {
                // Returns an empty string rather than null when no profile is loaded, matching
                // Plattform's behaviour.
                get { return string.Join(";", _emailProfileLazy.Value?.BccAddresses ?? new string[0]); }
            }

            public override EventLogMailSeverityCode NotificationCode
            {
                // The notification code and recipient use this module's own keys, even though the
                // profile id is shared with Plattform.
                get { return PropertyManager.GetProperty<EventLogMailSeverityCode>(ClientProperty.ModuleWebshopNotificationCode, EventLogMailSeverityCode.NoMail); }
            }

            public override string NotificationRecipient
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleWebshopNotificationRecipient, null); }
            }
        }

        /// <summary>
        /// Uses the guarded profile pattern with its own profile-id key. Its getters behave exactly
        /// like EbayProperties'.
        /// </summary>
        public class RakutenProperties : MailProvidingModuleProperties
        {
            private readonly Lazy<bool> _useEmailProfileLazy;
            private readonly Lazy<EmailProfile> _emailProfileLazy;
            public RakutenProperties(ClientPropertyManager propertyManager)
                : base(propertyManager)
            {
                // The existence check runs once, on first use, against this module's own key.
                _useEmailProfileLazy = new Lazy<bool>(() => PropertyManager.DoesPropertyExists(ClientProperty.ModuleRakutenEmailProfileEventLog));
                _emailProfileLazy = new Lazy<EmailProfile>(LoadEmailProfile);
            }

            private EmailProfile LoadEmailProfile()
            {
                if (!_useEmailProfileLazy.Value)
                {
                    return null;
                }

                var emailProfileId = PropertyManager.GetProperty<int>(ClientProperty.ModuleRakutenEmailProfileEventLog, 0);
                if (emailProfileId == 0)
                {
                    return null;
                }
                return PropertyManager._emailProfileRepository.Get(emailProfileId);
            }

            public override string SmtpServer
            {
                get { return _useEmailProfileLazy.Value ? _emailProfileLazy.Value?.SmtpServer : null; }
            }

            public override int SmtpPort
            {
                // Port 25 when no profile loaded, including when the flag is false.
                get { return _emailProfileLazy.Value?.SmtpPort ?? 25; }
            }

            public override bool EnableSsl
            {
                get { return _emailProfileLazy.Value?.SslActive ?? false; }
            }

            public override bool SmtpAuthentication
            {
                get { return _useEmailProfileLazy.Value && (_emailProfileLazy.Value?.UseAuthentification ?? false); }
            }

            public override string SmptUsername
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.UserName : null; }
            }

            public override string SmtpPassword
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.Password : null; }
            }

            public override string SmtpSender
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderDisplayName : null; }
            }

            public override string SmtpSenderAddress
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderAddress : null; }
            }

            public override string SmtpBccAddress
            {
                // Null when the flag is false, and an empty string when the flag is true but no
                // profile loaded.
                get { return (_useEmailProfileLazy.Value) ? string.Join(";", _emailProfileLazy.Value?.BccAddresses ?? new string[0]) : null; }
            }

            public override EventLogMailSeverityCode NotificationCode
            {
                get { return PropertyManager.GetProperty<EventLogMailSeverityCode>(ClientProperty.ModuleRakutenNotificationCode, EventLogMailSeverityCode.NoMail); }
            }

            public override string NotificationRecipient
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleRakutenNotificationRecipient, null); }
            }
        }

        /// <summary>
        /// Guarded profile pattern again, with its own key for both the existence check and the
        /// profile id.
        /// </summary>
        public class MeinPaketProperties : MailProvidingModuleProperties
        {
            private readonly Lazy<bool> _useEmailProfileLazy;
            private readonly Lazy<EmailProfile> _emailProfileLazy;
            public MeinPaketProperties(ClientPropertyManager propertyManager) : base(propertyManager)
            {
                // Deferred like the other existence checks, so nothing is looked up during
                // construction.
                _useEmailProfileLazy = new Lazy<bool>(() => PropertyManager.DoesPropertyExists(ClientProperty.ModuleMeinPaketEmailProfileEventLog));
                _emailProfileLazy = new Lazy<EmailProfile>(LoadEmailProfile);
            }

            private EmailProfile LoadEmailProfile()
            {
                if (!_useEmailProfileLazy.Value)
                {
                    return null;
                }

                var emailProfileId = PropertyManager.GetProperty<int>(ClientProperty.ModuleMeinPaketEmailProfileEventLog, 0);
                if (emailProfileId == 0)
                {
                    return null;
                }

                return PropertyManager._emailProfileRepository.Get(emailProfileId);
            }

            public override string SmtpServer
            {
                get { return _useEmailProfileLazy.Value ? _emailProfileLazy.Value?.SmtpServer : null; }
            }

            public override int SmtpPort
            {
                // Port 25 whenever the profile is missing.
                get { return _emailProfileLazy.Value?.SmtpPort ?? 25; }
            }

            public override bool EnableSsl
            {
                get { return _emailProfileLazy.Value?.SslActive ?? false; }
            }

            public override bool SmtpAuthentication
            {
                get { return _useEmailProfileLazy.Value && (_emailProfileLazy.Value?.UseAuthentification ?? false); }
            }

            public override string SmptUsername
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.UserName : null; }
            }

            public override string SmtpPassword
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.Password : null; }
            }

            public override string SmtpSender
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderDisplayName : null; }
            }

            public override string SmtpSenderAddress
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderAddress : null; }
            }

            public override string SmtpBccAddress
            {
                get { return (_useEmailProfileLazy.Value) ? string.Join(";", _emailProfileLazy.Value?.BccAddresses ?? new string[0]) : null; }
            }

            public override EventLogMailSeverityCode NotificationCode
            {
                get { return PropertyManager.GetProperty<EventLogMailSeverityCode>(ClientProperty.ModuleMeinPaketNotificationCode, EventLogMailSeverityCode.NoMail); }
            }

            public override string NotificationRecipient
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleMeinPaketNotificationRecipient, null); }
            }
        }

        /// <summary>
        /// Telesales settings. Like WebshopProperties, it loads its profile from the shared
        /// ModulePlattformEmailProfileEventLog key without an existence check, and keeps its own
        /// notification keys.
        /// </summary>
        public class TelesalesProperties : MailProvidingModuleProperties
        {
            private readonly Lazy<EmailProfile> _emailProfileLazy;
            public TelesalesProperties(ClientPropertyManager propertyManager)
                : base(propertyManager)
            {
                _emailProfileLazy = new Lazy<EmailProfile>(LoadEmailProfile);
            }

            private EmailProfile LoadEmailProfile()
            {
                // Same shared profile-id key as Plattform and Webshop. The profile is fetched and
                // cached separately for this instance.
                var emailProfileId = PropertyManager.GetProperty<int>(ClientProperty.ModulePlattformEmailProfileEventLog, 0);
                if (emailProfileId == 0)
                {
                    return null;
                }

                return PropertyManager._emailProfileRepository.Get(emailProfileId);
            }

            public override string SmtpServer
            {
                get { return _emailProfileLazy.Value?.SmtpServer; }
            }

            public override int SmtpPort
            {
                get { return _emailProfileLazy.Value?.SmtpPort ?? 25; }
            }

            public override bool EnableSsl
            {
                get { return _emailProfileLazy.Value?.SslActive ?? false; }
            }

            public override bool SmtpAuthentication
            {
                // Off when no profile is loaded, as in the Plattform and Webshop modules.
                get { return _emailProfileLazy.Value?.UseAuthentification ?? false; }
            }

            public override string SmptUsername
            {
                get { return _emailProfileLazy.Value?.UserName; }
            }

            public override string SmtpPassword
            {
                get { return _emailProfileLazy.Value?.Password; }
            }

            public override string SmtpSender
            {
                get { return _emailProfileLazy.Value?.SenderDisplayName; }
            }

            public override string SmtpSenderAddress
            {
                get { return _emailProfileLazy.Value?.SenderAddress; }
            }

            public override string SmtpBccAddress
            {
                get { return string.Join(";", _emailProfileLazy.Value?.BccAddresses ?? new string[0]); }
            }

            public override EventLogMailSeverityCode NotificationCode
            {
                get { return PropertyManager.GetProperty<EventLogMailSeverityCode>(ClientProperty.ModuleTelesalesNotificationCode, EventLogMailSeverityCode.NoMail); }
            }

            public override string NotificationRecipient
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleTelesalesNotificationRecipient, null); }
            }

            /// <summary>
            /// Gets a value indicating the use of leitcode check.
            /// </summary>
            public bool UseLeitcodeCheck
            {
                // The bool type is inferred from the false default, so this is GetProperty<bool>.
                get { return PropertyManager.GetProperty(ClientProperty.ModuleTelesalesUseLeitcodeCheck, false); }
            }

            /// <summary>
            /// Gets a value indicating if a duplicate check of address data is activated.
            /// </summary>
            public bool UseDuplicateCheck
            {
                // Off unless enabled; read independently of the leitcode check.
                get { return PropertyManager.GetProperty(ClientProperty.ModuleTelesalesUseDuplicateCheck, false); }
            }
        }

        /// <summary>
        /// Printing settings. This module holds one address setting and no mail profile.
        /// </summary>
        public class PrintingProperties : ModuleProperties
        {
            public PrintingProperties(ClientPropertyManager propertyManager) : base(propertyManager)
            {
            }

            /// <summary>
            /// Gets a value specifying the receiver for the email fallback for broadgun.
            /// </summary>
            public string BroadgunFallbackReceiverEmailAddress
            {
                // Null when unset. Callers need to check for null before using the fallback
                // receiver.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModulePrintingBroadgunFallbackReceiverEmailAddress, null); }
            }
        }

        /// <summary>
        /// Marketplace settings. It uses the guarded profile pattern and adds repricing,
        /// fulfilment, booking and FBA settings. Several of its list getters split with a plain
        /// Split(';'), which behaves differently from the Psp lists on empty input.
        /// </summary>
        public class AmazonProperties : MailProvidingModuleProperties
        {
            private readonly Lazy<bool> _useEmailProfileLazy;
            private readonly Lazy<EmailProfile> _emailProfileLazy;
            public AmazonProperties(ClientPropertyManager propertyManager) : base(propertyManager)
            {
                // Deferred existence check against this module's own profile-id key.
                _useEmailProfileLazy =
                    new Lazy<bool>(() => PropertyManager.DoesPropertyExists(ClientProperty.ModuleAmazonEmailProfileEventLog));
                _emailProfileLazy = new Lazy<EmailProfile>(LoadEmailProfile);
            }

            private EmailProfile LoadEmailProfile()
            {
                if (!_useEmailProfileLazy.Value)
                {
                    return null;
                }

                var emailProfileId = PropertyManager.GetProperty<int>(ClientProperty.ModuleAmazonEmailProfileEventLog, 0);
                if (emailProfileId == 0)
                {
                    return null;
                }

                return PropertyManager._emailProfileRepository.Get(emailProfileId);
            }

            public override string SmtpServer
            {
                get { return _useEmailProfileLazy.Value ? _emailProfileLazy.Value?.SmtpServer : null; }
            }

            public override int SmtpPort
            {
                // Port 25 whenever no profile loaded.
                get { return _emailProfileLazy.Value?.SmtpPort ?? 25; }
            }

            public override bool EnableSsl
            {
                get { return _emailProfileLazy.Value?.SslActive ?? false; }
            }

            public override bool SmtpAuthentication
            {
                // The && short-circuits, so the profile is not loaded by this getter when the flag
                // is false.
                get { return _useEmailProfileLazy.Value && (_emailProfileLazy.Value?.UseAuthentification ?? false); }
            }

            public override string SmptUsername
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.UserName : null; }
            }

            public override string SmtpPassword
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.Password : null; }
            }

            public override string SmtpSender
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderDisplayName : null; }
            }

            public override string SmtpSenderAddress
            {
                get { return (_useEmailProfileLazy.Value) ? _emailProfileLazy.Value?.SenderAddress : null; }
            }

            public override string SmtpBccAddress
            {
                // Same null-versus-empty rule as the other guarded modules: null when the flag is
                // false, and an empty string when the flag is true but the profile is missing.
                get { return (_useEmailProfileLazy.Value) ? string.Join(";", _emailProfileLazy.Value?.BccAddresses ?? new string[0]) : null; }
            }

            public override EventLogMailSeverityCode NotificationCode
            {
                get { return PropertyManager.GetProperty<EventLogMailSeverityCode>(ClientProperty.ModuleAmazonNotificationCode, EventLogMailSeverityCode.NoMail); }
            }

            public override string NotificationRecipient
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleAmazonNotificationRecipient, null); }
            }

            /// <summary>
            /// Gets a value specifying the number of items per batch when repricing 
            /// </summary>
            public int ItemsPerRepricingBatch
            {
                // int is inferred from the default of 20, which applies when nothing is stored.
                get { return PropertyManager.GetProperty(ClientProperty.ModuleAmazonItemsPerRepricingBatch, 20); }
            }

            /// <summary>
            /// Gets a value specifying which days times may not have shipping data in order fulfillment (no-tracking rule).
            /// </summary>
            public int OrderFulfillmentWithoutShippingDataAfter
            {
                // Defaults to 0 when unset; its meaning is left to callers.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModuleAmazonOrderFulfillmentWithoutShippingDataAfter, 0); }
            }

            /// <summary>
            /// Gets a value specifying for which shippers (valid values of Kundenauftrag.Versandart) the general order fulfillment rules
            /// (encoded in ClientProperty.ModuleAmazonFulfillmentWithoutShippingDataAfter) should not be checked.
            /// </summary>
            public string[] OrderFulfillmentWithoutShippingDataShippers
            {
                // Plain Split(';') keeps empty pieces. Example: "A;B" gives ["A", "B"], while an
                // unset value gives [""], a one-element array, and "A;" gives ["A", ""]. Callers
                // checking for "no shippers" must allow for that single empty entry.
                get { return PropertyManager.GetProperty(ClientProperty.ModuleAmazonOrderFulfillmentWithoutShippingDataShippers, string.Empty).Split(';'); }
            }

            /// <summary>
            /// Gets a value specifying if a document should be directly booked in the current period.
            /// </summary>
            [Obsolete("Ersetzt durch BookToDifferentPeriodIfLocked (Flags-Enum).")]
            public bool BookOnCurrentPeriodIfLocked
            {
                // Still reads its own bool key. BookToDifferentPeriodIfLocked reads a different
                // key, so the two values are not kept in step.
                get { return PropertyManager.GetProperty(ClientProperty.ModuleAmazonBookOnCurrentPeriodIfLocked, false); }
            }

            /// <summary>
            /// Gets a value specifying whether to lookup document layouts in the MWS queries.
            /// </summary>
            public bool ModuleAmazonTemplatesActive
            {
                get { return PropertyManager.GetProperty(ClientProperty.ModuleAmazonTemplatesActive, false); }
            }

            /// <summary>
            /// Gets a value specifying the document type to be used for FBA inbound order creation.
            /// </summary>
            [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
            public string FbaInboundOrderDocumentType
            {
                // The FBA document-type getters keep their fixed fallback codes; the later ones
                // return null when unset.
                get { return PropertyManager.GetProperty(ClientProperty.ModuleAmazonFbaInboundOrderDocumentType, "VVA"); }
            }

            /// <summary>
            /// Gets a value specifying the document type to be used for FBA inbound delivery note creation.
            /// </summary>
            [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
            public string FbaInboundDeliveryNoteDocumentType
            {
                get { return PropertyManager.GetProperty(ClientProperty.ModuleAmazonFbaInboundDeliveryNoteDocumentType, "VLL"); }
            }

            /// <summary>
            /// Gets a value specifying the document type to be used for FBA inbound reverse delivery note creation.
            /// </summary>
            [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
            public string FbaInboundReverseDeliveryNoteDocumentType
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleAmazonFbaInboundReverseDeliveryNoteDocumentType, null); }
            }

            /// <summary>
            /// Gets a value specifying whether a transfer bin location is used for FBA inbound.
            /// </summary>
            [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
            public bool FbaUseInboundTransferBinLocation
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleAmazonFbaUseInboundTransferBinLocation, false); }
            }

            /// <summary>
            /// Gets a value specifying the document type to be used for FBA inbound reverse delivery note creation from tranfer bin locations.
            /// </summary>
            [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
            public string FbaInboundReverseDeliveryNoteTransferBinDocumentType
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleAmazonFbaInboundReverseDeliveryNoteTransferBinDocumentType, null); }
            }

            /// <summary>
            /// Gets a value specifying the document type to be used for FBA inbound delivery note creation from tranfer bin locations.
            /// </summary>
            [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
            public string FbaInboundDeliveryNoteTransferBinDocumentType
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleAmazonFbaInboundDeliveryNoteTransferBinDocumentType, null); }
            }

            /// <summary>
            /// Gibt an, ob eine neue Buchungsperiode für die Verbuchung heran gezogen werden soll.
            /// </summary>
            public Accounting.BookToDifferentPeriod BookToDifferentPeriodIfLocked
            {
                // Stored as an int and cast to the enum, with No as the default. As with the other
                // enum casts, an unmatched number is not rejected.
                get { return (Accounting.BookToDifferentPeriod) PropertyManager.GetProperty<int>(ClientProperty.ModuleAmazonBookToDifferentPeriodIfLocked, (int) Accounting.BookToDifferentPeriod.No); }
            }

            /// <summary>
            /// Gibt eine Zeitverschiebung auf Basis von Stunden an.
            /// </summary>
            public TimeSpan BookingTimeshift
            {
                // The value is read in hours and converted with TimeSpan.FromHours. Example: the
                // default 24 gives one day, and a stored 6 gives six hours.
                get { return TimeSpan.FromHours(PropertyManager.GetProperty(ClientProperty.ModuleAmazonBookingTimeshiftInHours, 24)); }
            }

            /// <summary>
            /// Gibt einen Liste der Transaktions-Typen an, welche in den Amazon-Payments-Abgleich nicht einbezogen werden.
            /// </summary>
            public string[] PaymentsExcludedTransactionTypes
            {
                // Same plain split as the shipper list: an unset value gives [""] rather than an
                // empty array.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleAmazonPaymentsExcludedTransactions, string.Empty).Split(';'); }
            }
            
            public bool CancelVcsInvoicePrinting
            {
                // Both VCS cancellation flags default to true when unset, unlike most flags in
                // this class.
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleAmazonCancelVcsInvoicePrinting, true); }
            }

            public bool CancelVcsInvoiceEmails
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleAmazonCancelVcsInvoiceEmails, true); }
            }

            /// <summary>
            /// Liste der IsoAbkuerzungen für Länder, welche als EU_Reverse_Charge abgerechnet werden.
            /// </summary>
            public string[] ReverseChargeCountries
            {
                // Plain Split(';'), so an unset value gives [""], and the codes are returned
                // without trimming or case changes.
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleAmazonReverseChargeCountries, string.Empty).Split(';'); }
            }

            /// <summary>
            /// Standard-Verkäufer.
            /// </summary>
            public string DefaultSeller
            {
                get { return PropertyManager.GetProperty<string>(ClientProperty.ModuleAmazonDefaultSeller, null); }
            }

            /// <summary>
            /// Gibt an, ob die Artikel-Voreinstellungen nur für neue Artikel übernommen werden sollen.
            /// </summary>
            public bool ItemPresettingsOnlyForNewItem
            {
                get { return PropertyManager.GetProperty<bool>(ClientProperty.ModuleAmazonItemPresettingsOnlyForNewItem, false); }
            }

            /// <summary>
            /// Gets the configured picklist for FBA inbound, or null if none is set.
            /// </summary>
            [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
            public int? FbaInboundPicklist
            {
                get
                {
                    // Uses the shared helper with its default of 0, so an unset or zero picklist
                    // id gives null. The carton-label, item-label and packaging-list getters below
                    // follow the same rule.
                    return GetPropertyValueOrNullIfDefault<int>(ClientProperty.ModuleAmazonFbaInboundPicklist);
                }
            }

            /// <summary>
            /// Gets the configured item label for FBA inbound, or null if none is set.
            /// </summary>
            [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
            public int? FbaInboundItemLabel
            {
                get
                {
                    return GetPropertyValueOrNullIfDefault<int>(ClientProperty.ModuleAmazonFbaInboundItemLabel);
                }
            }

            /// <summary>
            /// Gets the configured carton label for FBA inbound, or null if none is set.
            /// </summary>
            [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
            public int? FbaInboundCartonLabel
            {
                get
                {
                    return GetPropertyValueOrNullIfDefault<int>(ClientProperty.ModuleAmazonFbaInboundCartonLabel);
                }
            }

            /// <summary>
            /// Gets the configured packaging list for FBA inbound, or null if none is set.
            /// </summary>
            [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
            public int? FbaInboundPackagingList
            {
                get
                {
                    return GetPropertyValueOrNullIfDefault<int>(ClientProperty.ModuleAmazonFbaInboundPackagingList);
                }
            }

            /// <summary>
            /// <c>True</c>, wenn die UI-Loesung von ItemApp-Designer verwendet werden soll, sonst <c>False</c>
            /// </summary>
            public bool UseItemAppDesignerUi
            {
                // Off unless enabled; the bool type is inferred from the false default.
                get { return PropertyManager.GetProperty(ClientProperty.ModuleAmazonUseItemAppDesignerUi, false); }
            }

            /// <summary>
            /// Gets a value specifying the default partial quantity per carton box.
            /// </summary>
            [Obsolete("FBA-Belieferung wird nicht mehr unterstützt.")]
            public int FbaInboundDefaultPartialQuantityPerCarton
            {
                // Defaults to 0 when unset. It is not mapped to null, unlike the other FBA inbound
                // ids above.
                get { return PropertyManager.GetProperty<int>(ClientProperty.ModuleAmazonFbaInboundDefaultPartialQuantityPerCarton, 0); }
            }
            
        }
    }
}
