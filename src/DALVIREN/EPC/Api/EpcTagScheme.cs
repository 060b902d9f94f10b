using System;
using System.Collections.Generic;
namespace DALVIREN.EPC.Api
{


	/// <summary>
	/// Tag data encoding scheme, such as SGTIN-96.</summary>
	public sealed class EpcTagScheme
	{

		/// <summary>
		/// Identifies the SGTIN-96 encoding scheme, which encodes the root
		/// portion of the 90-bit <code>sgtin-96</code> Pure Identity EPC.
		/// </summary>
		public static readonly EpcTagScheme SGTIN_96 = new EpcTagScheme("SGTIN_96", InnerEnum.SGTIN_96, "sgtin-96");

		/// <summary>
		/// Identifies the SGTIN-198 encoding scheme, which encodes the root
		/// portion of the 190-bit <code>sgtin-198</code> Pure Identity EPC.
		/// </summary>
		public static readonly EpcTagScheme SGTIN_198 = new EpcTagScheme("SGTIN_198", InnerEnum.SGTIN_198, "sgtin-198");

		/// <summary>
		/// Identifies the SSCC-96 encoding scheme, which encodes the root
		/// portion of the 58-bit <code>sscc-96</code> Pure Identity EPC.
		/// </summary>
		public static readonly EpcTagScheme SSCC_96 = new EpcTagScheme("SSCC_96", InnerEnum.SSCC_96, "sscc-96");

		/// <summary>
		/// Identifies the SGLN-96 encoding scheme, which encodes the root
		/// portion of the 91-bit <code>sgln-96</code> Pure Identity EPC.
		/// </summary>
		public static readonly EpcTagScheme SGLN_96 = new EpcTagScheme("SGLN_96", InnerEnum.SGLN_96, "sgln-96");

		/// <summary>
		/// Identifies the SGLN-195 encoding scheme, which encodes the root
		/// portion of the 186-bit <code>sgln-195</code> Pure Identity EPC.
		/// </summary>
		public static readonly EpcTagScheme SGLN_195 = new EpcTagScheme("SGLN_195", InnerEnum.SGLN_195, "sgln-195");

		/// <summary>
		/// Identifies the GRAI-96 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme GRAI_96 = new EpcTagScheme("GRAI_96", InnerEnum.GRAI_96, "grai-96");

		/// <summary>
		/// Identifies the GRAI-170 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme GRAI_170 = new EpcTagScheme("GRAI_170", InnerEnum.GRAI_170, "grai-170");

		/// <summary>
		/// Identifies the GIAI-96 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme GIAI_96 = new EpcTagScheme("GIAI_96", InnerEnum.GIAI_96, "giai-96");

		/// <summary>
		/// Identifies the GIAI-202 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme GIAI_202 = new EpcTagScheme("GIAI_202", InnerEnum.GIAI_202, "giai-202");

		/// <summary>
		/// Identifies the GSRN-96 encoding scheme, which encodes the 
		/// 82-bit <code>GSRN-96</code> Pure Identity EPC.
		/// </summary>
		public static readonly EpcTagScheme GSRN_96 = new EpcTagScheme("GSRN_96", InnerEnum.GSRN_96, "gsrn-96");

		/// <summary>
		/// Identifies the GSRNP-96 encoding scheme, which encodes the 
		/// 82-bit <code>GSRN-96</code> Pure Identity EPC.
		/// </summary>
		public static readonly EpcTagScheme GSRNP_96 = new EpcTagScheme("GSRNP_96", InnerEnum.GSRNP_96, "gsrnp-96");

		/// <summary>
		/// Identifies the GDTI-96 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme GDTI_96 = new EpcTagScheme("GDTI_96", InnerEnum.GDTI_96, "gdti-96");

		/// <summary>
		/// Identifies the GDTI-113 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme GDTI_113 = new EpcTagScheme("GDTI_113", InnerEnum.GDTI_113, "gdti-113");

		/// <summary>
		/// Identifies the GDTI-174 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme GDTI_174 = new EpcTagScheme("GDTI_174", InnerEnum.GDTI_174, "gdti-174");

		/// <summary>
		/// Identifies the SGCN-96 encoding scheme, which encodes the root
		/// portion of the 92-bit <code>sgcn-96</code> Pure Identity EPC.
		/// </summary>
		public static readonly EpcTagScheme SGCN_96 = new EpcTagScheme("SGCN_96", InnerEnum.SGCN_96, "sgcn-96");

		/// <summary>
		/// Identifies the GID-96 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme GID_96 = new EpcTagScheme("GID_96", InnerEnum.GID_96, "gid-96");

		/// <summary>
		/// Identifies the USDOD-96 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme USDOD_96 = new EpcTagScheme("USDOD_96", InnerEnum.USDOD_96, "usdod-96");

		/// <summary>
		/// Identifies the ADI-var encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme ADI_VAR = new EpcTagScheme("ADI_VAR", InnerEnum.ADI_VAR, "adi-var");

		/// <summary>
		/// Identifies the CPI-96 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme CPI_96 = new EpcTagScheme("CPI_96", InnerEnum.CPI_96, "cpi-96");

		/// <summary>
		/// Identifies the CPI-var encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme CPI_VAR = new EpcTagScheme("CPI_VAR", InnerEnum.CPI_VAR, "cpi-var");

		/// <summary>
		/// Identifies the ITIP-110 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme ITIP_110 = new EpcTagScheme("ITIP_110", InnerEnum.ITIP_110, "itip-110");

		/// <summary>
		/// Identifies the ITIP-212 encoding scheme, which encodes the EPC TDS
		/// Pure Identity URI, without the serial component.
		/// </summary>
		public static readonly EpcTagScheme ITIP_212 = new EpcTagScheme("ITIP_212", InnerEnum.ITIP_212, "itip-212");

		/// <summary>
		/// Identifies the CPI Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme CPI_PLUS = new EpcTagScheme("CPI_PLUS", InnerEnum.CPI_PLUS, "cpi+", 274);

		/// <summary>
		/// Identifies the GRAI Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme GRAI_PLUS = new EpcTagScheme("GRAI_PLUS", InnerEnum.GRAI_PLUS, "grai+", 188);

		/// <summary>
		/// Identifies the SGLN Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme SGLN_PLUS = new EpcTagScheme("SGLN_PLUS", InnerEnum.SGLN_PLUS, "sgln+", 212);

		/// <summary>
		/// Identifies the ITIP Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme ITIP_PLUS = new EpcTagScheme("ITIP_PLUS", InnerEnum.ITIP_PLUS, "itip+", 232);

		/// <summary>
		/// Identifies the GSRN Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme GSRN_PLUS = new EpcTagScheme("GSRN_PLUS", InnerEnum.GSRN_PLUS, "gsrn+", 84);

		/// <summary>
		/// Identifies the GSRN Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme GSRNP_PLUS = new EpcTagScheme("GSRNP_PLUS", InnerEnum.GSRNP_PLUS, "gsrnp+", 84);

		/// <summary>
		/// Identifies the GDTI Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme GDTI_PLUS = new EpcTagScheme("GDTI_PLUS", InnerEnum.GDTI_PLUS, "gdti+", 191);

		/// <summary>
		/// Identifies the SGTIN Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme SGTIN_PLUS = new EpcTagScheme("SGTIN_PLUS", InnerEnum.SGTIN_PLUS, "sgtin+", 216);

		/// <summary>
		/// Identifies the SGCN Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme SGCN_PLUS = new EpcTagScheme("SGCN_PLUS", InnerEnum.SGCN_PLUS, "sgcn+", 108);

		/// <summary>
		/// Identifies the SSCC Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme SSCC_PLUS = new EpcTagScheme("SSCC_PLUS", InnerEnum.SSCC_PLUS, "sscc+", 84);

		/// <summary>
		/// Identifies the GIAI Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme GIAI_PLUS = new EpcTagScheme("GIAI_PLUS", InnerEnum.GIAI_PLUS, "giai+", 188);

		/// <summary>
		/// Identifies the DSGTIN Plus encoding scheme.
		/// </summary>
		public static readonly EpcTagScheme DSGTIN_PLUS = new EpcTagScheme("DSGTIN_PLUS", InnerEnum.DSGTIN_PLUS, "dsgtin+", 236);

		/// <summary>
		/// Filled by the static constructor. Static field initializers run in textual order, so
		/// every scheme instance above already exists when this list is created. Values lists the
		/// schemes in the order of the Add calls, not the declaration order.
		/// </summary>
		private static readonly IList<EpcTagScheme> valueList = new List<EpcTagScheme>();

		/// <summary>
		/// Retrieves an ePC encoding scheme given its URL-based scheme
		/// name
		/// </summary>
		/// <param name="schemeName">
		///          the URL-based name of the scheme (e.g.,
		///          <code>"sgtin-96"</code> </param>
		/// <returns> the <code>EpcTagScheme</code> instance corresponding to the
		///         given scheme name, or null if none is found. </returns>
		public static EpcTagScheme FromSchemeName(string schemeName)
		{

			// This is a linear scan using an ordinal, case-sensitive comparison against the
			// hyphenated or "+" name. "sgtin-96" matches, but "SGTIN-96" and the field name
			// "SGTIN_96" do not.
			foreach (EpcTagScheme scheme in Values)
			{
				if (scheme.SchemeName.Equals(schemeName))
				{
					return scheme;
				}
			}
			// Unknown names return null rather than throwing; callers must check the result.
			return null; // No matching encoding scheme
		}

			/// <summary>
			/// Derives the EPC scheme name and bit length by splitting at the first hyphen. For
			/// example, "sgtin-96" gives "sgtin" and 96. For "adi-var" the suffix is not a number,
			/// so the length becomes 0.
			/// </summary>
			private EpcTagScheme(string name, InnerEnum innerEnum, string schemeName)
			{
				this.m_schemeName = schemeName;
				// A name without a hyphen leaves the EPC scheme name null and the length 0.
				int sep = m_schemeName.IndexOf('-');
				if (sep >= 0)
				{
					m_epcSchemeName = m_schemeName.Substring(0, sep);
					string enclen = m_schemeName.Substring(sep + 1);
					try
					{
						// Convert.ToInt32 throws FormatException on a non-numeric suffix, which
						// the catch turns into a length of 0.
						m_encodingLength = Convert.ToInt32(enclen);
					}
					catch (Exception)
					{
						m_encodingLength = 0;
					}
				}

			nameValue = name;
			// Each instance takes the next ordinal as it is constructed, so ordinals follow the
			// declaration order starting at 0.
			ordinalValue = nextOrdinal++;
			this.innerEnumValue = innerEnum;
		}

			// don't want to create epc scheme for epc-plus schemes
			private EpcTagScheme(string name, InnerEnum innerEnum, string schemeName, int encodingLength)
			{
				// The "+" schemes have no hyphenated length, so the bit length is passed in
				// explicitly. Their EPC scheme name is never set and stays null.
				this.m_schemeName = schemeName;
				m_encodingLength = encodingLength;

				nameValue = name;
				ordinalValue = nextOrdinal++;
				this.innerEnumValue = innerEnum;
			}

		private string m_schemeName;
		private string m_epcSchemeName;
		private int m_encodingLength;

		// Note the use of lazy evaluation for this attribute, to avoid
		// possibly problematic cross-class dependencies between
		// EpcTagScheme and EpcScheme
		private EpcScheme m_epcScheme;

		/// <summary>
		/// The URL-based name of the encoding scheme, such as
		/// <code>"sgtin-96"</code>.
		/// </summary>
		public string SchemeName
		{
			get
			{
				return m_schemeName;
			}
		}

		/// <summary>
		/// The EPC scheme of which this encoding scheme is a binary encoding.
		/// </summary>
		public EpcScheme EpcScheme
		{
			get
			{
				// perform lazy evaluation on first invocation
				if (m_epcScheme == null)
				{
					// The result is cached only once it is non-null. If the lookup yields null,
					// for example for the "+" schemes, it is repeated on every access.
					m_epcScheme = Api.EpcScheme.FromSchemeName(m_epcSchemeName);
				}
				return m_epcScheme;
			}
		}
		/// <summary>
		/// The length in bits of the encoding produced by this encoding
		/// scheme.
		/// </summary>
		public int EncodingLength
		{
			get
			{
				// This is 0 for the variable-length "-var" schemes, so it cannot be used as a
				// buffer size for them.
				return m_encodingLength;
			}
		}

		/// <summary>
		/// Returns the shared list itself. Any change a caller makes to it affects every lookup in
		/// this class.
		/// </summary>
		public static IList<EpcTagScheme> Values
		{
			get
			{
				return valueList;
			}
		}

		/// <summary>
		/// Internal tag for each instance, listed in declaration order.
		/// </summary>
		internal enum InnerEnum
		{
			SGTIN_96,
			SGTIN_198,
			SSCC_96,
			SGLN_96,
			SGLN_195,
			GRAI_96,
			GRAI_170,
			GIAI_96,
			GIAI_202,
			GSRN_96,
			GSRNP_96,
			GDTI_96,
			GDTI_113,
			GDTI_174,
			SGCN_96,
			GID_96,
			USDOD_96,
			ADI_VAR,
			CPI_96,
			CPI_VAR,
			ITIP_110,
			ITIP_212,
			CPI_PLUS,
			GRAI_PLUS,
			SGLN_PLUS,
			ITIP_PLUS,
			GSRN_PLUS,
			GSRNP_PLUS,
			GDTI_PLUS,
			SGTIN_PLUS,
			SGCN_PLUS,
			SSCC_PLUS,
			GIAI_PLUS,
			DSGTIN_PLUS
		}

			/// <summary>
			/// Runs after all static field initializers, so none of the values added here are null.
			/// </summary>
			static EpcTagScheme()
			{
			valueList.Add(SGTIN_96);
			valueList.Add(SGTIN_198);
			valueList.Add(SSCC_96);
			valueList.Add(SGLN_96);
			valueList.Add(SGLN_195);
			valueList.Add(GRAI_96);
			valueList.Add(GRAI_170);
			valueList.Add(GIAI_96);
			valueList.Add(GIAI_202);
			valueList.Add(GSRN_96);
			valueList.Add(GSRNP_96);
			valueList.Add(GDTI_96);
			valueList.Add(GDTI_113);
			valueList.Add(GDTI_174);
			valueList.Add(SGCN_96);
			valueList.Add(GID_96);
			valueList.Add(USDOD_96);
			valueList.Add(ADI_VAR);
			valueList.Add(CPI_96);
			valueList.Add(CPI_VAR);
			valueList.Add(ITIP_110);
			valueList.Add(ITIP_212);
			valueList.Add(CPI_PLUS);
			valueList.Add(GRAI_PLUS);
			valueList.Add(SGLN_PLUS);
			valueList.Add(ITIP_PLUS);
			valueList.Add(GSRN_PLUS);
			valueList.Add(GSRNP_PLUS);
			valueList.Add(GDTI_PLUS);
			valueList.Add(SGTIN_PLUS);
			valueList.Add(SGCN_PLUS);
			valueList.Add(SSCC_PLUS);
			valueList.Add(GIAI_PLUS);
			valueList.Add(DSGTIN_PLUS);
		}

		internal InnerEnum InnerEnumValue()
		{
			return innerEnumValue;
		}
		private static int nextOrdinal = 0;

		private readonly string nameValue;
		private readonly int ordinalValue;
		private readonly InnerEnum innerEnumValue;
		internal int ordinal()
		{
			return ordinalValue;
		}

		/// <summary>
		/// Returns a string describing this EPC encoding scheme
		/// </summary>
		public override string ToString()
		{
			return nameValue;
		}


		/// <summary>
		/// Matches the field-style name, such as "SGTIN_96", and not the scheme name. Throws
		/// ArgumentException when nothing in Values matches.
		/// </summary>
		internal static EpcTagScheme valueOf(string name)
		{
			foreach (EpcTagScheme enumInstance in Values)
			{
				if (enumInstance.nameValue == name)
				{
					return enumInstance;
				}
			}
			throw new System.ArgumentException(name);
		}
	}
}
