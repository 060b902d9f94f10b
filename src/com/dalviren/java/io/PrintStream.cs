/*
 * Discards all output: every print overload has an empty body, and each println calls print and
 * then the empty println(), so nothing is written.
 */
namespace com.dalviren.java.io
{
    class PrintStream
    {
        public void print(int i) { }
        public void print(char c) { }
        public void print(string s) { }

        public void println(int i)
        {
            print(i);
            println();
        }

        public void println(char c)
        {
            print(c);
            println();
        }

        public void println(string s)
        {
            print(s);
            println();
        }

        public void println() { }
    }
}
