using System;
using System.Collections.Generic;
using System.IO;
using AutoMapper;
using System.Globalization;
using System.Reflection;
using System.Threading;
using jalteza.Common;
using jalteza.Common.Address;
using jalteza.Common.Composition;
using jalteza.Common.DataAccess;
using jalteza.Common.Interop.License;
using jalteza.Common.Licensing;
using SqlServerStandIn;
using Xunit;
using Version = jalteza.Common.Versions.Version;

namespace jalteza.Tests.Common
{
    /// <summary>J02 IoC composition, J48 street parser, J21 versions, J34 licence names, J74 converters.</summary>
    public class JobsOf001Tests
    {
        private static readonly IAddressParser Parser = new AddressParser();

        [Fact]
        public void ClientContextResolvesServicesOfBothModuleInits()
        {
            // A static setting, so it points IocFactory at the test output folder for this and any
            // later test.
            IocFactory.TestAssemblyPath = AppDomain.CurrentDomain.BaseDirectory;
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".db");
            try
            {
                // The usings dispose the context and the connection before finally runs, so the
                // database file is closed by the time File.Delete removes it.
                using (var connection = StandInDatabase.Create(file))
                using (var context = new DataAccessClientContext(1, connection))
                {
                    // 001 ModuleInit, resolved as the program does
                    var parsed = context.IocContainer.Resolve<IAddressParser>().ParseStreetAndNumber("Hauptstr. 12a", "de");
                    Assert.Equal((ParseState.Success, "Hauptstr.", "12a"), (parsed.State, parsed.Street, parsed.Number));
                    // registered by the factory for every module container
                    Assert.NotNull(context.IocContainer.Resolve<IMappingEngine>());
                    // 002 ModuleInit
                    Assert.Equal("jalteza.Common.Data", context.DataContext.GetType().Assembly.GetName().Name);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Theory]
        [InlineData("Hauptstr. 12a", "de", ParseState.Success, "Hauptstr.", "12a")]
        [InlineData(" Hauptstr. 12a ", "DE", ParseState.Success, "Hauptstr.", "12a")]   // trimmed; code case-insensitive
        [InlineData("12 rue de Paris", "fr", ParseState.Success, "rue de Paris", "12")]
        [InlineData("rue de Paris 12", "fr", ParseState.Success, "rue de Paris", "12")]
        [InlineData("5th Avenue 100", "us", ParseState.Success, "5th Avenue", "100")]
        [InlineData("100 Main St", "us", ParseState.Success, "Main St", "100")]
        [InlineData("Hauptstr. 12\nHof", "de", ParseState.Success, "Hauptstr. 12\nHof", "12")] // partial match keeps whole line
        [InlineData("12", "de", ParseState.Failure, "12", null)]                 // number without street
        [InlineData("Am Markt", "de", ParseState.Failure, "Am Markt", null)]     // no number
        [InlineData("", "de", ParseState.Failure, "", null)]                     // empty street echoed back
        [InlineData("Hauptstr. 12", "xx", ParseState.CountryNotSupported, "Hauptstr. 12", null)]
        public void AddressParserSplitsStreetAndNumberByCountry(string input, string country, ParseState state, string street, string number)
        {
            // On failure the input comes back as Street with Number null, and an unknown country
            // code gives CountryNotSupported rather than Failure.
            var parsed = Parser.ParseStreetAndNumber(input, country);

            Assert.Equal((state, street, number), (parsed.State, parsed.Street, parsed.Number));
        }

        [Fact]
        public void VersionComparesPartsNumericallyFromMajorDown()
        {
            var version = new Version("2.9.3.77");   // fourth part ignored

            Assert.Equal("2.9.3", version.VersionNumber);
            Assert.True(version.IsEqual("2.9.3"));
            // IsGreater and IsLower tell whether the argument is greater or lower than this
            // version: 2.10.0 is above 2.9.3 because 10 and 9 compare as numbers, and 1.99.99 is
            // below because 1 < 2 settles it at the major part.
            Assert.True(version.IsGreater("2.10.0"));    // 10 > 9, not text order
            Assert.False(version.IsGreater("1.99.99"));
            Assert.True(version.IsLower("1.99.99"));
            Assert.False(version.IsLower("2.9.3"));
            Assert.False(version.IsGreater("2.9.3"));
            // Fewer than three parts throw IndexOutOfRangeException at construction, while a
            // non-numeric part fails only when compared, with FormatException.
            Assert.Throws<IndexOutOfRangeException>(() => new Version("2.9"));
            Assert.Throws<FormatException>(() => new Version("2.9.3").IsEqual("2.x.3"));
        }

        [Fact]
        public void FormatTitleNeedsNumericPatchLevel()
        {
            // With a numeric patch level the title comes back unchanged; FormatTitle checks the
            // patch level and throws ArgumentException naming patchLevel for beta.
            Assert.Equal("Plattform 4.1", new jalteza.Common.Interop.Version().FormatTitleWithoutVersiondate("Plattform 4.1", "17"));
            var e = Assert.Throws<ArgumentException>(() => Version.FormatTitle("Plattform", "beta", DateTime.Today));
            Assert.Equal("patchLevel", e.ParamName);
        }

        [Theory]
        [InlineData(License.Ebay, "für eBay")]
        [InlineData(License.Allyouneed, "für Allyouneed")]  // value shared with obsolete alias
        [InlineData(License.None, null)]                    // no attribute
        [InlineData((License)999, null)]                    // undefined value
        public void LicenseDisplayNameComesFromAttribute(License license, string expectedEnd)
        {
            // A licence with a name yields text ending in " | " plus the attribute text; None and
            // undefined values give null instead of throwing.
            string displayName = new LicenseDetailsProvider().GetLicenseDisplayName(license);
            if (expectedEnd == null)
                Assert.Null(displayName);
            else
                Assert.EndsWith(" | " + expectedEnd, displayName);
        }

        [Fact]
        public void ModuleDisplayNameStaysRightForAliasedValues()
        {
            // Aliases (EBAY = LBAbfEbay) share a value, so each member must carry the names its value
            // gives, whatever name the value prints as. Value 0 is left out: its members differ.
            foreach (var field in typeof(Modules).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                // Enum members are public static fields, so GetValue(null) yields each member's
                // value, aliases included.
                var module = (Modules)field.GetValue(null);
                var expected = field.GetCustomAttribute<ModuleDisplayNameAttribute>()?.DisplayName
                               ?? field.GetCustomAttribute<ModuleNameAttribute>()?.Name ?? field.Name;
                if (module != Modules.None)
                {
                    Assert.Equal(expected, module.GetModuleDisplayName());
                }
            }
            Assert.Equal("Printing", Modules.LBAbfPrinting.GetModuleDisplayName());   // falls back to the module name
        }

        [Fact]
        public void ArgumentStringsSplitIntoValues()
        {
            // Pairs split on ; and = with keys and values trimmed, so a = 1 gives a→1 and b=x y
            // gives b→x y. Dropped are c (no =), =3 (no key), d=1=2 (two =) and the empty part
            // after the last ;. Null gives an empty dictionary, and a repeated key throws
            // ArgumentException.
            var args = " a = 1; b=x y ;c; =3;d=1=2;".SplitMethodArguments();

            Assert.Equal(new Dictionary<string, string> { { "a", "1" }, { "b", "x y" } }, args);
            Assert.Empty(((string)null).SplitMethodArguments());
            Assert.Throws<ArgumentException>(() => "a=1;a=2".SplitMethodArguments());
            // Each ;-separated part is converted to the given type and an Array is returned, hence
            // the cast; an empty string gives null, not an empty array.
            Assert.Equal(new[] { 1, 22, 3 }, (int[])Converter.SplitStringIntoValueArray(typeof(int), "1;22;3"));
            Assert.Null(Converter.SplitStringIntoValueArray(typeof(int), ""));
        }

        [Theory]
        [InlineData("1,234.5", "1.234,5")]   // invariant number: separators swapped
        [InlineData("1.500", "1.500")]       // a real German grouping stays
        public void EnsureCurrentCultureNumberFormatRewritesInvariantNumbers(string input, string expected)
        {
            // The culture changes for this thread only and is restored in finally, so later tests
            // keep theirs. Under de-DE, 1,234.5 is treated as an invariant number and rewritten
            // with German separators, while 1.500 is already German and stays.
            var culture = Thread.CurrentThread.CurrentCulture;
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            try
            {
                Assert.Equal(expected, Converter.EnsureCurrentCultureNumberFormat(input));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }
    }
}
