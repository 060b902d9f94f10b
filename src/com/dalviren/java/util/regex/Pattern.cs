/*
 * Wraps a .NET Regex built from the pattern text; compile is the only way to create one, and each
 * matcher call starts a fresh search of its subject.
 */
using System;
using System.Text.RegularExpressions;

namespace com.dalviren.java.util.regex
{
    class Pattern
    {
        Regex m_regex;
        String m_pattern;

#region Static

        public static Pattern compile(String pattern)
        {
            return new Pattern(pattern);
        }

#endregion

        private Pattern(String pattern)
        {
            this.m_pattern = pattern;
            this.m_regex = new Regex(pattern);
        }

        public Matcher matcher(String subject)
        {
            return new Matcher(m_regex, subject);
        }
    }
}
