/*
 * Maps digit strings to company prefix lengths with a ten-way digit trie, where each slot holds
 * null, a boxed length or a child node array. Add stores a length at the last digit of a prefix
 * and splits existing leaves into nodes that inherit the old length. GcpLength walks a key from a
 * start offset and returns the first length it reaches, throwing when none is found.
 */
namespace DALVIREN.EPC.Api
{
    using System;

    public class PrefixGcpLengthTable : GcpLengthTable
    {
        /// <summary>
        /// Root node; the slot index is the digit value 0–9.
        /// </summary>
        private object[] M_root = new object[10];
        /// <summary>
        /// Counts node arrays, starting at one for the root; NewNode increments it.
        /// </summary>
        private int M_nodeCount = 1;

        public virtual int GcpLength(string key)
        {
            return this.GcpLength(key, 0);
        }

        public virtual int GcpLength(string key, int start)
        {
            int i = this.GcpLengthInternal(key, start);
            if (i < 0)
            {
                throw new UnknownGcpLengthException("Cannot determine DALVIREN Company Prefix Length", "GcpLengthTable.1", new object[0]);
            }
            return i;
        }

        private int GcpLengthInternal(string key, int start)
        {
            object[] node = this.M_root;
            // At most 12 digits are examined, so a key that runs out or passes 12 digits without
            // reaching a length yields -1.
            for (int j = start; j < Math.Min(key.Length, start + 12); j++)
            {
                char ch = key[j];
                if ((ch < '0') || (ch > '9'))
                {
                    return -1;
                }
                int digit = ch - '0';
                object child = node[digit];
                if (child == null)
                {
                    return -1;
                }
                // Reaching a stored length ends the walk; a longer prefix added later has already
                // replaced that leaf with a node during Add.
                if (child is int?)
                {
                    return (int) child;
                }
                node = (object[]) child;
            }
            return -1;
        }

        public virtual void Add(string prefix, int length)
        {
            object[] node = this.M_root;
            // Every digit but the last descends, creating a node where the slot is empty or holds
            // a length; a length is copied into all ten children so keys under the shorter prefix
            // keep it. For example, with "061" mapped to 7, Add("0614",9) turns slot '1' into a
            // node of ten 7s and then sets slot '4' to 9: "0614..." gives 9 and "0615..." gives 7.
            for (int i = 0; i < (prefix.Length - 1); i++)
            {
                char ch = prefix[i];
                if ((ch < '0') || (ch > '9'))
                {
                    throw new ArgumentException();
                }
                int digit = ch - '0';
                object child = node[digit];
                if ((child == null) || (child is int?))
                {
                    node[digit] = this.NewNode(child);
                }
                node = (object[]) node[digit];
            }
            char ch2 = prefix[prefix.Length - 1];
            if ((ch2 < '0') || (ch2 > '9'))
            {
                throw new ArgumentException();
            }
            int index = ch2 - '0';
            // An empty slot or one holding a length is simply overwritten.
            if ((node[index] == null) || (node[index] is int?))
            {
                node[index] = length;
            }
            else
            {
                // If longer prefixes already built a subtree here, Fill writes the length only
                // into empty slots, so their lengths stay intact.
                this.Fill((object[]) node[index], length);
            }
        }

        private object[] NewNode(object val)
        {
            object[] node = new object[10];
            for (int i = 0; i < 10; i++)
            {
                node[i] = val;
            }
            this.M_nodeCount++;
            return node;
        }

        private void Fill(object[] node, int length)
        {
            for (int i = 0; i < 10; i++)
            {
                if (node[i] == null)
                {
                    node[i] = length;
                }
                else if (node[i] is object[])
                {
                    this.Fill((object[]) node[i], length);
                }
            }
        }
    }
}
