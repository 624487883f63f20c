/*
 * Declares the data operations for city tax rows and for the separate comment with its upload
 * time, and holds one shared implementation created by reflection. In SqlDataProvider the writes
 * (create, update and delete) run on the base class's DataTransaction, while the searches return
 * readers on its shared DataConnection. Callers reach the implementation only through Instance().
 */
using System;
using System.Data;

namespace AlreRio.Modules.CityTaxLocator.Components
{
    /// <summary>
    /// Abstract data access for the module; the concrete class is chosen at run time through
    /// DotNetNuke's provider reflection under the "data" type.
    /// </summary>
    public abstract class DataProvider : AlreRio.Common.TransDataProvider
    {
        #region Shared/Static Methods

        private static DataProvider objProvider = null;

        /// <summary>
        /// Runs once, before Instance() is first called; an exception from CreateProvider makes
        /// every later use of the type throw TypeInitializationException.
        /// </summary>
        static DataProvider()
        {
            CreateProvider();
        }

        private static void CreateProvider()
        {
            // The cast throws InvalidCastException if the configured data provider type does not
            // derive from this class.
            objProvider = (DataProvider)DotNetNuke.Framework.Reflection.CreateObject("data", "AlreRio.Modules.CityTaxLocator.Components", "");
        }

        /// <summary>
        /// Returns the shared provider instance; every caller gets the same object.
        /// </summary>
        public static DataProvider Instance()
        {
            return objProvider;
        }

        #endregion Shared/Static Methods

        #region CityTax

        public abstract void CreateCityTax(string state, string localName, string locRate, string schlRate, string whRate, string w2Name, string localCD,
            string resInd, string countyName, string additionalJur, string comments);

        public abstract void UpdateCityTaxById(long citytaxid, string state, string localName, string locRate, string schlRate, string whRate, string w2Name, string localCD,
            string resInd, string countyName, string additionalJur, string comments);

        public abstract void DeleteCityTax();

        public abstract void DeleteCityTaxByID(long cityTaxID);

        public abstract IDataReader SearchCityTaxByCity(string state, string city);

        public abstract IDataReader SearchCityTaxByCode(string localCD);

        public abstract IDataReader SearchCityTaxStates();

        public abstract IDataReader GetAllCityTax();

        public abstract IDataReader GetCityTaxByID(long cityTaxID);

        public abstract int SearchCityTaxCount();

        #endregion CityTax

        #region CityTax Comment

        public abstract void CreateCityTaxComment(DateTime lastUpdate, string additionComment);

        public abstract void DeleteCityTaxComment();

        public abstract IDataReader SearchCityTaxComment();

        #endregion CityTax Comment
    }
}
