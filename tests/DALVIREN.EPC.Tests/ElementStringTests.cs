/*
 * Tests Gs1ElementString in its two text forms, the bracketed human-readable one and the raw
 * bar-code characters. It also tests conversion to an EPC, with the company prefix length given
 * either as a number or through a lookup table, including a table read from XML.
 */
using DALVIREN.EPC.Api;
using Xunit;

namespace DALVIREN.EPC.Tests
{
    public class ElementStringTests
    {
        /// <summary>
        /// ASCII group separator, the character that ends a variable-length AI value in bar-code
        /// form.
        /// </summary>
        private const string GS = "\u001D";

        [Fact]
        public void BarCodeCharactersPutPredefinedLengthAisFirstAndSeparateTheOthers()
        {
            Gs1ElementString es = Gs1ElementString.FromHumanReadable("(10)ABC(01)10614141123452(21)XYZ(17)251231");
            // Input order 10, 01, 21, 17 becomes 01, 17, 10, 21: fixed-length AIs keep their
            // relative order and need no separator, the variable ones follow, and no separator
            // trails the last.
            Assert.Equal("0110614141123452" + "17251231" + "10ABC" + GS + "21XYZ", es.BarCodeCharacters);
        }

        [Fact]
        public void HumanReadableRoundTripsAndGivesItsEpc()
        {
            Gs1ElementString es = Gs1ElementString.FromHumanReadable("(01)80614141123458(17)251231(10)ABC(21)6789");
            Assert.Equal(4, es.Ais.Length);
            Assert.Equal("(01)80614141123458(17)251231(10)ABC(21)6789", es.GetHumanReadable(false));
            Assert.Equal("urn:epc:id:sgtin:0614141.812345.6789", es.ToEpc(7).EpcUri);
            Assert.Throws<EpcLibException>(() => Gs1ElementString.FromHumanReadable("(99"));
        }

        [Fact]
        public void ToEpcTakesTheGcpLengthFromATable()
        {
            Gs1ElementString es = Gs1ElementString.FromHumanReadable("(01)80614141123458(21)6789");
            PrefixGcpLengthTable table = new PrefixGcpLengthTable();
            // An empty table knows no prefix, so the lookup fails until 0614141 is added.
            Assert.Throws<UnknownGcpLengthException>(() => es.ToEpc(table));
            table.Add("0614141", 7);
            Assert.Equal("urn:epc:id:sgtin:0614141.812345.6789", es.ToEpc(table).EpcUri);
            Gs1GcpLengthTable xml = new Gs1GcpLengthTable(new System.IO.StringReader(
                "<gcpLengthTable date=\"2026-11-30T00:00:00Z\"><entry prefix=\"0614141\" gcpLength=\"7\"/></gcpLengthTable>"));
            Assert.Equal(7, xml.GcpLength("0614141812345"));
            Assert.Equal(new System.DateTime(2026, 11, 30), xml.Date.Date);
        }

        [Fact]
        public void FromBarCodeCharactersSplitsPredefinedAndVariableAis()
        {
            // AI 01 has a fixed length of fourteen digits, so its end is known without a
            // separator, and the variable AI 21 runs to the end of the string.
            Gs1Ai[] ais = Gs1ElementString.FromBarCodeCharacters("0180614141123458" + "2132a/b").Ais;
            Assert.Equal(new[] { "01", "21" }, new[] { ais[0].AiNumber, ais[1].AiNumber });
            Assert.Equal(new[] { "80614141123458", "32a/b" }, new[] { ais[0].Value, ais[1].Value });
        }
    }
}
