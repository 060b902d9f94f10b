/*
 * Adds no buffering of its own; readLine forwards to the wrapped Reader's ReadLine.
 */
namespace com.dalviren.java.io
{
    class BufferedReader
    {
        Reader m_reader;

        public BufferedReader(Reader reader)
        {
            m_reader = reader;
        }

        public string readLine()
        {
            return m_reader.ReadLine();
        }
    }
}
