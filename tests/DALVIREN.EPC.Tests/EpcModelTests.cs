/*
 * Tests the EPC model types: Epc parsed from or built into a pure identity URI, EpcPattern
 * matching, and EpcClass read from a class URI or an idpat pattern, each mapped to its components
 * and to a GS1 element string. For SGTIN with GCP length 7, GTIN 80614141123458 splits as
 * indicator 8, prefix 0614141, 12345 and check digit 8. That gives item reference 812345 with the
 * indicator in front, and the check digit is not kept.
 */
using DALVIREN.EPC.Api;
using Xunit;

namespace DALVIREN.EPC.Tests
{
    public class EpcModelTests
    {
        [Fact]
        public void EpcFromUriGivesSchemeComponentsAndElementString()
        {
            Epc epc = Epc.FromEpcUri("urn:epc:id:sgtin:0614141.812345.6789");
            Assert.Same(EpcScheme.SGTIN, epc.EpcScheme);
            Assert.Equal(new[] { "0614141", "812345", "6789" }, epc.Components);
            Assert.Equal("(01)80614141123458(21)6789", epc.ToGs1ElementString().GetHumanReadable(false));
            Assert.Throws<EpcException>(() => Epc.FromEpcUri("urn:epc:id:xyz:0614141.812345.6789"));
            // A five-digit item reference gives 7 + 5 = 12 digits where the GTIN needs 13 before
            // its check digit, so the URI is rejected.
            Assert.Throws<EpcException>(() => Epc.FromEpcUri("urn:epc:id:sgtin:0614141.81234.6789"));
        }

        [Fact]
        public void EpcFromComponentsEscapesThem()
        {
            Epc epc = Epc.FromComponents(EpcScheme.SGTIN, "0614141", "812345", "a/b");
            // The slash in the serial is percent-escaped in the URI, while Components keeps the
            // raw text.
            Assert.Equal("urn:epc:id:sgtin:0614141.812345.a%2Fb", epc.EpcUri);
            Assert.Equal("a/b", epc.Components[2]);
        }

        [Fact]
        public void PatternMatchesOnlyItsItems()
        {
            EpcPattern pattern = EpcPattern.FromEpcPatternUri("urn:epc:idpat:sgtin:0614141.812345.*");
            Assert.True(pattern.Matches(Epc.FromEpcUri("urn:epc:id:sgtin:0614141.812345.6789")));
            Assert.False(pattern.Matches(Epc.FromEpcUri("urn:epc:id:sgtin:0614141.812346.6789")));
        }

        [Fact]
        public void LgtinClassGivesComponentsElementStringAndEpcs()
        {
            EpcClass lgtin = EpcClass.FromEpcClassUri("urn:epc:class:lgtin:0614141.812345.LOT7");
            Assert.Same(EpcClassScheme.LGTIN, lgtin.EpcClassScheme);
            Assert.Equal(new[] { "0614141", "812345", "LOT7" }, lgtin.Components);
            Assert.Equal("(01)80614141123458(10)LOT7", lgtin.ToGs1ElementString().GetHumanReadable(false));
            // ToEpc adds the given serial to the class key, and the lot does not appear in the
            // pure identity URI.
            Assert.Equal("urn:epc:id:sgtin:0614141.812345.42", lgtin.ToEpc("42").EpcUri);
            Assert.Equal(lgtin.EpcClassUri, EpcClass.FromComponents(EpcClassScheme.LGTIN, "0614141", "812345", "LOT7").EpcClassUri);
        }

        [Fact]
        public void PatternClassIsTheKeyWithoutSerial()
        {
            EpcClass gtin = EpcClass.FromEpcClassUri("urn:epc:idpat:sgtin:0614141.812345.*");
            Assert.Same(EpcClassScheme.SGTIN, gtin.EpcClassScheme);
            Assert.Equal(new[] { "0614141", "812345" }, gtin.Components);
            Assert.Equal("(01)80614141123458", gtin.ToGs1ElementString().GetHumanReadable(false));
            Assert.Equal("urn:epc:idpat:sgtin:0614141.812345.*", EpcClass.FromComponents(EpcClassScheme.SGTIN, "0614141", "812345").EpcClassUri);
            // Only the serial may be a wildcard: a wildcard item reference is rejected, and so is
            // the sscc pattern.
            Assert.Throws<EpcException>(() => EpcClass.FromEpcClassUri("urn:epc:idpat:sgtin:0614141.*.*"));
            Assert.Throws<EpcException>(() => EpcClass.FromEpcClassUri("urn:epc:idpat:sscc:0614141.*"));
        }
    }
}
