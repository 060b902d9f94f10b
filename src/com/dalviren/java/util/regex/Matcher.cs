/*
 * Adapts a .NET Match to Java-style calls. The constructor runs the first match, find moves to
 * later ones through NextMatch, and group, start and end read whichever Match is current.
 */
using System;
using System.Text.RegularExpressions;

namespace com.dalviren.java.util.regex
{
    class Matcher
    {
        Match m_match;
        bool m_initial;
        string m_subject;

        public Matcher(Regex regex, String subject)
        {
            m_match = regex.Match(subject);
            m_subject = subject;
            m_initial = true;
        }

        public bool matches()
        {
            // A successful match as long as the subject can only start at index 0, so this tests
            // the first match found for whole-string coverage.
            return m_match.Success && m_match.Length == m_subject.Length;
        }

        public String group(int i)
        {
            // Value is an empty string for a group that took no part in the match.
            return m_match.Groups[i].Value;
        }

        public int groupCount()
        {
            return m_match.Groups.Count - 1;
        }

        public bool find()
        {
            // The first find reports the match made by the constructor instead of skipping it.
            if (m_initial)
            {
                m_initial = false;
            }
            else
            {
                m_match = m_match.NextMatch();
            }
            return m_match.Success;
        }

        public int start()
        {
            return m_match.Index;
        }

        public int end()
        {
            return m_match.Index + m_match.Length;
        }
    }
}
