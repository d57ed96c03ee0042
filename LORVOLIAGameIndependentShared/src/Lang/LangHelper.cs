/*
 * Builds a map from each region's display name to its two-letter ISO code by walking all specific
 * cultures; the first culture seen for a name or code wins and later ones are skipped.
 */
using System.Collections.Generic;
using System.Globalization;

namespace LORVOLIA.GameIndependent.Shared.Lang
{
    public static class LangHelper
    {
        public static IDictionary<string, string> GetCountries()
        {
            Dictionary<string, string> countries = new Dictionary<string, string>();

            foreach (CultureInfo ci in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
            {
                RegionInfo ri = null;
                // Cultures whose LCID yields no RegionInfo throw here and are passed over.
                try
                {
                    ri = new RegionInfo(ci.LCID);
                    string two = ri.TwoLetterISORegionName;
                    if (countries.ContainsKey(ri.DisplayName) || countries.ContainsValue(two))
                        continue;
                    countries.Add(ri.DisplayName, two);
                }

                catch { }
            }
            return countries;
        }
    }
}
