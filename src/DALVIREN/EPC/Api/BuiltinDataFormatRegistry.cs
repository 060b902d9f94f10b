using System;
using com.dalviren.java.io;
using DALVIREN.EPC.Section17;
using DALVIREN.EPC.Section17.idtable;

namespace DALVIREN.EPC.Api
{
    /// <summary>
    /// <para>
    /// A class for generating the DALVIREN data format registry.
    /// </para> 
    /// <para>
    /// This class provides the DALVIREN data format registry that is built-in to the system. This
    /// is useful for applications to readily obtain DALVIREN identifiers and format info in a
    /// various formats.
    /// </para> 
    /// </summary>
	internal class BuiltinDataFormatRegistry
	{
        /// <summary>
        /// The embedded data format registry object.
        /// <para>
        /// It's called "S_" because it's a kind of shared singleton.
        /// </para>  
        /// <para>
        /// It's public API is "Registry".
        /// </para> 
        /// <para>
        ///  The Registry getter initializes it on first use. 
        /// </para> 
        /// </summary>
        private static DataFormatRegistry S_builtinDataFormatRegistry = null;
	

        /// <summary>
        /// Parse errors reported for the built-in table are discarded here, so a malformed row
        /// never stops the registry from loading.
        /// </summary>
        private sealed class IgnoringErrorReceiver : IDTableCSVParser.ParserErrorReceiver
        {
        
            public IgnoringErrorReceiver()
            {
            }
        
            public void Error(int lineno, string message)
            {
                
            }
        }
	
        /// <summary>
        /// The built-in data format registry. 
        /// <para>
        /// It is read from the embedded ID table resource on first use.
        /// </para> 
        /// </summary>
        public static DataFormatRegistry Registry
        {
            get
            {
                // The lock on the type makes the null check and the assignment one step, so
                // concurrent first callers build the registry only once.
                lock (typeof(BuiltinDataFormatRegistry))
                {
			                    if (S_builtinDataFormatRegistry == null)
                    {
				
                        Reader idTableFileStream = null;
                        try
                        {
                            DataFormatRegistry registry = new DataFormatRegistry();
                            idTableFileStream = IdTableFileStream;
                            IDTableCSVParser.ParserErrorReceiver receiver = new IgnoringErrorReceiver();
                            IDTableFile file = (new IDTableCSVParser()).Parse(idTableFileStream, receiver);
                            if (file != null)
                            {
                                file.Register(registry, receiver);
                            }
			                            // Assigned only after parsing and registration finish, so
			                            // a failure leaves the field null and the next call tries
			                            // again.
			                            S_builtinDataFormatRegistry = registry;
                        }
                        catch (IDTableException e)
                        {
                            // Every failure, whatever its type, is rethrown wrapped in a plain
                            // Exception with the same message.
                            throw new Exception("Unable to read default data format registry", e);
                        }
                        catch (Exception t)
						{
							throw new Exception("Unable to read default data format registry", t);
						}
						finally
						{
							// The stream is closed on success and on failure; an error while
							// closing is ignored so it cannot hide the original exception.
							if (idTableFileStream != null)
							{
								try
								{
									idTableFileStream.close();
								}
								catch (Exception) 
								{
								}
							}
						}
                    }
                    return S_builtinDataFormatRegistry;	
                }
			}
		}

        /// <summary>
        /// Opens the IdTableFile CSV stream.
        /// </summary>
        private static Reader IdTableFileStream
        {
            get
            {
                // The resource is looked up in the calling assembly by this exact name, so
                // renaming or moving the embedded CSV breaks loading.
                return new Reader(System.Reflection.Assembly.GetCallingAssembly().GetManifestResourceStream("DALVIREN.EPC.15961_Fmt_9_TDS_1_11.csv"));
            }
        }
	
	}

}
