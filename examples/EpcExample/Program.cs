/*
 * Runs one conversion chosen by the number of arguments: a single argument is decoded as EPC tag
 * memory in hex and shown in five forms, and four arguments are encoded to hex and a tag URI
 * through RfidBank01. The exit code is 0 on success, 2 for a wrong argument count, and 1 for a
 * library or number-format error.
 */
using System;
using DALVIREN.EPC.Api;

namespace EpcExample
{
    /// <summary>
    /// Decodes EPC tag memory given in hex, or encodes an element string with a tag scheme,
    /// filter and GS1 Company Prefix length, through RfidBank01.
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            try
            {
                if (args.Length == 1)
                {
                    RfidBank01 bank = RfidBank01.FromEpcHex(args[0]);
                    Console.WriteLine("Tag scheme:     " + bank.TagSchemeName);
                    Console.WriteLine("Tag URI:        " + bank.TagUri);
                    Console.WriteLine("EPC URI:        " + bank.ToEpc().EpcUri);
                    Console.WriteLine("Element string: " + bank.HumanReadable);
                    Console.WriteLine("Digital Link:   " + bank.DigitalLink);
                    return 0;
                }
                if (args.Length == 4)
                {
                    // int.Parse throws FormatException when the filter or GCP length is not a
                    // number, and the catch below reports that with exit code 1.
                    RfidBank01 bank = RfidBank01.FromGs1ElementString(args[0], args[1], int.Parse(args[2]), int.Parse(args[3]));
                    Console.WriteLine("Hex:     " + bank.EpcHex);
                    Console.WriteLine("Tag URI: " + bank.TagUri);
                    return 0;
                }
                Console.Error.WriteLine("usage: EpcExample HEX | EpcExample ELEMENT-STRING TAG-SCHEME FILTER GCP-LENGTH");
                return 2;
            }
            catch (Exception e) when (e is EpcLibException || e is FormatException)
            {
                Console.Error.WriteLine(e.Message);
                return 1;
            }
        }
    }
}
