using System.Collections.Generic;

namespace com.dalviren.java.util
{
	/// <summary>
	///  This interface is here in the same way as IDictionary is in System.Collections.Generic.
	/// </summary> 
	interface Set<T>
	{
		/// <summary>
		/// Mirrors a collection with add, size and contains, using lower-case Java-style names.
		/// </summary>
		void add (T elt);

		int size ();

		bool contains (T elt);
	}

}
