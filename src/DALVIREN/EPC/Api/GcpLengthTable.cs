namespace DALVIREN.EPC.Api
{
    /// <summary>
    /// Common interface between DALVIREN and other types of GCP lookup tables.
    /// </summary>
    public interface GcpLengthTable
    {
        /// <summary>
        /// Gives the prefix length for a key; the meaning of a missing match is up to the
        /// implementation.
        /// </summary>
        int GcpLength(string key);
        int GcpLength(string key, int start);
    }
}
