/*
 * Tests the COM-facing wrappers and the in-memory log. It covers an MD5 helper returning the hash
 * as Base64, response objects wrapping jalteza.Common.Response results for COM, a dictionary
 * keeping one key set per value type, and log calls that both store an entry and return a Message
 * for the caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using jalteza.Common.Events;
using jalteza.Common.Interop;
using jalteza.Common.Response;
using Real = jalteza.Common.Response;
using Xunit;
using ComDictionary = jalteza.Common.Interop.Collections.Dictionary;
using ComResponse = jalteza.Common.Interop.Response;

namespace jalteza.Tests.Common
{
    /// <summary>J36 MD5, J14 COM response and collection objects, J11 in-memory log and log-to-message.</summary>
    public class InteropAndLoggingTests
    {
        [Theory]
        [InlineData("abc", "kAFQmDzST7DWlj99KOF/cg==")]
        [InlineData("äöü", "CgnX7h4jxQnl5oRshoIwgQ==")]   // hashed as UTF-8
        [InlineData(null, "1B2M2Y8AsgTpgAmY7PhCfg==")]    // null as the empty text
        public void Md5Encrypt64GivesBase64OfTheHash(string value, string expected)
        {
            Assert.Equal(expected, new MD5().Encrypt64(value));
        }

        [Fact]
        public void ComResponseCarriesMessagesAndSuccess()
        {
            // One Error message is enough to make Success false; the summary joins the message
            // texts in the order they were added, using the given separator.
            var response = new ComResponse(new Real.Response().AppendHint("checked").AppendError("failed"));

            Assert.False(response.Success);
            Assert.Equal("checked|failed", response.GetMessageSummary("|"));
            var messages = response.Messages.Cast<jalteza.Common.Interop.Message>().ToList();
            Assert.Equal(new[] { MessageTypes.Hint, MessageTypes.Error }, messages.Select(m => m.MessageType).ToArray());
            Assert.Equal("failed", messages[1].Text);

            var empty = new ComResponse();
            Assert.True(empty.Success);
            Assert.Empty(empty.Messages);
        }

        [Fact]
        public void ComResultResponsesMapMissingValues()
        {
            var source = new Real.Int32ArrayResponse { Results = new List<int> { 3, 5 } };
            var array = new jalteza.Common.Interop.Int32ArrayResponse(source);
            source.Results.Add(7);
            Assert.Equal(new[] { 3, 5 }, array.Results);   // copied
            Assert.True(array.Success);

            var none = new jalteza.Common.Interop.NullableInt32Response(new Real.NullableInt32Response());
            // A missing result maps to Result -1 with HasResult false, so callers must check
            // HasResult; as the 0 case shows, a present value keeps HasResult true.
            Assert.Equal((-1, false), (none.Result, none.HasResult));
            var zero = new jalteza.Common.Interop.NullableInt32Response(new Real.NullableInt32Response { Result = 0 });
            Assert.Equal((0, true), (zero.Result, zero.HasResult));
        }

        [Fact]
        public void ComDictionaryKeepsValuesApartByType()
        {
            var dictionary = new ComDictionary();
            dictionary.AddString("name", "Anna");
            dictionary.AddLong("id", 123456);
            dictionary.AddInteger("client", 7);
            dictionary.AddBoolean("active", true);

            Assert.Equal(new[] { "name", "id", "client", "active" },
                new[] { dictionary.GetStringKeys(), dictionary.GetLongKeys(), dictionary.GetIntegerKeys(), dictionary.GetBooleanKeys() }.Select(k => Assert.Single(k)));
            Assert.Equal(("Anna", 123456, (short)7, true),
                (dictionary.GetStringValue("name"), dictionary.GetLongValue("id"), dictionary.GetIntergerValue("client"), dictionary.GetBooleanValue("active")));

            // Keys are unique across all value types: id, already added as a long, cannot be added
            // again as a string. Reading it through the string getter throws InvalidCastException
            // instead of converting.
            Assert.Throws<ArgumentException>(() => dictionary.AddString("id", "again"));
            Assert.Throws<InvalidCastException>(() => dictionary.GetStringValue("id"));
        }

        [Fact]
        public void LoggedEntriesBecomeMessagesAndStayBuffered()
        {
            var log = new InMemoryLog { Source = "Import" };
            var exception = new InvalidOperationException("disk full");

            var error = log.LogErrorAndCreateMessage("Order 7", "Export failed", exception);
            var hint = log.LogHintAndCreateMessage("Order 8", "Skipped");
            var debug = log.LogDebugAndCreateMessage("Order 9", "Trace");   // verbose off: not stored

            // The message text is the description, then the reference in parentheses, then the
            // exception's Message on a new line; the stored entry keeps the full
            // exception.ToString() instead.
            Assert.Equal(("Export failed (Order 7)" + Environment.NewLine + "disk full", MessageTypes.Error), (error.Text, error.MessageType));
            Assert.Equal(("Skipped (Order 8)", MessageTypes.Hint), (hint.Text, hint.MessageType));
            Assert.Equal(MessageTypes.Event, debug.MessageType);

            // Only the error and the hint are buffered, in call order, because verbose logging is
            // off.
            var entries = log.TryGetBufferedLogEntries();
            Assert.Equal(2, entries.Length);
            Assert.Equal((EventLogSeverityType.Error, "Import", "Order 7", "Export failed"), (entries[0].Type, entries[0].Source, entries[0].Reference, entries[0].Description));
            Assert.Equal(exception.ToString(), entries[0].ExceptionMessage);
            Assert.Equal(EventLogSeverityType.Hint, entries[1].Type);

            log.Reset();
            Assert.Empty(log.Entries);
            Assert.Null(new IgnoreLog().TryGetBufferedLogEntries());   // only an InMemoryLog buffers
        }

        [Fact]
        public void VerboseEntriesNeedTheSwitchAndThePredicate()
        {
            // The predicate decides per entry: the call with reference drop fails it and is not
            // stored, while the debug entry, let through by the switch, is kept with Verbose
            // severity.
            var log = new InMemoryLog(e => e.Reference != "drop") { IsVerboseLoggingEnabled = true };

            log.LogDebug("keep", "a");
            log.LogEvent("drop", "b");

            Assert.Equal(EventLogSeverityType.Verbose, Assert.Single(log.Entries).Type);
        }
    }
}
