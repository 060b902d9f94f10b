using System;
using System.Collections.Generic;

namespace DALVIREN.EPC.Section17.idtable
{
	/// <summary>
	/// The format of an AI value in the notation of the GS1 General
	/// Specifications: components joined by '+', each a character set (N digits,
	/// X the 82-character set, Y the 39-character set, Z the base64url set) with
	/// a fixed length ("N6") or a maximum length ("X..20"), and '[ ]' around an
	/// optional component. Only a final component may be of variable length.
	/// </summary>
	internal class IDTableEntryComponentFormat
	{
		private const string DIGITS = "0123456789";
		private const string UPPER = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
		private const string LOWER = "abcdefghijklmnopqrstuvwxyz";
		private const string SET_82 = "!\"%&'()*+,-./:;<=>?_" + DIGITS + UPPER + LOWER;
		private const string SET_39 = "#-/" + DIGITS + UPPER;
		private const string SET_64 = "-_=" + DIGITS + UPPER + LOWER;

		private class Component
		{
			internal char M_charSet;
			internal string M_chars;
			internal bool M_fixed;
			internal int M_length;
			internal bool M_optional;
		}

		private string M_formatString;
		private IList<Component> M_components = new List<Component>();
		private string M_validationMessage;
		private string M_validationMessageKey;
		private object[] M_validationMessageParameters;

		/// <summary>
		/// Reads a format string such as "N13+[X..17]".
		/// </summary>
		/// <exception cref="IDTableException"> if the format string can't be read </exception>
		public IDTableEntryComponentFormat(string formatString)
		{
			M_formatString = formatString.Trim();
			foreach (string part in M_formatString.Split('+'))
			{
				Component c = new Component();
				string s = part.Trim();
				if (s.StartsWith("[") && s.EndsWith("]"))
				{
					c.M_optional = true;
					s = s.Substring(1, s.Length - 2);
				}
				if (s.Length < 2)
				{
					throw new IDTableException("Invalid format string " + formatString);
				}
				c.M_charSet = s[0];
				switch (c.M_charSet)
				{
					case 'N':
						c.M_chars = DIGITS;
						break;
					case 'X':
						c.M_chars = SET_82;
						break;
					case 'Y':
						c.M_chars = SET_39;
						break;
					case 'Z':
						c.M_chars = SET_64;
						break;
					default:
						throw new IDTableException("Invalid format string " + formatString);
				}
				c.M_fixed = !s.Substring(1).StartsWith("..");
				if (!int.TryParse(c.M_fixed ? s.Substring(1) : s.Substring(3), out c.M_length) || c.M_length < 1)
				{
					throw new IDTableException("Invalid format string " + formatString);
				}
				M_components.Add(c);
			}
		}

		/// <summary>
		/// Tests the value against this format. After a false result,
		/// ValidationMessage, ValidationMessageKey and ValidationMessageParameters
		/// tell which rule it broke.
		/// </summary>
		public virtual bool Validate(string value)
		{
			if (value == null)
			{
				return Fail("The value is missing", "IDTableEntryComponentFormat.0", value);
			}
			int pos = 0;
			foreach (Component c in M_components)
			{
				int remaining = value.Length - pos;
				if (remaining == 0 && c.M_optional)
				{
					break;
				}
				if (remaining == 0 || (c.M_fixed && remaining < c.M_length))
				{
					return Fail("The value " + value + " is too short for the format " + M_formatString, "IDTableEntryComponentFormat.1", value, M_formatString);
				}
				int n = c.M_fixed ? c.M_length : Math.Min(remaining, c.M_length);
				for (int i = pos; i < pos + n; i++)
				{
					if (c.M_chars.IndexOf(value[i]) < 0)
					{
						return Fail("The value " + value + " has the character '" + value[i] + "' outside the character set " + c.M_charSet + " of the format " + M_formatString, "IDTableEntryComponentFormat.2", value, value[i], M_formatString);
					}
				}
				pos += n;
			}
			if (pos < value.Length)
			{
				return Fail("The value " + value + " is too long for the format " + M_formatString, "IDTableEntryComponentFormat.3", value, M_formatString);
			}
			return true;
		}

		private bool Fail(string message, string messageKey, params object[] messageParameters)
		{
			M_validationMessage = message;
			M_validationMessageKey = messageKey;
			M_validationMessageParameters = messageParameters;
			return false;
		}

		/// <summary>
		/// The reason the last Validate call failed.
		/// </summary>
		public virtual string ValidationMessage
		{
			get
			{
				return M_validationMessage;
			}
		}

		/// <summary>
		/// The message key of the reason the last Validate call failed.
		/// </summary>
		public virtual string ValidationMessageKey
		{
			get
			{
				return M_validationMessageKey;
			}
		}

		/// <summary>
		/// The parameters of that message: the value first.
		/// </summary>
		public virtual object[] ValidationMessageParameters
		{
			get
			{
				return M_validationMessageParameters;
			}
		}
	}
}
