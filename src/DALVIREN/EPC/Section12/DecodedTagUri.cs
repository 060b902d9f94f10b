/*
 * Carries the pieces of a decoded tag URI between the mapping code: the pure identity URI, the tag
 * URI scheme, the filter value and a hazmat flag. Fields are set only in the constructor, with no
 * checks, and are read back through virtual getters.
 */
namespace DALVIREN.EPC.Section12
{
    class DecodedTagUri
    {
        private string M_pureIdentityUri;

        private string M_tagUriScheme;

        private int M_filter;

        private bool M_hazmat;

        public DecodedTagUri(string pureIdentityUri, string tagUriScheme, int filter, bool hazmat)
        {
            M_pureIdentityUri = pureIdentityUri;
            M_tagUriScheme = tagUriScheme;
            // MappingTable.DecodeTagUri passes -1 here when the scheme has no filter.
            M_filter = filter;
            M_hazmat = hazmat;
        }

        public virtual string PureIdentityUri
        {
            get
            {
                return M_pureIdentityUri;
            }
        }

        public virtual string TagUriScheme
        {
            get
            {
                return M_tagUriScheme;
            }
        }

        public virtual int Filter
        {
            get
            {
                return M_filter;
            }
        }

        public virtual bool Hazmat
        {
            get
            {
                return M_hazmat;
            }
        }
    }
}
