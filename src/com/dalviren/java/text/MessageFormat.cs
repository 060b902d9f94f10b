/*
 * Returns the pattern unchanged; the arguments are ignored and placeholders stay in the output.
 */
namespace com.dalviren.java.text
{
    class MessageFormat
    {
        public static string format(string format, object[] arguments)
        {
            return format;
        }
    }
}
