using System;
using System.Text;

namespace DALVIREN.EPC.Api
{
	using Pattern = com.dalviren.java.util.regex.Pattern;
	
	
	/// <summary>
	/// An Object Identifier (OID) represented in Uniform Resource Name form as
	/// defined in the IETF RFC 3061.  This class provides the minimal
	/// functionality reuquired for validating and manipulating Object
	/// Identifiers in the EPC Tag Data Standard.
	/// </summary>
	public class Oid
	{

		/// <summary>
		/// The regular expression to match to be accepted as an OID in URI
		/// form.
		/// </summary>
		private static Pattern OID_PATTERN = Pattern.compile("urn:oid:(0|[1-9][0-9]*)(\\.(0|[1-9][0-9]*))*");

		/// <summary>
		/// Constructs an OID from a URI </summary>
		/// <param name="uri"> the OID in URI form; must not be null.
		///            
		///  </param>
		/// <returns> an OID object </returns>
		/// <exception cref="EpcLibException">
		///             if the URI is null or does not admit to a valid OID
		///             URI form. </exception>
		public static Oid FromUri(string uri)
		{
			if (uri == null)
			{
				throw new EpcLibException("Null URI", "Oid.0");
			}
			else if (!OID_PATTERN.matcher(uri).matches())
			{
				throw new EpcLibException("Invalid OID URI syntax", "Oid.1");
			}
			// Substring(8) drops "urn:oid:". The pattern rules out leading zeros and empty arcs,
			// but an arc above int.MaxValue still makes Convert.ToInt32 throw OverflowException.
			string[] strArcs = uri.Substring(8).Split(new char[] {'.'}, StringSplitOptions.RemoveEmptyEntries);
			int[] iArcs = new int[strArcs.Length];
			for (int i = 0; i < strArcs.Length; i++)
			{
				iArcs[i] = Convert.ToInt32(strArcs[i]);
			}
			return new Oid(iArcs);
		}

		/// <summary>
		/// Constructs an OID from an array of arcs
		/// </summary>
		/// <param name="arcs">
		///            the integer valuse for the arcs from root to the OID
		///                                                            </param>
		/// <returns> an OID object </returns>
		/// <exception cref="ArgumentException">
		///             if there are no arcs or an arc is negative </exception>
		public static Oid FromArcs(int[] arcs)
		{
			// The array is kept by reference, so later changes by the caller alter this OID but
			// not its cached URI.
			if (arcs.Length == 0)
			{
				throw new System.ArgumentException("Missing arcs for OID");
			}
			foreach (int arc in arcs)
			{
				if (arc < 0)
				{
					throw new System.ArgumentException("Negative value for OID arc");
				}
			}
			return new Oid(arcs);
		}

		// Object state information
		private int[] M_arcs;
		private string M_uri;

		// Private constructor for internal use.
		private Oid(int[] arcs)
		{
			M_arcs = arcs;
			// The URI is computed once here and never recomputed from the arcs.
			M_uri = ArcsToUri(arcs);
		}

		// Builds a normalized URI from the arcs
		private string ArcsToUri(int[] arcs)
		{
			StringBuilder uriBuilder = new StringBuilder();
			uriBuilder.Append("urn:oid:");
			for (int i = 0; i < arcs.Length; i++)
			{
				if (i > 0)
				{
					uriBuilder.Append(".");
				}
				uriBuilder.Append(Convert.ToString(arcs[i]));
			}
			return uriBuilder.ToString();
		}

		/// <summary>
		/// Constructs the URI arc representation of a child OID of this one
		/// </summary>
		/// <param name="finalArc"> the final arc in the child OID </param>
		/// <returns> the child OID </returns>
		public virtual Oid Child(int finalArc)
		{
			// Builds a new array, so the parent OID is left unchanged.
			int numArcs = M_arcs.Length;
			int[] subArcs = new int[numArcs + 1];
			Array.Copy(M_arcs, 0, subArcs, 0, numArcs);
			subArcs[numArcs] = finalArc;
			return new Oid(subArcs);
		}

		/// <summary>
		/// Returns the URI representation of this OID </summary>
		public virtual string Uri
		{
			get
			{
				return M_uri;
			}
		}

		/// <summary>
		/// Returns the parent of this OID, for all but the root OID </summary>
		public virtual Oid Parent
		{
			get
			{
				int numArcs = M_arcs.Length;
				// For a single-arc OID this gives zero arcs and the URI "urn:oid:". For a zero-arc
				// OID the array length is -1, which throws.
				int[] superArcs = new int[numArcs - 1];
				Array.Copy(M_arcs, 0, superArcs, 0, numArcs - 1);
				return new Oid(superArcs);
			}
		}

		/// <summary>
		/// Returns the last arc of the OID (the part after the last dot in theat
		/// normal OID representation); for example, for 1.2.3.4, the final arc is
		/// the integer 4. </summary>
		public virtual int FinalArc
		{
			get
			{
				// Requires at least one arc, or an IndexOutOfRangeException is thrown.
				return M_arcs[M_arcs.Length - 1];
			}
		}

		/// <summary>
		/// Returns an array of integers, one for each arc in the OID, starting
		/// from the root OID and using the normal convert order, such that the
		/// final integer represents the last arc of the OID. </summary>
		public virtual int[] Arcs
		{
			get
			{
				// Returns the internal array itself. Writing to it changes the arcs used by Equals
				// and GetHashCode, but not Uri.
				return M_arcs;
			}
		}

		public override int GetHashCode()
		{
			int prime = 31;
			int result = 1;
			// The arc values are summed, so OIDs with the same arcs in a different order hash
			// alike. Equals still compares arc by arc.
			result = prime * result;
			foreach (int arc in M_arcs)
			{
				result += arc.GetHashCode();
			}
			return result;
		}

		public override bool Equals(object obj)
		{
			if (this == obj)
			{
				return true;
			}
			if (obj == null)
			{
				return false;
			}
			if (!(obj is Oid))
			{
				return false;
			}
			Oid other = (Oid) obj;
			if (M_arcs.Length != other.M_arcs.Length)
			{
				return false;
			}
			for (int i = 0; i < M_arcs.Length; i++)
			{
				if (!M_arcs[i].Equals(other.M_arcs[i]))
				{
					return false;
				}
			}
			return true;
		}
	}
}
