using System;

namespace AlreRio.Modules.CityTaxLocator.Components
{
    /// <summary>
    /// The additional-resources comment and the time of the last data upload.
    /// </summary>
    public class CityTaxCommentInfo
    {
        private DateTime _lastUpdate;
        private string _additionComment;

        public DateTime LastUpdate
        {
            get { return _lastUpdate; }
            set { _lastUpdate = value; }
        }

        public string AdditionComment
        {
            get { return _additionComment; }
            set { _additionComment = value; }
        }
    }
}
