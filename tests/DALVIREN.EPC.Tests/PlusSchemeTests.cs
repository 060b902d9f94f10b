/*
 * Tests the plus tag schemes end to end. An element string is encoded to EPC hex under a scheme, a
 * filter value and a serial encoding, then decoded back to the element string, a GS1 Digital Link
 * and the scheme name. Encoding choices are exercised on the AI 21 serial, and dsgtin+ must carry
 * AI 17 through hex, element string and Digital Link.
 */
using DALVIREN.EPC.Api;
using Xunit;

namespace DALVIREN.EPC.Tests
{
    public class PlusSchemeTests
    {
        private const string ElementString = "(01)79521141123453(21)32a/b";

        [Fact]
        public void SgtinPlusEncodesAndDecodes()
        {
            string hex = Gs1EpcLib.EpcGs1ElementStringToHex(ElementString, Gs1EpcLib.TagSchemes.SGTIN_PLUS, 3, Gs1EpcLib.Encodings.ASCII);
            // Only the leading hex digits are pinned.
            Assert.StartsWith("F73795211411234538566CB0AFC4", hex);
            RfidBank01 bank = RfidBank01.FromEpcHex(hex);
            Assert.Equal(ElementString, bank.HumanReadable);
            // The slash in the serial is escaped as %2F in the Digital Link path.
            Assert.Equal("https://id.gs1.org/01/79521141123453/21/32a%2Fb", bank.DigitalLink);
            Assert.Equal("sgtin+", bank.TagSchemeName);
            Assert.Same(EpcTagScheme.SGTIN_PLUS, bank.EpcTagScheme);
            // A plus tag has no tag URI here, so reading TagUri throws.
            Assert.Throws<EpcLibException>(() => bank.TagUri);
        }

        [Fact]
        public void CpiPlusAndGsrnPlusTagsHaveTheirScheme()
        {
            Assert.Same(EpcTagScheme.CPI_PLUS, RfidBank01.FromEpcHex("F0395211415E87A145BAFB4D19A8C0E4").EpcTagScheme);
            Assert.Same(EpcTagScheme.GSRN_PLUS, RfidBank01.FromEpcHex("F43952114112345678906000").EpcTagScheme);
        }

        [Fact]
        public void TheEncodingPicksTheSerialMethod()
        {
            string ascii = Gs1EpcLib.EpcGs1ElementStringToHex(ElementString, Gs1EpcLib.TagSchemes.SGTIN_PLUS, 3, Gs1EpcLib.Encodings.ASCII);
            string fewest = Gs1EpcLib.EpcGs1ElementStringToHex(ElementString, Gs1EpcLib.TagSchemes.SGTIN_PLUS, 3, Gs1EpcLib.Encodings.Undefined);
            // Undefined lets the library choose the encoding, so for this value its hex is no
            // longer than the ASCII one.
            Assert.True(fewest.Length <= ascii.Length);
            // Upper-case hex cannot hold the lower-case letters and the slash of 32a/b, so
            // encoding fails.
            Assert.Contains("Invalid character", Assert.Throws<EpcLibException>(() =>
                Gs1EpcLib.EpcGs1ElementStringToHex(ElementString, Gs1EpcLib.TagSchemes.SGTIN_PLUS, 3, Gs1EpcLib.Encodings.UpperHex)).Message);
            // ABC123 fits each listed encoding, so each one must round-trip to the same element
            // string.
            foreach (Gs1EpcLib.Encodings encoding in new[] { Gs1EpcLib.Encodings.UpperHex, Gs1EpcLib.Encodings.FileSafe, Gs1EpcLib.Encodings.Code40 })
            {
                string hex = Gs1EpcLib.EpcGs1ElementStringToHex("(01)79521141123453(21)ABC123", Gs1EpcLib.TagSchemes.SGTIN_PLUS, 3, encoding);
                Assert.Equal("(01)79521141123453(21)ABC123", Gs1EpcLib.EpcHexToGS1ElementString(hex));
            }
        }

        [Fact]
        public void DsgtinPlusCarriesTheDate()
        {
            string es = "(01)79521141123453(17)220630(21)32a/b";
            string hex = Gs1EpcLib.EpcGs1ElementStringToHex(es, "dsgtin+", 3, Gs1EpcLib.Encodings.Undefined);
            Assert.StartsWith("FB342CDE795211411234538566CB0AFC4", hex);
            Assert.Equal(es, Gs1EpcLib.EpcHexToGS1ElementString(hex));
            // AI 17 goes into the Digital Link query string, while AI 21 stays in the path.
            Assert.Equal("https://id.gs1.org/01/79521141123453/21/32a%2Fb?17=220630", Gs1EpcLib.EpcHexToDigitalLink(hex));
            Assert.Equal(hex, Gs1EpcLib.EpcDigitalLinkToHex(Gs1EpcLib.EpcHexToDigitalLink(hex), "dsgtin+", 3, Gs1EpcLib.Encodings.Undefined));
            // Without AI 17 the dsgtin+ scheme cannot be encoded.
            Assert.Contains("Missing AI for scheme", Assert.Throws<EpcLibException>(() =>
                Gs1EpcLib.EpcGs1ElementStringToHex(ElementString, "dsgtin+", 3, Gs1EpcLib.Encodings.Undefined)).Message);
        }
    }
}
