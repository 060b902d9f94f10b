/*
 * Represents an EPC class as a pure identity pattern whose trailing component or components are
 * wildcards. It is built either by parsing a class URI or by appending "*" to given components.
 * Both factories check the wildcard layout with ValidateStarCount before constructing. The stored
 * pattern then backs Components, ToEpc and ToGs1ElementString. ToGs1ElementString goes through
 * ToEpc with serial "0" and derives its AI from the resulting EPC.
 */
namespace DALVIREN.EPC.Api
{
    using System;

    internal class PatternBasedEpcClass : EpcClass
    {
        private EpcPattern M_pattern;

        public static EpcClass FromEpcClassUri(string epcClassUri)
        {
            EpcPattern pattern = EpcPattern.FromEpcPatternUri(epcClassUri);
            string schemeName = pattern.EpcScheme.SchemeName;
            // A null result means the pattern's scheme has no EPC class counterpart, which is
            // reported as an EpcException.
            EpcClassScheme scheme = EpcClassScheme.FromSchemeName(schemeName);
            if (scheme == null)
            {
                throw new EpcException("{0} is not a valid EPC scheme for an EPC Class", "PatternBasedEpcClass.1", new object[] { schemeName });
            }
            ValidateStarCount(scheme, pattern.Components);
            return new PatternBasedEpcClass(epcClassUri, scheme, pattern);
        }

        public static EpcClass FromComponents(EpcClassScheme scheme, params string[] components)
        {
            string[] destinationArray = new string[components.Length + 1];
            Array.Copy(components, 0, destinationArray, 0, components.Length);
            // The serial position becomes the wildcard, so components ["0614141","112345"] become
            // ["0614141","112345","*"].
            destinationArray[components.Length] = "*";
            EpcPattern pattern = EpcPattern.FromComponents(scheme.EpcScheme, destinationArray);
            ValidateStarCount(scheme, destinationArray);
            return new PatternBasedEpcClass(pattern.EpcPatternUri, scheme, pattern);
        }


        /// <summary>
        /// Non-ITIP schemes need the last component to be "*" and the second-last not to be; ITIP
        /// needs the last three to be "*" and the fourth-last not. For example,
        /// ["0614141","112345","*"] passes, while ["0614141","*","*"] throws.
        /// </summary>
        private static void ValidateStarCount(EpcClassScheme scheme, string[] components)
        {
            int l = components.Length;
            if (EpcClassScheme.ITIP == scheme)
            {
                if (!components[l - 1].Equals("*") || !components[l - 2].Equals("*") || !components[l - 3].Equals("*") || components[l - 4].Equals("*"))
                {
                    throw new EpcException("A pure identity ITIP URI pattern must have only three wildcards to be an EPC Class", "PatternBasedEpcClass.2", new object[0]);
                }
            }
            else if (!components[l - 1].Equals("*") || components[l - 2].Equals("*"))
            {
                throw new EpcException("A pure identity URI pattern must have only one wildcard to be an EPC Class", "PatternBasedEpcClass.2", new object[0]);
            }
        }

        protected internal PatternBasedEpcClass(string epcClassUri, EpcClassScheme epcClassScheme, EpcPattern pattern) :
            base(epcClassUri, epcClassScheme)
        {
            M_pattern = pattern;
        }

        public override string[] Components
        {
            get
            {
                string[] comps = M_pattern.Components;
                // Drops the final component, the wildcard serial position, so callers see only the
                // class-level parts.
                string[] destinationArray = new string[comps.Length - 1];
                Array.Copy(comps, 0, destinationArray, 0, destinationArray.Length);
                return destinationArray;
            }
        }

        public override Gs1ElementString ToGs1ElementString()
        {
            // Serial "0" is a placeholder that lets a concrete EPC be converted; its AIs are then
            // cut back to class level below.
            Gs1Ai[] ais = ToEpc("0").ToGs1ElementString().Ais;
            try
            {
                if (ais.Length == 1) {
                    Gs1Ai ai = ais[0];
                    // With a single AI, the last character of its value is removed before the
                    // element string is rebuilt.
                    Gs1Ai ai2 = new Gs1Ai(ai.AiNumber, DeleteLastChar(ai.Value));
                    return Gs1ElementString.FromAis(new Gs1Ai[] { ai2 });
                }
                // With several AIs, only the first one is kept.
                return Gs1ElementString.FromAis(new Gs1Ai[] { ais[0] });
            }
            catch (Gs1Exception)
            {
                throw new Exception("This can't happen");
            }
        }

        private string DeleteLastChar(string s)
        {
            return s.Substring(0, s.Length - 1);
        }

        public override Epc ToEpc(string serial)
        {
            // Only the last component is replaced by the serial before the Epc is built from the
            // pattern's scheme.
            string[] str = M_pattern.Components;
            str[str.Length - 1] = serial;
            return Epc.FromComponents(M_pattern.EpcScheme, str);
        }
    }
}
