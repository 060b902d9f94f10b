using System;
using System.Text;

using DALVIREN.EPC.Api;

namespace DALVIREN.EPC.Grammar
{
    // Class: Grammar
    // Holds constants and primitive grammar production rules

    internal class Grammar
    {
        // Line wrapping is generally disallowed below so that it will be more clear
        // what's happening in terms of character classes

        // --------------- grammar elements ------------------------

        public static readonly string Escape = Ncgroup("%[0-9A-Fa-f][0-9A-Fa-f]");
        public static readonly string GS3A3Char =
            Ncgroup("[0-9A-Za-z!'()*+,-.:;=_]|" + Escape);

        public static readonly string NonZeroComponent = Ncgroup("[1-9][0-9]*");
        /// <summary>
        /// Allows "0" but no other value with a leading zero; "007" does not match.
        /// </summary>
        public static readonly string NumericComponent = Ncgroup("0|" + NonZeroComponent);
        public static readonly string PaddedNumericComponent = Ncgroup("[0-9]+");
        public static readonly string PaddedNumericComponentOrEmpty = Ncgroup("[0-9]*");
        public static readonly string HexComponent = Ncgroup("[0-9A-Fa-f]+");
        public static readonly string GS3A3Component = Ncgroup(GS3A3Char + "+");
        public static readonly string CAGECode = Ncgroup("[0-9A-HJ-NP-Z]+");
        public static readonly string DoDAAC = Ncgroup("[0-9A-HJ-NP-Z]+");
        public static readonly string CAGECodeOrDODAAC = Ncgroup(CAGECode + "|" + DoDAAC);
        public static readonly string HexControlValue = Ncgroup("x" + HexComponent);
        public static readonly string ControlValue = Ncgroup("[01]|" + HexControlValue);
        public static readonly string ControlName = Ncgroup("att|umi|xpc");
        /// <summary>
        /// Exposes two captures, the control name and then its value.
        /// </summary>
        public static readonly string ControlField = @"\[" + Cgroup(ControlName) + "=" + Cgroup(ControlValue) + @"\]";
        public static readonly string ControlFields = Ncgroup(ControlField) + "+";

        public static readonly string ZeroComponent = "0";

        public static readonly string Digit = "[0-9]";
        public static readonly string NonZeroDigit = "[1-9]";
        public static readonly string UpperAlpha = "[A-Z]";
        public static readonly string LowerAlpha = "[a-z]";

        // cannot add blanks to the NCG's defined above because then the
        // same defs might not work in the URI grammar (e.g. the DIGIT rule
        // might need a NONZERO digit in URI's but not in NCG's, and there's
        // no way to add such a constraint ins uch a scheme) (also adding blanks
        // would impose a type of trimming of NCG's which also has no direct
        // mapping to URI's)

        public static readonly string OtherChar = "[!�()*+,-.:;=_]";
        public static readonly string UpperHexChar = "[0-9A-F]";
        public static readonly string HexChar = "[0-9A-Fa-f]";
        public static readonly string CAGECodeOrDODAACChar = "[0-9A-HJ-NP-Z]";
        public static readonly string BinaryControlValue = "[01]";

        // --------------- URI grammar productions ------------

        public static readonly string EpcURIPrefix = "urn:epc:id:";
        public static readonly string EpcPatternURIPrefix = "urn:epc:idpat:";
        internal static readonly string EpcClassURIPrefix = "urn:epc:class:";
        public static readonly string TagURIPrefix = "urn:epc:tag:";

        public static readonly string RawURIPrefix = "urn:epc:raw:";

        public static readonly string GIDEncName = "gid-96";
        public static readonly string SSCCEncName = "sscc-96";
        public static readonly string GSRNEncName = "gsrn-96";
        public static readonly string GSRNPEncName = "gsrnp-96";
        public static readonly string ADIEncName = "adi-var";

        /// <summary>
        /// Non-capturing groups let rules be nested without shifting the capture numbers that
        /// callers read from the URI bodies.
        /// </summary>
        public static string Ncgroup(string arg)
        {
            return "(?:" + arg + ")";
        }

        /// <summary>
        /// Each Cgroup adds one numbered capture, so group indices in every URI body follow the
        /// order of the Cgroup calls.
        /// </summary>
        public static string Cgroup(string arg)
        {
            return "(" + arg + ")";
        }

        /// <summary>
        /// Decodes each %HH escape and then checks the decoded character against the table, so
        /// escaping a character does not get it past the table. An empty component returns an empty
        /// string.
        /// </summary>
        private static string ParseComponent(string component, CharTable charTable)
        {
            StringBuilder accum = new StringBuilder();
            int i = 0;
            while (i < component.Length)
            {
                char c = component[i++];
                if (c == '%')
                {
                    // hex escape
                    if (i + 1 >= component.Length)
                    {
                        throw new EpcException("String component has unterminated escape", "Grammar.0");
                    }
                    string s = component.Substring(i, 2); // i is now index of first char of the escape; substring() is zero-based
                    i += 2;
                    try
                    {
                        // A non-hex pair makes the conversion throw; that is reported as Grammar.1
                        // instead of being passed up.
                        c = (char)System.Convert.ToInt32(s, 16);
                    }
                    catch (System.Exception)
                    {
                        throw new EpcException("String component has invalid hex char in escape", "Grammar.1");
                    }
                }
                // Raw and decoded characters go through the same check.
                if (!charTable.ContainsChar(c))
                {
                    throw new EpcException("String component contains an invalid character", "Grammar.2");
                }
                accum.Append(c);
            }
            return accum.ToString();
        }

        public static string ParseGS3A3Component(string component)
        {
            return ParseComponent(component, Table46.Instance);
        }

        public static string ParseCPRefComponent(string component)
        {
            return ParseComponent(component, Table48.Instance);
        }

        /// <summary>
        /// Three captures, each a NumericComponent, so none of them may have a leading zero.
        /// </summary>
        public static readonly string GIDURIBody =
            Cgroup(NumericComponent) + @"\." + Cgroup(NumericComponent) + @"\." + Cgroup(NumericComponent);
        public static readonly string GID_URI = "urn:epc:id:gid:" + GIDURIBody;

        // GID_TAG:
        public static readonly string GIDTagURIBody = "gid-96:" + GIDURIBody;
        public static readonly string GIDTagURI = "urn:epc:tag:" + GIDTagURIBody;

        // SGTIN.
        // Note the requirements to validate the SGTIN specific lengths of each
        // tag type, and the check digit if the companyPrefix is a
        // zero-suppressed GCP.

        public static readonly string SGTINURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponent) + @"\." + Cgroup(GS3A3Component);
        public static readonly string SGTIN_URI = "urn:epc:id:sgtin:" + SGTINURIBody;
        public static readonly string SGTINEncName = Ncgroup(Ncgroup("sgtin-96") + "|" + Ncgroup("sgtin-198"));
        /// <summary>
        /// The filter value is captured before the body, so every body capture index is one higher
        /// in the tag form than in the pure identity form.
        /// </summary>
        public static readonly string SGTINTagURIBody = SGTINEncName + ":" + Cgroup(NumericComponent) + @"\." + SGTINURIBody;
        public static readonly string SGTINTagURI = "urn:epc:tag:" + SGTINTagURIBody;

        // SSCC:
        public static readonly string SSCCURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponent);
        public static readonly string SSCC_URI = "urn:epc:id:sscc:" + SSCCURIBody;
        public static readonly string SSCCTagURIBody = "sscc-96:" + Cgroup(NumericComponent) + @"\." + SSCCURIBody;
        public static readonly string SSCCTagURI = "urn:epc:tag:" + SSCCTagURIBody;

        // The SSCC Pure Identity URI can only have a start range, an end range, or a company prefix.
        // If company prefix, a single trailing "." must follow it to signal the parser to the intended overload.
        // -- No regex definitions necessary.

        // SGLN:
        // note the logical requirements to validate the decimal gcp vs. the
        // location ref and construct URIs from tags that use overloaded
        // constructor parameters (defined for this class, not Grammar)

        public static readonly string SGLNURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponentOrEmpty) + @"\." + Cgroup(GS3A3Component);
        public static readonly string SGLN_URI = "urn:epc:id:sgln:" + SGLNURIBody;
        public static readonly string SGLNEncName = Ncgroup(Ncgroup("sgln-96") + "|" + Ncgroup("sgln-195"));
        public static readonly string SGLNTagURIBody = SGLNEncName + ":" + Cgroup(NumericComponent) + @"\." + SGLNURIBody;
        public static readonly string SGLNTagURI = "urn:epc:tag:" + SGLNTagURIBody;

        // The Data Element Extension is defined as a String of ASCII alpha-numeric characters
        // and symbols from the General 3-bit ASCII Alphabet (GS3A3).  NOTE: uses the Escape
        // syntax in the URI form.

        // GRAI:
        // note comments about SGLN apply here as well
        public static readonly string GRAIURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponentOrEmpty) + @"\." + Cgroup(GS3A3Component);
        public static readonly string GRAI_URI = "urn:epc:id:grai:" + GRAIURIBody;
        public static readonly string GRAIEncName = Ncgroup(Ncgroup("grai-96") + "|" + Ncgroup("grai-170"));
        public static readonly string GRAITagURIBody = GRAIEncName + ":" + Cgroup(NumericComponent) + @"\." + GRAIURIBody;
        public static readonly string GRAITagURI = "urn:epc:tag:" + GRAITagURIBody;

        // The Data Element Extension is defined as a String of ASCII alpha-numeric characters
        // and symbols from the General 3-bit ASCII Alphabet (GS3A3).  NOTE: uses the Escape
        // syntax in the URI form.

        // GIAI:
        // note the comments about SGTIN remain valid
        public static readonly string GIAIURIBody = Cgroup(PaddedNumericComponent + @"\." + GS3A3Component);
        public static readonly string GIAI_URI = "urn:epc:id:giai:" + GIAIURIBody;
        public static readonly string GIAIEncName = Ncgroup(Ncgroup("giai-96") + "|" + Ncgroup("giai-202"));
        public static readonly string GIAITagURIBody = GIAIEncName + ":" + Cgroup(NumericComponent) + @"\." + GIAIURIBody;
        public static readonly string GIAITagURI = "urn:epc:tag:" + GIAITagURIBody;

        // The GSRN Pure Identity URI can only have a start range, an end range, or a company prefix.
        // If company prefix, a single trailing "." must follow it to signal the parser to the intended overload.
        // -- No regex definitions necessary.

        // GSRN:
        // note comments about SSCC apply here as well
        public static readonly string GSRNURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponent);
        public static readonly string GSRN_URI = "urn:epc:id:gsrn:" + GSRNURIBody;
        public static readonly string GSRNTagURIBody = "gsrn-96:" + Cgroup(NumericComponent) + @"\." + GSRNURIBody;
        public static readonly string GSRNTagURI = "urn:epc:tag:" + GSRNTagURIBody;

        // NEW 2010

        // The GSRNP Pure Identify URI must have either the start range and end range, or the company prefix specified.
        // If the start range and end range are omitted, a single trailing "." must follow the company prefix to indicate the
        // the intended overload.

        // NEW 2010 (from SSCC)
        // GSRNP:
        public static readonly string GSRNPURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponent);
        public static readonly string GSRNP_URI = "urn:epc:id:gsrnp:" + GSRNPURIBody;
        public static readonly string GSRNPTagURIBody = "gsrnp-96:" + Cgroup(NumericComponent) + @"\." + GSRNPURIBody;
        public static readonly string GSRNPTagURI = "urn:epc:tag:" + GSRNPTagURIBody;

        // NEW 2010

        // GDTI:
        public static readonly string GDTIURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponentOrEmpty) + @"\." + Cgroup(GS3A3Component);
        public static readonly string GDTI_URI = "urn:epc:id:gdti:" + GDTIURIBody;
        public static readonly string GDTIEncName = Ncgroup(Ncgroup("gdti-96") + "|" + Ncgroup("gdti-113") + "|" + Ncgroup("gdti-174"));
        public static readonly string GDTITagURIBody = GDTIEncName + ":" + Cgroup(NumericComponent) + @"\." + GDTIURIBody;
        public static readonly string GDTITagURI = "urn:epc:tag:" + GDTITagURIBody;

        // The Data Element Extension is defined as a String of ASCII alpha-numeric characters
        // and symbols from the General 3-bit ASCII Alphabet (GS3A3).  NOTE: uses the Escape
        // syntax in the URI form.

        // SGCN:
        public static readonly string SGCNURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponentOrEmpty) + @"\." + Cgroup(PaddedNumericComponent);
        public static readonly string SGCN_URI = "urn:epc:id:sgcn:" + SGCNURIBody;
        public static readonly string SGCNEncName = Ncgroup("sgcn-96");
        public static readonly string SGCNTagURIBody = SGCNEncName + ":" + Cgroup(NumericComponent) + @"\." + SGCNURIBody;
        public static readonly string SGCNTagURI = "urn:epc:tag:" + SGCNTagURIBody;

        // US DoD:
        public static readonly string USDODURIBody = Cgroup(CAGECodeOrDODAAC) + @"\." + Cgroup(NumericComponent);
        public static readonly string USDOD_URI = "urn:epc:id:usdod:" + USDODURIBody;
        public static readonly string USDODEncName = Ncgroup("usdod-96");
        public static readonly string USDODTagURIBody = USDODEncName + ":" + Cgroup(NumericComponent) + @"\." + USDODURIBody;
        public static readonly string USDODTagURI = "urn:epc:tag:" + USDODTagURIBody;

        // ADI
        public static readonly string OtherADIChar = Ncgroup(Ncgroup("-") + "|" + Ncgroup("%2F"));
        public static readonly string ADIChar = Ncgroup("[A-Z]|[0-9]|" + OtherADIChar); // character allowed in either primary or supplementary components
        public static readonly string ADIComponent = ADIChar + "*";
        /// <summary>
        /// Allows an optional leading "%23" and then needs at least one ADI character.
        /// </summary>
        public static readonly string ADIExtendedComponent = Ncgroup("%23") + "?" + ADIChar + "+";
        /// <summary>
        /// Three captures: the CAGE/DoDAAC code, a part that may be empty, and the extended part.
        /// </summary>
        public static readonly string ADIURIBody = Cgroup(CAGECodeOrDODAAC) + @"\." + Cgroup(ADIComponent) + @"\." + Cgroup(ADIExtendedComponent);
        public static readonly string ADI_URI = "urn:epc:id:adi:" + ADIURIBody;
        public static readonly string ADITagURIBody = "adi-var:" + Cgroup(NumericComponent) + @"\." + ADIURIBody;
        public static readonly string ADITagURI = "urn:epc:tag:" + ADITagURIBody;

        // CPI
        public static readonly string OtherCPRefChar = Ncgroup(Ncgroup("-") + "|" + Ncgroup("%2F") + "|" + Ncgroup("%23"));
        public static readonly string CPRefChar = Ncgroup("[0-9]|[A-Z]|" + OtherCPRefChar); // character allowed in either primary or supplementary components
        public static readonly string CPRefComponent = CPRefChar + "+"; // does not allow empty string since then there could
        // be no way to enforce a required number of trailing zeros

        public static readonly string CPIURIBody = Cgroup(PaddedNumericComponent + @"\." + CPRefComponent) + @"\." + Cgroup(PaddedNumericComponent);
        public static readonly string CPI_URI = "urn:epc:id:cpi:" + CPIURIBody;

        // RAW

        static public readonly string DecimalRawURIBody =
            Cgroup(NonZeroComponent) + @"\." + Cgroup(NumericComponent);

        static public readonly string HexRawURIBody =
            Cgroup(NonZeroComponent) + @"\.x" + Cgroup(HexComponent);

        /// <summary>
        /// Three captures: the length, then two hex fields, each written after ".x".
        /// </summary>
        static public readonly string AFIRawURIBody =
            Cgroup(NonZeroComponent) + @"\.x" + Cgroup(HexComponent) + @"\.x" + Cgroup(HexComponent);

        // CPI_TAG
        public static readonly string CPIEncName = Ncgroup(Ncgroup("cpi-96") + "|" + Ncgroup("cpi-var"));
        public static readonly string CPITagURIBody = CPIEncName + ":" + Cgroup(NumericComponent) + @"\." + CPIURIBody;
        public static readonly string CPITagURI = "urn:epc:tag:" + CPITagURIBody;

        // NEW 2010 -- GINC:

        public static readonly string GINCURIBody = Cgroup(PaddedNumericComponent + @"\." + GS3A3Component);
        public static readonly string GINC_URI = "urn:epc:id:ginc:" + GINCURIBody;

        // NEW 2010 -- GSIN:

        public static readonly string GSINURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponent);
        public static readonly string GSIN_URI = "urn:epc:id:gsin:" + GSINURIBody;

        // NEW 2010 -- ITIP:

        public static readonly string ITIPURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponent) + @"\." + Cgroup(PaddedNumericComponent) + @"\." + Cgroup(PaddedNumericComponent) + @"\." + Cgroup(GS3A3Component);
        public static readonly string ITIP_URI = "urn:epc:id:itip:" + ITIPURIBody;
        public static readonly string ITIPEncName = Ncgroup(Ncgroup("itip-110") + "|" + Ncgroup("itip-212"));
        public static readonly string ITIPTagURIBody = ITIPEncName + ":" + Cgroup(NumericComponent) + @"\." + ITIPURIBody;
        public static readonly string ITIPTagURI = "urn:epc:tag:" + ITIPTagURIBody;

        // NEW 2010 - BIC:

        public static readonly string OwnerCode = "[A-Z]{3}";
        public static readonly string EquipCatId = "[UJZ]";
        public static readonly string SerialNumber = "[0-9]{6}";
        public static readonly string CheckDigit = "[0-9]";
        /// <summary>
        /// A single capture of 11 characters: 3 owner letters, 1 category letter, 6 digits and a
        /// check digit.
        /// </summary>
        public static readonly string BICURIBody = Cgroup(OwnerCode + EquipCatId + SerialNumber + CheckDigit);
        public static readonly string BIC_URI = "urn:epc:id:bic:" + BICURIBody;

        // NEW 2010 - UPUI:

        public static readonly string UPUIURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponent) + @"\." + Cgroup(GS3A3Component);
        public static readonly string UPUI_URI = "urn:epc:id:upui:" + UPUIURIBody;

        // NEW 2010 -- PGLN:

        public static readonly string PGLNURIBody = Cgroup(PaddedNumericComponent + @"\." + PaddedNumericComponentOrEmpty);
        public static readonly string PGLN_URI = "urn:epc:id:pgln:" + PGLNURIBody;

    }
}
