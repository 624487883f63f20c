/*
 * Drives the FAQ module through the running site with a SiteBrowser, as a visitor and editor
 * would, and checks the HTML that comes back. Each test builds its own categories and FAQs through
 * the helper methods at the bottom. AddCategory and AddFaq always start from the view page, so
 * they can be called at any point. Search, Questions, OpenEdit, SelectCategory and DeleteLink read
 * the current page with regular expressions, so they only work on the page the browser is showing
 * at the time. The random tag keeps each test's data apart from data other tests leave in the
 * shared site.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace AlreRio.Modules.Tests
{
    /// <summary>
    /// The FAQ module's jobs, used from the running site as a browser uses them. Each test names
    /// its own FAQs and categories with a tag of its own, since the tests share one database.
    /// </summary>
    [Collection("Site")]
    public class SiteFaqTests
    {
        /// <summary>
        /// The view page of the FAQ module under test. Every helper returns here before it
        /// navigates.
        /// </summary>
        private const string View = "/Default.aspx?tabid=1";
        private readonly SiteFixture mSite;
        /// <summary>
        /// The tag is six hex characters from a new GUID. xUnit creates a new instance for each
        /// test, so each test gets its own tag. Every name a test creates starts with it, so a
        /// search by tag finds only that test's FAQs.
        /// </summary>
        private readonly string mTag = "t" + Guid.NewGuid().ToString("N").Substring(0, 6);

        /// <summary>
        /// The fixture comes from the "Site" collection, so all tests in that collection share one
        /// running site and one database.
        /// </summary>
        public SiteFaqTests(SiteFixture site)
        {
            mSite = site;
        }

        [Fact]
        public void BrowsesPageByPageAndByCategoryFromTheMenu()
        {
            // The page size comes from the module's resource rather than a literal, so the test
            // follows whatever the site is set to.
            int pageSize = int.Parse(mSite.Resource("FAQ", "ViewFAQ", "Record.Count"));
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            string category = mTag + " paging";
            AddCategory(browser, category);
            // Creates two more questions than fit on a page, so the category's list spans exactly
            // two pages. With a page size of 10 there are 12 questions: page one shows 01 to 10
            // and page two shows 11 and 12. The two-digit numbers keep text order equal to
            // creation order.
            List<string> questions = Enumerable.Range(1, pageSize + 2).Select(i => mTag + " question " + i.ToString("00")).ToList();
            foreach (string question in questions)
                AddFaq(browser, question, "An answer.", category);

            browser.Get(View);
            // The unfiltered view also holds other tests' FAQs, so only the count and the paging
            // link are checked here, not the questions themselves.
            Assert.Equal(pageSize, Questions(browser).Count);
            Assert.Contains(browser.Links(), l => SiteBrowser.LinkText(l) == "Next >");

            // Clicking the category's link in the menu filters the list to this test's questions
            // only.
            browser.Click(category);
            Assert.Equal(questions.Take(pageSize), Questions(browser));
            Assert.DoesNotContain(browser.Links(), l => SiteBrowser.LinkText(l) == "< Previous");
            // The second FAQ module (tab 4), opened in another window, keeps its own list.
            Assert.DoesNotContain(questions[0], Questions(new SiteBrowser(mSite.BaseUrl, browser).Get("/Default.aspx?tabid=4")));
            // The second page holds just the two extra questions and has no further Next link.
            browser.Click("Next >");
            Assert.Equal(questions.Skip(pageSize), Questions(browser));
            Assert.DoesNotContain(browser.Links(), l => SiteBrowser.LinkText(l) == "Next >");
            browser.Click("< Previous");
            Assert.Equal(questions.Take(pageSize), Questions(browser));

            // Choosing "All" drops the category filter but keeps paging, so the list is again one
            // full page.
            browser.Click("All");
            Assert.Equal(pageSize, Questions(browser).Count);
        }

        [Fact]
        public void SearchesByTextInAllCategoriesAndInOne()
        {
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            string fruit = mTag + " fruit", vegetables = mTag + " vegetables";
            AddCategory(browser, fruit);
            AddCategory(browser, vegetables);
            string apples = mTag + " Where do apples grow?", carrots = mTag + " Where do carrots grow?", pears = mTag + " Are pears sweet?";
            AddFaq(browser, apples, "On trees, picked in autumn.", fruit);
            AddFaq(browser, carrots, "In the soil, pulled in AUTUMN.", vegetables);
            AddFaq(browser, pears, "Yes.", fruit);

            // The text "where" matches the apples and carrots questions but not the pears
            // question.
            Search(browser, mTag + " where", "All");
            Assert.Equal(new[] { apples, carrots }, Questions(browser));
            // "Autumn" matches only the answers, which spell it "autumn" and "AUTUMN", so the
            // search reaches answer text and ignores case. Other tests' FAQs may also match, so
            // the results are narrowed to this test's tag before comparing.
            Search(browser, "Autumn", "All");
            Assert.Equal(new[] { apples, carrots }, Questions(browser).Where(q => q.StartsWith(mTag)));
            Search(browser, mTag, fruit);
            Assert.Equal(new[] { apples, pears }, Questions(browser));
            // "soil" appears only in a vegetables answer, so searching within fruit must find
            // nothing.
            Search(browser, "soil", fruit);
            Assert.Empty(Questions(browser));
            Search(browser, "soil", vegetables);
            Assert.Equal(new[] { carrots }, Questions(browser));
        }

        [Fact]
        public void AddsEditsAndDeletesAnFaqWithItsCategories()
        {
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            string first = mTag + " first", second = mTag + " second";
            AddCategory(browser, first);
            AddCategory(browser, second);
            string question = mTag + " How do I <b>return</b> goods?";
            AddFaq(browser, question, "Send them back within 30 days.", first, second);

            Search(browser, mTag, "All");
            Assert.Equal(new[] { question }, Questions(browser));
            Assert.Contains("Send them back within 30 days.", browser.Text);
            OpenEdit(browser, question);
            // The edit form must come back holding the stored question, and both category boxes
            // ticked. CheckBox's Item3 is read here as the ticked state.
            Assert.Equal(question, browser.Form()[browser.Field("mQuestionTextBox")]);
            Assert.True(browser.CheckBox(first).Item3 && browser.CheckBox(second).Item3);

            string changed = mTag + " How do I return goods bought online?";
            // Posts the new question and answer, and sends null for the second category's box. The
            // checks that follow expect that box to be saved unticked.
            browser.Click("Update", new Dictionary<string, string>
            {
                { browser.Field("mQuestionTextBox"), changed },
                { browser.Field("mAnswerTextBox"), "Within 14 days." },
                { browser.CheckBox(second).Item1, null }
            });
            // A URL without "ctl=" means the save returned to the view instead of staying on the
            // edit page.
            Assert.DoesNotContain("ctl=", browser.Url);
            Search(browser, mTag, "All");
            Assert.Equal(new[] { changed }, Questions(browser));
            Assert.Contains("Within 14 days.", browser.Text);
            // The FAQ must now be absent from the second category and still listed under the
            // first.
            browser.Get(View).Click(second);
            Assert.DoesNotContain(changed, Questions(browser));
            browser.Click(first);
            Assert.Contains(changed, Questions(browser));

            OpenEdit(browser, changed);
            Assert.True(browser.CheckBox(first).Item3);
            Assert.False(browser.CheckBox(second).Item3);
            // Deleting from the edit page must remove the FAQ, so a search by the tag afterwards
            // finds nothing.
            browser.Click("Delete");
            Search(browser, mTag, "All");
            Assert.Empty(Questions(browser));
        }

        [Fact]
        public void RefusesAnFaqWithAnEmptyField()
        {
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            string category = mTag + " checked";
            AddCategory(browser, category);
            browser.Get(View).Click("Add FAQ");
            // The required-field message must not appear before anything has been submitted.
            Assert.DoesNotContain("Please enter the question.", browser.Text);
            string box = browser.CheckBox(category).Item1, value = browser.CheckBox(category).Item2;
            string question = browser.Field("mQuestionTextBox"), answer = browser.Field("mAnswerTextBox");

            // The question left as the page gives it, as a visitor leaves it blank.
            browser.Click("Update", new Dictionary<string, string> { { answer, "An answer." }, { box, value } });
            Assert.Contains("Please enter the question.", browser.Text);
            // A refused save stays on the edit page, so the following Update clicks post the same
            // form again.
            Assert.Contains("ctl=Edit", browser.Url);
            // The question is now given and the answer is blanked. Only the answer message should
            // show.
            browser.Click("Update", new Dictionary<string, string> { { question, mTag + " no answer" }, { answer, "" } });
            Assert.Contains("Please enter the answer.", browser.Text);
            Assert.DoesNotContain("Please enter the question.", browser.Text);
            // Both text fields are filled, but the category box is sent as null, leaving no
            // category chosen.
            browser.Click("Update", new Dictionary<string, string> { { answer, "An answer." }, { box, null } });
            Assert.Contains("Please choose at least one category.", browser.Text);

            // None of the three refused posts may have stored an FAQ.
            Search(browser.Get(View), mTag, "All");
            Assert.Empty(Questions(browser));
        }

        [Fact]
        public void AddsRenamesAndDeletesCategoriesAndKeepsOneInUse()
        {
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            string red = mTag + " red", blue = mTag + " blue", green = mTag + " green", used = mTag + " used";
            browser.Get(View).Click("Categories").Click("Add Category");
            // The empty-name message from the resource must already be in the page, ready for the
            // validator.
            Assert.Contains(mSite.Resource("FAQ", "EditCategory", "requiredValidatorCategory.ErrorMessage"), browser.Html);
            // Counts the rows' "Select$" postback targets before and after inserting an empty
            // name. Equal counts mean no row was added.
            int rows = Regex.Matches(browser.Html, "Select\\$").Count;
            browser.Click("Insert", new Dictionary<string, string> { { browser.Field("txtCategoryName"), "" } });
            Assert.Equal(rows, Regex.Matches(browser.Html, "Select\\$").Count);

            AddCategory(browser, red);
            AddCategory(browser, blue);
            // Renames red to green. The checks that follow confirm the old name is gone and blue
            // is untouched.
            SelectCategory(browser, red).Click("Update", new Dictionary<string, string> { { browser.Field("txtCategoryName"), green } });
            Assert.Contains(">" + green + "<", browser.Html);
            Assert.DoesNotContain(">" + red + "<", browser.Html);
            Assert.Contains(">" + blue + "<", browser.Html);

            SelectCategory(browser, blue);
            // A category no FAQ uses gets a Delete link without a confirm prompt.
            Assert.DoesNotContain("confirm(", DeleteLink(browser).Groups["attributes"].Value);
            browser.Click("Delete");
            Assert.DoesNotContain(">" + blue + "<", browser.Html);
            Assert.Contains(">" + green + "<", browser.Html);

            AddCategory(browser, used);
            AddFaq(browser, mTag + " in use", "Yes.", used);
            browser.Get(View).Click("Categories");
            SelectCategory(browser, used);
            string prompt = mSite.Resource("FAQ", "EditCategory", "RefereceCategoryPromptMessage.Text");
            // A category in use gets the resource's prompt inside a confirm call. The attribute
            // text is HTML-encoded in the page, so it is decoded before comparing.
            Assert.Contains("confirm('" + prompt + "')", HttpUtility.HtmlDecode(DeleteLink(browser).Groups["attributes"].Value));
            // The browser runs no script, so Delete is posted without answering the prompt. The
            // category and its FAQ must both survive.
            browser.Click("Delete");
            Assert.Contains(">" + used + "<", browser.Html);
            browser.Get(View).Click(used);
            Assert.Equal(new[] { mTag + " in use" }, Questions(browser));
        }

        [Fact]
        public void ShowsTheTemplatesSavedInSettings()
        {
            SiteBrowser browser = new SiteBrowser(mSite.BaseUrl);
            browser.Get(View).Click("Settings");
            // The form field names of the header and footer template editors on the settings page.
            string header = browser.Field("txtHeaderTemplate$txtDesktopHTML"), footer = browser.Field("txtFooterTemplate$txtDesktopHTML");
            // The settings page must show its Update button before the test posts to it.
            Assert.Contains("id=\"dnn_cmdUpdate\"", browser.Html);
            string headerHtml = "<div class=\"hdr\">" + mTag + " Welcome</div>", footerHtml = "<p class=\"ftr\">" + mTag + " Bye</p>";

            browser.Click("Update", new Dictionary<string, string> { { header, headerHtml }, { footer, footerHtml } });
            Assert.DoesNotContain("ctl=", browser.Url);
            Assert.Contains(headerHtml, browser.Html);
            Assert.Contains(footerHtml, browser.Html);
            // The header must come before the search button, and the search button before the
            // footer, in the rendered view.
            Assert.True(browser.Html.IndexOf(headerHtml) < browser.Html.IndexOf("mSearchButton") && browser.Html.IndexOf("mSearchButton") < browser.Html.IndexOf(footerHtml));

            // Reopening Settings must show the saved templates unchanged in their fields.
            browser.Click("Settings");
            Assert.Equal(headerHtml, browser.Form()[header]);
            Assert.Equal(footerHtml, browser.Form()[footer]);
            // Cancel with an edited header must leave the saved header in place.
            browser.Click("Cancel", new Dictionary<string, string> { { header, "<b>not saved</b>" } });
            Assert.Contains(headerHtml, browser.Html);
            Assert.DoesNotContain("not saved", browser.Html);
        }

        private static void AddCategory(SiteBrowser browser, string name)
        {
            // Opens the category list from the view each time, so it works whatever page the
            // browser was on.
            browser.Get(View).Click("Categories").Click("Add Category");
            browser.Click("Insert", new Dictionary<string, string> { { browser.Field("txtCategoryName"), name } });
            // The list shows names HTML-encoded, so the name is encoded before searching the page
            // for it.
            Assert.Contains(">" + HttpUtility.HtmlEncode(name) + "<", browser.Html);
        }

        private static void AddFaq(SiteBrowser browser, string question, string answer, params string[] categories)
        {
            browser.Get(View).Click("Add FAQ");
            Dictionary<string, string> values = new Dictionary<string, string>
            {
                { browser.Field("mQuestionTextBox"), question },
                { browser.Field("mAnswerTextBox"), answer }
            };
            // Ticks each named category by posting its checkbox value under its field name.
            foreach (string category in categories)
                values[browser.CheckBox(category).Item1] = browser.CheckBox(category).Item2;
            browser.Click("Update", values);
            // A save that fails validation stays on the edit page, so this catches a refused FAQ
            // at once.
            Assert.DoesNotContain("ctl=", browser.Url);
        }

        private static void Search(SiteBrowser browser, string text, string category)
        {
            string list = browser.Field("mCategoryDropDownList");
            // Finds the dropdown option by its visible, HTML-encoded text and posts the option's
            // value. The assertion names the missing category if there is none.
            Match option = Regex.Match(browser.Html, "<option[^>]*value=\"([^\"]*)\"[^>]*>" + Regex.Escape(HttpUtility.HtmlEncode(category)) + "</option>");
            Assert.True(option.Success, "No category " + category);
            browser.Click("Search", new Dictionary<string, string> { { browser.Field("mFilterTextBox"), text }, { list, option.Groups[1].Value } });
        }

        /// <summary>
        /// The questions the view lists, in order.
        /// </summary>
        private static List<string> Questions(SiteBrowser browser)
        {
            // Singleline lets a question that spans lines match. The lazy group stops at the first
            // closing div, so each match is one question, in page order.
            return Regex.Matches(browser.Html, "class=\"FAQQuestion\"><b>Q:</b> (.*?)</div>", RegexOptions.Singleline).Cast<Match>()
                .Select(m => m.Groups[1].Value).ToList();
        }

        private static void OpenEdit(SiteBrowser browser, string question)
        {
            // The lazy gap takes the first Edit link after the question's text, which is the link
            // belonging to that question. The question is matched exactly as given, without
            // HTML-encoding.
            Match edit = Regex.Match(browser.Html, "<b>Q:</b> " + Regex.Escape(question) + "</div>.*?<a[^>]*href=\"([^\"]*)\"[^>]*>Edit</a>", RegexOptions.Singleline);
            Assert.True(edit.Success, "No edit link for " + question);
            browser.Follow(edit.Groups[1].Value);
        }

        private static SiteBrowser SelectCategory(SiteBrowser browser, string name)
        {
            // In the category list, the Edit link sits in the cell just before the cell holding
            // the encoded name.
            Match select = Regex.Match(browser.Html, "<a[^>]*href=\"([^\"]*)\"[^>]*>Edit</a></td><td>" + Regex.Escape(HttpUtility.HtmlEncode(name)) + "</td>");
            Assert.True(select.Success, "No category " + name + " in the list");
            browser.Follow(select.Groups[1].Value);
            // Confirms that the followed link opened the edit form for this category.
            Assert.Equal(name, browser.Form()[browser.Field("txtCategoryName")]);
            return browser;
        }

        private static Match DeleteLink(SiteBrowser browser)
        {
            // Single fails the test if the page has no Delete link, or more than one.
            return browser.Links().Single(l => SiteBrowser.LinkText(l) == "Delete");
        }
    }
}
