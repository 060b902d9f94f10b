/*
 * Handles the itip scheme, whose URI carries two extra dotted reference parts after the item
 * reference, by overriding the base URI decoding and encoding. Decoding rebuilds the first AI
 * value as leading character, company prefix, item reference and computed check digit, then
 * appends the two references and keeps the serial as the second AI value. Encoding runs the base
 * ValidateDecoded and cuts the value apart at offsets measured back from the pre-serial length.
 */
using System;
using System.Text;
using DALVIREN.EPC.Api;
using DALVIREN.EPC.Grammar;

namespace DALVIREN.EPC.Section7
{
	using com.dalviren.java.util.regex;


	/// <seealso cref= MappingTable </seealso>
	internal class ITIPMappingTable : MappingTable
	{

		public ITIPMappingTable(string uriScheme, string uriPattern, string firstAiNumber, string firstAiName, string secondAiNumber, string secondAiName, ExtensionMode extensionMode, bool hasCheckDigit, bool hasThirdComponent, bool hasSeparateSerial, bool isSerialNumeric, int preSerialLength, int postPreSerialMax, CharTable charTable) : base(uriScheme, uriPattern, firstAiNumber, firstAiName, secondAiNumber, secondAiName, extensionMode, hasCheckDigit, hasThirdComponent, hasSeparateSerial, isSerialNumeric, preSerialLength, postPreSerialMax, charTable)
		{
		}


		public override DecodedGs1KeyForEpc DecodeUri(string uri)
		{

			Gs1KeyForEpc gs1keyForEpc = new Gs1KeyForEpc();
			gs1keyForEpc.Scheme = UriScheme;

			// Initiate a Matcher class that will search in the input for sequences
			// that match the pattern
			Matcher matcher = GetUriPattern().matcher(uri);

			if (matcher.matches())
			{
				string group1 = matcher.group(1);
				string group2 = matcher.group(2);
				string group3 = matcher.group(3);
				string group4 = matcher.group(4);
				// Splits group 1 on a literal dot: the first piece is the company prefix, the
				// second starts with the leading digit followed by the item reference.
				string[] splitGroup1 = System.Text.RegularExpressions.Regex.Split(group1, "\\" + ".");
				// Moves that leading character in front of the prefix, e.g. pieces 0614141 and
				// 812345 give 8061414112345.
				String firstAiValue = splitGroup1[1].Substring(0, 1) + splitGroup1[0] + splitGroup1[1].Substring(1);

				// The check digit covers only the rebuilt prefix and item reference, before groups
				// 2 and 3 are appended; 8061414112345 becomes 80614141123458.
				firstAiValue = AddCheckDigit(firstAiValue);
				firstAiValue = firstAiValue + group2 + group3;

				gs1keyForEpc.FirstAiNumber = GetFirstAiNumber();
				gs1keyForEpc.FirstAiValue = firstAiValue;
				gs1keyForEpc.SecondAiNumber = GetSecondAiNumber();
				gs1keyForEpc.SecondAiValue = Unescapify(group4);

				int gcpLength = splitGroup1[0].Length;
				return new DecodedGs1KeyForEpc(gs1keyForEpc, gcpLength);
			}

			throw new EpcException("Invalid URI syntax", "MappingTable7.0");

		}

		public override string EncodeUri(DecodedGs1KeyForEpc decoded)
		{

			ValidateDecoded(decoded);

			Gs1KeyForEpc gs1KeyForEpc = decoded.Gs1KeyForEpc;
			string firstAiValue = gs1KeyForEpc.FirstAiValue;

			// Handle EXTENSION and NONE in the same manner: simply
			// skip the first character

			int gcpOffset = (GetExtensionMode() == ExtensionMode.NONE) ? 0 : 1;
			int beginSerial = gcpOffset + decoded.GcpLength;

			string companyPrefix = firstAiValue.Substring(gcpOffset, decoded.GcpLength);
			string itemReference;

			if (GetPreSerialLength() > 0)
			{
				// With the itip pre-serial length of 18, serialEnd is 14 minus beginSerial, so the
				// item reference runs up to index 14, through the check digit; GCP length 7 gives
				// beginSerial 8 and item reference 123458.
				int serialEnd = GetPreSerialLength() - beginSerial - 4;
				itemReference = firstAiValue.Substring(beginSerial, serialEnd);
			}
			else
			{
				itemReference = firstAiValue.Substring(beginSerial);
			}
			// Remove check digit, if any
			if (HasCheckDigit())
			{
				itemReference = itemReference.Substring(0, itemReference.Length - 1);
			}

			// Handle EXTENSION: add the first character from the first AI value
			//  identifier to the serial number, such as '0' or indicator digit.
			if (GetExtensionMode() == ExtensionMode.EXTENSION)
			{
				itemReference = firstAiValue.Substring(0, 1) + itemReference;
			}

			int itipRefEnd = GetPreSerialLength() - 4;
			// For 806141411234580102, itipRefEnd is 14, so the references are 01 and 02; the
			// second takes everything from index 16 to the end.
			string tipReference1 = firstAiValue.Substring(itipRefEnd, 2);
			string tipReference2 = firstAiValue.Substring(itipRefEnd + 2);

			string serial = null;
			if (HasThirdComponent())
			{
				if (HasSeparateSerial())
				{
					serial = gs1KeyForEpc.SecondAiValue;
				}
				else
				{
					serial = firstAiValue.Substring(GetPreSerialLength());
				}
			}

			// Finally construct the URI.
			StringBuilder buf = new StringBuilder();
			buf.Append("urn:epc:id:");
			buf.Append(UriScheme);
			buf.Append(':');
			buf.Append(companyPrefix);
			buf.Append('.');
			Escapify(buf, itemReference);
			buf.Append('.');
			buf.Append(tipReference1);
			buf.Append('.');
			buf.Append(tipReference2);

			if (serial != null)
			{
				buf.Append('.');
				Escapify(buf, serial);
			}

			return buf.ToString();
		}

	}
}
