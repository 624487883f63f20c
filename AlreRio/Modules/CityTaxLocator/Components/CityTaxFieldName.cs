/*
 * Numbers the eleven city tax fields from 0 to 10, one for each CityItem property name.
 */
namespace AlreRio.Modules.CityTaxLocator.Components
{
    public enum CityTaxFieldName
    {
        State = 0,
        LocalName = 1,
        LocRate = 2,
        SchlRate = 3,
        WhRate = 4,
        W2Name = 5,
        LocalCD = 6,
        ResInd = 7,
        CountyName = 8,
        AdditionalJur = 9,
        Comments = 10,
    }
}
