/*
 * Maps CPI reference characters to and from six-bit values and to their URI form, with one shared
 * instance whose tables drive the inherited CharTable lookups.
 */
namespace DALVIREN.EPC.Grammar
{
    // Class: Table48
    // Character table for CPI reference components, with conversion between
    // 6-bit values and characters.

    internal class Table48 : CharTable
    {
        private const string UNESCAPED = "-01234567890ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        private const string ESCAPED = "#/";
        private static readonly Table48 S_instance = new Table48();

        public static Table48 Instance
        {
            get
            {
                return S_instance;
            }
        }

        private Table48()
            : base(UNESCAPED, ESCAPED)
        {
        }

        /// <summary>
        /// Values below 32 are raised by 64, so 1 becomes 'A'; 32 and above map to themselves, as
        /// 45 to '-'.
        /// </summary>
        public static char BitsToChar(sbyte bits)
        {
            if (bits >= 32)
            {
                return (char)bits;
            }
            return (char)(bits + 64);
        }

        /// <summary>
        /// Keeping the low six bits inverts BitsToChar: 'A' (65) gives 1, '#' (35) gives 35.
        /// </summary>
        public static sbyte CharToBits(char c)
        {
            return (sbyte)(c & 63);
        }

        /// <summary>
        /// A value of 35 gives '#', which UriForm escapes to "%23".
        /// </summary>
        public virtual string SextetUriForm(sbyte bits)
        {
            char c = BitsToChar(bits);
            return UriForm(c);
        }
    }
}
