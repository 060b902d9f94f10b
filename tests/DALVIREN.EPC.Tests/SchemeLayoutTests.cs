/*
 * Round-trips one sample per field layout in three pairs of forms. These are tag hex to tag URI
 * and back, element string to pure identity URI and back given a GCP length, and plus-scheme hex
 * to element string and back.
 */
using DALVIREN.EPC.Api;
using Xunit;

namespace DALVIREN.EPC.Tests
{
    /// <summary>
    /// One vector for each way a scheme lays out its fields.
    /// </summary>
    public class SchemeLayoutTests
    {
        /// <summary>
        /// Each vector must decode and then re-encode to the identical hex string, trailing zeros
        /// included.
        /// </summary>
        [Theory]
        [InlineData("3674257BF6B7A659B2C2BF100000000000000000000000000000", "urn:epc:tag:sgtin-198:3.0614141.712345.32a%2Fb")]
        [InlineData("311BA1B300CE0A6A83000000", "urn:epc:tag:sscc-96:0.952012.03456789123")]
        [InlineData("3476451FD40000000000162E", "urn:epc:tag:giai-96:3.9521141.5678")]
        [InlineData("3F74F4E4E612640000019907", "urn:epc:tag:sgcn-96:3.4012345.67890.04711")]
        [InlineData("3D74257BF75411DEF6B4CC00000003039000", "urn:epc:tag:cpi-var:3.0614141.5PQ7%2FZ43.12345")]
        [InlineData("4014F4E4E40C0E40820000000F54", "urn:epc:tag:itip-110:0.4012345.012345.01.02.981")]
        [InlineData("350007AB70425D4000000586", "urn:epc:tag:gid-96:31415.271828.1414")]
        [InlineData("2F320434147455900000162E", "urn:epc:tag:usdod-96:3.CAGEY.5678")]
        [InlineData("3B0E0CF5E76C9047759AD00373DC7602E7200000", "urn:epc:tag:adi-var:3.35962.PQ7VZ4.M37GXB92")]
        public void Tds1TagsDecodeAndEncode(string hex, string tagUri)
        {
            Assert.Equal(tagUri, Gs1EpcLib.EpcHexToEpcTagUri(hex));
            Assert.Equal(hex, Gs1EpcLib.EpcEpcTagUriToHex(tagUri));
        }

        /// <summary>
        /// For SSCC 095201234567891235 with GCP length 6, the digits split as extension 0, prefix
        /// 952012, reference 3456789123 and check digit 5. The extension moves to the front of the
        /// serial reference, giving 03456789123, and the check digit is dropped.
        /// </summary>
        [Theory]
        [InlineData("(00)095201234567891235", "urn:epc:id:sscc:952012.03456789123", 6)]
        [InlineData("(414)9521141123454", "urn:epc:id:sgln:9521141.12345.0", 7)]
        [InlineData("(8003)095211411234545678", "urn:epc:id:grai:9521141.12345.5678", 7)]
        [InlineData("(255)401234567890104711", "urn:epc:id:sgcn:4012345.67890.04711", 7)]
        [InlineData("(8006)040123451234560102(21)981", "urn:epc:id:itip:4012345.012345.01.02.981", 7)]
        public void KeysMapToPureIdentityUris(string elementString, string epcUri, int gcpLength)
        {
            Assert.Equal(epcUri, Gs1EpcLib.EpcGs1ElementStringToEpcUri(elementString, gcpLength));
            // The reverse direction takes no GCP length, since the URI already marks the end of
            // the prefix with its dot.
            Assert.Equal(elementString, Gs1EpcLib.EpcEpcUriToGs1ElementString(epcUri));
        }

        [Theory]
        [InlineData("F90095201234567891235000", "(00)095201234567891235")]
        [InlineData("FA3952114132E83C2BF10000", "(8004)952114132a/b")]
        [InlineData("F6395211411234540458B800", "(253)95211411234545678")]
        [InlineData("F83952114167890950933800", "(255)952114167890904711")]
        [InlineData("F0395211415E87A145BAFB4D19A8C0E4", "(8010)95211415PQ7/Z43(8011)12345")]
        [InlineData("F3309521141123454010266AE27FDF35", "(8006)095211411234540102(21)rif981")]
        [InlineData("F13095211411234548566CB0AFC4", "(8003)0952114112345432a/b")]
        public void PlusTagsDecodeAndEncode(string hex, string elementString)
        {
            Assert.Equal(elementString, Gs1EpcLib.EpcHexToGS1ElementString(hex));
            string scheme = Gs1EpcLib.EpcHexToTagSchemeName(hex);
            // The third hex digit is read as a decimal digit and used as the filter value, so each
            // vector here must have 0 to 9 in that place.
            int filter = hex[2] - '0';
            // Re-encoding with the decoded scheme, that filter value and the Undefined encoding
            // must give back the same hex.
            Assert.Equal(hex, Gs1EpcLib.EpcGs1ElementStringToHex(elementString, scheme, filter, Gs1EpcLib.Encodings.Undefined));
        }
    }
}
