/*
 * Round-trips one SGTIN through every form the translator handles: EPC hex, tag and pure URIs,
 * element strings, barcode characters and Digital Links. It does this both with the static
 * Gs1EpcLib calls and with RfidBank01 tag-memory objects. The constants hold the same identifier
 * in each form, so converting any one of them must reproduce another exactly. The encoding calls
 * share the trailing arguments 3 and 7, and the negative cases show how changing one of these
 * values or one digit makes the call fail.
 */
using DALVIREN.EPC.Api;
using Xunit;

namespace DALVIREN.EPC.Tests
{
    public class TranslatorTests
    {
        private const string Hex = "3074257BF7194E4000001A85";
        private const string TagUri = "urn:epc:tag:sgtin-96:3.0614141.812345.6789";
        private const string EpcUri = "urn:epc:id:sgtin:0614141.812345.6789";
        private const string ElementString = "(01)80614141123458(21)6789";
        /// <summary>
        /// The element string with its parentheses removed, so each AI runs straight into the next.
        /// </summary>
        private const string Barcode = "0180614141123458216789";
        private const string DigitalLink = "https://id.gs1.org/01/80614141123458/21/6789";

        [Fact]
        public void HexDecodesToEveryForm()
        {
            Assert.Equal(EpcUri, Gs1EpcLib.EpcHexToEpcUri(Hex));
            Assert.Equal(TagUri, Gs1EpcLib.EpcHexToEpcTagUri(Hex));
            Assert.Equal(ElementString, Gs1EpcLib.EpcHexToGS1ElementString(Hex));
            Assert.Equal(Barcode, Gs1EpcLib.EpcHexToBarcodeString(Hex));
            Assert.Equal(DigitalLink, Gs1EpcLib.EpcHexToDigitalLink(Hex));
            Assert.Equal("sgtin-96", Gs1EpcLib.EpcHexToTagSchemeName(Hex));
            // Uses Contains rather than Equal, so only the reason text is pinned and not the
            // library's message prefix.
            Assert.Contains("Invalid EPC binary header", Assert.Throws<EpcLibException>(() => Gs1EpcLib.EpcHexToEpcUri("FF0000000000000000000000")).Message);
        }

        [Fact]
        public void EveryFormEncodesToHex()
        {
            Assert.Equal(Hex, Gs1EpcLib.EpcEpcUriToHex(EpcUri, Gs1EpcLib.TagSchemes.SGTIN_96, 3));
            Assert.Equal(Hex, Gs1EpcLib.EpcEpcTagUriToHex(TagUri));
            Assert.Equal(Hex, Gs1EpcLib.EpcGs1ElementStringToHex(ElementString, "sgtin-96", 3, 7));
            Assert.Equal(Hex, Gs1EpcLib.EpcBarcodeStringToHex(Barcode, Gs1EpcLib.TagSchemes.SGTIN_96, 3, 7));
            Assert.Equal(Hex, Gs1EpcLib.EpcDigitalLinkToHex(DigitalLink, Gs1EpcLib.TagSchemes.SGTIN_96, 3, 7));
            // Differs from ElementString only in the last GTIN digit, so the check digit no longer
            // matches.
            Assert.Contains("Invalid Check Digit", Assert.Throws<EpcLibException>(() =>
                Gs1EpcLib.EpcGs1ElementStringToHex("(01)80614141123459(21)6789", "sgtin-96", 3, 7)).Message);
            // Identical to the passing call above except that the last argument is 0 instead of 7.
            Assert.Contains("Parameter out of range", Assert.Throws<EpcLibException>(() =>
                Gs1EpcLib.EpcGs1ElementStringToHex(ElementString, "sgtin-96", 3, 0)).Message);
        }

        [Fact]
        public void TextFormsConvertIntoEachOther()
        {
            Assert.Equal(ElementString, Gs1EpcLib.EpcEpcUriToGs1ElementString(EpcUri));
            Assert.Equal(Barcode, Gs1EpcLib.EpcEpcUriToBarcodeString(EpcUri));
            Assert.Equal(ElementString, Gs1EpcLib.EpcEpcTagUriToGs1ElementString(TagUri));
            // A pure EPC URI lacks the tag scheme part, so the tag-URI conversion must refuse it.
            Assert.Throws<EpcLibException>(() => Gs1EpcLib.EpcEpcTagUriToGs1ElementString(EpcUri));
            Assert.Equal(EpcUri, Gs1EpcLib.EpcGs1ElementStringToEpcUri(ElementString, 7));
            Assert.Equal(TagUri, Gs1EpcLib.EpcGs1ElementStringToEpcTagUri(ElementString, "sgtin-96", 3, 7));
            Assert.Equal(DigitalLink, Gs1EpcLib.EpcGs1ElementStringToDigitalLink(ElementString));
            // Slashes are percent-encoded as %2F in both places. AI 21 stays in the path after AI
            // 01, while AI 10 is moved into the query string.
            Assert.Equal("https://id.gs1.org/01/80614141123458/21/a%2Fb%2Fc%2Fd%2Fe%2Ff%2Fg%2Fh%2Fi%2Fj%2F?10=a%2Fb%2Fc%2Fd%2Fe%2Ff%2Fg%2Fh%2Fi%2Fj%2F",
                Gs1EpcLib.EpcGs1ElementStringToDigitalLink("(01)80614141123458(10)a/b/c/d/e/f/g/h/i/j/(21)a/b/c/d/e/f/g/h/i/j/"));
            Assert.Equal(ElementString, Gs1EpcLib.EpcDigitalLinkToGs1ElementString(DigitalLink));
        }

        [Fact]
        public void TagMemoryGivesEveryForm()
        {
            RfidBank01 bank = RfidBank01.FromEpcHex(Hex);
            Assert.Equal(TagUri, bank.TagUri);
            // Assert.Same requires the very same EpcTagScheme instance, not just an equal one.
            Assert.Same(EpcTagScheme.SGTIN_96, bank.EpcTagScheme);
            Assert.Equal(EpcUri, bank.ToEpc().EpcUri);
            Assert.Equal(ElementString, bank.HumanReadable);
            Assert.Equal(Barcode, bank.BarCodeCharacters);
            Assert.Equal(ElementString, bank.ToGs1ElementString().GetHumanReadable(false));
            Assert.Equal(DigitalLink, bank.DigitalLink);
            // Twenty-four hex digits times four bits each gives the 96 in the raw URI.
            Assert.Equal("urn:epc:raw:96.x" + Hex, bank.RawUri);
        }

        [Fact]
        public void TagMemoryComesFromUrisBackscatterAndKeys()
        {
            // The umi attribute survives the round trip: it changes the backscatter header and is
            // written back into the tag URI.
            RfidBank01 fromUri = RfidBank01.FromTagOrRawUri("urn:epc:tag:[umi=1]:sgtin-96:3.0614141.812345.6789");
            Assert.StartsWith("3400", fromUri.BackscatterHex);
            Assert.Equal("urn:epc:tag:[umi=1]:sgtin-96:3.0614141.812345.6789", fromUri.TagUri);
            // The backscatter is a four-digit header, then the EPC, then trailing data; EpcHex
            // returns only the EPC in the middle.
            Assert.Equal(Hex, RfidBank01.FromBackscatterHex("3000" + Hex + "1234", false).EpcHex);
            // sgtin-198 accepts the alphanumeric serial, and the tag URI escapes its slash as %2F.
            RfidBank01 fromKey = RfidBank01.FromGs1ElementString("(01)80614141123458(21)32a/b", "sgtin-198", 3, 7);
            Assert.Equal("urn:epc:tag:sgtin-198:3.0614141.812345.32a%2Fb", fromKey.TagUri);
            // The same key given as unbracketed barcode characters, or as a Digital Link, must
            // encode to identical EPC hex.
            Assert.Equal(fromKey.EpcHex, RfidBank01.FromBarCodeCharacters("0180614141123458" + "2132a/b", "sgtin-198", 3, 7).EpcHex);
            Assert.Equal(fromKey.EpcHex, RfidBank01.FromDigitalLink("https://id.gs1.org/01/80614141123458/21/32a%2Fb", "sgtin-198", 3, 7).EpcHex);
            // A leading A1 byte before the EPC yields a raw URI rather than an EPC tag URI.
            Assert.StartsWith("urn:epc:raw:", RfidBank01.FromAfiUiiHex("A1" + Hex).TagOrRawUri);
        }
    }
}
