/*
 * Copies the values of an imported UserFields set onto Office Line user field collections,
 * matching entries by name and skipping keys that have no match. One overload works on a value
 * collection; the other also uses column metadata to shorten text values to the column's maximum
 * length.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VelnoMex.Data.Metadata;
using jalteza.Common;
using jalteza.Common.Import.Models;
using Sagede.OfficeLine.Data.Entities;
using Sagede.OfficeLine.Engine;

namespace jalteza.OfficeLine.Common.Import
{
  internal static class UserFieldsExtensions
  {
    /// <summary>
    /// Matches names case-insensitively under the current culture and takes the first match.
    /// </summary>
    public static void CopyTo(this UserFields userFields, UserDefinedFieldValueCollection officeLineUserFields)
    {
      foreach (var userField in userFields)
      {
        UserDefinedFieldValue officeLineUserField = officeLineUserFields.FirstOrDefault(u => u.Name.Equals(userField.Key, StringComparison.CurrentCultureIgnoreCase));
        if (officeLineUserField != null)
        {
          officeLineUserField.Value = userField.Value;
        }
      }
    }

    /// <summary>
    /// Only text fields with a string value are shortened, and only when TextColumn metadata with a
    /// positive MaxLength exists; otherwise the value is set unchanged.
    /// </summary>
    public static void CopyTo(this UserFields userFields, ICollection<ColumnMetadata> columnMetaData, UserDefinedFieldCollection officeLineUserFields)
    {
      foreach (var userField in userFields)
      {
        if (officeLineUserFields.Contains(userField.Key))
        {
          UserDefinedField officeLineUserField = officeLineUserFields[userField.Key];
          if (officeLineUserField.Typ == UserDefinedFieldType.Text && userField.Value is string)
          {
            // A non-text metadata entry becomes null through the as cast and falls through to the
            // unshortened assignment.
            TextColumn textColumnMetadata = columnMetaData.FirstOrDefault(c => c.ColumnName.Equals(officeLineUserField.Name, StringComparison.CurrentCultureIgnoreCase)) as TextColumn;
            if (textColumnMetadata != null && textColumnMetadata.MaxLength > 0)
            {
              officeLineUserField.Value = ((string)userField.Value).Left(textColumnMetadata.MaxLength);
            }
            else
            {
              officeLineUserField.Value = userField.Value;
            }
          }
          else
          {
            officeLineUserField.Value = userField.Value;
          }
        }
      }
    }
  }
}
