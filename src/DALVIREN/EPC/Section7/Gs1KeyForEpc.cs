/*
 * Mutable holder for a scheme name and up to two AI number and value pairs, filled by
 * MappingTable.DecodeUri or ExtractGs1KeyForEpc and read by EncodeUri and ValidateDecoded.
 */
using DALVIREN.EPC.Api;
using DALVIREN.EPC.Grammar;

namespace DALVIREN.EPC.Section7
{
	internal class Gs1KeyForEpc
	{

		private string M_scheme;
		private string M_firstAiNumber;
		private string M_firstAiValue;
		/// <summary>
		/// The second AI pair stays null unless the scheme has a separate second AI; combined
		/// schemes carry their serial inside the first AI value.
		/// </summary>
		private string M_secondAiNumber;
		private string M_secondAiValue;

		public virtual string Scheme
		{
			get
			{
				return M_scheme;
			}
			set
			{
				M_scheme = value;
			}
		}


		public virtual string FirstAiNumber
		{
			get
			{
				return M_firstAiNumber;
			}
			set
			{
				M_firstAiNumber = value;
			}
		}


		public virtual string FirstAiValue
		{
			get
			{
				return M_firstAiValue;
			}
			set
			{
				M_firstAiValue = value;
			}
		}


		public virtual string SecondAiNumber
		{
			get
			{
				return M_secondAiNumber;
			}
			set
			{
				M_secondAiNumber = value;
			}
		}


		public virtual string SecondAiValue
		{
			get
			{
				return M_secondAiValue;
			}
			set
			{
				M_secondAiValue = value;
			}
		}
	}
}
