/*
 * Checks that the translator entry points refuse malformed input by throwing EpcLibException with
 * an exact, prefixed message. Every case goes through Fails, which pairs an expected reason with a
 * call. The groups cover binary hex decoding, URI-to-hex encoding with a chosen tag scheme, and AI
 * element strings or Digital Links.
 */
using System;
using DALVIREN.EPC.Api;
using Xunit;

namespace DALVIREN.EPC.Tests
{
    public class TranslatorErrorTests
    {
        /// <summary>
        /// Assert.Throws matches the exact exception type, so a subclass of EpcLibException would
        /// fail here. The message must equal the fixed prefix plus the reason, not merely contain
        /// it.
        /// </summary>
        private static void Fails(string message, Action call)
        {
            Assert.Equal("EPC translator library returned: " + message, Assert.Throws<EpcLibException>(call).Message);
        }

        [Fact]
        public void BadBinaryIsRefused()
        {
            Fails("Invalid partition", () => Gs1EpcLib.EpcHexToEpcUri("307E257BF7194E4000001A85"));
            // Twelve hex digits instead of the usual twenty-four, so the input ends early.
            Fails("Premature end of input", () => Gs1EpcLib.EpcHexToEpcUri("3074257BF719"));
            Fails("Field out of range", () => Gs1EpcLib.EpcHexToEpcUri("3074257BF7FFFE4000001A85"));
        }

        [Fact]
        public void BadUrisAndSchemesAreRefused()
        {
            const string uri = "urn:epc:id:sgtin:0614141.812345.6789";
            Fails("Invalid filter", () => Gs1EpcLib.EpcEpcUriToHex(uri, Gs1EpcLib.TagSchemes.SGTIN_96, 8));
            Fails("Inappropriate EPC tag scheme", () => Gs1EpcLib.EpcEpcUriToHex(uri, Gs1EpcLib.TagSchemes.SSCC_96, 3));
            Fails("Unknown EPC scheme", () => Gs1EpcLib.EpcEpcUriToHex("urn:epc:id:xyz:1.2", Gs1EpcLib.TagSchemes.SGTIN_96, 3));
            Fails("Unknown EPC tag scheme", () => Gs1EpcLib.EpcEpcUriToHex(uri, "sgtin-97", 3));
            // Same as uri except that the serial starts with a zero, which the SGTIN-96 encoding
            // is expected to reject as out of range.
            Fails("Field out of range", () => Gs1EpcLib.EpcEpcUriToHex("urn:epc:id:sgtin:0614141.812345.0123", Gs1EpcLib.TagSchemes.SGTIN_96, 3));
        }

        [Fact]
        public void BadAiCombinationsAreRefused()
        {
            Fails("Unknown AI", () => Gs1EpcLib.EpcGs1ElementStringToEpcUri("(23)1(01)80614141123458(21)1", 7));
            Fails("No EPC AI", () => Gs1EpcLib.EpcGs1ElementStringToEpcUri("(10)ABC", 7));
            Fails("Multiple EPC AIs", () => Gs1EpcLib.EpcGs1ElementStringToEpcUri("(00)106141412345678908(01)80614141123458(21)1", 7));
            Fails("No secondary AI", () => Gs1EpcLib.EpcGs1ElementStringToEpcUri("(01)80614141123458", 7));
            Fails("Inappropriate EPC tag scheme", () => Gs1EpcLib.EpcGs1ElementStringToHex("(01)80614141123458(21)1", "gid-96", 0, 7));
            Fails("Multiple Digital Link keys", () => Gs1EpcLib.EpcDigitalLinkToGs1ElementString("https://id.gs1.org/01/80614141123458/00/106141412345678908"));
        }
    }
}
