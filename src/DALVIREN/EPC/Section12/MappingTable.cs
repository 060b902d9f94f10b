using System;
using System.Text;
using com.dalviren.java.util.regex;

using DALVIREN.EPC.Api;
using DALVIREN.EPC.Grammar;

namespace DALVIREN.EPC.Section12
{
    /// <summary>
    /// Describes one EPC pure identity scheme and the tag URI schemes that share its component
    /// layout, and converts between the URI forms and component arrays.
    /// </summary>
    class MappingTable
    {
        /// <summary>
        /// Filter values run from 0 to 7 unless a scheme gives another limit.
        /// </summary>
        const int DEFAULT_FILTER_LIMIT = 8;

        private string M_pureIdentityUriScheme;

        private string[] M_tagUriSchemes;

        private int M_componentCount;

        private Pattern M_pureIdentityUriPattern;

        private Pattern M_tagUriPattern;

        /// <summary>
        /// One entry per component. Positive is a fixed exemplar length; a negative value -n means
        /// n minus the length of the previous component, so the pair sums to n.
        /// </summary>
        private int[] M_exemplarFormulae;

        private bool M_hasFilter;

        private int M_filterLimit;

        public MappingTable(string pureIdentityUriScheme, System.String[] tagUriSchemes, string pureIdentityUriPattern, string tagUriPattern, int[] exemplarFormulae, bool hasFilter, int filterLimit)
        {
            M_pureIdentityUriScheme = pureIdentityUriScheme;
            M_tagUriSchemes = tagUriSchemes;
            // The component count comes from escaped dots in the pattern, so the pattern must
            // write separators as "\\." and nowhere else use that sequence. A pattern with two of
            // them gives three components.
            M_componentCount = CountDotsInRegex(pureIdentityUriPattern) + 1;
            M_pureIdentityUriPattern = Pattern.compile(pureIdentityUriPattern);
            M_tagUriPattern = Pattern.compile(tagUriPattern);
            M_exemplarFormulae = exemplarFormulae;
            M_hasFilter = hasFilter;
            M_filterLimit = filterLimit;
        }
        public MappingTable(string pureIdentityUriScheme, System.String[] tagUriSchemes, string pureIdentityUriPattern, string tagUriPattern, int[] exemplarFormulae, bool hasFilter)
            : this(pureIdentityUriScheme, tagUriSchemes, pureIdentityUriPattern, tagUriPattern, exemplarFormulae, hasFilter, DEFAULT_FILTER_LIMIT)
        {
        }

        /// <summary>
        /// Counts and returns the number of times the string "\\."
        /// appears inside the given string.
        /// </summary>
        private int CountDotsInRegex(string regex)
        {
            int count = 0;
            int p = 0;
            int q;
            while ((q = regex.IndexOf("\\.", p, StringComparison.Ordinal)) >= 0)
            {
                // Skips past both characters so matches never overlap.
                p = q + 2;
                count++;
            }
            return count;
        }

        /// <summary> Decodes the given EPC tag URI into a
        /// <see cref="DecodedTagUri"/> structure that comprises the various
        /// components thereof.</summary>
        public virtual DecodedTagUri DecodeTagUri(string tagUri)
        {
            // The assumption here is that the first colon will be the one
            // following the tagUriScheme.

            // urn:epc:tag:scheme:part1.part2.part3...partN
            int i = tagUri.IndexOf(':', 12);
            // Index 12 lies just past "urn:epc:tag:", so the colon found ends the tag scheme name.
            // If none is found, i is -1 and p is 0.
            int p = i + 1;
            int filter = -1;

            if (this.M_hasFilter)
            {
                // The filter is the first dot-separated field after the scheme colon.
                int j = tagUri.IndexOf('.', p);
                if (j < 0)
                {
                    throw new EpcException("Invalid syntax", "MappingTable12.0");
                }

                string filterString = tagUri.Substring(p, j - p);
                try
                {
                    filter = System.Convert.ToInt32(filterString);
                }
                catch (System.Exception)
                {
                    throw new EpcException("Filter value has invalid syntax", "MappingTable12.1");
                }

                // Range is 0 to limit-1 inclusive; with the default 8 that is 0 to 7.
                if (filter < 0 || filter >= this.M_filterLimit)
                {
                    throw new EpcException("Filter value must between 0 and " + (this.M_filterLimit - 1) + " (inclusive)", "MappingTable12.2", this.M_filterLimit - 1);
                }

                // Moves past the filter so only the identity components remain.
                p = j + 1;
            }

            // Called only to reject tag URIs that cannot be encoded; the binary result is
            // discarded.
            Gs1EpcLib.EpcEpcTagUriToBinary(tagUri);
            string tagUriScheme = tagUri.Substring(12, i - 12);
            // Hazmat is always false here, and the components are copied as written without
            // unescaping.
            return new DecodedTagUri("urn:epc:id:" + this.M_pureIdentityUriScheme + ":" + tagUri.Substring(p), tagUriScheme, filter, false);
        }

        public virtual string PureIdentityUriScheme
        {
            get
            {
                return M_pureIdentityUriScheme;
            }
        }

        public virtual string[] TagUriSchemes
        {
            get
            {
                return M_tagUriSchemes;
            }
        }

        /// <summary> Encodes the given decoded URI into an EPC tag URI string.</summary>
        public virtual string EncodeTagUri(DecodedTagUri decoded)
        {
            string pureURI = decoded.PureIdentityUri;
            string tagUriScheme = decoded.TagUriScheme;
            int filter = decoded.Filter;

            // Index 11 lies just past "urn:epc:id:", so this colon ends the pure identity scheme
            // name.
            int colon = pureURI.IndexOf(':', 11);
            string rest = pureURI.Substring(colon + 1);

            string s;
            if (this.M_hasFilter)
            {
                if (filter < 0 || filter >= this.M_filterLimit)
                {
                    throw new EpcException("Invalid filter value", "MappingTable12.3");
                }
                // Filter then dot then the components, matching the layout DecodeTagUri expects.
                s = "urn:epc:tag:" + tagUriScheme + ":" + filter + "." + rest;
            }
            else
            {
                s = "urn:epc:tag:" + tagUriScheme + ":" + rest;
            }
            // Validation: encoding it should not result in an exception
            Gs1EpcLib.EpcEpcTagUriToBinary(s);
            return s;
        }

        /// <summary> Returns the Pure Identity URI represented by the given components.</summary>
        public virtual string ComponentsToPureIdentityUri(string[] components)
        {
            // Must run first; a wrong count throws before any escaping.
            ValidateComponentCount(components);
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append("urn:epc:id:");
            sb.Append(this.M_pureIdentityUriScheme);
            sb.Append(":");
            bool first = true;
            foreach (string c in components)
            {
                if (c == null)
                {
                    throw new EpcException("null component", "MappingTable12.5");
                }
                if (!first)
                {
                    sb.Append('.');
                }
                for (int i = 0, n = c.Length; i < n; i++)
                {
                    char ch = c[i];
                    // '#' is escaped here because the character table is not consulted for it; a
                    // null from the table means the character cannot appear in a component.
                    string uriForm = ch == '#' ? "%23" : Table46.Instance.UriForm(ch);
                    if (uriForm == null)
                    {
                        throw new EpcException("Illegal character in component", "MappingTable12.6");
                    }
                    sb.Append(uriForm);
                }
                first = false;
            }
            string pureIdentityUri = sb.ToString();

            // validation: if the pure identity URI is illegal or
            // otherwise unrepresentable, the following will cause an
            // exception.
            ValidatePureIdentityUri(pureIdentityUri);

            return pureIdentityUri;
        }

        /// <summary> Throws a checked exception if the given number of components is
        /// incorrect for this mapping table's scheme.
        /// </summary>
        private void ValidateComponentCount(string[] components)
        {
            if (components.Length != this.M_componentCount)
            {
                throw new EpcException("Inappropriate number of components for this EPC scheme", "MappingTable12.4");
            }
        }

        /// <summary> Returns a sequence of components corresponding to the given
        /// Pure Identity URI. The URI is assumed to match
        /// pureIdentityURIPattern after the initial "prefix", which MUST consist solely
        /// of URI unreserved characters and colon.
        /// 
        /// The arguments syntaxErrorReason and syntaxErrorMessageKey are
        /// needed to customize exceptions because this can be called for
        /// tag URIs or pattern URIs.
        /// </summary>
        public virtual string[] UriToComponents(string pureIdentityUri, string prefix, string syntaxErrorReason, string syntaxErrorMessageKey)
        {
            string[] components = new string[this.M_componentCount];
            int colon;
            // Searching from the prefix length skips colons in the prefix, so the first colon
            // found ends the scheme name.
            colon = pureIdentityUri.IndexOf(':', prefix.Length);
            if (colon < 0)
            {
                throw new System.ArgumentException("This can't happen");
            }
            colon = colon + 1;
            // All but the last component end at a dot; the last takes the rest, so extra dots stay
            // in the final component.
            for (int i = 0; i < this.M_componentCount - 1; i++)
            {
                int dot = pureIdentityUri.IndexOf('.', colon);
                if (dot < 0)
                {
                    throw new EpcException(syntaxErrorReason, syntaxErrorMessageKey);
                }
                components[i] = Unescape(pureIdentityUri.Substring(colon, (dot) - (colon)));
                colon = dot + 1;
            }
            components[this.M_componentCount - 1] = Unescape(pureIdentityUri.Substring(colon));
            return components;
        }

        /// <summary> Reverses URI character escaping. This doesn't really UNescape in
        /// the strict sense of section 2.4 of RFC 3986, because
        /// escape-unreserved sequences are not unescaped.  It's just unescaping
        /// characters that otherwise would be illegal at that part of the
        /// pure identity URI.
        /// </summary>
        private string Unescape(string s)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            int n = s.Length;
            int i = 0;
            while (i < n)
            {
                char c = s[i];
                if (c == '%')
                {
                    // Requires two hex digits after '%'. An escape ending exactly at the string
                    // end, as in "a%41", is rejected as unterminated too.
                    if (i + 2 >= n)
                    {
                        throw new EpcException("Unterminated escape sequence", "MappingTable12.9");
                    }
                    string hh = s.Substring(i + 1, 2);
                    try
                    {
                        // Example: "%2F" gives 0x2F, the character '/'.
                        int xx = System.Convert.ToInt32(hh, 16);
                        sb.Append((char)xx);
                    }
                    catch (System.Exception)
                    {
                        throw new EpcException("Invalid syntax in escape sequence", "MappingTable12.10");
                    }
                    i += 3;
                }
                else
                {
                    sb.Append(c);
                    i++;
                }
            }
            return sb.ToString();
        }

        /// <summary> Validates a given Pure Identity URI </summary>
        public virtual void ValidatePureIdentityUri(string pureIdentityUri)
        {
            // Encoding the pure identity URI as a tag URI and converting
            // it to binary fails if any of the components are
            // unrepresentable, so we don't have to test for
            // unrepresentability explicitly.
            DecodedTagUri decoded = new DecodedTagUri(pureIdentityUri, M_tagUriSchemes[M_tagUriSchemes.Length - 1], 0, false);
            Gs1EpcLib.EpcEpcTagUriToBinary(EncodeTagUri(decoded));
        }

        /// <summary> Validates a given sequence of components as constituting a legal
        /// Pure Identity Pattern component sequence.
        /// 
        /// Exemplars are substituted for STARs and then validated as legal
        /// URIs.
        /// </summary>
        public virtual void ValidatePureIdentityPatternUriComponents(string[] components)
        {
            ValidateComponentCount(components);
            string[] exemplars = new string[components.Length];
            bool atStar = false;
            for (int i = 0; i < components.Length; i++)
            {
                string c = components[i];
                // Once a component is "*", every later one must be too; a literal after a star is
                // a syntax error.
                if (c.Equals("*"))
                {
                    atStar = true;
                    // The exemplar formula may read the previous entry, so exemplars must be
                    // filled in order.
                    exemplars[i] = MakeExemplar(exemplars, i);
                }
                else
                {
                    if (atStar)
                    {
                        throw new EpcException("Invalid syntax in EPC Pattern URI", "MappingTable12.11");
                    }
                    exemplars[i] = c;
                }
            }
            ComponentsToPureIdentityUri(exemplars);
        }

        private string MakeExemplar(string[] components, int i)
        {
            int formula = this.M_exemplarFormulae[i];
            int exemplarLength;
            if (formula > 0)
            {
                exemplarLength = formula;
            }
            else
            {
                // For the first component a negative formula would index -1, so position 0 needs a
                // positive formula. Example: formula -13 after a 7 character prefix gives length
                // 6.
                exemplarLength = -formula - components[i - 1].Length;
            }
            // A negative length falls back to a single "0"; lengths above 30 would overflow the
            // zero string.
            if (exemplarLength < 0)
            {
                return "0";
            }
            else
            {
                return "000000000000000000000000000000".Substring(0, exemplarLength);
            }
        }

        protected Pattern GetPureIdentityUriPattern()
        {
            return M_pureIdentityUriPattern;
        }
    }
}
