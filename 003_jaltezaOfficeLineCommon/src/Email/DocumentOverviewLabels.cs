/*
 * Loads the eleven captions of the document overview table for a client and a language from the
 * setup table. GetLabelsForLanguage first loads the client-language captions over empty defaults.
 * If the document language differs, it loads that language over a copy of those captions. A
 * caption missing in the document language therefore falls back to the client-language text, and
 * then to an empty string.
 */
using System.Runtime.InteropServices;
using jalteza.OfficeLine.Common.Entities;

namespace jalteza.OfficeLine.Common.Email
{
    [ComVisible(false)]
    public class DocumentOverviewLabels
    {
        /// <summary>
        /// The constructor is private, so instances come only from GetLabelsForLanguage, which
        /// always fills every caption.
        /// </summary>
        private DocumentOverviewLabels(string language)
        {
            this.Language = language;
        }

        public string Language { get; set; }
        public string Position { get; set; }
        public string Description { get; set; }
        public string Quantity { get; set; }
        public string Price { get; set; }
        public string SubTotal { get; set; }
        public string Tax { get; set; }
        public string Total { get; set; }
        public string From { get; set; }
        public string Additionaly { get; set; }
        public string Less { get; set; }
        public string Included { get; set; }

        public static DocumentOverviewLabels GetLabelsForLanguage(IOfficeLineClientContext clientContext, string language)
        {
            var clientLanguage = clientContext.Client.PropertyManager.PropertiesAllUsers.Sprache;
            // A labels object built with null has all captions null, which GetDocumentOverview
            // turns into empty strings before it applies the client-language rows.
            var defaultLanguage = GetDocumentOverview(clientContext, clientLanguage, new DocumentOverviewLabels(null));
            // When the requested language is the client language, the first result is returned as
            // it is and no second query runs.
            if (language == clientLanguage)
                return defaultLanguage;

            return GetDocumentOverview(clientContext, language, defaultLanguage);
        }

        private static DocumentOverviewLabels GetDocumentOverview(IOfficeLineClientContext clientContext, string language, DocumentOverviewLabels defaultValues)
        {
            // The result starts as a copy of the fallback captions, with any null replaced by an
            // empty string, so no caption is ever null.
            var result = new DocumentOverviewLabels(language)
            {
                Position = defaultValues.Position ?? string.Empty,
                Description = defaultValues.Description ?? string.Empty,
                Quantity = defaultValues.Quantity ?? string.Empty,
                Price = defaultValues.Price ?? string.Empty,
                SubTotal = defaultValues.SubTotal ?? string.Empty,
                Tax = defaultValues.Tax ?? string.Empty,
                Total = defaultValues.Total ?? string.Empty,
                From = defaultValues.From ?? string.Empty,
                Additionaly = defaultValues.Additionaly ?? string.Empty,
                Less = defaultValues.Less ?? string.Empty,
                Included = defaultValues.Included ?? string.Empty
            };

            // Only IDs 1 to 11 with a non-empty Bezeichnung are read, so blank rows in the table
            // cannot overwrite a fallback caption.
            foreach (var item in clientContext.DataContext.GetResultList<LBSysSetupEMailBeleguebersicht>(
                clientContext.DataContext.GetSelectCommand<LBSysSetupEMailBeleguebersicht>() + @" WHERE Mandant=@Mandant
                    AND Sprache=@Sprache
                    AND ID BETWEEN 1 AND 11
                    AND NOT ISNULL(Bezeichnung, '') = ''",
                new { Mandant = clientContext.ClientId, Sprache = language }))
            {
                var description = item.Description;

                // Each ID maps to one caption. If the query returns several rows with the same ID,
                // the last one read wins.
                switch (item.ID)
                {
                    case 1:
                        result.Position = description;
                        break;
                    case 2:
                        result.Description = description;
                        break;
                    case 3:
                        result.Quantity = description;
                        break;
                    case 4:
                        result.Price = description;
                        break;
                    case 5:
                        result.SubTotal = description;
                        break;
                    case 6:
                        result.Tax = description;
                        break;
                    case 7:
                        result.Total = description;
                        break;
                    case 8:
                        result.From = description;
                        break;
                    case 9:
                        result.Additionaly = description;
                        break;
                    case 10:
                        result.Less = description;
                        break;
                    case 11:
                        result.Included = description;
                        break;
                }
            }

            return result;
        }        
    }
}
