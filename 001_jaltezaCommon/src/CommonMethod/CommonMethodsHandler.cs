/*
 * Looks up the plug-ins configured for a token, method and property, then runs them in their
 * stored order against one shared context. Each plug-in is loaded from its assembly once and
 * cached for the whole process. A failed lookup or a failed load is logged and thrown. A failed
 * run, or a run that changes the type of the context or of its parameter, is reported through the
 * error argument and stops the rest of the chain.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using jalteza.Common.Assembly;
using jalteza.Common.DataAccess.Common;
using jalteza.Common.DataAccess.Entities;

namespace jalteza.Common.CommonMethod
{
	[System.Runtime.InteropServices.ComVisible(false)]
	public class CommonMethodsHandler
	{
		#region Fields

		private readonly IClientContext _clientContext;

		/// <summary>
		/// Shared by every handler instance and keyed by type and assembly name, so each plug-in's
		/// first cached instance is reused for all later calls in the process. It is a concurrent
		/// dictionary, so handlers on several threads can share it.
		/// </summary>
		private static readonly ConcurrentDictionary<string, CommonMethodBase> CommonMethodCache = new ConcurrentDictionary<string, CommonMethodBase>();

		#endregion

		#region Constructor

		public CommonMethodsHandler(IClientContext clientContext)
		{
			_clientContext = clientContext;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Passing a null path makes the other overload use each stored assembly name exactly as it
		/// is.
		/// </summary>
		public bool ExecCommonMethod(ref CommonMethodContext context, string token, string method, string property, ref string error)
		{
			return ExecCommonMethod(ref context, token, method, property, null, ref error);
		}

		/// <summary>
		/// The types of the context and its parameter are captured before any plug-in runs, so
		/// every run is checked against the caller's originals.
		/// </summary>
		public bool ExecCommonMethod(ref CommonMethodContext context, string token, string method, string property, string assemblyPath, ref string error)
		{
			var type = context.GetType();
			var contextParameterType = context.Parameter?.GetType();

			// Each matching row names one plug-in, and the rows run in ascending Index order.
			foreach (var commonMethod in GetCommonMethods(token, method, property).OrderBy(commonMethod => commonMethod.Index))
			{
				// For example, type "X.Y" in assembly "Z.dll" gives the key "X.Y_Z.dll", so one
				// type from two different assemblies gets two entries.
				var commonMethodKey = $"{commonMethod.TypeName}_{commonMethod.AssemblyName}";

				// Two threads can both miss here and both load the plug-in. TryAdd keeps whichever
				// instance arrives first.
				if (!CommonMethodCache.ContainsKey(commonMethodKey))
				{
					try
					{
						// The path is used only when the plug-in is first loaded. For example,
						// with "plugins" and "A.dll" the load path is "plugins\A.dll".
						var assemblyNamePath = string.IsNullOrEmpty(assemblyPath) ? commonMethod.AssemblyName : System.IO.Path.Combine(assemblyPath, commonMethod.AssemblyName);
						var instance = AssemblyHelper.GetInstance<CommonMethodBase>(commonMethod.TypeName, assemblyNamePath);

						// A null instance is never cached, so the lookup below misses and this
						// plug-in is skipped without an error. Loading is tried again on the next
						// call.
						if (instance != null)
						{
							CommonMethodCache.TryAdd(commonMethodKey, instance);
						}
					}
					catch (Exception exception)
					{
						var errorMessage = CommonMethodsHandlerMessages.LoadFailed(token, method, property, commonMethod.TypeName, commonMethod.AssemblyName, exception.Message);
						LogError(errorMessage, exception);
						throw new InvalidOperationException(errorMessage, exception);
					}
				}

				// A plug-in's failure to load ends the whole call with an exception. A failure
				// while running is handled differently.
				if (CommonMethodCache.TryGetValue(commonMethodKey, out var item))
				{
					try
					{
						// The plug-in may replace the context object. Changes made by earlier
						// plug-ins stay in place even if a later one fails.
						item.Execute(ref context);

						if (context.GetType() != type)
						{
							throw new ArgumentException(CommonMethodsHandlerMessages.ContextWrongType());
						}

						// A null parameter counts as its own type, so changing null to a string,
						// or a string to null, is rejected.
						if (context.Parameter?.GetType() != contextParameterType)
						{
							throw new ArgumentException(CommonMethodsHandlerMessages.ContextParameterWrongType());
						}
					}
					catch (Exception exception)
					{
						// The full exception text goes into error, and the remaining plug-ins are
						// not run.
						error = CommonMethodsHandlerMessages.ExecuteFailed(token, method, property, commonMethod.TypeName, commonMethod.AssemblyName, exception.ToString());
						return false;
					}
				}
			}

			// The method also returns true when no plug-in is configured.
			return true;
		}

		private List<LBSysCommonMethods> GetCommonMethods(string token, string method, string property)
		{
			try
			{
				// The query always filters on platform "NET", so rows for other platforms are
				// never returned.
				return _clientContext.DataContext.GetResultList<LBSysCommonMethods>(new { Token = token, Method = method, Property = property, Plattform = "NET" });
			}
			catch (Exception exception)
			{
				var errorMessage = CommonMethodsHandlerMessages.SelectFailed(token, method, property, exception.Message);
				LogError(errorMessage, exception);
				throw new InvalidOperationException(errorMessage, exception);
			}
		}

		private void LogError(string errorMessage, Exception exception)
		{
			_clientContext.EventLog.LogError(nameof(CommonMethodsHandler), errorMessage, exception);
		}

		/// <summary>
		/// Prüft ob ein allgemeiner Methodenaufruf existiert
		/// </summary>
		/// <param name="token">Token</param>
		/// <param name="method">Methode</param>
		/// <param name="property">Eigenschaft</param>
		/// <returns>Ergebnis</returns>
		public bool ExistsCommonMethod(string token, string method, string property)
		{
			// The configuration is queried again on each call, because only plug-in instances are
			// cached.
			return GetCommonMethods(token, method, property).Any();
		}

		#endregion
	}
}
