/*
 * Builds the log tree. Push starts a root entry when nothing is open, or otherwise adds a child to
 * the open entry, and Pop returns the open entry and moves back to its parent. Only the first
 * top-level entry is kept as the root, and Print starts from it.
 */
using com.dalviren.java.io;

namespace DALVIREN.EPC.Common
{
	internal class BitStringCursorLog
	{
		private BitStringCursorLogEntry M_root;
		private BitStringCursorLogEntry M_current;

		public virtual BitStringCursorLogEntry Push()
		{
			if (M_current == null)
			{
				M_current = new BitStringCursorLogEntry();
				if (M_root == null)
				{
					M_root = M_current;
				}
			}
			else
			{
				M_current = M_current.AddChild();
			}
			return M_current;
		}
		public virtual BitStringCursorLogEntry Pop()
		{
			BitStringCursorLogEntry top = M_current;
			if (M_current != null)
			{
				M_current = M_current.Parent;
			}
			return top;
		}
		public virtual void Print(PrintStream w)
		{
			M_root.Print(w, 0);
		}
	}
}
