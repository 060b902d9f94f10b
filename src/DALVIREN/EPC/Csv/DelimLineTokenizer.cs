using System;
using System.Text;

namespace DALVIREN.EPC.Csv
{
    // Class: DelimLineTokenizer
    // An implementation of LineTokenizer that tokenizes strings with a specified fixed delimiter char.
    // Supports CSV quoting.
    // Returns null tokens instead of throwing any exceptions.

    internal class DelimLineTokenizer : LineTokenizer
    {
        /// <summary>
        /// States of the FindDelimAndExtractToken scanner.
        /// </summary>
        private const int START = 1;
        private const int IN_BASIC_TOKEN = 2;
        private const int IN_QUOTE_TOKEN = 3;
        private const int NEXT_ENDED_QUOTE_CHAR = 4;

        private bool M_lastEndedWithDelim;
        private char M_delimChar;
        private char M_quoteChar;

        // This is made settable even though overkill for the current project.

        public virtual char DelimChar
        {
            set
            {
                M_delimChar = value;
            }
        }

        // This is made settable even though overkill for the current project.

        public virtual char QuoteChar
        {
            set
            {
                M_quoteChar = value;
            }
        }

        // --------- additional public methods ---------------------

        public virtual bool HasQuoteChar()
        {
            // A quote char of 0 turns quoting off, so quote characters are then treated as
            // ordinary text.
            if (M_quoteChar == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }


        // ------------------ Constructors ----------------------

        public DelimLineTokenizer(string str, char delimChar, char quoteChar)
            : base(str)
        {
            M_quoteChar = quoteChar;
            M_delimChar = delimChar;
        }

        // ----------- API for subclasses to implement for the buffering done by API in base class -------

        protected internal override void ParseNextToken()
        {
            // Parsing is buffered: a token already waiting is not parsed again, so repeated
            // HasMoreTokens calls do not advance.
            if (M_haveToken)
            {
                return;
            }
            // At the end of the line, a trailing delimiter still owes one more token. It is given
            // once, with the null value left in M_nextToken, and the next pass reports done.
            if (M_nextIndex >= M_length)
            {
                if (M_lastEndedWithDelim)
                {
                    M_haveToken = true;
                    M_lastEndedWithDelim = false;
                    return;
                }
                M_done = true;
                return;
            }
            StringBuilder accum = new StringBuilder();
            int pos = M_nextIndex;
            // The scan works on a copy of the index, and M_nextIndex is only moved below once the
            // stopping point is known.
            bool valueIsNull = FindDelimAndExtractToken(ref pos, accum);
            if (valueIsNull)
            {
                M_nextToken = null;
            }
            else
            {
                if (accum.Length == 0)
                {
                    // An empty but defined token (for example a quoted "") becomes a single blank,
                    // so it cannot be confused with the null used for ill-defined input.
                    M_nextToken = " ";
                }
                else
                {
                    M_nextToken = accum.ToString();
                }
            }

            // pos is the final value of the index at which we stopped --
            // either an index at which we encountered a delimiter, or the length
            // of the string if we didn't encounter a trailing delimiter

            if (pos >= M_length)
            {
                // if the last succesfully parsed token was null, don't forget
                // to return it on this pass before returning "done" on the next pass
                if (M_nextToken != null)
                {
                    // A non-null final token is handed out now, and the next pass reports done.
                    M_lastEndedWithDelim = false;
                    M_haveToken = true;
                }
                else
                {
                    // A null final token is handed out through the trailing-delimiter path on the
                    // next pass, so it is not lost before done.
                    M_lastEndedWithDelim = true;
                    M_haveToken = false;
                }
                M_nextIndex = M_length;
            }
            else
            {
                M_haveToken = true;
                // Steps past the delimiter, and records that a token may follow it even if the
                // line ends there: "a," gives "a" and then an empty token.
                M_nextIndex = pos + 1;
                M_lastEndedWithDelim = true;
            }
        }

        /// <summary>
        /// Scans from pos and stops at the first unquoted delimiter, leaving pos on it, or at the
        /// line length. Returns true when the token is to be null.
        /// </summary>
        protected internal override bool FindDelimAndExtractToken(ref int pos, StringBuilder buffer)
        {
            int length = M_str.Length;
            int state = START;
            for (int i = pos; i < length; i++)
            {
                char cc = M_str[i];
                switch (state)
                {
                    case START:
                        if (HasQuoteChar() && cc == M_quoteChar)
                        {
                            state = IN_QUOTE_TOKEN;
                        }
                        else
                        {
                            if (cc == M_delimChar)
                            {
                                pos = i;
                                // A delimiter before any content gives a null token, so the middle
                                // field of "a,,b" is null.
                                return true; // ill-defined input maps to null by convention
                            }
                            else if (Char.IsWhiteSpace(cc))
                            {
                                // just keep ignoring
                            }
                            else
                            {
                                state = IN_BASIC_TOKEN;
                                buffer.Append(cc);
                            }
                        }
                        break;
                    case IN_BASIC_TOKEN:
                        // Inside a basic token, quote characters have no special meaning.
                        if (cc == M_delimChar)
                        {
                            pos = i;
                            return false; // didn't get ill-defined input here
                        }
                        buffer.Append(cc);
                        break;
                    case IN_QUOTE_TOKEN:
                        if (HasQuoteChar() && cc == M_quoteChar)
                        {
                            state = NEXT_ENDED_QUOTE_CHAR;
                        }
                        else
                        {
                            buffer.Append(cc);
                        }
                        break;
                    case NEXT_ENDED_QUOTE_CHAR:
                        if (cc == M_delimChar)
                        { // next char not checked to see if working with two quote literals representing one
                            pos = i;
                            return false; // end of quote token followed by delimiter so last token was not ill-defined input
                        }
                        else if (HasQuoteChar() && cc == M_quoteChar)
                        {
                            state = IN_QUOTE_TOKEN;
                            buffer.Append(cc);
                        }
                            // this suports a little bit of error recover in cases where a quote token contains a quote char
                            // not in the final position
                        else
                        {
                            // A quote followed by other text keeps the quote and carries on
                            // scanning inside the quoted token.
                            state = IN_QUOTE_TOKEN;
                            buffer.Append(M_quoteChar);
                            buffer.Append(cc);
                        }
                        break;
                    default:
                        break;
                }
            }

            // no delimiter was found before the end of the string

            pos = length;
            // With no delimiter, the token is null only if nothing was collected and no quoted
            // value was closed, so a final "" is a single blank as in the middle of the line.
            return buffer.Length == 0 && state != NEXT_ENDED_QUOTE_CHAR;
        }
    }
}
