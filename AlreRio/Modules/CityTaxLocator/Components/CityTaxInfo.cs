/*
 * Holds one city tax record as mutable properties: an identifier plus the same eleven text fields
 * that CityItem parses. It has no logic beyond storing and returning values.
 */
namespace AlreRio.Modules.CityTaxLocator.Components
{
    public class CityTaxInfo
    {
        #region "Private variables"
        /// <summary>
        /// Record identifier. It stays 0 when the parameterless constructor is used.
        /// </summary>
        private long _cityTaxID;
        /// <summary>
        /// Rates and codes are kept as strings, so no numeric parsing or validation happens here.
        /// </summary>
        private string _resInd;
        private string _state;
        private string _localName;
        private string _locRate;
        private string _schlRate;
        private string _whRate;
        private string _w2Name;
        private string _localCD;
        private string _countyName;
        private string _additionalJur;
        private string _comments;            
        #endregion

        #region "Public Constructors"
        /// <summary>
        /// Leaves every field at its default (0 or null), for callers that fill the properties one
        /// by one.
        /// </summary>
        public CityTaxInfo()
        {
        }

        /// <summary>
        /// The parameter order differs from SqlDataProvider.CreateCityTax and UpdateCityTaxById.
        /// Here resInd comes second, while there it follows localCD, so match arguments by name,
        /// not by position.
        /// </summary>
        public CityTaxInfo(long cityTaxID, 
            string resInd, string state, string localName, string locRate, string schlRate, string whRate, string w2Name, string localCD, string countyName, string additionalJur, string comments)
        {
            // Assigns through the property setters, which only store the value, so the order of
            // these assignments has no effect.
            this.CityTaxID = cityTaxID;
            this.State = state;
            this.LocalName = localName;
            this.LocRate = locRate;
            this.SchlRate = schlRate;
            this.WhRate = whRate;
            this.W2Name = w2Name;
            this.LocalCD = localCD;
            this.ResInd = resInd;
            this.CountyName = countyName;
            this.AdditionalJur = additionalJur;
            this.Comments = comments;
        }
        #endregion

        #region "Public Properties"

        public long CityTaxID
        {
            get { return _cityTaxID; }
            set { _cityTaxID = value; }
        }

        public string ResInd
        {
            get { return _resInd; }
            set { _resInd = value; }
        }

        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        public string LocalName
        {
            get { return _localName; }
            set { _localName = value; }
        }

        public string LocRate
        {
            get { return _locRate; }
            set { _locRate = value; }
        }

        public string SchlRate
        {
            get { return _schlRate; }
            set { _schlRate = value; }
        }

        public string WhRate
        {
            get { return _whRate; }
            set { _whRate = value; }
        }

        public string W2Name
        {
            get { return _w2Name; }
            set { _w2Name = value; }
        }
        public string LocalCD
        {
            get { return _localCD; }
            set { _localCD = value; }
        }
        public string CountyName
        {
            get { return _countyName; }
            set { _countyName = value; }
        }
        public string AdditionalJur
        {
            get { return _additionalJur; }
            set { _additionalJur = value; }
        }
        public string Comments
        {
            get { return _comments; }
            set { _comments = value; }
        }      


        #endregion
    }

}
