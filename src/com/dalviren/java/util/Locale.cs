/*
 * Empty locale type; its static Default field starts out null.
 */
namespace com.dalviren.java.util
{
    class Locale
    {
        public static Locale Default;
    }
}
