using System;
using System.IO;
using System.Xml;

namespace DALVIREN.EPC.Api
{
    public class Gs1GcpLengthTable : PrefixGcpLengthTable
    {
        // The XML elements and attributes that we are looking for
        private const string ENTRY_LOCAL_NAME = "entry";
        private const string PREFIX_LOCAL_NAME = "prefix";
        private const string GCP_LENGTH_LOCAL_NAME = "gcpLength";
        private const string DATE_LOCAL_NAME = "date";

        /// <summary>
        /// Constructs a new DALVIREN <see cref="GcpLengthTable"/> from a URL that points to a
        /// Global Company Prefix Length File in XML.
        /// Any errors in reading or parsing the file result in an exception.
        /// </summary>
        public Gs1GcpLengthTable(string url) : base()
        {
            // The URL is handed directly to XmlReader.Create; any read or parse failure there
            // propagates to the caller. The reader, and the stream it opened, are closed after.
            using (XmlReader r = XmlReader.Create(url))
            {
                Parse(r);
            }
        }

        /// <summary>
        ///  Constructs a new DALVIREN <see cref="GcpLengthTable"/> from a TextReader containing the
        /// Global Company Prefix Length File in XML.
        /// </summary>
        /// <param name="reader">
        ///            The reader to read from. </param>
        public Gs1GcpLengthTable(TextReader reader)
        {
            Parse(XmlReader.Create(reader));
        }

        /// <summary>
        /// Constructs a new DALVIREN <see cref="GcpLengthTable"/> from a Stream containing
        /// the Global Company Prefix Length File in XML.
        /// </summary>
        /// <param name="stream">
        ///            The stream to read from. </param>
        public Gs1GcpLengthTable(Stream stream)
        {
            Parse(XmlReader.Create(stream));
        }

        /// <summary>
        /// Gets the date on which the current contents of this Global Company Prefix
        /// Length Table were published, as read from the "date" attribute of the
        /// document's root element.
        /// </summary>
        private DateTime M_date;

        public virtual DateTime Date
        {
            get { return M_date; }
        }

        /// <summary>
        /// Parses the XML document and populates this Global Company Prefix Length
        /// Table object.
        /// </summary>
        /// <param name="r">
        ///            </param>
        private void Parse(XmlReader r)
        {
            // Only the root element is read for the date attribute; any later element named
            // "entry" is read as a table row.
            bool isFirstElement = true;

            while (r.Read())
            {
                if (r.NodeType == XmlNodeType.Element)
                {
                    if (isFirstElement)
                    {
                        if (r.HasAttributes)
                        {
                            while (r.MoveToNextAttribute())
                            {
                                string attribute_name = r.LocalName;
                                if (DATE_LOCAL_NAME.Equals(attribute_name))
                                {
                                    string value = r.Value;
                                    try
                                    {
                                        // A date that does not parse is ignored, leaving M_date at
                                        // DateTime's default value.
                                        M_date = XmlConvert.ToDateTime(value, XmlDateTimeSerializationMode.RoundtripKind);
                                    }
                                    catch (Exception)
                                    {
                                    }
                                }
                            }
                            // Returns the reader to the element from its attributes so the next
                            // Read goes on from the right node.
                            r.MoveToElement();
                        }
                        isFirstElement = false;
                    }
                    else if (ENTRY_LOCAL_NAME.Equals(r.LocalName))
                    {
                        string prefix = null;
                        string gcpLengthString = null;

                        if (r.HasAttributes)
                        {
                            while (r.MoveToNextAttribute())
                            {
                                string attribute_name = r.LocalName;
                                if (PREFIX_LOCAL_NAME.Equals(attribute_name))
                                {
                                    prefix = r.Value;
                                }
                                else if (GCP_LENGTH_LOCAL_NAME.Equals(attribute_name))
                                {
                                    gcpLengthString = r.Value;
                                }
                            }
                            r.MoveToElement();
                        }

                        // An entry missing either attribute is skipped silently.
                        if (prefix != null && gcpLengthString != null)
                        {
                            try
                            {
                                // Convert.ToInt32 throws on text that is not a number or
                                // overflows; the catch below makes such an entry be skipped.
                                int gcpLength = Convert.ToInt32(gcpLengthString);
                                // Only all-digit prefixes with a length of 6 to 12 are kept, so
                                // "0614141" with 7 is added but the same prefix with 13 is
                                // dropped.
                                if (IsAllDigits(prefix) && gcpLength >= 6 && gcpLength <= 12)
                                {
                                    Add(prefix, gcpLength);
                                }
                            }
                            catch (Exception)
                            {
                            }

                        }
                    }
                }
            }
        }

        private bool IsAllDigits(string prefix)
        {
            // An empty prefix passes this test, because the loop never runs.
            for (int i = 0; i < prefix.Length; i++)
            {
                char c = prefix[i];
                if (c < '0' || c > '9')
                {
                    return false;
                }
            }
            return true;
        }
    }
}
