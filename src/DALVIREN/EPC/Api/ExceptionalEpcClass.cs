/*
 * Handles an LGTIN class URI by treating its body as an SGTIN pure identity URI. Each operation
 * rebuilds "urn:epc:id:sgtin:" plus the text after "urn:epc:class:lgtin:" and passes it to a
 * Section12 or Section7 transcoder. Only FromEpcClassUri validates, so the other members expect a
 * stored URI that already parses.
 */
using System;

namespace DALVIREN.EPC.Api
{
	using Section12 = DALVIREN.EPC.Section12;
	using Section7 = DALVIREN.EPC.Section7;
	
	/// <summary>
	/// An EPC Class in the LGTIN scheme, handled through the SGTIN Pure
	/// Identity form. </summary>
	internal class ExceptionalEpcClass : EpcClass
	{

		public static EpcClass FromEpcClassUri(string epcClassUri)
		{
			if (!epcClassUri.StartsWith("urn:epc:class:lgtin:", StringComparison.Ordinal))
			{
				throw new EpcException("Invalid EPC Class", "ExceptionalEpcClass.1");
			}
			// "urn:epc:class:".Length + 6 is 14 + 6 = 20, the length of "urn:epc:class:lgtin:", so
			// "urn:epc:class:lgtin:X" becomes "urn:epc:id:sgtin:X".
			string pureIdentityUri = "urn:epc:id:sgtin:" + epcClassUri.Substring("urn:epc:class:".Length + 6);
			Section12.Transcoder transcoder = new Section12.Transcoder();
			transcoder.ValidatePureIdentityUri(pureIdentityUri); // may throw EpcException
			return new ExceptionalEpcClass(epcClassUri, EpcClassScheme.LGTIN);
		}

		public static EpcClass FromComponents(EpcClassScheme scheme, params string[] components)
		{
			string pureIdentityUri = (new Section12.Transcoder()).ComponentsToPureIdentityUri(EpcScheme.SGTIN.SchemeName, components);
			// "urn:epc:id:".Length + 6 is 17, which skips "urn:epc:id:sgtin:" so that only the
			// SGTIN body is placed after the LGTIN prefix.
			return new ExceptionalEpcClass("urn:epc:class:lgtin:" + pureIdentityUri.Substring("urn:epc:id:".Length + 6), EpcClassScheme.LGTIN);
		}

		protected internal ExceptionalEpcClass(string epcClassUri, EpcClassScheme epcClassScheme) : base(epcClassUri, epcClassScheme)
		{
		}

		public override string[] Components
		{
			get
			{
				string pureIdentityUri = "urn:epc:id:sgtin:" + EpcClassUri.Substring("urn:epc:class:".Length + 6);
				Section12.Transcoder converter = new Section12.Transcoder();
				try
				{
					return converter.PureIdentityUriToComponents(pureIdentityUri);
				}
				catch (EpcException)
				{
					throw new Exception("This can't happen");
				}
			}
		}

		public override Gs1ElementString ToGs1ElementString()
		{
			Section7.Transcoder converter = new Section7.Transcoder();
			string pureIdentityUri = "urn:epc:id:sgtin:" + EpcClassUri.Substring("urn:epc:class:".Length + 6);
			Section7.Gs1KeyForEpc key = converter.DecodeUri(pureIdentityUri).Gs1KeyForEpc;
			// A null SecondAiNumber gives a single AI; otherwise a second AI is added under number
			// "10" with the key's second value.
			int numAis = (key.SecondAiNumber == null) ? 1 : 2;
			Gs1Ai[] ais = new Gs1Ai[numAis];
			try
			{
				ais[0] = new Gs1Ai(key.FirstAiNumber, key.FirstAiValue);
				if (numAis > 1)
				{
					ais[1] = new Gs1Ai("10", key.SecondAiValue);
				}
				return Gs1ElementString.FromAis(ais);
			}
			catch (Gs1Exception e)
			{
				throw new EpcException(e);
			}
		}

		public override Epc ToEpc(string serial)
		{
			string pureIdentityUri = "urn:epc:id:sgtin:" + EpcClassUri.Substring("urn:epc:class:".Length + 6);
			Section12.Transcoder converter = new Section12.Transcoder();
			string[] components;
			try
			{
				components = converter.PureIdentityUriToComponents(pureIdentityUri);
			}
			catch (EpcException)
			{
				throw new Exception("This can't happen");
			}
			// The third component is overwritten with the caller's serial before the SGTIN EPC is
			// built.
			components[2] = serial;
			return Epc.FromComponents(EpcScheme.SGTIN, components);
		}
	}

}
