namespace DALVIREN.EPC.Api
{
	/// <summary>
	/// The EPC Class schemes. Each rests on an EPC scheme: LGTIN classes are
	/// written <code>urn:epc:class:lgtin:CP.ItemRef.Lot</code> and rest on SGTIN;
	/// the others are pure identity pattern URIs of their EPC scheme without the
	/// serial (ITIP also without piece and total), such as
	/// <code>urn:epc:idpat:sgtin:CP.ItemRef.*</code>.
	/// </summary>
	public sealed class EpcClassScheme
	{

		public static readonly EpcClassScheme SGTIN = new EpcClassScheme("SGTIN", "sgtin", EpcScheme.SGTIN);
		public static readonly EpcClassScheme LGTIN = new EpcClassScheme("LGTIN", "lgtin", EpcScheme.SGTIN);
		public static readonly EpcClassScheme GRAI = new EpcClassScheme("GRAI", "grai", EpcScheme.GRAI);
		public static readonly EpcClassScheme GDTI = new EpcClassScheme("GDTI", "gdti", EpcScheme.GDTI);
		public static readonly EpcClassScheme SGCN = new EpcClassScheme("SGCN", "sgcn", EpcScheme.SGCN);
		public static readonly EpcClassScheme CPI = new EpcClassScheme("CPI", "cpi", EpcScheme.CPI);
		public static readonly EpcClassScheme ITIP = new EpcClassScheme("ITIP", "itip", EpcScheme.ITIP);

		private static readonly System.Collections.Generic.IList<EpcClassScheme> valueList = new System.Collections.Generic.List<EpcClassScheme>();

		/// <summary>
		/// Static field initializers run before this constructor, so every constant
		/// exists when it is added. The order of the Add calls is the order of Values.
		/// </summary>
		static EpcClassScheme()
		{
			valueList.Add(SGTIN);
			valueList.Add(LGTIN);
			valueList.Add(GRAI);
			valueList.Add(GDTI);
			valueList.Add(SGCN);
			valueList.Add(CPI);
			valueList.Add(ITIP);
		}

		/// <summary>
		/// Finds the EPC Class scheme of the given name, such as "sgtin" or
		/// "lgtin". The name of an EPC scheme gives the class scheme that is
		/// written as a pattern of it, so "sgtin" gives SGTIN.
		/// </summary>
		/// <param name="schemeName"> the scheme name to look up </param>
		/// <returns> the EpcClassScheme of that name, or null if there is none </returns>
		public static EpcClassScheme FromSchemeName(string schemeName)
		{
			foreach (EpcClassScheme e in Values)
			{
				if (e.SchemeName.Equals(schemeName))
				{
					return e;
				}
			}
			return null;
		}

		private readonly string nameValue;
		private readonly string m_schemeName;
		private readonly EpcScheme m_epcScheme;

		private EpcClassScheme(string name, string schemeName, EpcScheme epcScheme)
		{
			nameValue = name;
			m_schemeName = schemeName;
			m_epcScheme = epcScheme;
		}

		/// <summary>
		/// The name of the EPC Class scheme, such as "lgtin".
		/// </summary>
		public string SchemeName
		{
			get
			{
				return m_schemeName;
			}
		}

		/// <summary>
		/// The EPC scheme this class scheme rests on; LGTIN's is SGTIN.
		/// </summary>
		public EpcScheme EpcScheme
		{
			get
			{
				return m_epcScheme;
			}
		}

		public static System.Collections.Generic.IList<EpcClassScheme> Values
		{
			get
			{
				return valueList;
			}
		}

		public override string ToString()
		{
			return nameValue;
		}
	}
}
