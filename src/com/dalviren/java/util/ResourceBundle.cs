/*
 * Both methods throw NotSupportedException, so any bundle or message lookup through this type
 * fails at runtime.
 */
using System;

namespace com.dalviren.java.util
{
    class ResourceBundle
    {
        public static ResourceBundle getBundle(string bundleName, Locale locale)
        {
            throw new NotSupportedException();
        }

        public string getString(string messageKey)
        {
            throw new NotSupportedException();
        }
    }
}
