/*
 * Drives the running City Tax Locator through SiteBrowser as a browser would: it uploads the
 * module's sample data file, searches, opens details, edits and deletes records, and saves the
 * additional-resources comment and the settings templates. SiteFixture supplies the base URL, the
 * site root the sample is read from and the module's resource strings. Expected page text is built
 * from those resources by Format, so the tests follow resource wording rather than fixed English.
 * Upload goes through the view's add-content action, posts the file with the upload button and
 * waits for the finished message.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace AlreRio.Modules.Tests
{
    /// <summary>
    /// The City Tax Locator's jobs, used from the running site as a browser uses them. Each test
    /// first uploads the sample data file (an upload replaces every record), since the tests share
    /// one database.
    /// </summary>
    [Collection("Site")]
    public class CityTaxSiteTests
    {
        private const string Module = "CityTaxLocator";
        /// <summary>
        /// Every test starts from this page, and the page's URL marks where the browser must return
        /// after an edit.
        /// </summary>
        private const string View = "/Default.aspx?tabid=3";
        private readonly SiteFixture mSite;
        private readonly string mSample;

        public CityTaxSiteTests(SiteFixture site)
        {
            mSite = site;
            // The sample is read from the module's data folder on the site root, so the tests
            // upload exactly the file the site ships.
            mSample = File.ReadAllText(Path.Combine(site.Root, "AlreRio", "Modules", Module, "data", "CityTaxSample.txt"));
        }

        [Fact]
        public void UploadsTheDataFileReplacingEveryRecord()
        {
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            // The sample without its last state block (Pennsylvania, four cities).
            string shorter = mSample.Substring(0, mSample.IndexOf("\n\n", mSample.IndexOf("STATE NAME: OHIO")) + 1);
            Upload(browser, shorter);
            // The shorter file loads seven records.
            Assert.Contains(Format("UploadData", "TotaleRecords.After", 7), browser.Text);

            Upload(browser, mSample);
            string before = Format("UploadData", "TotaleRecords.Prior", 7), loaded = Format("UploadData", "LoadingNewData.Text");
            string after = Format("UploadData", "TotaleRecords.After", 11), finished = Format("UploadData", "Finished.Text");
            int at = browser.Text.IndexOf(before);
            // The second upload's page must report the prior 7, the loading message, the new total
            // 11 and the finished message in that order; the page text is the failure message.
            Assert.True(at >= 0 && at < browser.Text.IndexOf(loaded) && browser.Text.IndexOf(loaded) < browser.Text.IndexOf(after)
                && browser.Text.IndexOf(after) < browser.Text.IndexOf(finished), browser.Text);

            browser.Click("Return to Search");
            // The regex takes every option element on the page, so the state list must be the only
            // list with options, in this order.
            Assert.Equal(new[] { "MICHIGAN", "OHIO", "PENNSYLVANIA" }, Regex.Matches(browser.Html, "<option[^>]*>([^<]*)</option>").Cast<Match>().Select(m => m.Groups[1].Value));
            string prompt = Resource("ViewCityTaxLocator", "Update.Prompt");
            // Only the prompt's text before {0} is compared, followed by today's weekday name, so
            // the date the prompt shows must begin with the day of the week.
            Assert.Contains(prompt.Substring(0, prompt.IndexOf("{0}")) + DateTime.Now.DayOfWeek, browser.Text);
        }

        [Fact]
        public void SearchesByStateAndCityOrByCodeWithMessagesForNoneAndSeveral()
        {
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            Upload(browser, mSample);
            browser.Get(View);

            Search(browser, "OHIO", "cle", "");
            Assert.Equal(new[] { "CLEVELAND", "CLEVELAND HEIGHTS" }, Results(browser));
            // Two matches bring the several-found prompt, filled with the field searched and the
            // term.
            Assert.Contains(Format("ViewCityTaxLocator", "RecordBeFoundMultiple.Prompt", "city", "cle"), browser.Text);

            // A one-letter city is refused: nothing is searched, listed or said.
            Search(browser, "OHIO", "C", "");
            Assert.Empty(Results(browser));
            AssertNoMessage(browser);

            // Exactly one match is listed with no message at all.
            Search(browser, "OHIO", "Columbus", "");
            Assert.Equal(new[] { "COLUMBUS" }, Results(browser));
            AssertNoMessage(browser);

            Search(browser, "MICHIGAN", "cle", "");
            Assert.Empty(Results(browser));
            // Cleveland exists only in Ohio, so under MICHIGAN the not-found prompt appears.
            Assert.Contains(Format("ViewCityTaxLocator", "RecordNotBeFound.Prompt", "city", "cle"), browser.Text);

            Search(browser, "MICHIGAN", "gr", "");
            Assert.Equal(new[] { "GRAND RAPIDS" }, Results(browser));

            // A local code is searched in every state, whatever the state and city say.
            Search(browser, "OHIO", "", "510101");
            // Two PHILADELPHIA rows share 510101, the resident and nonresident rates opened in the
            // detail test.
            Assert.Equal(new[] { "PHILADELPHIA", "PHILADELPHIA" }, Results(browser));
            Assert.Contains(Format("ViewCityTaxLocator", "RecordBeFoundMultiple.Prompt", "local code", "510101"), browser.Text);

            Search(browser, "MICHIGAN", "de", " 3916014 ");
            // The code is trimmed and matched even though MICHIGAN and "de" match nothing.
            Assert.Equal(new[] { "CLEVELAND HEIGHTS" }, Results(browser));
            AssertNoMessage(browser);

            Search(browser, "OHIO", "", "000000");
            Assert.Empty(Results(browser));
            Assert.Contains(Format("ViewCityTaxLocator", "RecordNotBeFound.Prompt", "local code", "000000"), browser.Text);
        }

        [Fact]
        public void OpensARecordsDetail()
        {
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            Upload(browser, mSample);
            browser.Get(View);
            Search(browser, "OHIO", "col", "");
            // Clicking the result's link text opens its detail page.
            browser.Click("COLUMBUS");
            Assert.Contains("ctl=ViewDetail", browser.Url);
            foreach (string value in new[] { "OHIO", "FRANKLIN", "3918000", "2.500", "COLUMBUS CITY", "CREDIT 100% UP TO 2.500" })
                Assert.Contains(value, browser.Text);
            Assert.Contains(browser.Links(), l => SiteBrowser.LinkText(l) == "Edit");

            browser.Click("Back to Search");
            Search(browser, "PENNSYLVANIA", "", "510101");
            // ToList takes every href from the results page before the first Follow moves the
            // browser on.
            string[] pages = DetailLinks(browser).Select(l => l.Groups["href"].Value).ToList().Select(href => browser.Follow(href).Text).ToArray();
            Assert.Equal(2, pages.Length);
            Assert.Single(pages, p => p.Contains("NONRESIDENT RATE") && p.Contains("3.499") && !p.Contains("3.928"));
            // The leading space keeps " RESIDENT RATE" from matching inside NONRESIDENT RATE, and
            // each page shows only its own rate.
            Assert.Single(pages, p => p.Contains(" RESIDENT RATE") && p.Contains("3.928") && !p.Contains("3.499"));
        }

        [Fact]
        public void EditsAndDeletesARecord()
        {
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            Upload(browser, mSample);
            browser.Get(View);
            Search(browser, "PENNSYLVANIA", "pitt", "");
            // Click returns the browser, so the detail and edit clicks chain.
            browser.Click("PITTSBURGH").Click("Edit");
            // Field gives the control's posted name and Form its current value, so the editor
            // opens with the stored values.
            Assert.Equal("1.000", browser.Form()[browser.Field("mLocRateTextBox")]);
            Assert.Equal("ALLEGHENY", browser.Form()[browser.Field("mCountyNameTextBox")]);
            // Only these two fields are overridden; the rest post with the values the form already
            // holds.
            browser.Click("Update", new Dictionary<string, string>
            {
                { browser.Field("mLocRateTextBox"), "1.250" },
                { browser.Field("mCommentsTextBox"), "Rate checked in March" }
            });
            Assert.Contains("tabid=3", browser.Url);
            // After the update the browser is back on the plain view, the tab with no ctl key.
            Assert.DoesNotContain("ctl=", browser.Url);

            Search(browser, "PENNSYLVANIA", "pitt", "");
            Assert.Equal(new[] { "PITTSBURGH" }, Results(browser));
            Assert.Contains("1.250", browser.Text);
            Assert.Contains("Rate checked in March", browser.Text);
            // The county, not posted, keeps its stored value.
            Assert.Contains("ALLEGHENY", browser.Text);

            browser.Click("PITTSBURGH").Click("Edit").Click("Delete");
            Search(browser, "PENNSYLVANIA", "pitt", "");
            Assert.Empty(Results(browser));
            Assert.Contains(Format("ViewCityTaxLocator", "RecordNotBeFound.Prompt", "city", "pitt"), browser.Text);
            // With Pittsburgh gone, the code search still lists both 510101 rows, whatever city
            // "p" matches.
            Search(browser, "PENNSYLVANIA", "p", "510101");
            Assert.Equal(2, Results(browser).Count);
        }

        [Fact]
        public void ChangesTheAdditionalResourcesCommentInPlace()
        {
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            Upload(browser, mSample);
            browser.Get(View);
            // The editor's tool tips come from the view's resources.
            Assert.Contains("title=\"" + Resource("ViewCityTaxLocator", "cmdJustifyLeft.Text") + "\"", browser.Html);

            // A random suffix makes this run's comment unique, so a comment saved earlier can't
            // pass the checks; the bold tag must come back unescaped.
            string comment = "Ask the <b>county office</b> " + Guid.NewGuid().ToString("N").Substring(0, 6);
            string editor = browser.Field("lblContent");
            // The editor's value and its $save button are posted to the current page, which is how
            // the in-place editor saves.
            browser.Post("", "", new Dictionary<string, string> { { editor, comment }, { editor + "$save", "Save" } });
            Assert.Contains(comment, browser.Html);
            // A fresh request proves the comment was stored, not only echoed by the postback.
            browser.Get(View);
            Assert.Contains(comment, browser.Html);

            // A new upload keeps the comment.
            Upload(browser, mSample);
            browser.Get(View);
            Assert.Contains(comment, browser.Html);
        }

        [Fact]
        public void SavesTemplatesInSettingsAndShowsThemOnTheView()
        {
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            browser.Get(View).Click("Settings");
            // Each template is edited through the text field of its own HTML editor control.
            string header = browser.Field("txtHeaderTemplate$txtDesktopHTML"), footer = browser.Field("txtFooterTemplate$txtDesktopHTML");
            string tag = Guid.NewGuid().ToString("N").Substring(0, 6);
            browser.Click("Update", new Dictionary<string, string> { { header, "<p>Header " + tag + "</p>" }, { footer, "<i>Footer " + tag + "</i>" } });
            Assert.Contains("<p>Header " + tag + "</p>", browser.Html);
            Assert.Contains("<i>Footer " + tag + "</i>", browser.Html);
            Assert.True(browser.Html.IndexOf("Header " + tag) < browser.Html.IndexOf("mSearchButton"));
            // The header renders before the search button and the footer after it.
            Assert.True(browser.Html.IndexOf("Footer " + tag) > browser.Html.IndexOf("mSearchButton"));

            browser.Click("Settings");
            // Settings reopen with the saved header.
            Assert.Equal("<p>Header " + tag + "</p>", browser.Form()[header]);

            // Empty templates give the ones the view's resources hold.
            browser.Click("Update", new Dictionary<string, string> { { header, "" }, { footer, "" } });
            Assert.DoesNotContain("Header " + tag, browser.Html);
            Assert.Contains(Resource("ViewCityTaxLocator", "HeaderTemplate.Text"), browser.Html);
            Assert.Contains(Resource("ViewCityTaxLocator", "FooterTemplate.Text"), browser.Html);
        }

        private string Resource(string control, string key)
        {
            return mSite.Resource(Module, control, key);
        }

        /// <summary>
        /// A resource string formatted and as the page's text shows it (tags taken out).
        /// </summary>
        private string Format(string control, string key, params object[] values)
        {
            // Tags become spaces before trimming, so "<b>7</b> left" becomes "7  left", matching
            // how the page text reads.
            return Regex.Replace(string.Format(Resource(control, key), values), "<[^>]+>", " ").Trim();
        }

        private void Upload(SiteBrowser browser, string content)
        {
            // The add-content action's link text comes from the view's resources, so the upload
            // form is found under whatever wording they hold.
            browser.Get(View).Click(Resource("ViewCityTaxLocator", "AddContent.Action"));
            // The content is posted as a file named CityTax.txt together with the upload button's
            // name.
            browser.PostFile(browser.Field("mDataFile"), "CityTax.txt", content, browser.Field("mUpdateFileButton"));
            // Every caller relies on this check that the upload finished before going on.
            Assert.Contains(Format("UploadData", "Finished.Text"), browser.Text);
        }

        /// <summary>
        /// Fills the search form and presses the image button.
        /// </summary>
        private static void Search(SiteBrowser browser, string state, string city, string code)
        {
            // An image button posts its click point as name.x and name.y, which is how the server
            // sees it pressed.
            string button = browser.Field("mSearchButton");
            browser.Post("", "", new Dictionary<string, string>
            {
                { browser.Field("mStateDropDown"), state },
                { browser.Field("mCityTextBox"), city },
                { browser.Field("mCodeTextBox"), code },
                { button + ".x", "5" },
                { button + ".y", "5" }
            });
        }

        /// <summary>
        /// The local names of the results, each a link to its detail.
        /// </summary>
        private static List<string> Results(SiteBrowser browser)
        {
            return DetailLinks(browser).Select(SiteBrowser.LinkText).ToList();
        }

        private static IEnumerable<Match> DetailLinks(SiteBrowser browser)
        {
            // Result links are told apart from other links by ctl=ViewDetail in their href.
            return browser.Links().Where(l => l.Groups["href"].Value.Contains("ctl=ViewDetail"));
        }

        private void AssertNoMessage(SiteBrowser browser)
        {
            // The test takes the absence of CityTaxMessage anywhere in the HTML to mean no message
            // was shown.
            Assert.DoesNotContain("CityTaxMessage", browser.Html);
        }
    }
}
