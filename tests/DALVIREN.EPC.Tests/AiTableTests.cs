/*
 * Checks that Gs1Ai validates each value against a per-AI format table when it is constructed. A
 * valid value is kept unchanged in Value. A bad length, a bad character or an unaccepted AI number
 * throws Gs1Exception, and the message names the fault.
 */
using DALVIREN.EPC.Api;
using Xunit;

namespace DALVIREN.EPC.Tests
{
    public class AiTableTests
    {
        [Fact]
        public void AiValuesAreCheckedAgainstTheBuiltInTable()
        {
            Assert.Equal("80614141123458", new Gs1Ai("01", "80614141123458").Value);
            Assert.Equal("000123", new Gs1Ai("3103", "000123").Value);
            // AI 01 takes fourteen digits, so thirteen digits fail with a too-short message.
            Assert.Contains("too short", Assert.Throws<Gs1Exception>(() => new Gs1Ai("01", "8061414112345")).Message);
            Assert.Contains("too long", Assert.Throws<Gs1Exception>(() => new Gs1Ai("10", "ABCDEFGHIJKLMNOPQRSTU")).Message);
            Gs1Exception e = Assert.Throws<Gs1Exception>(() => new Gs1Ai("10", "AB~C"));
            Assert.Contains("character", e.Message);
            // The offending value is also carried in MessageParameters, not only in the message
            // text.
            Assert.Contains("AB~C", e.MessageParameters);
            Assert.Throws<Gs1Exception>(() => new Gs1Ai("23", "x"));
        }

        [Fact]
        public void ComponentsFollowTheFormatNotation()
        {
            // N13+[X..17]: the serial is optional, the digits are not.
            Assert.Equal("9521141123454", new Gs1Ai("253", "9521141123454").Value);
            Assert.Equal("9521141123454AB/1", new Gs1Ai("253", "9521141123454AB/1").Value);
            // Thirteen characters with a letter in the last digit position fail, because the N13
            // part cannot borrow from the optional serial.
            Assert.Throws<Gs1Exception>(() => new Gs1Ai("253", "952114112345A"));
            // Y..30 is the 39-character set: no lower case.
            Assert.Throws<Gs1Exception>(() => new Gs1Ai("8010", "0614141a"));
        }
    }
}
