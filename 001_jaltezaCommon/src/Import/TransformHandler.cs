/*
 * Turns delimited text into typed objects according to an ImportDefinition. The public entry
 * points open a file or stream, pass it through CsvNormalizer and hand a TextFieldParser to the
 * private Transform. Transform skips the offset records, captures an optional header row and
 * converts every later record with TransformEntry, collecting failures instead of stopping.
 * GetPreview reads the raw file without normalizing and returns unconverted records.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using jalteza.Common.Import.Models;
using Microsoft.VisualBasic.FileIO;
using File = System.IO.File;

namespace jalteza.Common.Import
{
    [System.Runtime.InteropServices.ComVisible(false)]
    public class TransformHandler
    {
        public TransformResult<T> TransformFile<T>(string path, ImportDefinition definition) where T : new()
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException($"Die Datei '{path}' konnte nicht gefunden werden!");
            }

            TextReader sr;
            // The file reader is disposed as soon as Normalize returns, so the reader it hands
            // back is what the parser reads from afterwards.
            using (var fileReader = new StreamReader(path, definition.Encoding))
            {
                sr = CsvNormalizer.Normalize(fileReader, definition);
            }

            using (var csvReader = new TextFieldParser(sr))
            {
                return Transform<T>(csvReader, definition);
            }
        }

        public TransformResult<T> Transform<T>(Stream stream, ImportDefinition definition) where T : new()
        {
            TextReader sr;
            using (var fileReader = new StreamReader(stream, definition.Encoding))
            {
                sr = CsvNormalizer.Normalize(fileReader, definition);
            }

            using (var csvReader = new TextFieldParser(sr))
            {
                return Transform<T>(csvReader, definition);
            }
        }

        private static TransformResult<T> Transform<T>(TextFieldParser csvReader, ImportDefinition definition)
            where T : new()
        {
            var result = new TransformResult<T>
                         {
                             Headers = new List<string>()
                         };

            var lineCounter = 0;

            csvReader.TextFieldType = FieldType.Delimited;
            csvReader.Delimiters = new[] {definition.Delimiter};

            while (!csvReader.EndOfData)
            {
                var currentRow = csvReader.ReadFields();

                lineCounter++;

                // Records are counted as the parser returns them, and the first Offset records are
                // dropped. Example: with Offset 2 and HasHeader, record 3 is read as the header
                // and conversion starts at record 4.
                if (lineCounter <= definition.Offset)
                {
                    continue;
                }

                if (lineCounter == definition.Offset + 1 && definition.HasHeader)
                {
                    result.Headers = currentRow?.ToList() ?? new List<string>();
                }
                else
                {
                    // Any exception from one row, not only format errors, is stored with that
                    // row's raw fields, so the remaining rows are still converted.
                    try
                    {
                        result.Entries.Add(TransformEntry<T>(definition, currentRow));
                    }
                    catch (Exception e)
                    {
                        result.Errors.Add(new ImportError(e, currentRow));
                    }
                }
            }

            return result;
        }

        private static T TransformEntry<T>(ImportDefinition definition, string[] currentRow) where T: new()
        {
            var newEntry = new T();
            // Properties come from the runtime type and are matched to columns by exact,
            // case-sensitive name; a property without a column keeps its default value.
            var properties = newEntry.GetType().GetProperties();
            var formatter = new ImportFormatProvider(definition);

            foreach (var property in properties)
            {
                var column = definition.Columns.FirstOrDefault(c => c.PropertyName == property.Name);

                if (column == null)
                {
                    continue;
                }

                // Sort is one-based, so a column with Sort 3 reads index 2. When incomplete rows
                // are allowed and the row has fewer fields, the property is left unset. Otherwise
                // a short row throws IndexOutOfRangeException and becomes an ImportError.
                if (definition.AllowIncompleteDataRows && currentRow.Length < column.Sort)
                {
                    continue;
                }

                // A nullable property is converted to its underlying type, so an int? property
                // gets an int from Convert.ChangeType.
                var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;

                try
                {
                    object value = string.IsNullOrEmpty(currentRow[column.Sort - 1]) ? null : Convert.ChangeType(currentRow[column.Sort - 1], type, formatter);
                    property.SetValue(newEntry, value, null);
                }
                catch (FormatException e)
                {
                    // Only FormatException is rewrapped with the offending value and property
                    // name; other conversion exceptions, such as overflow, reach Transform
                    // unchanged.
                    throw new FormatException($"Der Wert '{currentRow[column.Sort - 1]}' konnte dem Property '{property.Name}' nicht zugewiesen werden!", e);
                }
            }

            return newEntry;
        }

        public List<string[]> GetPreview(string path, int rows, ImportDefinition definition)
        {
            if (!File.Exists(path))
            {
                throw new FileNotFoundException($"Die Datei '{path}' konnte nicht gefunden werden!");
            }

            List<string[]> preview = new List<string[]>();

            var lineCounter = 0;

            using (var csvReader = new TextFieldParser(path, definition.Encoding))
            {
                csvReader.TextFieldType = FieldType.Delimited;
                csvReader.Delimiters = new[] {definition.Delimiter};

                // The header record is skipped here too, not returned. Example: Offset 1 with
                // HasHeader gives cutoff 2, so the preview starts at record 3.
                var cutoff = definition.Offset + (definition.HasHeader ? 1 : 0);

                while (!csvReader.EndOfData)
                {
                    var currentRow = csvReader.ReadFields();

                    lineCounter++;

                    if (lineCounter <= cutoff)
                    {
                        continue;
                    }

                    // Once rows rows are held, further rows are skipped. With rows 0, every data
                    // row is returned.
                    if (rows != 0 && preview.Count >= rows)
                    {
                        // Reading continues to the end of the file after the limit is reached. A
                        // negative rows value returns nothing, since a count of 0 is already at
                        // least rows.
                        continue;
                    }

                    if (currentRow != null)
                    {
                        preview.Add(currentRow);
                    }
                }
            }
            return preview;
        }
    }
}
