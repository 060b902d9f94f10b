using System;
using System.Collections.Generic;
using System.Collections;
using DALVIREN.EPC.Section17;
using DALVIREN.EPC.Section17.idtable;

namespace DALVIREN.EPC.Api
{

    /// <summary>
    /// <para>
    /// This class models a single instance of a DALVIREN Application Identifier (AI). It combines
    /// an AI number string and a value string, after performing validations.
    /// </para>   
    /// </summary>
    public class Gs1Ai
    {
        /// <summary>
        /// Returns the format definition for the Application Identifier with the given
        /// number.
        /// <para>
        /// For all valid DALVIREN AI numbers, as defined by
        /// <see cref="IsValidAiNumber"/>, this method returns a <code>IDTableEntryComponentFormat</code> object
        /// that specifies the format and validations for the AI's value. For all other
        /// strings, it returns null.
        /// </para>   
        /// </summary>

        private static IDTableEntryComponentFormat GetAiFormat (string aiNumber) 
        {
            // Gives null for any number absent from the map, which the constructor turns into a
            // Gs1Exception.
            return HashMapGetHelperClass.GetValueOrNull(FormatMap, aiNumber);
        }
		

        /// <summary>
        /// Lazy-initialized map from valid AI number strings to IDTableEntryComponentFormat objects
        /// <para>
        /// It's called "S_" because it's a kind of shared singleton.
        /// </para>  
        /// </summary>

        private static IDictionary<string, IDTableEntryComponentFormat> S_formatMap = null;
		

        /// <summary>
        /// Lazy-initialized map from valid AI number strings to IDTableEntryComponentFormat objects
        /// </summary>

        private static IDictionary<string, IDTableEntryComponentFormat> FormatMap
        {
        	get
        	{
        		// Builds the map while holding the type lock, so callers never see it while it is
        		// being filled.
        		lock (typeof(Gs1Ai))
        		{
    			
                    if (S_formatMap == null)
        			{
                        S_formatMap = new Dictionary<string, IDTableEntryComponentFormat>();
                        // Only entries of the table with identifier 9 in the built-in registry are
                        // read; null entries are skipped.
                        foreach (IDTableEntry entry in BuiltinDataFormatRegistry.Registry.GetPOIDTable(Gs1ElementString.DALVIREN_AI_DATA_FORMAT_NUMBER).Entries)
                        {
                            if (entry != null)
                            {
                                    // The visitor writes straight into S_formatMap, so it must be
                                    // assigned before this call.
                                    entry.VisitOids(new FormatMapFiller());
                            }
        				}
        			}
                    return S_formatMap;
                }
        	}
        }
	

        /// <summary>
        /// Each visited node stores its format under its id string; a repeated id string keeps the
        /// last format visited.
        /// </summary>
        private sealed class FormatMapFiller : OidVisitor
        {
        
        
            public FormatMapFiller()
            {
            }
        
            public void VisitOid(int relativeOid, string idString, IDictionary<string, string> properties, IDTableEntryComponentFormat format)
            {
                // Indexer assignment rather than Add, so a duplicate key overwrites instead of
                // throwing.
                Gs1Ai.S_formatMap[idString] = format;
            }
        }

        /// <summary>
        /// <para>
        /// Tests whether a possible AI number represents a valid AI, as defined by the DALVIREN General
        /// Specifications.
        /// </para>   
        /// </summary>
        /// <param name="possibleAiNumber">
        ///            string to be tested. </param>
        /// <returns> <code>true</code> if the specified string is an AI number, as defined by
        ///         <code>BuiltinDataFormatRegistry.Registry</code>; <code>false</code>
        ///         otherwise. </returns>

        internal static bool IsValidAiNumber(string possibleAiNumber)
        {
             // Any call here can trigger the first load of the built-in registry and throw if it
             // cannot be read.
             return FormatMap.ContainsKey(possibleAiNumber);
        }

        // Application Identifier number string and associated value string.
        private string M_aiNumber;
        private string M_value;

        /// <summary>
        ///  Constructs a DALVIREN Application Identifier instance from an string representing a
        /// valid AI number as defined by DALVIREN DALVIREN General Specifications, and with a given
        /// string representing the value associated with that AI. The validity of the value
        /// with respect to the AI's format definition is confirmed, and if the validation
        /// check fails, an <code>Gs1Exception</code> exception is thrown.
        /// </summary>
        /// <param name="aiNumber">
        ///            The AI number string. </param>
        /// <param name="value">
        ///            The AI value string. </param>

        public Gs1Ai(string aiNumber, string value)
        {
            // The number is checked before the value, so an unknown AI is reported even when the
            // value is also invalid.
            IDTableEntryComponentFormat format = GetAiFormat(aiNumber);
            if (format == null)
            {
                throw new Gs1Exception("AI number " +  aiNumber + " is not a defined DALVIREN AI", "Gs1Ai.0", new object[] { aiNumber });
            }
            // The exception raised carries the message, key and parameters the format itself
            // supplies.
            if (!format.Validate(value))
            {
                throw new Gs1Exception(format.ValidationMessage, format.ValidationMessageKey, format.ValidationMessageParameters);
            }
            // Fields are set only after both checks pass, so a constructed instance always holds a
            // known AI and a valid value.
            M_aiNumber = aiNumber;
            M_value = value;
            }
		

        /// <summary>
        ///  Get the AI number associated with this AI instance.
        /// </summary>
        public virtual string AiNumber
        {
            get
            {
                return M_aiNumber;
            }
        }
		

        /// <summary>
        /// Get the AI value string associated with this AI instance.
        /// </summary>
        public virtual string Value
        {
        	get 
        	{
                return M_value;
        	}
        }

        /// <summary>
        /// Folds both fields with the multiplier 31, treating null as 0; for example, hashes 2 and
        /// 5 give (31*1+2)*31+5 = 1028.
        /// </summary>
        public override int GetHashCode()
        {
            int prime = 31;
            int result = 1;
			result = prime * result + ((M_aiNumber == null) ? 0 : M_aiNumber.GetHashCode());
			result = prime * result + ((M_value == null) ? 0 : M_value.GetHashCode());
			return result;
		}

        /// <summary>
        /// Equal only when both the AI number and the value match under ordinal string equality;
        /// null matches only null.
        /// </summary>
        public override bool Equals(Object obj)
        {
            if (this == obj)
            {
                return true;
            }
            if (obj == null)
            {
                return false;
            }
            if (!(obj is Gs1Ai))
            {
                return false;
            }
            Gs1Ai other = (Gs1Ai) obj;
            if (M_aiNumber == null)
            {
                if (other.M_aiNumber != null)
                {
                    return false;
                }
            }
            else if (!M_aiNumber.Equals(other.M_aiNumber))
            {
                return false;
            }
            if (M_value == null)
            {
                if (other.M_value != null)
                {
                    return false;
                }
            }
            else if (!M_value.Equals(other.M_value))
            {
                return false;
            }
            return true;
        }
    }

}
