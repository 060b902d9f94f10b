namespace DALVIREN.EPC.Grammar
{
    // Class: Table46
    // Character table for GS3A3 components: characters that appear as-is in URI's
    // and characters that must be written with a %-escape.

    internal class Table46 : CharTable
    {
        private const string UNESCAPED = "!'()*+,-.0123456789:;=ABCDEFGHIJKLMNOPQRSTUVWXYZ_abcdefghijklmnopqrstuvwxyz";
        private static readonly string ESCAPED = "\"%&/<>?";
        /// <summary>
        /// Single shared instance; the private constructor stops any other copy being made.
        /// </summary>
        private static readonly Table46 S_instance = new Table46();

        public static Table46 Instance
        {
            get
            {
                return S_instance;
            }
        }

        private Table46()
            : base(UNESCAPED, ESCAPED)
        {
        }

        /// <summary>
        /// Returns null for out-of-range input rather than throwing. An accepted value is cast
        /// straight to a char and looked up, so a value outside both sets also gives null.
        /// </summary>
        public virtual string SeptetUriForm(int septet)
        {
            if (septet < 0 || septet > 128)
            {
                return null;
            }
            return UriForm((char)septet);
        }
    }
}
