/*
 * Exercises the file import path: each test writes delimited text (a leading line, a header, data
 * rows) to a temporary file, and TransformHandler either maps the rows onto Row by column order
 * under a definition with comma decimals and dd.MM.yyyy dates, or returns a raw preview. A row
 * that fails to convert goes to Errors with its exception and raw fields, and the remaining rows
 * still map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using jalteza.Common.Import;
using jalteza.Common.Import.Models;
using Xunit;

namespace jalteza.Tests.Common
{
    /// <summary>J69: file/CSV transform for imports (TransformHandler, CsvNormalizer, ImportFormatProvider).</summary>
    public class ImportTransformTests
    {
        public class Row
        {
            public string Name { get; set; }
            public decimal Price { get; set; }
            public int? Quantity { get; set; }
            public DateTime Date { get; set; }
        }

        /// <summary>
        /// Offset 1 skips the line before the header, as every test's leading line shows; Sort
        /// gives each column's position, so the fourth field maps to Date. Only the delimiter
        /// varies between tests.
        /// </summary>
        private static ImportDefinition Definition(string delimiter) => new ImportDefinition
        {
            Delimiter = delimiter,
            DecimalSeparator = ",",
            ShortDatePattern = "dd.MM.yyyy",
            LongDatePattern = "dd.MM.yyyy HH:mm:ss",
            HasHeader = true,
            Offset = 1,
            Encoding = Encoding.UTF8,
            Columns = new List<ImportDefinitionColumn>
            {
                new ImportDefinitionColumn { Sort = 1, PropertyName = "Name" },
                new ImportDefinitionColumn { Sort = 2, PropertyName = "Price" },
                new ImportDefinitionColumn { Sort = 3, PropertyName = "Quantity" },
                new ImportDefinitionColumn { Sort = 4, PropertyName = "Date" }
            }
        };

        /// <summary>
        /// The file is deleted in finally even when TransformFile throws; the result is already in
        /// hand when the delete runs.
        /// </summary>
        private static TransformResult<Row> Transform(string text, ImportDefinition definition)
        {
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, text, Encoding.UTF8);
                return new TransformHandler().TransformFile<Row>(path, definition);
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void TransformFileMapsRowsAfterOffsetAndHeader()
        {
            var result = Transform(
                "Export 2024\n" +
                "Name;Price;Qty;Date\n" +
                "Widget;1.234,50;;24.12.2024\n" +
                "\"\"Big\"\";2,5;3;01.01.2025\n" +    // doubled quotes around an unquoted value
                "Broken;abc;1;01.01.2025\n",
                Definition(";"));

            Assert.Equal(new[] { "Name", "Price", "Qty", "Date" }, result.Headers);
            Assert.Equal(2, result.Entries.Count);
            var first = result.Entries[0];
            // With a comma as the decimal separator, 1.234,50 reads as 1234.50 because the dot
            // groups thousands, and the empty Qty field gives null for the int? property.
            Assert.Equal(("Widget", 1234.50m, (int?)null, new DateTime(2024, 12, 24)), (first.Name, first.Price, first.Quantity, first.Date));
            Assert.Equal("\"Big\"", result.Entries[1].Name);
            Assert.Equal((2.5m, (int?)3), (result.Entries[1].Price, result.Entries[1].Quantity));

            var error = Assert.Single(result.Errors);   // a bad row is reported, the rest goes on
            Assert.IsType<FormatException>(error.Exception);
            // The message quotes the value that failed, and Data holds the raw fields of the
            // failed row, so Data[0] is its Name.
            Assert.Contains("'abc'", error.Exception.Message);
            Assert.Equal("Broken", error.Data[0]);
        }

        [Fact]
        public void IncompleteRowsAreSkippedOnlyWhenAllowed()
        {
            var text = "skip\nName;Price;Qty;Date\nShort;1,5\n";
            var definition = Definition(";");

            // Short;1,5 has two of four fields, so by default reading the third fails with
            // IndexOutOfRangeException; with AllowIncompleteDataRows the missing fields stay
            // unset, leaving Quantity null.
            Assert.IsType<IndexOutOfRangeException>(Assert.Single(Transform(text, definition).Errors).Exception);

            definition.AllowIncompleteDataRows = true;
            var entry = Assert.Single(Transform(text, definition).Entries);
            Assert.Equal(("Short", 1.5m, (int?)null), (entry.Name, entry.Price, entry.Quantity));
        }

        [Fact]
        public void PreviewHoldsTheRequestedNumberOfDataRows()
        {
            var path = Path.GetTempFileName();
            try
            {
                File.WriteAllText(path, "skip\nName;Price;Qty;Date\nA;1;1;x\nB;2;2;x\nC;3;3;x\n", Encoding.UTF8);
                Assert.Equal(new[] { "A", "B" }, new TransformHandler().GetPreview(path, 2, Definition(";")).ConvertAll(row => row[0]));
                // Preview rows are raw fields: every Date value is x, yet all three rows come
                // back. The offset line and the header are left out.
                Assert.Equal(3, new TransformHandler().GetPreview(path, 0, Definition(";")).Count);   // 0: all rows
            }
            finally
            {
                File.Delete(path);
            }
        }

        [Fact]
        public void EmptyQuotedFieldSurvivesTabDelimiter()
        {
            var result = Transform("skip\nName\tPrice\tQty\tDate\nTab\t\"\"\t2\t01.01.2025\n", Definition("\t"));

            Assert.Empty(result.Errors);
            // The quoted empty field between tabs reads as empty, and an empty Price maps to 0
            // without an error, whereas the empty Qty in the first test maps to null because that
            // property is nullable.
            Assert.Equal(("Tab", 0m, (int?)2), (result.Entries[0].Name, result.Entries[0].Price, result.Entries[0].Quantity));
        }
    }
}
