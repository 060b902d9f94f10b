using System;

namespace DALVIREN.EPC.Api
{
	/// <summary>
	/// An EPC Class: the part of an EPC that all instances of a class share,
	/// without the serial. It is held as its EPC Class URI, either an LGTIN
	/// class URI or a pure identity pattern URI with the serial as a wildcard.
	/// </summary>
	public abstract class EpcClass
	{
		private string M_epcClassUri;

		private EpcClassScheme M_epcClassScheme;

		/// <summary>
		/// Parses an EPC Class URI, such as
		/// <code>"urn:epc:class:lgtin:0614141.812345.LOT7"</code> or
		/// <code>"urn:epc:idpat:sgtin:0614141.812345.*"</code>.
		/// </summary>
		/// <param name="epcClassUri"> the EPC Class URI </param>
		/// <returns> the corresponding EpcClass </returns>
		/// <exception cref="EpcException"> if the URI is not a valid EPC Class URI </exception>
		public static EpcClass FromEpcClassUri(string epcClassUri)
		{
			if (epcClassUri == null)
			{
				throw new EpcException("Null argument", "EpcClass.0");
			}
			if (epcClassUri.StartsWith("urn:epc:class:lgtin:", StringComparison.Ordinal))
			{
				return ExceptionalEpcClass.FromEpcClassUri(epcClassUri);
			}
			return PatternBasedEpcClass.FromEpcClassUri(epcClassUri);
		}

		/// <summary>
		/// Constructs an EPC Class by supplying its EPC Class scheme and its
		/// components, without the serial.
		/// </summary>
		/// <param name="scheme"> the EPC Class scheme </param>
		/// <param name="components"> the components of the class </param>
		/// <returns> the corresponding EpcClass </returns>
		/// <exception cref="EpcException"> if the components are not valid for the scheme </exception>
		public static EpcClass FromComponents(EpcClassScheme scheme, params string[] components)
		{
			if (scheme == EpcClassScheme.LGTIN)
			{
				return ExceptionalEpcClass.FromComponents(scheme, components);
			}
			return PatternBasedEpcClass.FromComponents(scheme, components);
		}

		/// <summary>
		/// Constructs an EPC Class from its URI and its scheme.
		/// </summary>
		protected internal EpcClass(string epcClassUri, EpcClassScheme epcClassScheme)
		{
			M_epcClassUri = epcClassUri;
			M_epcClassScheme = epcClassScheme;
		}

		/// <summary>
		/// The EPC Class URI of this class.
		/// </summary>
		public virtual string EpcClassUri
		{
			get
			{
				return M_epcClassUri;
			}
		}

		/// <summary>
		/// The EPC Class scheme of this class.
		/// </summary>
		public virtual EpcClassScheme EpcClassScheme
		{
			get
			{
				return M_epcClassScheme;
			}
		}

		/// <summary>
		/// The components of this class, without the serial.
		/// </summary>
		public abstract string[] Components { get; }

		/// <summary>
		/// Converts this class into the element string that identifies it.
		/// </summary>
		public abstract Gs1ElementString ToGs1ElementString();

		/// <summary>
		/// Builds the EPC of the instance of this class with the given serial.
		/// </summary>
		/// <param name="serial"> the serial of the instance </param>
		public abstract Epc ToEpc(string serial);
	}
}
