using System.Text;
using DALVIREN.EPC.Section12;

namespace DALVIREN.EPC.Api {

    /// <summary>
    /// An instance of EpcPattern represents a URI that may be used to express
    /// an $tag:item-level tag pattern$
    /// </summary>
    public class EpcPattern {
    	
        private string M_epcPatternUri = null;

        private string[] M_components = null;

        private EpcScheme M_epcScheme = null;
        
        /// <summary>
        /// Parse an $tag:item-level tag pattern URI$ into an EpcPattern object.
        /// </summary>
        /// <param name="epcPatternUri"></param>
        /// <returns>the corresponding EpcPattern</returns>
		public static EpcPattern FromEpcPatternUri(string epcPatternUri) {
            Transcoder t = new Transcoder();
            string schemeName = t.GetPureIdentityPatternUriSchemeName(epcPatternUri);
            EpcScheme scheme = EpcScheme.FromSchemeName(schemeName);
            string[] components = t.PureIdentityPatternUriToComponents(
            		epcPatternUri);
            // FromSchemeName returns null for an unknown scheme name. FromComponents reads
            // scheme.SchemeName, so the scheme passed on must be non-null.
            return (FromComponents(scheme, components));
        }
        
        /// <summary>
        /// Construct an $tag:item-level tag pattern$ by supplying its
        /// EPC scheme and its components.
        /// </summary>
        /// <param name="scheme">The EPC scheme of the pattern</param>
        /// <param name="components">The array of components of the pattern, one
        /// for each component of the scheme</param>
        /// <returns></returns>
		public static EpcPattern FromComponents(EpcScheme scheme, 
				params string[] components) {
			Transcoder t = new Transcoder();
			// Components are validated before construction, so every EpcPattern holds components
			// accepted for its scheme.
			t.ValidatePureIdentityPatternUriComponents(scheme.SchemeName, 
					components);
			return (new EpcPattern(scheme, components));
		}
		
		private EpcPattern(EpcScheme epcScheme, string[] components) {
			
			this.M_epcScheme = epcScheme;
			// The array is kept as given, not copied, and Components returns the same array.
			// Changing its elements later affects Matches but not EpcPatternUri, Equals or
			// GetHashCode.
			this.M_components = components;
			
			// This builds the canonical pattern URI from scheme and components. For example,
			// scheme "sgtin" with components "0614141", "*", "*" gives
			// "urn:epc:idpat:sgtin:0614141.*.*". Equals and GetHashCode depend only on this
			// string.
			StringBuilder b = new StringBuilder();
			b.Append("urn:epc:idpat:");
			b.Append(epcScheme.SchemeName);
			b.Append(':');
			for (int i = 0; i < components.Length; i++) {
				if (i != 0) {
					b.Append('.');
				}
				b.Append(components[i]);
			}
			this.M_epcPatternUri = b.ToString();
		}
		
        /// <summary>
        /// The EPC Pattern URI for this tag pattern.  The URI is in one
        /// of the three forms given in $pattern:form-for-queries$.
        /// </summary>
        public virtual string EpcPatternUri {
			
			get {
			  return M_epcPatternUri;
			}
			
        }
        
        /// <summary>
        /// The EPC scheme of this pattern.
        /// </summary>
        public virtual EpcScheme EpcScheme {
			
			get {
			  return M_epcScheme;
			}
			
        }

        /// <summary>
        /// An array of pattern components.  Each element is a string
        /// representing a pattern for the corresponding component of the
        /// EPC, according to $pattern:form-for-queries$.
        /// </summary>
        public virtual string[] Components {
			
			get {
			  return M_components;
			}
			
        }
        
        /// <summary>
        /// Returns true iff the given EPC matches this pattern, that is, if
        /// its scheme and components match.
        /// </summary>
        /// <param name="epc">An EPC object to test against this pattern</param>
        /// <returns></returns>
        public virtual bool Matches(Epc epc) {
			// A null EPC never matches any pattern.
			if (epc == null)
				return false;
			// EpcScheme does not override Equals, so this compares references. That works because
			// every scheme is one of the static instances below and no other instance can be
			// built.
			if (!epc.EpcScheme.Equals(M_epcScheme))
				return false;
			string[] epcComponents = epc.Components;
			// This walks the pattern's components and indexes the EPC's array with the same i. It
			// relies on a matching scheme implying the same number of components on both sides.
			for (int i = 0; i < M_components.Length; i++) {
				string pattern = M_components[i];
				// Only the literal "*" acts as a wildcard. Any other pattern component must equal
				// the EPC component exactly as a string, case included.
				if (!pattern.Equals("*") && !pattern.Equals(epcComponents[i]))
					return false;
			}
			return true;
		}

        /// <summary>
        /// Returns a hash code value for the object. 
        /// </summary>
        /// <returns>A hash code value for this object.</returns>
        public override int GetHashCode() {
        	int hash = 1;
        	// This is derived from the URI alone, matching Equals. It gives 31 + the URI's hash,
        	// or 31 when the URI is null.
        	hash = 31 * hash + (M_epcPatternUri==null ? 0 : 
        		M_epcPatternUri.GetHashCode());
        	return hash;
        }

        /// <summary>
        /// Tests whether some other object is "equal to" this one.  Two
        /// URIs are equal if they have the same character-for-character
        /// representation.
        /// </summary>
        /// <param name="obj">The object to be compared for equality with this
        /// object.</param>
        /// <returns>true if and only if the specified object is equal to this
        /// object.</returns>
        public override bool Equals(object obj) {
        	if (this == obj)
        		return true;
        	if (obj == null)
        		return false;
        	if (!(obj is EpcPattern))
        		return false;
        	EpcPattern other = (EpcPattern) obj;
        	// Equality is a character-for-character, case-sensitive comparison of the URIs, so the
        	// two patterns need not share an array instance.
        	if (M_epcPatternUri == null) {
        		if (other.M_epcPatternUri != null)
        			return false;
        	} else if (!M_epcPatternUri.Equals(other.M_epcPatternUri))
        		return false;
        	return true;
        }

    }

    
    public sealed class EpcScheme {

        public static readonly EpcScheme SGTIN = new EpcScheme("SGTIN", InnerEnum.SGTIN, "sgtin", EpcTagScheme.SGTIN_96, EpcTagScheme.SGTIN_198);
        public static readonly EpcScheme SSCC = new EpcScheme("SSCC", InnerEnum.SSCC, "sscc", EpcTagScheme.SSCC_96);
        public static readonly EpcScheme SGLN = new EpcScheme("SGLN", InnerEnum.SGLN, "sgln", EpcTagScheme.SGLN_96, EpcTagScheme.SGLN_195);
        public static readonly EpcScheme GRAI = new EpcScheme("GRAI", InnerEnum.GRAI, "grai", EpcTagScheme.GRAI_96, EpcTagScheme.GRAI_170);
        public static readonly EpcScheme GIAI = new EpcScheme("GIAI", InnerEnum.GIAI, "giai", EpcTagScheme.GIAI_96, EpcTagScheme.GIAI_202);
        public static readonly EpcScheme GSRN = new EpcScheme("GSRN", InnerEnum.GSRN, "gsrn", EpcTagScheme.GSRN_96);
        public static readonly EpcScheme GSRNP = new EpcScheme("GSRNP", InnerEnum.GSRNP, "gsrnp", EpcTagScheme.GSRNP_96);
        public static readonly EpcScheme GDTI = new EpcScheme("GDTI", InnerEnum.GDTI, "gdti", EpcTagScheme.GDTI_96, EpcTagScheme.GDTI_113, EpcTagScheme.GDTI_174);
        public static readonly EpcScheme SGCN = new EpcScheme("SGCN", InnerEnum.SGCN, "sgcn", EpcTagScheme.SGCN_96);
        public static readonly EpcScheme GID = new EpcScheme("GID", InnerEnum.GID, "gid", EpcTagScheme.GID_96);
        public static readonly EpcScheme USDOD = new EpcScheme("USDOD", InnerEnum.USDOD, "usdod", EpcTagScheme.USDOD_96);
        public static readonly EpcScheme ADI = new EpcScheme("ADI", InnerEnum.ADI, "adi", EpcTagScheme.ADI_VAR);
        public static readonly EpcScheme CPI = new EpcScheme("CPI", InnerEnum.CPI, "cpi", EpcTagScheme.CPI_96, EpcTagScheme.CPI_VAR);
        /// <summary>
        /// Schemes listed without tag schemes get an empty EpcTagSchemes array, not null.
        /// </summary>
        public static readonly EpcScheme GSIN = new EpcScheme("GSIN", InnerEnum.GSIN, "gsin");
        public static readonly EpcScheme GINC = new EpcScheme("GINC", InnerEnum.GINC, "ginc");
        public static readonly EpcScheme ITIP = new EpcScheme("ITIP", InnerEnum.ITIP, "itip", EpcTagScheme.ITIP_110, EpcTagScheme.ITIP_212);
        public static readonly EpcScheme BIC = new EpcScheme("BIC", InnerEnum.BIC, "bic");
        public static readonly EpcScheme UPUI = new EpcScheme("UPUI", InnerEnum.UPUI, "upui");
        public static readonly EpcScheme PGLN = new EpcScheme("PGLN", InnerEnum.PGLN, "pgln");

        private static readonly System.Collections.Generic.IList<EpcScheme> valueList = new System.Collections.Generic.List<EpcScheme>();

        /// <summary>
        /// Static field initializers run in textual order before this constructor. So valueList
        /// already exists here, and the constants are already built. The order of these Add calls
        /// sets the order of Values and of the FromSchemeName search.
        /// </summary>
        static EpcScheme() {
            valueList.Add(SGTIN);
            valueList.Add(SSCC);
            valueList.Add(SGLN);
            valueList.Add(GRAI);
            valueList.Add(GIAI);
            valueList.Add(GSRN);
            valueList.Add(GSRNP);
            valueList.Add(GDTI);
            valueList.Add(SGCN);
            valueList.Add(GID);
            valueList.Add(USDOD);
            valueList.Add(ADI);
            valueList.Add(CPI);
            valueList.Add(GSIN);
            valueList.Add(GINC);
            valueList.Add(ITIP);
            valueList.Add(BIC);
            valueList.Add(UPUI);
            valueList.Add(PGLN);
        }

        /// <summary>
        /// Given the name of an EPC Scheme - as could be extracted from a URI,
        /// tag, or other representation - find the corresponding EpcScheme
        /// constant.
        /// </summary>
        /// <param name="schemeName">The EPC Scheme name, such as "sgtin", to look
        /// up.</param>
        /// <returns>the EpcScheme constant corresponding to the given name, or
        /// null if the given name is not known.</returns>
        public static EpcScheme FromSchemeName(string schemeName) {
            // The comparison is case-sensitive against the lower-case scheme names, such as
            // "sgtin". A null or unknown name returns null.
            foreach (EpcScheme e in Values)
                if (e.SchemeName.Equals(schemeName))
                    return e;
            return null;
        }

        private string m_schemeName;
        private EpcTagScheme[] m_tagSchemes;

        private EpcScheme(string name, InnerEnum innerEnum, string schemeName, params EpcTagScheme[] tagSchemes) {
            this.m_schemeName = schemeName;
            this.m_tagSchemes = tagSchemes;
            
            nameValue = name;
            // The constants are constructed in declaration order, so their ordinals run 0 for
            // SGTIN through 18 for PGLN. The later "nextOrdinal = 0" initializer runs after all of
            // them and does not change these values.
            ordinalValue = nextOrdinal++;
            innerEnumValue = innerEnum;
        }
        
        /// <summary>
        /// Returns the name of the EPC Scheme as specified in the Tag
        /// Standard and other EPC standards, such as "sgtin".
        /// </summary>
        /// <returns>the scheme name of this EpcScheme.</returns>
        public string SchemeName {
            get {
                return m_schemeName;
            }
        }

        /// <summary>
        /// Returns an array of EpcTagScheme objects, one for each
        /// EPC Tag Encoding Scheme in which this EPC Scheme may be
        /// represented.
        /// </summary>
        /// <returns>the array of EpcTagScheme objects of this EpcScheme.</returns>
        public EpcTagScheme[] EpcTagSchemes {
            get {
                return m_tagSchemes;
            }
        }

        public static System.Collections.Generic.IList<EpcScheme> Values {
            get {
                return valueList;
            }
        }

        internal enum InnerEnum {
            SGTIN,
            SSCC,
            SGLN,
            GRAI,
            GIAI,
            GSRN,
            GSRNP,
            GDTI,
            SGCN,
            GID,
            USDOD,
            ADI,
            CPI,
            GSIN,
            GINC,
            ITIP,
            BIC,
            UPUI,
            PGLN
        }

        private readonly InnerEnum innerEnumValue;
        internal InnerEnum InnerEnumValue() {
            return innerEnumValue;
        }

        private readonly string nameValue;
        private readonly int ordinalValue;
        private static int nextOrdinal = 0;

        internal int ordinal() {
            return ordinalValue;
        }

        public override string ToString() {
            return nameValue;
        }

        /// <summary>
        /// This looks up by the upper-case constant name, such as "SGTIN", and not by scheme name.
        /// Unlike FromSchemeName, it throws ArgumentException for an unknown name instead of
        /// returning null.
        /// </summary>
        internal static EpcScheme valueOf(string name) {
            foreach (EpcScheme enumInstance in Values)
                if (enumInstance.nameValue == name)
                    return enumInstance;
            throw new System.ArgumentException(name);
        }
    }
}
