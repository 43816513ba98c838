/*
 * Builds the state pick list from two fixed pipe-separated constants, creating a new ArrayList on
 * every call so no list is shared between callers.
 */
using System.Collections;

namespace baseCode8
{
    /// <summary>
    /// Text lists the forms offer.
    /// </summary>
    internal static class gText
    {
        private const string STATES = "Alabama|Alaska|Arizona|Arkansas|California|Colorado|Connecticut|Delaware|District of Columbia|Florida|Georgia|Hawaii|Idaho|Illinois|Indiana|Iowa|Kansas|Kentucky|Louisiana|Maine|Maryland|Massachusetts|Michigan|Minnesota|Mississippi|Missouri|Montana|Nebraska|Nevada|New Hampshire|New Jersey|New Mexico|New York|North Carolina|North Dakota|Ohio|Oklahoma|Oregon|Pennsylvania|Rhode Island|South Carolina|South Dakota|Tennessee|Texas|Utah|Vermont|Virginia|Washington|West Virginia|Wisconsin|Wyoming";
        private const string PROVINCES = "Alberta|British Columbia|Manitoba|New Brunswick|Newfoundland and Labrador|Nova Scotia|Ontario|Prince Edward Island|Quebec|Saskatchewan";

        /// <summary>The US state names; with <paramref name="addProvinces"/> also the Canadian provinces.</summary>
        internal static ArrayList GenerateStateList(bool addProvinces)
        {
            // The 51 US entries keep their stored order, and the 10 provinces are appended after
            // them, so with addProvinces the list holds 61 entries, and 51 without.
            var list = new ArrayList(STATES.Split('|'));
            if (addProvinces)
                list.AddRange(PROVINCES.Split('|'));
            return list;
        }
    }
}
