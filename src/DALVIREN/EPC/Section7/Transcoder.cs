using System;
using System.Text;
using DALVIREN.EPC.Api;
using DALVIREN.EPC.Grammar;

namespace DALVIREN.EPC.Section7
{
	/// <summary>
	/// URI encodings and algorithms for EPCs that are based on a
	/// DALVIREN Element String encoding scheme.
	/// 
	/// <para>Encapsulates spec sections 7.3 (Algorithm for EPC Tag Encoding), 7.4 (Algorithm
	/// for EPC Tag Decoding), 7.5 (Algorithm for Extraction of GTIN in Linear Representation).
	/// 
	/// </para>
	/// </summary>
	internal class Transcoder
	{
		// uri => decoded
		public virtual DecodedGs1KeyForEpc DecodeUri(string uri)
		{
			// Validation runs first and throws on bad syntax. An unknown scheme after that gives
			// null, not an exception.
			new DALVIREN.EPC.Section12.Transcoder().ValidatePureIdentityUri(uri);

			string uriScheme = GetUriSchemeName(uri);
			MappingTable table = MappingTableTable.Instance.GetMappingTableForUriScheme(uriScheme);

			if (table == null)
			{
				return null;
			}

			return table.DecodeUri(uri);
		}


		public virtual string EncodeUri(Gs1KeyForEpc gs1KeyForEpc, int gcpLength)
		{
			MappingTable table = MappingTableForGs1Key(gs1KeyForEpc);
			DecodedGs1KeyForEpc decoded = new DecodedGs1KeyForEpc(gs1KeyForEpc, gcpLength);
			return table.EncodeUri(decoded);
		}

		// gs1KeyForEpc => decoded (w/ inferred GCP length) => URI
		public virtual string EncodeUri(Gs1KeyForEpc gs1KeyForEpc, GcpLengthTable gcpLengthTable)
		{

			MappingTable table = MappingTableForGs1Key(gs1KeyForEpc);
			// Infers the company prefix length from the key itself, for callers that do not supply
			// one.
			int gcpLength = table.InferGcpLength(gs1KeyForEpc, gcpLengthTable);
			DecodedGs1KeyForEpc decoded = new DecodedGs1KeyForEpc(gs1KeyForEpc, gcpLength);
			return table.EncodeUri(decoded);
		}

		private MappingTable MappingTableForGs1Key(Gs1KeyForEpc gs1KeyForEpc)
		{
			string schemeName = gs1KeyForEpc.Scheme;
			MappingTable table = MappingTableTable.Instance.GetMappingTableForUriScheme(schemeName);

			if (table == null)
			{
				throw new EpcException(schemeName + " is not a known DALVIREN key type", "Transcoder7.0", schemeName);
			}

			return table;
		}

		public virtual bool IsGs1KeySchemeName(string uriScheme)
		{
			return (MappingTableTable.Instance.GetMappingTableForUriScheme(uriScheme) != null);
		}

		// returns the URI scheme, e.g., "gtin", "sgtin" given a 
		// pure identity URI for an EPC is given.
		public virtual string GetUriSchemeName(string pureIdentityUri)
		{

			// 11 is the length of "urn:epc:id:". The URI has no syntax check here, so a missing
			// colon makes Substring throw.
			int index = pureIdentityUri.IndexOf(":", 11, System.StringComparison.Ordinal);
			return pureIdentityUri.Substring(11, index - 11);
		}


		/// <summary>
		/// Returns null both for unknown schemes and for missing AIs.
		/// </summary>
		public virtual Gs1KeyForEpc ExtractGs1KeyForEpc(string uriScheme, Gs1Ai[] ais)
		{
			MappingTable table = MappingTableTable.Instance.GetMappingTableForUriScheme(uriScheme);
			if (table == null)
			{
				return null;
			}
			return table.ExtractGs1KeyForEpc(ais);
		}
	}
}
