namespace DALVIREN.EPC.Api
{
	/// <summary>
	/// Rules for splitting barcode strings into element strings.
	/// </summary>
	internal class BarCodeStringParser
	{
		/// <summary>
		/// The first two digits of the AIs whose element strings have a predefined
		/// length, as listed in the GS1 General Specifications. No GS separator is
		/// needed after such an element string.
		/// </summary>
		private static readonly string[] PREDEFINED_LENGTH_PREFIXES = new string[] { "00", "01", "02", "03", "04", "11", "12", "13", "14", "15", "16", "17", "18", "19", "20", "31", "32", "33", "34", "35", "36", "41" };

		/// <summary>
		/// Tests whether the element string of the given AI has a predefined length.
		/// </summary>
		/// <param name="aiNumber"> the AI number, such as "01" or "3103" </param>
		/// <returns> true if the AI's first two digits are in the predefined-length table </returns>
		internal static bool IsPredefinedLength(string aiNumber)
		{
			if (aiNumber == null || aiNumber.Length < 2)
			{
				return false;
			}
			return System.Array.IndexOf(PREDEFINED_LENGTH_PREFIXES, aiNumber.Substring(0, 2)) >= 0;
		}
	}
}
