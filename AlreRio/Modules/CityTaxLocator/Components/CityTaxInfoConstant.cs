/*
 * Names the XML root and per-record elements for city tax data.
 */
namespace AlreRio.Modules.CityTaxLocator.Components
{
    public class CityTaxInfoConstant
    {
        public const string XmlRootName = "AlreRio_CityTaxs";
        public const string XmlNodeName = "CityTax";
    }
}
