/*
 * Holds one node of the cursor log: optional begin and end texts, begin and end bit offsets (-1
 * until set), and children created through AddChild, which sets the parent link that Pop follows.
 * Print writes the node indented by two spaces per level, then prints its children.
 */
using System.Collections.Generic;

namespace DALVIREN.EPC.Common
{
	using PrintStream = com.dalviren.java.io.PrintStream;

	internal class BitStringCursorLogEntry
	{
		private string M_beginText;
		private string M_endText;
		private int M_begin = -1;
		private int M_end = -1;
		private BitStringCursorLogEntry M_parent;
		private IList<BitStringCursorLogEntry> M_children;

		public BitStringCursorLogEntry() : this(null)
		{
		}
		public BitStringCursorLogEntry(BitStringCursorLogEntry parent)
		{
			M_parent = parent;
		}

		public virtual int Begin
		{
			set
			{
				M_begin = value;
			}
		}
		public virtual int End
		{
			set
			{
				M_end = value;
			}
		}
		public virtual string BeginText
		{
			set
			{
				M_beginText = value;
			}
		}
		public virtual string EndText
		{
			set
			{
				M_endText = value;
			}
		}
		public virtual BitStringCursorLogEntry Parent
		{
			get
			{
				return M_parent;
			}
		}
		public virtual IList<BitStringCursorLogEntry> Children
		{
			get
			{
				return M_children;
			}
		}
		public virtual BitStringCursorLogEntry AddChild()
		{
			BitStringCursorLogEntry child = new BitStringCursorLogEntry(this);
			if (M_children == null)
			{
				M_children = new List<BitStringCursorLogEntry>();
			}
			M_children.Add(child);
			return child;
		}
		public virtual void Print(PrintStream w)
		{
			Print(w, 0);
		}
		/// <summary>
		/// Checks the span suffix in order: a single bit when begin equals end, omitted when end is
		/// begin - 1, incomplete while end is still negative, and a range otherwise, so begin 4
		/// with end 11 prints (bits 4-11).
		/// </summary>
		public virtual void Print(PrintStream w, int indent)
		{
			for (int i = 0; i < indent; i++)
			{
				w.print(' ');
			}
			if (M_beginText != null)
			{
				w.print(M_beginText);
			}
			if (M_beginText != null && M_endText != null)
			{
				w.print(": ");
			}
			if (M_endText != null)
			{
				w.print(M_endText);
			}
			if (M_begin == M_end)
			{
				w.print(" (bit ");
				w.print(M_begin);
				w.print(")");
			}
			else if (M_end == M_begin - 1)
			{
				w.print(" (omitted)");
			}
			else if (M_end < 0)
			{ // incomplete
				w.print(" (bit ");
				w.print(M_begin);
				w.print("-incomplete)");
			}
			else
			{
				w.print(" (bits ");
				w.print(M_begin);
				w.print("-");
				w.print(M_end);
				w.print(")");
			}
			w.println();
			if (M_children != null)
			{
				foreach (BitStringCursorLogEntry child in M_children)
				{
					child.Print(w, indent + 2);
				}
			}
		}
	}
}
