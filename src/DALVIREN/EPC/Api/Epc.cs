namespace DALVIREN.EPC.Api
{
	using Section12 = DALVIREN.EPC.Section12;
	using Section7 = DALVIREN.EPC.Section7;

	/// <summary>
	/// An instance of Epc represents one Electronic Product Code, held as its
	/// pure identity EPC URI.
	/// </summary>
	public class Epc
	{
		private string M_epcUri = null;

		private EpcScheme M_epcScheme = null;

		/// <summary>
		/// Parses a pure identity EPC URI into an Epc object.
		/// </summary>
		/// <param name="epcUri"> the pure identity URI, such as
		///          <code>"urn:epc:id:sgtin:0614141.812345.6789"</code> </param>
		/// <returns> the corresponding Epc </returns>
		/// <exception cref="EpcException"> if the URI is not a valid pure identity URI
		///          or its scheme is not known </exception>
		public static Epc FromEpcUri(string epcUri)
		{
			if (epcUri == null)
			{
				throw new EpcException("Null argument", "Epc.0");
			}
			Section12.Transcoder t = new Section12.Transcoder();
			string schemeName = t.GetPureIdentityUriSchemeName(epcUri);
			EpcScheme scheme = EpcScheme.FromSchemeName(schemeName);
			if (scheme == null)
			{
				throw new EpcException(schemeName + " is not a known EPC scheme", "Epc.1", schemeName);
			}
			try
			{
				t.ValidatePureIdentityUri(epcUri);
			}
			catch (EpcException)
			{
				throw;
			}
			catch (EpcLibException e)
			{
				// The URI can't be represented in its scheme.
				throw new EpcException(e);
			}
			return new Epc(epcUri, scheme);
		}

		/// <summary>
		/// Constructs an Epc by supplying its EPC scheme and its components.
		/// </summary>
		/// <param name="scheme"> the EPC scheme of the EPC </param>
		/// <param name="components"> the components of the EPC, one for each
		///          component of the scheme, unescaped </param>
		/// <returns> the corresponding Epc </returns>
		/// <exception cref="EpcException"> if the components are not valid for the scheme </exception>
		public static Epc FromComponents(EpcScheme scheme, params string[] components)
		{
			string epcUri = (new Section12.Transcoder()).ComponentsToPureIdentityUri(scheme.SchemeName, components);
			return new Epc(epcUri, scheme);
		}

		private Epc(string epcUri, EpcScheme epcScheme)
		{
			M_epcUri = epcUri;
			M_epcScheme = epcScheme;
		}

		/// <summary>
		/// The pure identity EPC URI of this EPC.
		/// </summary>
		public virtual string EpcUri
		{
			get
			{
				return M_epcUri;
			}
		}

		/// <summary>
		/// The EPC scheme of this EPC.
		/// </summary>
		public virtual EpcScheme EpcScheme
		{
			get
			{
				return M_epcScheme;
			}
		}

		/// <summary>
		/// The components of this EPC, unescaped, one for each component of its
		/// scheme. A new array is returned on each call.
		/// </summary>
		public virtual string[] Components
		{
			get
			{
				return (new Section12.Transcoder()).PureIdentityUriToComponents(M_epcUri);
			}
		}

		/// <summary>
		/// Converts this EPC into the element string of its key.
		/// </summary>
		/// <returns> the element string with every AI of the key, in order </returns>
		/// <exception cref="EpcException"> if the EPC scheme has no element string </exception>
		public virtual Gs1ElementString ToGs1ElementString()
		{
			Section7.DecodedGs1KeyForEpc decoded = (new Section7.Transcoder()).DecodeUri(M_epcUri);
			if (decoded == null)
			{
				throw new EpcException(M_epcScheme.SchemeName + " has no element string", "Epc.2", M_epcScheme.SchemeName);
			}
			Section7.Gs1KeyForEpc key = decoded.Gs1KeyForEpc;
			int numAis = (key.SecondAiNumber == null) ? 1 : 2;
			Gs1Ai[] ais = new Gs1Ai[numAis];
			try
			{
				ais[0] = new Gs1Ai(key.FirstAiNumber, key.FirstAiValue);
				if (numAis > 1)
				{
					ais[1] = new Gs1Ai(key.SecondAiNumber, key.SecondAiValue);
				}
				return Gs1ElementString.FromAis(ais);
			}
			catch (Gs1Exception e)
			{
				throw new EpcException(e);
			}
		}
	}
}
