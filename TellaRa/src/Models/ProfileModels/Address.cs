/*
 * A postal address whose postal code can also be read as a number: null or empty gives 0, and
 * anything else goes through int.Parse, so "8000" gives 8000.
 */
namespace TellaRa.Models.ProfileModels
{
    public class Address
    {
        public string Street { get; set; }
        public string PostalCode { get; set; }

        public int PostalCodeInt
        {
            get
            {
                if (!string.IsNullOrEmpty(PostalCode))
                {
                    return int.Parse(PostalCode);
                }

                return 0;
            }
        }

        public string PostalDistrict { get; set; }
    }
}
