/*
 * Reads text lines through a StreamReader opened on a file path or on an existing stream; ReadLine
 * returns null at end of input.
 */
namespace com.dalviren.java.io
{
    class Reader
    {
        System.IO.StreamReader m_reader;

        public Reader(string filename)
        {
            // FileMode.Open throws if the file is missing.
            m_reader = new System.IO.StreamReader(new System.IO.FileStream(filename, System.IO.FileMode.Open));
        }

        public Reader(System.IO.Stream stream)
        {
            m_reader = new System.IO.StreamReader(stream);
        }

        public string ReadLine()
        {
            return m_reader.ReadLine();
        }

        public void close()
        {
            m_reader.Close();
        }
    }
}
