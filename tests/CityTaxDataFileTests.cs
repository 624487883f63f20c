/*
 * Reads TaxDataFile samples with StateBlockManager directly, without the database. States yields
 * each state block with its name and city count, and each StateItem's Cities yields its rows split
 * into named fields. The second test replaces the start tag on the file's second line and expects
 * a FileFormatException carrying the InvalidFormat resource text. StartTag and Resource read that
 * text from the same assembly as StateBlockManager, so the tests follow any change to the strings.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Resources;
using AlreRio.Modules.CityTaxLocator.Components;
using Xunit;

namespace AlreRio.Modules.Tests
{
    /// <summary>
    /// The rules the upload rests on: the data file's state blocks and their three-line city rows,
    /// read as CityTaxLocatorController reads them.
    /// </summary>
    public class CityTaxDataFileTests
    {
        [Fact]
        public void StatesGiveTheirNamesCityCountsAndFields()
        {
            string path = TaxDataFile.Write(TaxDataFile.Sample());
            using (FileStream stream = new FileStream(path, FileMode.Open))
            using (StateBlockManager manager = new StateBlockManager(stream))
            {
                // ToList reads every block here, inside the usings, while the stream is still
                // open.
                List<StateItem> states = manager.States().ToList();

                Assert.Equal(new[] { "OHIO", "PENNSYLVANIA" }, states.Select(s => s.StateName));
                // Ohio has two cities and Pennsylvania three, matching the five rows read below.
                Assert.Equal(new long[] { 2, 3 }, states.Select(s => s.CityCount));

                List<CityItem> cities = states.SelectMany(s => s.Cities()).ToList();
                // Cities come back in file order across both states.
                Assert.Equal(new[] { "AKRON", "ALLIANCE", "PITTSBURGH", "PHILADELPHIA", "PIKE TWP" }, cities.Select(c => c.LocalName));
                // Index 2 is the first Pennsylvania row, after Ohio's two.
                CityItem pittsburgh = cities[2];
                Assert.Equal("PENNSYLVANIA", pittsburgh.State);
                Assert.Equal("1.000", pittsburgh.LocRate);
                Assert.Equal("2.000", pittsburgh.SchlRate);
                Assert.Equal("3.000", pittsburgh.WhRate);
                Assert.Equal("PITTSBURGH CITY", pittsburgh.W2Name);
                Assert.Equal("700102", pittsburgh.LocalCD);
                Assert.Equal("R", pittsburgh.ResInd);
                Assert.Equal("ALLEGHENY", pittsburgh.CountyName);
                Assert.Equal("SCHOOL DISTRICT", pittsburgh.AdditionalJur);
                // A full third line fills ResInd, CountyName, AdditionalJur and Comments in that
                // order.
                Assert.Equal("NONE", pittsburgh.Comments);

                // The last city's third line stops after its local code.
                CityItem shortRow = cities[4];
                Assert.Equal("700999", shortRow.LocalCD);
                Assert.Null(shortRow.ResInd);
                Assert.Null(shortRow.Comments);
            }
        }

        [Fact]
        public void SecondLineWithoutStartTagIsRejected()
        {
            List<string> lines = TaxDataFile.Sample();
            // Changing only the tag on the second line is enough for the manager to refuse the
            // file.
            lines[1] = lines[1].Replace(StartTag, "REGION");
            string path = TaxDataFile.Write(lines);
            using (FileStream stream = new FileStream(path, FileMode.Open))
            using (StateBlockManager manager = new StateBlockManager(stream))
            {
                // The error surfaces while the blocks are enumerated, so ToList sits inside the
                // lambda.
                FileFormatException error = Assert.Throws<FileFormatException>(() => manager.States().ToList());
                Assert.Equal(Resource("InvalidFormat"), error.Message);
            }
        }

        internal static string StartTag
        {
            get { return Resource("StartTag"); }
        }

        private static string Resource(string name)
        {
            // A new ResourceManager on each call reads the named string from the Strings resource
            // of the manager's assembly.
            return new ResourceManager("AlreRio.Modules.Resource.Strings", typeof(StateBlockManager).Assembly).GetString(name);
        }
    }
}
