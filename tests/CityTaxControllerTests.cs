/*
 * Exercises CityTaxLocatorController against the shared database. Each test writes a data file
 * with TaxDataFile, uploads it, then checks counts, searches, reads, edits, deletes and the single
 * comment record through the controller. The Database collection keeps these tests from running in
 * parallel with others in that collection. Upload opens the written file and passes the stream to
 * the controller's stream overload of UpdateCityTaxInfo.
 */
using System;
using System.IO;
using System.Linq;
using AlreRio.Modules.CityTaxLocator.Components;
using Xunit;

namespace AlreRio.Modules.Tests
{
    /// <summary>
    /// City Tax jobs through CityTaxLocatorController, its provider from DataProvider.Instance()
    /// and the City Tax install script's procedures.
    /// </summary>
    [Collection("Database")]
    public class CityTaxControllerTests
    {
        /// <summary>
        /// xUnit builds a new class instance per test, so each fact gets its own controller, while
        /// the records themselves live in the shared database.
        /// </summary>
        private readonly CityTaxLocatorController mController = new CityTaxLocatorController();

        private void Upload(System.Collections.Generic.List<string> lines)
        {
            // The using disposes the stream whether the controller returns or throws, which the
            // format-error test depends on.
            using (FileStream stream = new FileStream(TaxDataFile.Write(lines), FileMode.Open))
                mController.UpdateCityTaxInfo(stream);
        }

        [Fact]
        public void UploadedRecordsAreSearchedEditedAndDeleted()
        {
            // The sample holds five cities in two states, so the count is 5 and the state list has
            // two names.
            Upload(TaxDataFile.Sample());
            Assert.Equal(5, mController.GetCityTaxRecordCount());
            Assert.Equal(new[] { "OHIO", "PENNSYLVANIA" }, mController.SearchStates());

            // The leading space and the lower case still match, so city search trims and ignores
            // case; PIKE TWP and PITTSBURGH share the prefix, PHILADELPHIA does not.
            Assert.Equal(new[] { "PIKE TWP", "PITTSBURGH" }, mController.SearchCityTax("PENNSYLVANIA", " pi", "").Select(c => c.LocalName));
            // The same prefix finds nothing under OHIO, so the state narrows the city search.
            Assert.Empty(mController.SearchCityTax("OHIO", "pi", ""));
            // A trimmed local code wins over state and city: searching OHIO with "ak" still
            // returns only the Pennsylvania row 510101.
            CityTaxInfo philadelphia = mController.SearchCityTax("OHIO", "ak", " 510101 ").Single();
            Assert.Equal("PHILADELPHIA", philadelphia.CountyName);

            CityTaxInfo read = mController.GetCityTaxByID(philadelphia.CityTaxID);
            Assert.Equal("3.928", read.LocRate);
            read.LocRate = "3.800";
            read.Comments = "Lowered";
            // The object overload saves the edited fields, and LocalCD, left untouched, keeps
            // 510101.
            mController.UpdateCityTaxInfo(read);
            CityTaxInfo updated = mController.GetCityTaxByID(philadelphia.CityTaxID);
            Assert.Equal("3.800", updated.LocRate);
            Assert.Equal("Lowered", updated.Comments);
            Assert.Equal("510101", updated.LocalCD);

            mController.DeleteCityTaxByID(philadelphia.CityTaxID);
            // After the delete, lookup by the old ID gives null.
            Assert.Null(mController.GetCityTaxByID(philadelphia.CityTaxID));
            Assert.Equal(4, mController.GetCityTaxRecordCount());

            // A second upload replaces every record.
            Upload(TaxDataFile.Sample());
            // The fresh upload restores the deleted row, back to five.
            Assert.Equal(5, mController.GetCityTaxRecordCount());
        }

        [Fact]
        public void CommentIsKeptAcrossUploadsAndABadFileChangesNothing()
        {
            // One second of slack keeps the check true when the stored LastUpdate is rounded below
            // the clock reading.
            DateTime before = DateTime.Now.AddSeconds(-1);
            Upload(TaxDataFile.Sample());
            CityTaxCommentInfo comment = mController.GetCityTaxComment();
            Assert.True(comment.LastUpdate >= before);

            comment.AdditionComment = "See the county offices.";
            mController.UpdateCityTaxCommentInfo(comment);
            Assert.Equal("See the county offices.", mController.GetCityTaxComment().AdditionComment);
            // Saving the comment text leaves LastUpdate at the value just read.
            Assert.Equal(comment.LastUpdate, mController.GetCityTaxComment().LastUpdate);

            System.Collections.Generic.List<string> lines = TaxDataFile.Sample();
            // A city row is three lines, so dropping the last three lines removes the final city
            // and leaves four records.
            lines.RemoveRange(lines.Count - 3, 3);
            Upload(lines);
            Assert.Equal(4, mController.GetCityTaxRecordCount());
            Assert.Equal("See the county offices.", mController.GetCityTaxComment().AdditionComment);

            // The file is read inside the upload's transaction: the deletes before the format
            // error are rolled back.
            lines[1] = "NO HEADER";
            Assert.Throws<FileFormatException>(() => Upload(lines));
            // The count is still 4 and the comment row still exists, so nothing from the failed
            // upload stayed.
            Assert.Equal(4, mController.GetCityTaxRecordCount());
            Assert.NotNull(mController.GetCityTaxComment());
        }
    }
}
