namespace jalteza.OfficeLine.Common
{
	using System;
	using System.Collections.Generic;
	using System.Data.Common;
	using jalteza.Common;
	using jalteza.Common.CommonMethod.Interfaces;
	using jalteza.Common.Composition;
	using jalteza.Common.Events;
	using jalteza.Common.Licensing;
	using jalteza.Common.Mail;
	using Sagede.OfficeLine.Engine;
	using Sagede.OfficeLine.Shared;
	using EventLog = jalteza.Common.Events.EventLog;

	/// <summary>
	/// The client context of an ERP client (<see cref="Mandant"/>): it runs on the client's
	/// database connection, reads the client properties through <see cref="PropertyManager"/> and
	/// checks licences through the licence handlers.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class OfficeLineClientContext : ClientContext, IOfficeLineClientContext
	{
		#region Private Fields

		/// <summary>
		/// The property manager, created on first use.
		/// </summary>
		private readonly Lazy<PropertyManager> _propertyManagerLazy;

		/// <summary>
		/// The logging source of an event log created here.
		/// </summary>
		private readonly string _loggingSource;

		/// <summary>
		/// The event log; created on first use unless the caller handed one in.
		/// </summary>
		private IEventLog _eventLog;

		/// <summary>
		/// True only while <see cref="_eventLog"/> was created by this context, which then disposes it.
		/// </summary>
		private bool _ownsEventLog;

		private bool _disposed;

		#endregion Private Fields

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeLineClientContext"/> class for no module and without logging source.
		/// </summary>
		/// <param name="client">The ERP client</param>
		public OfficeLineClientContext(Mandant client)
			: this(client, Modules.None, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeLineClientContext"/> class.
		/// </summary>
		/// <param name="client">The ERP client</param>
		/// <param name="module">The <see cref="Modules"/></param>
		/// <param name="loggingSource">The source of the entries the event log writes (may be null)</param>
		public OfficeLineClientContext(Mandant client, Modules module, string loggingSource)
			: this(client, module, loggingSource, null)
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="OfficeLineClientContext"/> class.
		/// </summary>
		/// <param name="client">The ERP client</param>
		/// <param name="module">The <see cref="Modules"/></param>
		/// <param name="loggingSource">The source of the entries the event log writes (may be null)</param>
		/// <param name="eventLog">The caller's event log (not disposed here); null creates one</param>
		public OfficeLineClientContext(Mandant client, Modules module, string loggingSource, IEventLog eventLog)
			: base(module)
		{
			Client = client ?? throw new ArgumentNullException(nameof(client));
			_loggingSource = loggingSource;
			_eventLog = eventLog;
			_propertyManagerLazy = new Lazy<PropertyManager>(() => new PropertyManager(this));
		}

		#endregion Constructors

		#region Properties

		/// <summary>
		/// Gets the ERP client.
		/// </summary>
		public Mandant Client { get; }

		/// <summary>
		/// Gets the client id.
		/// </summary>
		public override short ClientId => Client.Id;

		/// <summary>
		/// Gets the name of the ERP user.
		/// </summary>
		public override string UserName => Client.Benutzer?.Name;

		/// <summary>
		/// Gets the database connection of the ERP client.
		/// </summary>
		public override DbConnection DbConnection => Client.Connection;

		/// <summary>
		/// Gets the event log: the caller's, or one writing through <see cref="IPlatformEvents"/>
		/// with the logging source and the module's mail settings.
		/// </summary>
		public override IEventLog EventLog
		{
			get
			{
				if (_eventLog == null)
				{
					_eventLog = new EventLog(this, GetMailSettings()) { Source = _loggingSource };
					_ownsEventLog = true;
				}

				return _eventLog;
			}
			protected set
			{
				// A log assigned from outside is never disposed here.
				if (_ownsEventLog)
				{
					(_eventLog as IDisposable)?.Dispose();
				}

				_eventLog = value;
				_ownsEventLog = false;
			}
		}

		/// <summary>
		/// Gets the property manager of the client.
		/// </summary>
		public override ClientPropertyManager PropertyManager => _propertyManagerLazy.Value;

		/// <summary>
		/// Gets the folder of the add-on's assemblies.
		/// </summary>
		public override string AssemblyPath => IocFactory.TestAssemblyPath ?? Utilities.GetOfficeLineSharedPath();

		#endregion Properties

		#region Public Methods

		/// <summary>
		/// Returns true only when the licence handlers report the licence as active.
		/// </summary>
		/// <param name="license">The <see cref="License"/></param>
		/// <param name="isBatchJob">True for a job without user interface</param>
		/// <returns>True if the licence is active</returns>
		public override bool CheckLicense(License license, bool isBatchJob)
		{
			if (this.IsLicenseActive(license))
			{
				return true;
			}

			EventLog.LogError(nameof(CheckLicense), $"Licence {license} is not active.");
			return false;
		}

		/// <summary>
		/// Runs the ERP common methods registered for token, method and property with the parameters in a parameter bag.
		/// </summary>
		/// <param name="token">The token</param>
		/// <param name="method">The method</param>
		/// <param name="property">The property</param>
		/// <param name="parameters">The parameters (object values of the bag)</param>
		/// <returns>The <see cref="IErpCommonMethodResult"/> with the bag's values afterwards</returns>
		public override IErpCommonMethodResult ExecuteErpCommonMethod(string token, string method, string property, Dictionary<string, object> parameters)
		{
			var parameterBag = new ParameterBag();
			if (parameters != null)
			{
				foreach (var parameter in parameters)
				{
					parameterBag.ObjectValues[parameter.Key] = parameter.Value;
				}
			}

			string error = null;
			bool success = CommonMethodsHandler.ExecuteCommonMethod(token, method, property, this, ref parameterBag, ref error);
			return new ErpCommonMethodResult(new Dictionary<string, object>(parameterBag.ObjectValues), error, !success);
		}

		/// <inheritdoc />
		public override IClientContext CreateCopy(Modules module, string loggingSource)
		{
			return new OfficeLineClientContext(Client, module, loggingSource);
		}

		/// <inheritdoc />
		public override IClientContext CreateCopy(Modules module, IEventLog logger)
		{
			return new OfficeLineClientContext(Client, module, logger?.Source, logger);
		}

		#endregion Public Methods

		#region Private Methods

		/// <summary>
		/// The mail settings of the module's properties (the platform's for other modules).
		/// </summary>
		private Settings GetMailSettings()
		{
			var propertyManager = PropertyManager;
			ClientPropertyManager.MailProvidingModuleProperties properties;
			switch (ModuleId)
			{
				case Modules.LBAbfEbay:
					properties = propertyManager.Ebay;
					break;
				case Modules.LBAbfAmazon:
					properties = propertyManager.Amazon;
					break;
				case Modules.LBAbfMotors:
					properties = propertyManager.Motors;
					break;
				case Modules.LBAbfPsp:
					properties = propertyManager.Psp;
					break;
				case Modules.LBAbfShop:
					properties = propertyManager.Webshop;
					break;
				case Modules.LBAbfRakuten:
					properties = propertyManager.Rakuten;
					break;
				case Modules.LBAbfMeinPaket:
					properties = propertyManager.MeinPaket;
					break;
				default:
					properties = propertyManager.Plattform;
					break;
			}

			return (properties ?? propertyManager.Plattform)?.GetMailSettings();
		}

		#endregion Private Methods

		#region IDisposable

		/// <inheritdoc />
		protected override void Dispose(bool disposing)
		{
			base.Dispose(disposing);

			if (_disposed)
			{
				return;
			}

			_disposed = true;

			if (!disposing)
			{
				return;
			}

			if (_ownsEventLog)
			{
				(_eventLog as IDisposable)?.Dispose();
			}

			if (_propertyManagerLazy.IsValueCreated)
			{
				_propertyManagerLazy.Value.Dispose();
			}
		}

		#endregion IDisposable
	}
}
