/*
 * Converts between EPC tag URIs, pure identity URIs and pure identity pattern URIs by reading the
 * scheme name between the fixed prefix and the next colon. It looks up the mapping table
 * registered for that scheme through MappingTableTable.Instance and hands the real work to that
 * table. Each method that takes a URI checks the prefix form first, so the substring arithmetic
 * that extracts the scheme name always finds its colon. An unknown scheme or malformed URI ends in
 * an EpcException with a message key such as Transcoder12.1 or Transcoder12.5, never a null
 * result, and the class keeps no state.
 */
using System;
using DALVIREN.EPC.Api;
using DALVIREN.EPC.Grammar;

namespace DALVIREN.EPC.Section12
{
	/// <summary>
	/// URI encodings and algorithms for encoding and decoding EPCs.
	/// </summary>
	internal class Transcoder
	{

		// tag URI => decoded
		public virtual DecodedTagUri DecodeTagUri(string tagUri)
		{

			// The prefix-and-colon check must run first, because GetTagUriSchemeName assumes a
			// colon follows the prefix and its substring length would be negative otherwise.
			if (!IsTagURI(tagUri))
			{
				throw new EpcException("Not a tag URI", "Transcoder12.0");
			}

			string schemeName = GetTagUriSchemeName(tagUri);
			MappingTable table = MappingTableTable.Instance.GetMappingTableForTagUriScheme(schemeName);
			if (table == null)
			{
				throw new EpcException(schemeName + " is not a known EPC tag URI scheme", "Transcoder12.1", schemeName);
			}

			return table.DecodeTagUri(tagUri);
		}


		// decoded => tag URI
		public virtual string EncodeTagUri(DecodedTagUri decoded)
		{

			string pureIdentityUri = decoded.PureIdentityUri;
			string schemeName = decoded.TagUriScheme;

			if (!IsPureIdentityURI(pureIdentityUri))
			{
				throw new EpcException("Not a pure identity URI", "Transcoder12.2");
			}

			MappingTable table = MappingTableTable.Instance.GetMappingTableForTagUriScheme(schemeName);
			if (table == null)
			{
				throw new EpcException(schemeName + " is not a known EPC tag URI scheme", "Transcoder12.3", schemeName);
			}

			// The tag scheme's table names the one pure identity scheme it can encode, so a URI of
			// any other pure identity scheme is rejected with Transcoder12.4 instead of being
			// encoded under the wrong table.
			if (!table.PureIdentityUriScheme.Equals(GetPureIdentityUriSchemeName(pureIdentityUri)))
			{
				throw new EpcException(schemeName + " is not a valid tag URI scheme for pure identity URI scheme " + GetPureIdentityUriSchemeName(pureIdentityUri), "Transcoder12.4", schemeName, GetPureIdentityUriSchemeName(pureIdentityUri));
			}


			return table.EncodeTagUri(decoded);
		}


		public virtual void ValidatePureIdentityUri(string pureIdentityUri)
		{
			string s = GetPureIdentityUriSchemeName(pureIdentityUri);
			GetMappingTableForPureIdentityUriScheme(s).ValidatePureIdentityUri(pureIdentityUri);
		}


		public virtual string ComponentsToPureIdentityUri(string schemeName, string[] components)
		{
			return GetMappingTableForPureIdentityUriScheme(schemeName).ComponentsToPureIdentityUri(components);
		}


		public virtual string[] PureIdentityUriToComponents(string pureIdentityUri)
		{
			string s = GetPureIdentityUriSchemeName(pureIdentityUri);
			// The prefix, message and key are handed to the table so its syntax error names the
			// pure identity URI form; the pattern variant below passes urn:epc:idpat: and its own
			// key instead.
			return GetMappingTableForPureIdentityUriScheme(s).UriToComponents(pureIdentityUri, "urn:epc:id:", "Illegal syntax for pure identity URI", "MappingTable12.8");
		}

		public virtual string[] PureIdentityPatternUriToComponents(string pureIdentityPatternUri)
		{
			string s = GetPureIdentityPatternUriSchemeName(pureIdentityPatternUri);
			return GetMappingTableForPureIdentityUriScheme(s).UriToComponents(pureIdentityPatternUri, "urn:epc:idpat:", "Illegal syntax for pure identity pattern URI", "Transcoder12.11");
		}
		private bool IsTagURI(string s)
		{
			if (!s.StartsWith("urn:epc:tag:", System.StringComparison.Ordinal))
			{
				return false;
			}
			if (s.IndexOf(":", "urn:epc:tag:".Length, System.StringComparison.Ordinal) < 0)
			{
				return false;
			}
			return true;
		}

		private string GetTagUriSchemeName(string tagURI)
		{
			// 12 is the length of urn:epc:tag:, so for urn:epc:tag:sgtin-96:3.0614141.812345.6789
			// the colon search starts at the s of sgtin-96 and the result is sgtin-96.
			int index = tagURI.IndexOf(":", 12, System.StringComparison.Ordinal);
			return tagURI.Substring(12, index - 12);
		}

		private bool IsUriWithScheme(string s, string prefix)
		{
			if (!s.StartsWith(prefix, System.StringComparison.Ordinal))
			{
				return false;
			}
			if (s.IndexOf(":", prefix.Length, System.StringComparison.Ordinal) < 0)
			{
				return false;
			}
			return true;
		}

		private bool IsPureIdentityURI(string s)
		{
			return IsUriWithScheme(s, "urn:epc:id:");
		}

		private string GetUriSchemeName(string uri, string prefix, string reason, string messageKey)
		{

			if (!IsUriWithScheme(uri, prefix))
			{
				throw new EpcException(reason, messageKey);
			}

			// For urn:epc:id:sgtin:0614141.812345.6789 with prefix urn:epc:id:, index1 is 11 and
			// index2 is the colon after sgtin, yielding sgtin.
			int index1 = prefix.Length;
			int index2 = uri.IndexOf(":", index1, System.StringComparison.Ordinal);
			return uri.Substring(index1, index2 - index1);
		}

		public virtual string GetPureIdentityUriSchemeName(string pureIdentityUri)
		{
			return GetUriSchemeName(pureIdentityUri, "urn:epc:id:", "Not an EPC Pure Identity URI", "Transcoder12.8");
		}

		public virtual string GetPureIdentityPatternUriSchemeName(string pureIdentityUri)
		{
			return GetUriSchemeName(pureIdentityUri, "urn:epc:idpat:", "Not an EPC Pure Identity Pattern URI", "Transcoder12.10");
		}


		public virtual string[] GetTagUriSchemes(string pureIdentityUriScheme)
		{

			return GetMappingTableForPureIdentityUriScheme(pureIdentityUriScheme).TagUriSchemes;
		}


		public virtual void ValidatePureIdentityPatternUriComponents(string schemeName, string[] components)
		{

			GetMappingTableForPureIdentityUriScheme(schemeName).ValidatePureIdentityPatternUriComponents(components);
		}

		/// <summary>
		/// Shared lookup for every method keyed by a pure identity scheme; because it throws
		/// Transcoder12.5 instead of returning null, callers chain a call on its result directly.
		/// </summary>
		private MappingTable GetMappingTableForPureIdentityUriScheme(string pureIdentityUriScheme)
		{

			MappingTable table = MappingTableTable.Instance.GetMappingTableForPureIdentityUriScheme(pureIdentityUriScheme);
			if (table == null)
			{
				throw new EpcException(pureIdentityUriScheme + " is not a known EPC Pure Identity URI scheme", "Transcoder12.5", pureIdentityUriScheme);
			}

			return table;
		}
	}
}
