/*
 * Wraps the Sage Office Line translation service for a client and exposes it through
 * IErpTranslationService. It subscribes to the service's translation query so that empty
 * translations are ignored.
 */
using System.Runtime.InteropServices;
using jalteza.Common.Utilities;
using Microsoft.Practices.Unity;
using Sagede.OfficeLine.Engine;

namespace jalteza.OfficeLine.Common
{
  [ComVisible(false)]
  public class TranslationService : IErpTranslationService
  {
    private readonly Sagede.OfficeLine.Engine.TranslationService _sageTranslationService;

    /// <summary>
    /// Marked as the constructor Unity uses when resolving the service. It takes the client from
    /// the context and delegates to the other constructor.
    /// </summary>
    [InjectionConstructor]
    public TranslationService(IOfficeLineClientContext clientContext)
      : this(clientContext.Client)
    {
    }


    public TranslationService(Mandant client)
    {
      _sageTranslationService = new Sagede.OfficeLine.Engine.TranslationService(client.MainDevice, client.GlobalDevice,client.MultiUserServiceMain);
      _sageTranslationService.QueryTranslation += OnTranslationQuery;
    }

    /// <summary>
    /// Runs for every translation query the wrapped service raises and sets IgnoreEmptyTranslation
    /// on it.
    /// </summary>
    private static void OnTranslationQuery(object sender, QueryTranslationEventArgs eventArgs)
    {
      eventArgs.IgnoreEmptyTranslation = true;
    }

    public string GetTranslation(string language, string toTranslate)
    {
      return _sageTranslationService.GetTranslation(language, toTranslate);
    }
  }
}
