using System.Collections.Generic;
using System.IO;

namespace AlreRio.Modules.CityTaxLocator.Components
{
    /// <summary>
    /// One state block of the data file: its name and its city rows, three lines a city.
    /// </summary>
    public class StateItem
    {
        private readonly string mRows;
        private readonly long mCityCount;
        private readonly string mStateName;

        protected internal StateItem(string rows, long cityCount, string stateName)
        {
            this.mRows = rows;
            this.mCityCount = cityCount;
            this.mStateName = stateName;
        }

        public string StateName
        {
            get { return mStateName; }
        }

        public long CityCount
        {
            get { return mCityCount; }
        }

        /// <summary>
        /// Gives CityCount cities; a line missing at the end of the block reads as empty.
        /// </summary>
        public IEnumerable<CityItem> Cities()
        {
            StringReader reader = new StringReader(mRows);
            for (long i = 0; i < mCityCount; i++)
            {
                string line1 = reader.ReadLine() ?? "";
                string line2 = reader.ReadLine() ?? "";
                string line3 = reader.ReadLine() ?? "";
                yield return new CityItem(line1, line2, line3, mStateName);
            }
        }
    }
}
