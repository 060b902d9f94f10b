/*
 * Describes how one EPC scheme maps between its pure identity URI and GS1 AI values, and performs
 * that mapping in both directions. DecodeUri matches the URI against the compiled pattern,
 * rebuilds the first AI value from company prefix and item reference according to the extension
 * mode, appends a check digit, and attaches the serial either as a second AI or inside the first
 * value. EncodeUri runs ValidateDecoded first, then cuts the first AI value apart at the GCP
 * length, drops the check digit and escapes the parts through the character table.
 * ExtractGs1KeyForEpc picks the needed AIs from a list, and all configuration is fixed at
 * construction.
 */
using System;
using System.Text;
using DALVIREN.EPC.Api;
using DALVIREN.EPC.Grammar;

namespace DALVIREN.EPC.Section7
{
	using com.dalviren.java.util.regex;

	internal class MappingTable
	{

		/// <summary>
		/// NONE keeps the first AI value as prefix plus item reference, EXTENSION moves the first
		/// character of the URI item reference to the front, and ZERO_PAD puts a 0 in front; in the
		/// last two the company prefix starts at index 1.
		/// </summary>
		public enum ExtensionMode
		{
			NONE,
			EXTENSION,
			ZERO_PAD
		}

		private string M_uriScheme;
		private string M_firstAiNumber;
		private string M_firstAiName;
		private string M_secondAiNumber;
		private string M_secondAiName;
		private Pattern M_uriPattern;
		private ExtensionMode M_extensionMode;
		private bool M_hasCheckDigit;
		private bool M_hasThirdComponent;
		private bool M_hasSeparateSerial;
		private bool M_isSerialNumeric;
		/// <summary>
		/// Length of the first AI value before a combined serial begins; 0 marks a scheme with no
		/// fixed length, whose minimum is then the GCP length.
		/// </summary>
		private int M_preSerialLength;
		/// <summary>
		/// Maximum serial length, enforced on a separate second AI and quoted in the validation
		/// messages.
		/// </summary>
		private int M_postPreSerialMax;
		private CharTable M_charTable;

		/// <summary>
		/// Checks the half-open range [start, end); an empty range counts as all digits.
		/// </summary>
		private bool HasNonDigit(string s, int start, int end)
		{
			for (int i = start; i < end; i++)
			{
				char c = s[i];
				if (c < '0' || c > '9')
				{
					return true;
				}
			}
			return false;
		}

		private bool HasNonDigit(string s)
		{
			return HasNonDigit(s, 0, s.Length);
		}

		/// <summary>
		/// A character is legal exactly when the character table gives it a URI form.
		/// </summary>
		private void ValidateLegalChars(string s, string name)
		{
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];

				if ((M_charTable.UriForm(c) == null))
				{
					throw new EpcException("The character " + c.ToString() + " is not legal in the " + name, "MappingTable7.10", c, name);
				}
			}
		}

		/// <summary>
		/// GS1 mod-10 check digit, weighting by 3 every second digit counted from the right. For
		/// 0614141 the sum is 3×(1+1+1+0)+(4+4+6)=23, so the digit is (10−3)%10=7 and the result is
		/// 06141417.
		/// </summary>
		internal string AddCheckDigit(string s)
		{
			int sLength = s.Length;
			int a = 0;
			int i;
			for (i = sLength - 1; i >= 0; i -= 2)
			{
				a += GetDigit(s, i);
			}
			a *= 3;
			for (i = sLength - 2; i >= 0; i -= 2)
			{
				a += GetDigit(s, i);
			}
			int c = (10 - a % 10) % 10;
			return s + c.ToString();
		}

		private int GetDigit(string s, int index)
		{
			// 48 is the code of '0', so a digit character becomes its value.
			return (s[index] - 48);
		}

		/// <summary>
		/// Appends each character's URI form from the character table; a character with none throws
		/// MappingTable7.11 and leaves buf partly written.
		/// </summary>
		protected void Escapify(StringBuilder buf, string s)
		{
			for (int i = 0; i < s.Length; i++)
			{
				char c = s[i];
				string t = M_charTable.UriForm(c);
				if (t == null)
				{
					throw new EpcException("Invalid character", "MappingTable7.11");
				}
				buf.Append(t);
			}
		}

		/// <summary>
		/// Reverses Escapify: each % plus two hex digits becomes one character, e.g. %41 becomes
		/// char 0x41, which must belong to the character table.
		/// </summary>
		protected string Unescapify(string s)
		{
			StringBuilder buf = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				char c1 = s[i];
				if (c1 == '%')
				{
					// At least two characters must follow the %, otherwise the escape is cut off.
					if (i + 2 >= s.Length)
					{
						throw new EpcException("Unterminated escape sequence", "MappingTable7.12");
					}
					int d;
					try
					{
						d = System.Convert.ToInt32(s.Substring(i + 1, 2), 16);
					}
					catch (Exception)
					{
						throw new EpcException("Invalid character in escape sequence", "MappingTable7.13");
					}
					char c2 = (char) d;
					if (!M_charTable.ContainsChar(c2))
					{
						throw new EpcException("Invalid escape sequence", "MappingTable7.14");
					}
					buf.Append(c2);
					// Skips the two hex digits just consumed.
					i += 2;
				}
				else
				{
					buf.Append(c1);
				}
			}
			return buf.ToString();
		}

		public MappingTable(string uriScheme, string uriPattern, string firstAiNumber, string firstAiName, string secondAiNumber, string secondAiName, ExtensionMode extensionMode, bool hasCheckDigit, bool hasThirdComponent, bool hasSeparateSerial, bool isSerialNumeric, int preSerialLength, int postPreSerialMax, CharTable charTable)
		{
			M_uriScheme = uriScheme;
			// Compiled once here and reused by every DecodeUri call.
			M_uriPattern = Pattern.compile(uriPattern);
			M_firstAiNumber = firstAiNumber;
			M_firstAiName = firstAiName;
			M_secondAiNumber = secondAiNumber;
			M_secondAiName = secondAiName;
			M_extensionMode = extensionMode;
			M_hasCheckDigit = hasCheckDigit;
			M_hasThirdComponent = hasThirdComponent;
			M_hasSeparateSerial = hasSeparateSerial;
			M_isSerialNumeric = isSerialNumeric;
			M_preSerialLength = preSerialLength;
			M_postPreSerialMax = postPreSerialMax;
			M_charTable = charTable;
		}

		public virtual string UriScheme
		{
			get
			{
				return M_uriScheme;
			}
		}

		// URI => decoded
		public virtual DecodedGs1KeyForEpc DecodeUri(string uri)
		{

			Gs1KeyForEpc gs1KeyForEpc = new Gs1KeyForEpc();
			gs1KeyForEpc.Scheme = M_uriScheme;

			// Initiate a Matcher class that will search in the input for sequences
			// that match the pattern
			Matcher matcher = M_uriPattern.matcher(uri);

			if (matcher.matches())
			{
				// Group 1 holds company prefix, a dot and the rest; 0614141.812345 gives prefix
				// 0614141 and remainder 812345, with escapes undone in the remainder.
				string firstAiValuePlus = matcher.group(1);
				int dotIndex = firstAiValuePlus.IndexOf('.');
				string itemReference = firstAiValuePlus.Substring(0, dotIndex);
				string remainderOfFirstAiValue = Unescapify(firstAiValuePlus.Substring(dotIndex + 1));
				string firstAiValue;
				switch (M_extensionMode)
				{
				case ExtensionMode.NONE:
					firstAiValue = itemReference + remainderOfFirstAiValue;
					break;
				// EXTENSION example: 8 + 0614141 + 12345 = 8061414112345, which the check digit
				// step turns into 80614141123458.
				case ExtensionMode.EXTENSION:
					firstAiValue = remainderOfFirstAiValue.Substring(0, 1) + itemReference + remainderOfFirstAiValue.Substring(1);
					break;
				case ExtensionMode.ZERO_PAD:
					firstAiValue = "0" + itemReference + remainderOfFirstAiValue;
					break;
				default:
					throw new System.Exception();
				}

				if (M_hasCheckDigit)
				{
					firstAiValue = AddCheckDigit(firstAiValue);
				}

				// Group 2 is the serial, either kept as a separate second AI or appended to the
				// first AI value after the check digit.
				if (M_hasThirdComponent)
				{
					string secondAiValue = Unescapify(matcher.group(2));
					if (M_hasSeparateSerial)
					{
						gs1KeyForEpc.FirstAiNumber = M_firstAiNumber;
						gs1KeyForEpc.FirstAiValue = firstAiValue;
						gs1KeyForEpc.SecondAiNumber = M_secondAiNumber;
						gs1KeyForEpc.SecondAiValue = secondAiValue;
					}
					else
					{
						gs1KeyForEpc.FirstAiNumber = M_firstAiNumber;
						gs1KeyForEpc.FirstAiValue = firstAiValue + secondAiValue;
					}
				}
				else
				{
					gs1KeyForEpc.FirstAiNumber = M_firstAiNumber;
					gs1KeyForEpc.FirstAiValue = firstAiValue;
				}
				// The dot position equals the company prefix length, 7 in the example.
				int gcpLength = dotIndex;
				return new DecodedGs1KeyForEpc(gs1KeyForEpc, gcpLength);
			}

			throw new EpcException("Invalid URI syntax", "MappingTable7.0");
		}

		/// <summary>
		/// The length comes from gcpLengthTable, which reads the prefix from the full first AI
		/// value starting at gcpOffset.
		/// </summary>
		public virtual int InferGcpLength(Gs1KeyForEpc gs1KeyForEpc, GcpLengthTable gcpLengthTable)
		{
			// In modes other than NONE, the prefix starts after the leading character.
			int gcpOffset = (M_extensionMode == ExtensionMode.NONE) ? 0 : 1;
			string fullFirstAiValue = gs1KeyForEpc.FirstAiValue;
			return gcpLengthTable.GcpLength(fullFirstAiValue, gcpOffset);
		}

		// decoded => URI
		public virtual string EncodeUri(DecodedGs1KeyForEpc decoded)
		{

			ValidateDecoded(decoded);

			Gs1KeyForEpc gs1KeyForEpc = decoded.Gs1KeyForEpc;
			string firstAiValue = gs1KeyForEpc.FirstAiValue;

			// Handle EXTENSION and NONE in the same manner: simply
			// skip the first character

			int gcpOffset = (M_extensionMode == ExtensionMode.NONE) ? 0 : 1;
			int beginSerial = gcpOffset + decoded.GcpLength;

			// For sgtin (EXTENSION, pre-serial length 14) with 80614141123458 and GCP length 7:
			// beginSerial 8, prefix 0614141, item reference 123458, then 12345 without the check
			// digit and 812345 after prepending the leading 8.
			string companyPrefix = firstAiValue.Substring(gcpOffset, beginSerial - gcpOffset);
			string itemReference;
			string serial = null;

			if (M_preSerialLength > 0)
			{
				itemReference = firstAiValue.Substring(beginSerial, M_preSerialLength - beginSerial);
			}
			else
			{
				itemReference = firstAiValue.Substring(beginSerial);
			}

			// Remove check digit, if any
			if (M_hasCheckDigit)
			{
				itemReference = itemReference.Substring(0, itemReference.Length - 1);
			}

			// Handle EXTENSION: add the first character from the first AI value
			//  identifier to the serial number
			if (M_extensionMode == ExtensionMode.EXTENSION)
			{
				itemReference = firstAiValue.Substring(0, 1) + itemReference;
			}

			// Handle TPX: add both the first AI value and the second AI value.
			if (M_hasThirdComponent)
			{
				if (M_hasSeparateSerial)
				{
					serial = gs1KeyForEpc.SecondAiValue;
				}
				else
				{
					// A combined serial is everything past the pre-serial length, e.g. for grai
					// the characters after its first 14.
					serial = firstAiValue.Substring(M_preSerialLength);
				}
			}

			// Finally construct the URI.
			StringBuilder buf = new StringBuilder();
			buf.Append("urn:epc:id:");
			buf.Append(M_uriScheme);
			buf.Append(':');
			buf.Append(companyPrefix);
			buf.Append('.');
			Escapify(buf, itemReference);
			if (serial != null)
			{
				buf.Append('.');
				Escapify(buf, serial);
			}
			return buf.ToString();
		}

		// Validate the presence and length of the AI values
		protected void ValidateDecoded(DecodedGs1KeyForEpc decoded)
		{
			Gs1KeyForEpc gs1KeyForEpc = decoded.Gs1KeyForEpc;
			string firstAiValue = gs1KeyForEpc.FirstAiValue;
			string secondAiValue = gs1KeyForEpc.SecondAiValue;

			if ((firstAiValue == null) || (firstAiValue.Length == 0))
			{
				throw new EpcException("Missing " + M_firstAiName, "MappingTable7.1", M_firstAiName);
			}

			int firstAiLength;

			// Minimum first AI length is the pre-serial length, or the GCP length when that is 0,
			// plus one for a combined serial; for grai this is 15, and a shorter value reports 14
			// digits followed by 1 to 16 alphanumeric characters.
			if (M_preSerialLength == 0)
			{
				firstAiLength = decoded.GcpLength;
			}
			else
			{
				firstAiLength = M_preSerialLength;
			}

			if (M_hasThirdComponent && (!M_hasSeparateSerial))
			{
				// Allow for at least one digit of serial number
				firstAiLength++;
			}

			if (firstAiValue.Length < firstAiLength)
			{
				if (M_preSerialLength == 0)
				{
					if (M_isSerialNumeric)
					{
						throw new EpcException(M_firstAiName + " must be between " + firstAiLength.ToString() + " and " + M_postPreSerialMax.ToString() + " digits", "MappingTable7.15", M_firstAiName, firstAiLength, M_postPreSerialMax);
					}
					else
					{
						throw new EpcException(M_firstAiName + " must be between " + firstAiLength.ToString() + " and " + M_postPreSerialMax.ToString() + " alphanumeric characters", "MappingTable7.19", M_firstAiName, firstAiLength, M_postPreSerialMax);
					}
				}
				else if (M_hasThirdComponent && (!M_hasSeparateSerial))
				{
					if (M_isSerialNumeric)
					{
						throw new EpcException(M_firstAiName + " must be between " + (M_preSerialLength + 1).ToString() + " and " + (M_preSerialLength + M_postPreSerialMax).ToString() + " digits", "MappingTable7.16", M_firstAiName, M_preSerialLength + 1, M_preSerialLength + M_postPreSerialMax);
					}
					else
					{
						throw new EpcException(M_firstAiName + " must be " + M_preSerialLength.ToString() + " digits followed by 1 to " + M_postPreSerialMax.ToString() + " alphanumeric characters", "MappingTable7.17", M_firstAiName, M_preSerialLength, M_postPreSerialMax);
					}
				}
				else
				{
					throw new EpcException(M_firstAiName + " must be " + M_preSerialLength.ToString() + " digits", "MappingTable7.18", M_firstAiName, M_preSerialLength);
				}
			}

			if (M_hasSeparateSerial)
			{
				if ((secondAiValue == null) || (secondAiValue.Length == 0))
				{
					throw new EpcException("Missing " + M_secondAiName, "MappingTable7.4", M_secondAiName);
				}
			}

			// A separate serial is held to the serial maximum, 20 characters for sgtin.
			if (M_hasSeparateSerial && (secondAiValue.Length > M_postPreSerialMax))
			{
				if (M_isSerialNumeric)
				{
					throw new EpcException(M_secondAiName + " must be between 1 and " + M_postPreSerialMax.ToString() + " digits", "MappingTable7.2", M_secondAiName, M_postPreSerialMax);
				}
				else
				{
					throw new EpcException(M_secondAiName + " must be between 1 and " + M_postPreSerialMax.ToString() + " alphanumeric characters", "MappingTable7.3", M_secondAiName, M_postPreSerialMax);
				}
			}

			// Ensure that digits are present in places where they are expected:
			//  - entirety of serial number (except for third combined component) 
			//  - first AI value past the pre-serial length (for thrird combinded component)
			//  - entirety of first AI value (when there is no serial number)

			if (M_hasThirdComponent && M_isSerialNumeric)
			{
				if (M_hasSeparateSerial && HasNonDigit(secondAiValue))
				{
					throw new EpcException("All characters of the " + M_secondAiName + " must be digits", "MappingTable7.5", M_secondAiName);
				}
				else if (!M_hasSeparateSerial && HasNonDigit(firstAiValue))
				{
					throw new EpcException("All characters of the " + M_firstAiName + " must be digits", "MappingTable7.6", M_firstAiName);
				}
			}
			else if (M_hasThirdComponent && !M_isSerialNumeric)
			{
				// For alphanumeric serials in a third component, only the first preSerialLength
				// characters of the first AI value are checked for digits.
				if (HasNonDigit(firstAiValue, 0, M_preSerialLength))
				{
					if (M_hasSeparateSerial)
					{
						throw new EpcException("All characters of the " + M_firstAiName + " must be digits", "MappingTable7.7", M_firstAiName);
					}
					else
					{
						throw new EpcException("The first " + M_preSerialLength.ToString() + " characters of the " + M_firstAiName + " must be digits", "MappingTable7.8", M_preSerialLength, M_firstAiName);
					}
				}
			}
			else if (M_isSerialNumeric && HasNonDigit(firstAiValue))
			{
				throw new EpcException("All characters of the " + M_firstAiName + " must be digits", "MappingTable7.9", M_firstAiName);
			}

			// Legal-character checks run last, so length and digit errors take precedence.
			ValidateLegalChars(firstAiValue, M_firstAiName);
			if (M_hasSeparateSerial)
			{
				ValidateLegalChars(secondAiValue, M_secondAiName);
			}
		}

		// given Gs1Ai array => gs1KeyForEpc
		public virtual Gs1KeyForEpc ExtractGs1KeyForEpc(Gs1Ai[] ais)
		{

			Gs1KeyForEpc gs1KeyForEpc = new Gs1KeyForEpc();
			gs1KeyForEpc.Scheme = M_uriScheme;


			// Find the first AI value
			string firstAiValue = FindAiValue(ais, M_firstAiNumber);
			// A missing required AI yields null rather than an exception, so callers can try the
			// scheme against any AI list.
			if (firstAiValue == null)
			{
				return null;
			}
			gs1KeyForEpc.FirstAiNumber = M_firstAiNumber;
			gs1KeyForEpc.FirstAiValue = firstAiValue;


			// If the EPC coding scheme requires a second part, make sure that it is present.
			if (M_secondAiNumber == null)
			{
				// A combined scheme also needs at least one serial character beyond the pre-serial
				// length.
				if (M_hasThirdComponent && (!M_hasSeparateSerial) && (firstAiValue.Length <= M_preSerialLength))
				{
					return null;
				}
			}
			else
			{
				string secondAiValue = FindAiValue(ais, M_secondAiNumber);
				if (secondAiValue == null)
				{
					return null;
				}
				gs1KeyForEpc.SecondAiNumber = M_secondAiNumber;
				gs1KeyForEpc.SecondAiValue = secondAiValue;
			}

			return gs1KeyForEpc;
		}

		private string FindAiValue(Gs1Ai[] ais, string aiNumber)
		{
			// The first AI with a matching number wins.
			foreach(Gs1Ai ai in ais)
			{
				if (ai.AiNumber.Equals(aiNumber))
				{
					return ai.Value;
				}
			}
			return null;
		}

        /// <summary>
        /// These accessors expose the configuration to subclasses such as ITIPMappingTable, which
        /// cannot read the private fields.
        /// </summary>
        protected Pattern GetUriPattern()
        {
            return M_uriPattern;
        }

        protected string GetFirstAiNumber()
        {
            return M_firstAiNumber;
        }

        protected string GetSecondAiNumber()
        {
            return M_secondAiNumber;
        }

        protected ExtensionMode GetExtensionMode()
        {
            return M_extensionMode;
        }

        protected bool HasCheckDigit()
        {
            return M_hasCheckDigit;
        }

        protected bool HasThirdComponent()
        {
            return M_hasThirdComponent;
        }

        protected bool HasSeparateSerial()
        {
            return M_hasSeparateSerial;
        }

        protected int GetPreSerialLength()
        {
            return M_preSerialLength;
        }
	}

}
