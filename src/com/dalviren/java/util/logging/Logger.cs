/*
 * getLogger returns a new Logger on each call, and info discards its message.
 */
namespace com.dalviren.java.util.logging
{
    class Logger
    {
        public static Logger getLogger(string loggerName)
        {
            return new Logger();
        }

        public void info(string message)
        {
        }
    }
}
