/*
 * Serves the module's city tax data: a row count, searches by local code or by state and city, the
 * list of states, reads, edits and deletes of one row, the full reload from an uploaded data file,
 * and the single comment row with its time of last upload. Every method gets the provider from
 * DataProvider.Instance() and pairs OpenConnection with CloseConnection, and CBO maps the readers
 * the provider returns onto CityTaxInfo or CityTaxCommentInfo. Writes share one shape: BeginTrans,
 * the provider calls, Commit, then a flag that finally checks to roll back when any step threw.
 * The upload reads the current comment before its transaction and writes the text back after the
 * new rows.
 */
using System;
using System.Collections.Generic;
using System.IO;
using DotNetNuke.Common.Utilities;

namespace AlreRio.Modules.CityTaxLocator.Components
{
    /// <summary>
    /// Each method opens the provider's connection and closes it in finally. Each write runs in a
    /// transaction of its own; reads run on the bare connection, as the provider's searches do.
    /// </summary>
    public class CityTaxLocatorController
    {
        #region Actions for City Tax records

        public int GetCityTaxRecordCount()
        {
            // OpenConnection sits outside try, so if it throws, CloseConnection is not called for
            // a connection that never opened.
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            try
            {
                return provider.SearchCityTaxCount();
            }
            finally
            {
                provider.CloseConnection();
            }
        }

        /// <summary>
        /// By local code when a code is given, else by state and the start of the city name.
        /// </summary>
        public List<CityTaxInfo> SearchCityTax(string state, string city, string code)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            try
            {
                // Trim is called on code, and on city when code is blank, so neither may be null.
                // A code of only spaces counts as blank: " 0042 " searches by "0042" and ignores
                // state and city, while "  " searches by state and the trimmed city, with state
                // passed untrimmed.
                if (!String.IsNullOrEmpty(code.Trim()))
                    return CBO.FillCollection<CityTaxInfo>(provider.SearchCityTaxByCode(code.Trim()));
                return CBO.FillCollection<CityTaxInfo>(provider.SearchCityTaxByCity(state, city.Trim()));
            }
            finally
            {
                provider.CloseConnection();
            }
        }

        public List<string> SearchStates()
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            try
            {
                List<string> states = new List<string>();
                // The using disposes the reader before finally closes the connection. Each row
                // adds its first column as a string, in the order the provider returns the rows.
                using (System.Data.IDataReader reader = provider.SearchCityTaxStates())
                {
                    while (reader.Read())
                        states.Add(reader.GetString(0));
                }
                return states;
            }
            finally
            {
                provider.CloseConnection();
            }
        }

        public CityTaxInfo GetCityTaxByID(long cityTaxID)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            try
            {
                // CBO.FillObject gives null when the reader has no row, so an unknown ID returns
                // null.
                return CBO.FillObject<CityTaxInfo>(provider.GetCityTaxByID(cityTaxID));
            }
            finally
            {
                provider.CloseConnection();
            }
        }

        public void UpdateCityTaxInfo(CityTaxInfo cityTax)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            provider.BeginTrans();
            // Set only once Commit has returned, so an exception from the update or from Commit
            // leaves it false and finally rolls back before closing. No catch is needed, and the
            // exception still reaches the caller.
            bool transactionIsComplete = false;
            try
            {
                provider.UpdateCityTaxById(cityTax.CityTaxID, cityTax.State, cityTax.LocalName, cityTax.LocRate, cityTax.SchlRate, cityTax.WhRate,
                    cityTax.W2Name, cityTax.LocalCD, cityTax.ResInd, cityTax.CountyName, cityTax.AdditionalJur, cityTax.Comments);
                provider.Commit();
                transactionIsComplete = true;
            }
            finally
            {
                if (!transactionIsComplete)
                    provider.RollBack();
                provider.CloseConnection();
            }
        }

        /// <summary>
        /// The upload: every record and the comment are replaced from the data file in one
        /// transaction. The comment's text is kept and its LastUpdate becomes the upload's time.
        /// </summary>
        public void UpdateCityTaxInfo(FileStream dataFile)
        {
            // Read before the transaction, since the provider's reads run on the bare connection.
            CityTaxCommentInfo comment = GetCityTaxComment();

            // Nothing is open yet at this point, so a failure while reading the comment needs no
            // rollback.
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            provider.BeginTrans();
            bool transactionIsComplete = false;
            try
            {
                // The deletes and all the inserts share one transaction. A file that fails to read
                // part way rolls back to the old rows and comment, not to a half-loaded table.
                provider.DeleteCityTax();
                provider.DeleteCityTaxComment();
                // The manager reads the file state by state, and each city becomes one row. The
                // using disposes the manager before the comment is written, also when an insert
                // throws.
                using (StateBlockManager manager = new StateBlockManager(dataFile))
                {
                    foreach (StateItem state in manager.States())
                    {
                        foreach (CityItem city in state.Cities())
                        {
                            provider.CreateCityTax(city.State, city.LocalName, city.LocRate, city.SchlRate, city.WhRate, city.W2Name,
                                city.LocalCD, city.ResInd, city.CountyName, city.AdditionalJur, city.Comments);
                        }
                    }
                }
                // On the first upload there is no old comment, so the new row gets a null text.
                // LastUpdate takes the server's local time.
                provider.CreateCityTaxComment(DateTime.Now, comment == null ? null : comment.AdditionComment);
                provider.Commit();
                transactionIsComplete = true;
            }
            finally
            {
                if (!transactionIsComplete)
                    provider.RollBack();
                provider.CloseConnection();
            }
        }

        public void DeleteCityTaxByID(long cityTaxID)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            provider.BeginTrans();
            bool transactionIsComplete = false;
            try
            {
                provider.DeleteCityTaxByID(cityTaxID);
                provider.Commit();
                transactionIsComplete = true;
            }
            finally
            {
                if (!transactionIsComplete)
                    provider.RollBack();
                provider.CloseConnection();
            }
        }

        #endregion

        #region Actions for the comment

        /// <summary>
        /// Null when no data file has been uploaded yet.
        /// </summary>
        public CityTaxCommentInfo GetCityTaxComment()
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            try
            {
                return CBO.FillObject<CityTaxCommentInfo>(provider.SearchCityTaxComment());
            }
            finally
            {
                provider.CloseConnection();
            }
        }

        /// <summary>
        /// Replaces the one comment row; its LastUpdate stays as the upload left it.
        /// </summary>
        public void UpdateCityTaxCommentInfo(CityTaxCommentInfo comment)
        {
            DataProvider provider = DataProvider.Instance();
            provider.OpenConnection();
            provider.BeginTrans();
            bool transactionIsComplete = false;
            try
            {
                // The old row is deleted and a new one created in one transaction, so a failed
                // create rolls back and leaves the previous comment in place.
                provider.DeleteCityTaxComment();
                provider.CreateCityTaxComment(comment.LastUpdate, comment.AdditionComment);
                provider.Commit();
                transactionIsComplete = true;
            }
            finally
            {
                if (!transactionIsComplete)
                    provider.RollBack();
                provider.CloseConnection();
            }
        }

        #endregion
    }
}
