/*
 * Works out which customer account, address and contact person an email about an order document
 * goes to, and reads that contact's salutation and email address. GetDocumentContact picks the
 * source fields by document type: invoice and pro-forma documents use the invoice recipient,
 * stock-booking documents use the A1 fields, and all others use the A0 fields. When the chosen
 * contact handle is 0, it looks the contact up through the contact assignment table for the
 * address. Title and email then come from the contact row when a contact id is present, otherwise
 * from the address row. Every query is filtered by the client id of the shared client context.
 */
using System;
using Sagede.Core.Tools;
using Sagede.OfficeLine.Wawi.BelegBasic;
using Sagede.OfficeLine.Wawi.BelegEngine;
using Sagede.OfficeLine.Wawi.Tools;

namespace jalteza.OfficeLine.Common.Email;

/// <summary>
/// Result of GetDocumentContact; all values are fixed at construction, and a null ContactId means
/// Title and Email were read from the address row.
/// </summary>
internal class Contact
{
    public Contact(string accountNumber, int addressNumber, int? contactId, string title, string email)
    {
        AccountNumber = accountNumber;
        AddressNumber = addressNumber;
        ContactId = contactId;
        Title = title;
        Email = email;
    }

    /// <summary>
    /// Kontonummer des Kunden
    /// </summary>
    public string AccountNumber { get; }

    /// <summary>
    /// Adressnumer des Kunden
    /// </summary>
    public int AddressNumber { get; }

    /// <summary>
    /// Der Ansprechpartner des Kunden zum Belegvorgang
    /// </summary>
    public int? ContactId { get; }

    /// <summary>
    /// Die Anrede des Ansprechpartners oder der Adresse falls kein Ansprechpartner hinter liegt
    /// </summary>
    public string Title { get; }

    /// <summary>
    /// Die E-Mail des Ansprechpartners oder der Adresse falls kein Ansprechpartner hinter liegt
    /// </summary>
    public string Email { get; }
}

internal class DocumentContactRepository
{
    private readonly IOfficeLineClientContext _clientContext;

    public DocumentContactRepository(IOfficeLineClientContext clientContext)
    {
        _clientContext = clientContext;
    }

    /// <summary>
    /// The branches are tested in order, so a document type that both posts to finance and books
    /// stock is handled as an invoice, not as a shipping note.
    /// </summary>
    public Contact GetDocumentContact(Beleg document)
    {
        string accountNumber;
        int addressNumber;
        int? contactId;

        if (IsInvoice(document.Belegart) || IsProFormaInvoice(document.Belegart))
        {
            accountNumber = document.VKRechnungsempfaenger;
            contactId = document.RechnungAnsprechpartnerHandle;
            addressNumber = LookupAddressNumber(document.VKRechnungsempfaenger);
        }
        else if (IsShippingNote(document.Belegart))
        {
            accountNumber = document.A0Konto;
            contactId = document.A1AnsprechpartnerHandle;
            addressNumber = document.A1AdressNummer;
        }
        else
        {
            accountNumber = document.A0Konto;
            contactId = document.A0AnsprechpartnerHandle;
            addressNumber = document.VKA0AdressNummer;
        }

        // Only an exact 0 triggers this fallback; a null handle skips it and Title and Email are
        // then read from the address.
        if (contactId == 0)
        {
            // since Ansprechpartner is optional on Erfassungsart
            // the interface will not deliver it
            // this is our best effort

            Ansprechpartnerzuordnung contactType =
                BelegFunctions.AnsprechpartnerTyp(_clientContext.Client, Erfassungsart.Angebot,
                    document.Kennzeichen);

            // The contact type comes from Erfassungsart.Angebot and the document's Kennzeichen,
            // and its numeric enum value is what the Typ column is compared against.
            contactId = LookupContactId(addressNumber, (int)contactType);
        }

        // Title and email are looked up with the same address and contact id, so both describe the
        // same contact or the same address.
        return new Contact(accountNumber, addressNumber, contactId, LookupTitle(addressNumber, contactId),
            LookupEmail(addressNumber, contactId));
    }

    /// <summary>
    /// Any document type that is handed over to financial accounting counts as an invoice.
    /// </summary>
    private static bool IsInvoice(Belegart documentType)
    {
        return documentType.FibuUebergabe;
    }

    /// <summary>
    /// Matches codes starting with "VF" in any case, for example "vf10", but only when
    /// GleichgewichtsStatistik is 0 and the type is not posted to finance.
    /// </summary>
    private static bool IsProFormaInvoice(Belegart documentType)
    {
        return documentType.Kennzeichen.StartsWith("VF", StringComparison.InvariantCultureIgnoreCase) && documentType.GleichgewichtsStatistik == 0 && !documentType.FibuUebergabe;
    }

    /// <summary>
    /// Any document type that books stock is treated as a shipping note.
    /// </summary>
    private static bool IsShippingNote(Belegart documentType)
    {
        return documentType.Lagerbuchung;
    }

    /// <summary>
    /// Reads the Adresse column of the account row for this client; the account number goes through
    /// SqlStrings.ToSqlString before it is put into the filter, and the read does not wait for
    /// locks held by other transactions.
    /// </summary>
    private int LookupAddressNumber(string customerNumber)
    {
        return _clientContext.DataContext.LookupInt32(
            "Adresse",
            "KHKKontokorrent WITH(ReadUncommitted)",

            $"Mandant={_clientContext.ClientId} AND Kto={SqlStrings.ToSqlString(customerNumber)}");
    }

    private int? LookupContactId(int addressNumber, int contactType)
    {
        return _clientContext.DataContext.Lookup<int?>(
            "Ansprechpartner",
            "KHKAnsprechpartnerZuordnung WITH(ReadUncommitted)",

            $"Mandant={_clientContext.ClientId} AND Adresse={addressNumber} AND Typ={contactType}");
    }

    /// <summary>
    /// A contact's salutation comes from its Anrede column, an address's from its Ansprache column;
    /// both lookups pass an empty string as the default.
    /// </summary>
    private string LookupTitle(int addressNumber, int? contactId)
    {
        if (contactId.HasValue)
            return _clientContext.DataContext.LookupString(
                "Anrede",
                "KHKAnsprechpartner",

                $"Mandant={_clientContext.ClientId} AND Nummer={contactId.Value}",
                string.Empty);

        return _clientContext.DataContext.LookupString(
            "Ansprache",
            "KHKAdressen",

            $"Mandant={_clientContext.ClientId} AND Adresse={addressNumber}",
            string.Empty);
    }

    /// <summary>
    /// Follows the same contact-or-address choice as LookupTitle but reads the EMail column, and
    /// passes no default value.
    /// </summary>
    private string LookupEmail(int addressNumber, int? contactId)
    {
        if (contactId.HasValue)
            return _clientContext.DataContext.LookupString(
                "EMail",
                "KHKAnsprechpartner",

                $"Mandant={_clientContext.ClientId} AND Nummer={contactId.Value}");

        return _clientContext.DataContext.LookupString(
            "EMail",
            "KHKAdressen",

            $"Mandant={_clientContext.ClientId}" +
            $" AND Adresse={addressNumber}");
    }
}
