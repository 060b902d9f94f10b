using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace DALVIREN.EPC.Api
{
	using Section7 = DALVIREN.EPC.Section7;

	/// <summary>
	/// A string of Application Identifiers and their associated values. This
	/// includes elements extracted from a barcode or from an RFID tag.
	/// </summary>
	public class Gs1ElementString
	{
		// The separator character GS separates fields with variable lengths in
		// barcode character syntax.
		private const char GS_CHAR = (char) 29;

		// The AiDataFormat number for DALVIREN AI EPC tag data
		public const int DALVIREN_AI_DATA_FORMAT_NUMBER = 9;

		/// <summary>
		/// The Object Identifier Uniform Resource Name that identifies DALVIREN AI
		/// structures carried on an EPC tag.
		/// </summary>
		public static readonly Oid DALVIREN_AI_ROOT_OID = Oid.FromArcs(new int[]{1, 0, 15961, DALVIREN_AI_DATA_FORMAT_NUMBER});

		/// <summary>
		/// Constructs a <code>Gs1ElementString</code> from barcode characters.
		/// </summary>
		/// <param name="barCode"> the barcode characters to be turned into a
		///                <code>Gs1ElementString</code>. </param>
		/// <returns> a <code>Gs1ElementString</code> containing the
		///      Application Identifiers from the barcode. </returns>
		/// <exception cref="EpcLibException">
		///             if the supplied characters can't be parsed into a
		///             sequence of valid Application Identifiers and their
		///             associated values. </exception>
		public static Gs1ElementString FromBarCodeCharacters(string barCode)
		{
			// Uses ASCII 29 (GS) as the variable-length field separator.
			return FromBarCodeCharacters(barCode, GS_CHAR);
		}

		/// <summary>
		/// Constructs a <code>Gs1ElementString</code> from barcode characters.
		/// </summary>
		/// <param name="barCode"> the barcode characters to be turned into a
		///                <code>Gs1ElementString</code>. </param>
		/// <param name="separator"> the separator character that will be used to separate fields
		/// of variable lengths, default is GS </param>
		/// <returns> a <code>Gs1ElementString</code> containing the
		///      Application Identifiers from the barcode. </returns>
		/// <exception cref="EpcLibException">
		///             if the supplied characters can't be parsed into a
		///             sequence of valid Application Identifiers and their
		///             associated values. </exception>
		public static Gs1ElementString FromBarCodeCharacters(string barCode, char separator)
		{
			return new Gs1ElementString(Gs1EpcLib.EpcBarcodeStringToAIs(barCode, separator));
		}

		/// <summary>
		/// Constructs a <code>Gs1ElementString</code> from human readable
		/// interpretation format.
		/// </summary>
		/// <param name="humanReadable"> a <code>Gs1ElementString</code> in
		///                human readable form. </param>
		/// <returns> a <code>Gs1ElementString</code> containing the
		///       Application Identifiers from the human readable interpretation
		///       format. </returns>
		/// <exception cref="EpcLibException">
		///             if the supplied human readable string is not well
		///             formed. </exception>
		public static Gs1ElementString FromHumanReadable(string humanReadable)
		{
			// Splits "(AI)value" groups into AI-plus-value strings without the brackets. For
			// example, "(01)12345678901231(10)ABC" gives "0112345678901231" and "10ABC". Text that
			// does not start with "(" is rejected.
			IList<string> humanReadableAiEltStrings = new List<string>();
			while (humanReadable.Length > 0)
			{
				if (!humanReadable.StartsWith("("))
				{
					throw new EpcLibException("Missing '(' in human readable format");
				}
				humanReadable = humanReadable.Substring(1); // skip the
															// open-parenthesis
				int i = humanReadable.IndexOf(")");
				if (i < 0)
				{
					throw new EpcLibException("Missing ')' in human readable format");
				}
				// Rejects AIs shorter than two characters, such as "()" or "(1)".
				if (i < 2)
				{
					throw new EpcLibException("AI too short");
				}
				string aiEltString = humanReadable.Substring(0, i); // for now, without parentheses
				humanReadable = humanReadable.Substring(i + 1);
				i = humanReadable.IndexOf("(");
				// Any "(" after the value starts the next group, even right after the AI, so a
				// value containing "(" cannot be read back here.
				if (i >= 0)
				{
					aiEltString += humanReadable.Substring(0, i);
					humanReadable = humanReadable.Substring(i);
				}
				else
				{
					aiEltString += humanReadable;
					humanReadable = "";
				}
				humanReadableAiEltStrings.Add(aiEltString);
			}
			Gs1Ai[] ais = new Gs1Ai[humanReadableAiEltStrings.Count];
			int aiIndex = 0;
			foreach (string s in humanReadableAiEltStrings)
			{
				ais[aiIndex] = AiEltStringToAi(s);
				aiIndex++;
			}
			return new Gs1ElementString(ais);
		}

		// Parse an AI element string (with AI at beginning and value
		// following) into an AI and value. If the beginning of the
		// element string is not a known AI, this is an error.
		private static Gs1Ai AiEltStringToAi(string aiEltString)
		{
			// Tries AI prefixes of 2, 3 and then 4 characters and takes the first one known as an
			// AI. The strict "<" means the value must be at least one character long.
			for (int i = 2; i <= 4; i++)
			{
				if (i < aiEltString.Length)
				{
					string prefix = aiEltString.Substring(0, i);
					if (Gs1Ai.IsValidAiNumber(prefix))
					{
						return new Gs1Ai(prefix, aiEltString.Substring(i));
					}
				}
			}
			throw new Gs1Exception("Bar code substring " + aiEltString + " does not begin with a known AI", "Gs1ElementString.0", aiEltString);
		}

		/// <summary>
		/// Constructs a <code>Gs1ElementString</code> from one or more
		/// Application Identifier values. </summary>
		/// <param name="ais"> the Application Identifier values to be placed in a
		///            <code>Gs1ElementString</code>; each must have a unique
		///            Application Identifier. </param>
		/// <returns> a <code>Gs1ElementString</code> containing the provided
		///      Application Identifiers. </returns>
		/// <exception cref="EpcLibException">
		///             if a duplicate Application Identifier is encountered in
		///             the args array. </exception>
		public static Gs1ElementString FromAis(Gs1Ai[] ais)
		{
			// A duplicate AI number collapses in the set, so the set count falls below the array
			// length. An empty array passes this check.
			com.dalviren.java.util.Set<string> aiNumberSet = new com.dalviren.java.util.HashSet<string>();
			foreach (Gs1Ai ai in ais)
			{
				aiNumberSet.add(ai.AiNumber);
			}
			if (aiNumberSet.size() != ais.Length)
			{
				throw new Gs1Exception("Duplicate AI", "Gs1ElementString.1");
			}
			return new Gs1ElementString(ais);
		}

		// Object state information
		private Gs1Ai[] M_ais;

		// Private constructor for internal use.
		private Gs1ElementString(Gs1Ai[] ais)
		{
			// Keeps the caller's array without copying it.
			M_ais = ais;
		}

		/// <summary>
		/// Returns the array of AIs in the element string. </summary>
		public virtual Gs1Ai[] Ais
		{
			get
			{
				return M_ais;
			}
		}

		/// <summary>
		/// Returns a human readable version of the element string. </summary>
		/// <param name="includeSpaces"> if true, spaces are included in the string;
		///                          otherwise they are not. </param>
		public virtual string GetHumanReadable(bool includeSpaces)
		{
			StringBuilder humanReadableBuilder = new StringBuilder();
			bool firstTime = true;
			foreach (Gs1Ai ai in M_ais)
			{
				if ((!firstTime) && includeSpaces)
				{
					humanReadableBuilder.Append(' ');
				}
				humanReadableBuilder.Append('(');
				humanReadableBuilder.Append(ai.AiNumber);
				humanReadableBuilder.Append(')');
				humanReadableBuilder.Append(ai.Value);
				firstTime = false;
			}
			return humanReadableBuilder.ToString();
		}

		/// <summary>
		/// Gets the barcode character version of the element string, using GS
		/// characters after fields of variable length when needed.
		/// </summary>
		/// <returns> a string containing barcode character representation of
		///      the element string. </returns>
		public virtual string BarCodeCharacters
		{
			get
			{
				StringBuilder barCodeBuilder = new StringBuilder();
				// First, put in all AIs with predefined lengths, in the order
				// presented.
				foreach (Gs1Ai ai in M_ais)
				{
					if (BarCodeStringParser.IsPredefinedLength(ai.AiNumber))
					{
						barCodeBuilder.Append(ai.AiNumber);
						barCodeBuilder.Append(ai.Value);
					}
				}
				// Now, put in all AIs with variable lengths, in the order
				// presented.
				bool gsNeeded = false; // suppress initial GS
				foreach (Gs1Ai ai in M_ais)
				{
					if (!BarCodeStringParser.IsPredefinedLength(ai.AiNumber))
					{
						if (gsNeeded)
						{
							barCodeBuilder.Append(GS_CHAR);
						}
						barCodeBuilder.Append(ai.AiNumber);
						barCodeBuilder.Append(ai.Value);
						gsNeeded = true;
					}
				}
				return barCodeBuilder.ToString();
			}
		}

		/// <summary>
		/// This returns the barcode character version in the given order, rather
		/// than reordering the AI_Strings. This method is package-private, used
		/// for testing a GCP length that is too long.
		/// </summary>
		internal virtual string BarCodeCharactersInOrder
		{
			get
			{
				StringBuilder barCodeBuilder = new StringBuilder();
				// Keeps the given order and writes a GS after each variable-length field that is
				// followed by another field.
				bool gsNeeded = false; // suppress initial GS
				foreach (Gs1Ai ai in M_ais)
				{
					if (gsNeeded)
					{
						barCodeBuilder.Append(GS_CHAR);
					}
					barCodeBuilder.Append(ai.AiNumber);
					barCodeBuilder.Append(ai.Value);
					if (BarCodeStringParser.IsPredefinedLength(ai.AiNumber))
					{
						gsNeeded = false; // no GS needed
					}
					else
					{
						gsNeeded = true; // GS needed
					}
				}
				return barCodeBuilder.ToString();
			}
		}

		/// <summary>
		/// Generates an EPC from this element string, if possible.
		/// </summary>
		/// <param name="gcpLength"> the number of digits in the DALVIREN Company Prefix
		///                of the resulting EPC, if an approipriate association of
		///                AIs is available. </param>
		/// <returns> the EPC </returns>
		/// <exception cref="EpcLibException">
		///             if the association of AIs in this element string can't be
		///             converted to an EPC, or if the AIs in the element string
		///             can't be associated unambiguously with an EPC scheme. </exception>
		public virtual Epc ToEpc(int gcpLength)
		{
			return ToEpc(gcpLength, Gs1KeyForEpc);
		}

		public virtual Epc ToEpc(GcpLengthTable gcpLengthTable)
		{
			return ToEpc(gcpLengthTable, Gs1KeyForEpc);
		}

		public virtual Epc ToEpc(int gcpLength, EpcScheme scheme)
		{
			return ToEpc(gcpLength, GetGs1KeyForEpc(scheme));
		}

		public virtual Epc ToEpc(GcpLengthTable gcpLengthTable, EpcScheme scheme)
		{
			return ToEpc(gcpLengthTable, GetGs1KeyForEpc(scheme));
		}

		/// <summary>
		/// Converts the element string into an EPC using the first scheme in the
		/// array that works.
		/// </summary>
		/// <param name="gcpLength"> the DALVIREN Company Prefix length to use in
		///                the EPC </param>
		/// <param name="preferredSchemes"> the EPC schemes to try, in order </param>
		/// <returns> EPC corresponding to this element string </returns>
		/// <exception cref="EpcLibException">
		///             if this element string can't be converted to any of the
		///             preferredSchemes </exception>
		public virtual Epc ToEpc(int gcpLength, EpcScheme[] preferredSchemes)
		{
			return ToEpc(gcpLength, GetGs1KeyForEpc(preferredSchemes));
		}

		/// <summary>
		/// Converts the element string into an EPC using the first scheme in the
		/// array that works.
		/// </summary>
		/// <param name="gcpLengthTable"> DALVIREN Company Prefix length to use in
		///                the EPC </param>
		/// <param name="preferredSchemes"> the EPC schemes to try, in order </param>
		/// <returns> EPC corresponding to this element string </returns>
		/// <exception cref="EpcLibException">
		///             if this element string can't be converted to any of the
		///             preferredSchemes </exception>
		public virtual Epc ToEpc(GcpLengthTable gcpLengthTable, EpcScheme[] preferredSchemes)
		{
			return ToEpc(gcpLengthTable, GetGs1KeyForEpc(preferredSchemes));
		}

		private Epc ToEpc(int gcpLength, Section7.Gs1KeyForEpc gs1KeyForEpc)
		{
			// The DALVIREN Company Prefix length is checked against 6–12 before any transcoding.
			if (gcpLength < 6 || gcpLength > 12)
			{
				throw new Gs1Exception("Illegal DALVIREN Company Prefix length (must be between 6 and 12, inclusive)", "Gs1ElementString.6");
			}
			Section7.Transcoder transcoder = new Section7.Transcoder();
			try
			{
				return Epc.FromEpcUri(transcoder.EncodeUri(gs1KeyForEpc, gcpLength));
			}
			catch (EpcException e)
			{
				throw new Gs1Exception(e);
			}
		}

		private Epc ToEpc(GcpLengthTable gcpLengthTable, Section7.Gs1KeyForEpc gs1KeyForEpc)
		{
			Section7.Transcoder transcoder = new Section7.Transcoder();
			try
			{
				return Epc.FromEpcUri(transcoder.EncodeUri(gs1KeyForEpc, gcpLengthTable));
			}
			catch (EpcException e)
			{
				throw new Gs1Exception(e);
			}
		}

		/*
		 * Extracts the one unambiguous AI association that can be converted
		 *  to an EPC from the element string.
		 *  @return the unique AI association that can be converted to an EPC.
		 *  @throws Gs1Exception if there is not exactly one AI association
		 *      that can be converted to an EPC.
		 */
		private Section7.Gs1KeyForEpc Gs1KeyForEpc
		{
			get
			{
				Section7.Transcoder transcoder = new Section7.Transcoder();
				Section7.Gs1KeyForEpc gs1KeyForEpc = null;
				// Tries every EPC scheme. Exactly one must yield a key; zero or several matches
				// throw.
				foreach (EpcScheme scheme in EpcScheme.Values)
				{
					Section7.Gs1KeyForEpc k = transcoder.ExtractGs1KeyForEpc(scheme.SchemeName, M_ais);
					if (k != null)
					{
						if (gs1KeyForEpc != null)
						{
							throw new Gs1Exception("DALVIREN Element String contains more than one AI combination that can be converted to an EPC", "Gs1ElementString.2");
						}
						gs1KeyForEpc = k;
					}
				}
				if (gs1KeyForEpc == null)
				{
					throw new Gs1Exception("DALVIREN Element String does not contain an AI combination that can be converted to an EPC", "Gs1ElementString.3");
				}
				return gs1KeyForEpc;
			}
		}

		private Section7.Gs1KeyForEpc GetGs1KeyForEpc(EpcScheme scheme)
		{
			Section7.Gs1KeyForEpc gs1KeyForEpc = (new Section7.Transcoder()).ExtractGs1KeyForEpc(scheme.SchemeName, M_ais);
			if (gs1KeyForEpc == null)
			{
				throw new Gs1Exception("DALVIREN Element String does not contain AIs that can be converted to EPC scheme " + scheme.SchemeName, "Gs1ElementString.4", scheme.SchemeName);
			}
			return gs1KeyForEpc;
		}

		private Section7.Gs1KeyForEpc GetGs1KeyForEpc(EpcScheme[] preferredSchemes)
		{
			Section7.Transcoder transcoder = new Section7.Transcoder();
			foreach (EpcScheme scheme in preferredSchemes)
			{
				Section7.Gs1KeyForEpc gs1KeyForEpc = transcoder.ExtractGs1KeyForEpc(scheme.SchemeName, M_ais);
				if (gs1KeyForEpc != null)
				{
					return gs1KeyForEpc;
				}
			}
			throw new Gs1Exception("DALVIREN Element String does not contain an AI combination that can be converted to any of the specified EPC schemes", "Gs1ElementString.5");
		}

		/// <summary>
		/// Generates a user data bank from this element string.
		/// </summary>
		/// <param name="includeAllAis"> if false, this element string will be
		///                 scanned for an AI combination that can be encoded as
		///                 an EPC; if one is found, those element strings are
		///                 left out of the user bank.  If true, all Application
		///                 Identifiers in the Gs1ElementString -- including
		///                 any that could be part of an EPC -- will be placed
		///                 into the user memory bank.
		/// </param>
		public virtual RfidUserBank ToRfidUserBank(bool includeAllAis)
		{
			// When all AIs are included, a null key means no AI is excluded from the user bank.
			Section7.Gs1KeyForEpc gs1KeyForEpc = includeAllAis ? null : Gs1KeyForEpc;
			return ToRfidUserBank(gs1KeyForEpc);
		}

		/// <summary>
		/// Generates a user data bank from this element string.
		/// </summary>
		/// <param name="scheme"> if the element string contains a dataset that
		///                 could be encoded as an EPC in that scheme, then those
		///                 Application Identifiers will be omitted from the
		///                 returned RfidUserBank.  The omitted Application
		///                 Identifiers are presumed to be encoded within the
		///                 Epc that must also be written to the tag.  The Epc may
		///                 be generated from the same element string or manually
		///                 generated.  Any other Application Identifiers in the
		///                 Gs1ElementString will be placed in the returned
		///                 RfidUserBank
		/// </param>
		public virtual RfidUserBank ToRfidUserBank(EpcScheme scheme)
		{
			return ToRfidUserBank(GetGs1KeyForEpc(scheme));
		}

		/// <summary>
		/// Generates a user data bank from this element string.
		/// </summary>
		/// <param name="preferredSchemes"> if the element string contains a
		///                 dataset that could be encoded as an EPC in any of
		///                 these schemes, then those Application Identifiers
		///                 will be omitted from the returned RfidUserBank.  The
		///                 omitted Application Identifiers are presumed to be
		///                 encoded within the Epc that must also be written to
		///                 the tag.  The Epc may be generated from the same
		///                 element string or manually generated.  Any other
		///                 Application Identifiers in the Gs1ElementString will
		///                 be placed in the returned RfidUserBank
		/// </param>
		public virtual RfidUserBank ToRfidUserBank(EpcScheme[] preferredSchemes)
		{
			return ToRfidUserBank(GetGs1KeyForEpc(preferredSchemes));
			
		}

		private RfidUserBank ToRfidUserBank(Section7.Gs1KeyForEpc gs1KeyForEpc)
		{
			IList<string> aisConvertedToEpc = new List<string>(2);
			if (gs1KeyForEpc != null)
			{
				aisConvertedToEpc.Add(gs1KeyForEpc.FirstAiNumber);
				if (gs1KeyForEpc.SecondAiNumber != null)
				{
					aisConvertedToEpc.Add(gs1KeyForEpc.SecondAiNumber);
				}
			}
			// Sizing assumes that each AI of the key occurs exactly once in this element string.
			UserDataElement[] elements = new UserDataElement[M_ais.Length - aisConvertedToEpc.Count];
			int i = 0;
			foreach (Gs1Ai ai in M_ais)
			{
				string aiNumber = ai.AiNumber;
				if (!aisConvertedToEpc.Contains(aiNumber))
				{
					// AI numbers are digit strings, and each becomes the final OID arc. For
					// example, "10" gives urn:oid:1.0.15961.9.10, and "01" gives the arc 1.
					int aiNumberAsInt = Convert.ToInt32(aiNumber);
					Oid aiOid = DALVIREN_AI_ROOT_OID.Child(aiNumberAsInt);
					elements[i] = new UserDataElement(aiOid, ai.Value);
					++i;
				}
			}
			try
			{
				return RfidUserBank.FromDataElements(elements);
			}
			catch (UserMemoryException e)
			{
				throw new Gs1Exception(e);
			}
		}

		public override int GetHashCode()
		{
			// The AI hashes are summed, so the result does not depend on order. Element strings
			// that are equal by Equals therefore always hash equal.
			int prime = 31;
			int result = 1;
			result = prime * result;
			foreach (Gs1Ai ai in M_ais)
			{
				result += ai.GetHashCode();
			}
			return result;
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			if (obj == null)
			{
				return false;
			}
			if (!(obj is Gs1ElementString))
			{
				return false;
			}
			Gs1ElementString other = (Gs1ElementString)obj;
			// Equality depends on order: the same AIs in a different order are not equal.
			if (M_ais.Length != other.M_ais.Length)
			{
				return false;
			}
			for (int i = 0; i < M_ais.Length; i++)
			{
				if (!M_ais[i].Equals(other.M_ais[i]))
				{
					return false;
				}
			}
			return true;
		}
	}

}
