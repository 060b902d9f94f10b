using System.Text;

namespace DALVIREN.EPC.Csv
{
    // Class: LineTokenizer
    // Generic class concerned mainly with buffering behavior around a raw tokenizer.

    internal abstract class LineTokenizer
    {
        // atomic variables

        protected internal string M_str; // was LINE, which doesn't match LineTokenizer
        /// <summary>
        /// M_length is fixed at construction, and the scan stops there. A null string throws here.
        /// </summary>
        protected internal int M_length;
        protected internal int M_nextIndex;

        // The tokenizer is buffered, and parses in advance of the actual client
        // call (hasNextMoreTokens), which logically requires an increment of the index

        protected internal string M_nextToken;
        protected internal bool M_haveToken;
        protected internal bool M_done;

        public LineTokenizer(string str)
        {
            M_str = str;
            M_length = str.Length;
            M_nextIndex = 0;
        }

        /// <summary>
        /// Parses ahead of the caller, so it must run before done can be read.
        /// </summary>
        public virtual bool HasMoreTokens()
        {
            ParseNextToken();
            return !M_done;
        }

        public virtual string NextToken()
        {
            ParseNextToken();
            // The buffer is cleared so that the next call parses a fresh token. The value returned
            // may be null.
            string tmp = M_nextToken;
            M_nextToken = null;
            M_haveToken = false;
            return tmp;
        }

        // --------------- Methods that Implementors of LineTokenizer must supply ------------

        protected internal abstract void ParseNextToken();

        protected internal abstract bool FindDelimAndExtractToken(ref int pos, StringBuilder buffer);
    }
}
