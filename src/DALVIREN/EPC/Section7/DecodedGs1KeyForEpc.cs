/*
 * Pairs a GS1 key with its company prefix length, both set only by the constructor;
 * MappingTable.DecodeUri fills it from the URI and EncodeUri uses the length to split the first AI
 * value.
 */
using DALVIREN.EPC.Api;
using DALVIREN.EPC.Grammar;

namespace DALVIREN.EPC.Section7
{
	internal class DecodedGs1KeyForEpc
	{

		private Gs1KeyForEpc M_gs1KeyForEpc;
		private int M_gcpLength;

		public DecodedGs1KeyForEpc(Gs1KeyForEpc gs1KeyForEpc, int gcpLength)
		{
			M_gs1KeyForEpc = gs1KeyForEpc;
			M_gcpLength = gcpLength;
		}

		public virtual Gs1KeyForEpc Gs1KeyForEpc
		{
			get
			{
				return M_gs1KeyForEpc;
			}
		}

		public virtual int GcpLength
		{
			get
			{
				return M_gcpLength;
			}
		}
	}

}
