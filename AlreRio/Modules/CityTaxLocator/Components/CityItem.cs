using System;

namespace AlreRio.Modules.CityTaxLocator.Components
{
    public class CityItem
    {
        private readonly string mStateName;
        private string mLine1;
        private string mLine2;
        private string mLine3;

        /// <summary>
        /// The three lines are kept unparsed, so each property getter slices its line again on
        /// every call.
        /// </summary>
        protected internal CityItem(string line1, string line2, string line3, string stateName)
        {
            this.mLine1 = line1;
            this.mLine2 = line2;
            this.mLine3 = line3;
            this.mStateName = stateName;
        }

        public string State
        {
            get { return mStateName; }
        }
        public string LocalName
        {
            get { return this.GetValue(mLine1, 4, 43); }
        }

        public string LocRate
        {
            get { return this.GetValue(mLine2, 64, 8); }
        }

        public string SchlRate
        {
            get { return this.GetValue(mLine2, 75, 9); }
        }

        public string WhRate
        {
            get { return this.GetValue(mLine2, 88, 8); }
        }

        public string W2Name
        {
            get { return this.GetValue(mLine2, 100, 16); }
        }
        public string LocalCD
        {
            get { return this.GetValue(mLine3, 11, 9); }
        }

        public string ResInd
        {
            get { return this.GetValue(mLine3, 21, 8); }
        }

        public string CountyName
        {
            get { return this.GetValue(mLine3, 30, 18); }
        }

        public string AdditionalJur
        {
            get { return this.GetValue(mLine3, 48, 44); }
        }
        public string Comments
        {
            get { return this.GetValue(mLine3, 93, 50); }
        }

        /// <summary>
        /// Clamps the slice to the end of the line. For a 70-character line, LocRate (start 64,
        /// length 8) takes Substring(64, 6). Returns null when startPos is at or past Length - 1,
        /// and a null line throws.
        /// </summary>
        private string GetValue(string line, long startPos, long length)
        {
            if (startPos >= line.Length - 1) return null;

            string val = line.Substring((int)startPos, (int)(startPos + length > line.Length ? line.Length - startPos : length));
            // Only space characters are trimmed, so tabs stay in the value.
            val = val.TrimStart(" ".ToCharArray());
            return val.TrimEnd(" ".ToCharArray());
        }
    }
}
