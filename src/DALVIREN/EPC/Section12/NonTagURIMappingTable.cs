/*
 * Specializes MappingTable for schemes that have no tag URI encoding. Instead of round-tripping
 * through a tag URI, validation first matches the pure identity pattern. It then checks each
 * component's length against that scheme's rows in NonTagURILengthConstraintTable.
 */
using System;
using System.Collections.Generic;
using com.dalviren.java.util.regex;

using DALVIREN.EPC.Api;

namespace DALVIREN.EPC.Section12
{
    class NonTagURIMappingTable : MappingTable
    {
        /// <summary>
        /// The base gets no tag schemes, an empty tag pattern, no filter and a filter limit of 0.
        /// The base validation reads the last tag scheme, which an empty array lacks, so the
        /// override below takes its place.
        /// </summary>
        public NonTagURIMappingTable(string pureIdentityUriScheme, string pureIdentityUriPattern, int[] exemplarFormulae)
            : base(pureIdentityUriScheme, new string[0], pureIdentityUriPattern, "", exemplarFormulae, false, 0)
        {
        }

        /**
         * Validates the URI against the pure identity URI pattern and the
         * length constraints of its scheme.
         * @param pureIdentityUri
         */
        public override void ValidatePureIdentityUri(string pureIdentityUri)
        {
            // matches succeeds only when the pattern covers the whole URI, not just part of it.
            if (!GetPureIdentityUriPattern().matcher(pureIdentityUri).matches())
            {
                throw new EpcException("Not a valid pure identity URI scheme", "");
            }
            Transcoder transcoder = new Transcoder();
            String schemeName = transcoder.GetPureIdentityUriSchemeName(pureIdentityUri);
            List<MinMaxLength> constraintTable = NonTagURILengthConstraintTable.getInstance().getNonTagURILengthConstraintTable(schemeName);
            String[] components = transcoder.PureIdentityUriToComponents(pureIdentityUri);
            // Running length of the components so far, compared with each row's groupConstraint.
            // For gsin, a 7-character prefix plus an 8-character component gives 15, below the
            // fixed 16, so the second check throws.
            int lengthTillNow = 0;
            for (int i = 0; i < components.Length; i++)
            {
                lengthTillNow = lengthTillNow + components[i].Length;
                if (lengthTillNow > constraintTable[i].groupConstraint)
                {
                    throw new EpcException("Components length till Component " + (i + 1) + " exceeded the length constraint of " + constraintTable[i].groupConstraint, "");
                }
                // Only fixed rows require the running total to be reached exactly; other rows
                // treat it as a ceiling.
                if ((lengthTillNow < constraintTable[i].groupConstraint) && constraintTable[i].isFixedLimit)
                {
                    throw new EpcException("Components length till Component " + (i + 1) + " is less than required length of " + constraintTable[i].groupConstraint, "");
                }
                if (components[i].Length > constraintTable[i].max)
                {
                    throw new EpcException("Component " + (i + 1) + " in epc scheme " + schemeName + " is greater than  Allowed Length of " + constraintTable[i].max, "");
                }
                if (components[i].Length < constraintTable[i].min)
                {
                    throw new EpcException("Component " + (i + 1) + " in epc scheme " + schemeName + " is less than  Allowed Length of " + constraintTable[i].min, "");
                }
            }
        }

        private List<MinMaxLength> GetNonTagURILengthConstraintTable(string pureIdentityUriScheme)
        {
            return NonTagURILengthConstraintTable.getInstance().getNonTagURILengthConstraintTable(pureIdentityUriScheme);
        }
    }
}
