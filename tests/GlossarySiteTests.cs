/*
 * Uses the running site through SiteBrowser the way a user would: it loads the Glossary view,
 * clicks links and buttons, posts form fields and reads the rendered HTML with regular
 * expressions. Each test instance has a random tag that goes into every term and category name it
 * makes. Terms keeps only tagged names, so data from other tests or runs does not change the
 * results. AddCategory and AddTerm start from the view and leave the browser on the page where
 * they end, while Search, SelectedCategory, OpenEdit and SelectCategory read the current page, so
 * the order of calls matters. One test writes straight to the site database through a LINQ to SQL
 * context.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using AlreRio.Modules.Glossary.Components;
using Xunit;

namespace AlreRio.Modules.Tests
{
    /// <summary>
    /// The Glossary module's jobs, used from the running site (tab 2, module 2) as a browser uses
    /// them. Each test names its terms and categories with a tag of its own, since the tests share
    /// one database.
    /// </summary>
    [Collection("Site")]
    public class GlossarySiteTests
    {
        /// <summary>
        /// View is the module's page; All is the text of the category dropdown option that searches
        /// every category.
        /// </summary>
        private const string View = "/Default.aspx?tabid=2", All = "All categories";
        private readonly SiteFixture mSite;
        private readonly string mTag = "t" + Guid.NewGuid().ToString("N").Substring(0, 6);
        private readonly SiteBrowser mBrowser;

        /// <summary>
        /// xUnit passes in the "Site" collection's shared SiteFixture, which supplies the base URL,
        /// the SQL port and resource strings.
        /// </summary>
        public GlossarySiteTests(SiteFixture site)
        {
            mSite = site;
            mBrowser = new SiteBrowser(site.BaseUrl);
        }

        [Fact]
        public void BrowsesByLetterAndByCategoryFromTheMenu()
        {
            string animals = AddCategory("animals"), plants = AddCategory("plants");
            // "quetzal" is lowercase, so it checks that letter Q finds it and that sorting ignores
            // case: quetzal comes before Quince.
            string quokka = AddTerm("Quokka", "A small wallaby.", animals), quetzal = AddTerm("quetzal", "A bird.", animals);
            string quince = AddTerm("Quince", "A hard fruit.", plants), squash = AddTerm("Squash", "A gourd.", plants), zebu = AddTerm("Zebu", "A humped cattle.", animals, plants);

            // The plain view lists none of these terms until a letter or a category is chosen.
            Assert.Empty(Terms(mBrowser.Get(View)));
            Assert.Equal(new[] { quetzal, quince, quokka }, Terms(mBrowser.Click("Q")));
            Assert.Contains("A small wallaby.", mBrowser.Text);
            // Zebu has two categories but is listed once.
            Assert.Equal(new[] { zebu }, Terms(mBrowser.Click("Z")));
            Assert.Equal(new[] { quetzal, quokka, zebu }, Terms(mBrowser.Click(animals)));
            Assert.Equal(animals, SelectedCategory());
            Assert.Equal(new[] { quince, squash, zebu }, Terms(mBrowser.Click(plants)));
            // "All terms" lists all five tagged terms and clears the category selection.
            Assert.Equal(new[] { quetzal, quince, quokka, squash, zebu }, Terms(mBrowser.Click("All terms")));
            Assert.Equal(All, SelectedCategory());
        }

        [Fact]
        public void SearchesByTextInAllCategoriesAndInOne()
        {
            string fruit = AddCategory("fruit"), greens = AddCategory("greens");
            string kiwi = AddTerm("Kiwi", "A furry brown FRUIT.", fruit), kale = AddTerm("Kale", "A leafy green, not a fruit.", greens);
            string kumquat = AddTerm("Kumquat", "A small orange citrus.", fruit);

            Assert.Equal(new[] { kale, kiwi, kumquat }, Search(mTag, All));
            // "FRUIT" matches "FRUIT" in Kiwi and "fruit" in Kale, but not Kumquat, so search
            // ignores case.
            Assert.Equal(new[] { kale, kiwi }, Search("FRUIT", All));
            // The filter box keeps the search text after the postback.
            Assert.Equal("FRUIT", mBrowser.Form()[mBrowser.Field("mFilterTextBox")]);
            Assert.Equal(new[] { kiwi }, Search("fruit", fruit));
            Assert.Equal(fruit, SelectedCategory());
            Assert.Empty(Search("kumquat", greens));
            // Empty text with a category lists everything in that category.
            Assert.Equal(new[] { kale }, Search("", greens));
        }

        [Fact]
        public void AddsEditsAndDeletesATermWithItsCategories()
        {
            string first = AddCategory("first"), second = AddCategory("second");
            // The term and definition contain markup characters; Terms decodes them and OpenEdit
            // encodes them when matching the HTML.
            string term = AddTerm("Jargon <b>", "Words of a trade & its people.", first, second);

            Assert.Equal(new[] { term }, Search(mTag, All));
            Assert.Contains("Words of a trade & its people.", mBrowser.Text);
            OpenEdit(term);
            Assert.Equal(term, mBrowser.Form()[mBrowser.Field("mTermTextBox")]);
            // CheckBox gives a tuple: Item1 and Item2 are posted as the field name and value, and
            // Item3 is the checked state.
            Assert.True(mBrowser.CheckBox(first).Item3 && mBrowser.CheckBox(second).Item3);

            string changed = "Jargon " + mTag;
            // The test unchecks the second category by posting null for its checkbox.
            mBrowser.Click("Update", Values("mTermTextBox", changed, "mDefinitionTextBox", "Special words.", mBrowser.CheckBox(second).Item1, null));
            // A successful save goes back to the view, whose URL has no ctl parameter.
            Assert.DoesNotContain("ctl=", mBrowser.Url);
            Assert.Equal(new[] { changed }, Search(mTag, All));
            Assert.Contains("Special words.", mBrowser.Text);
            Assert.Empty(Terms(mBrowser.Get(View).Click(second)));
            Assert.Equal(new[] { changed }, Terms(mBrowser.Click(first)));

            OpenEdit(changed);
            Assert.True(mBrowser.CheckBox(first).Item3);
            Assert.False(mBrowser.CheckBox(second).Item3);
            mBrowser.Click("Delete");
            Assert.DoesNotContain("ctl=", mBrowser.Url);
            Assert.Empty(Search(mTag, All));
        }

        [Fact]
        public void RefusesATermWithAnEmptyField()
        {
            string category = AddCategory("checked");
            mBrowser.Get(View).Click("Add Term");
            Assert.Contains("Definition:", mBrowser.Text);
            Assert.DoesNotContain("Please enter a term.", mBrowser.Text);
            Tuple<string, string, bool> box = mBrowser.CheckBox(category);

            // An empty term with a valid definition and a checked category keeps the page on the
            // edit control and shows its message.
            mBrowser.Click("Update", Values("mTermTextBox", "", "mDefinitionTextBox", "A definition.", box.Item1, box.Item2));
            Assert.Contains("Please enter a term.", mBrowser.Text);
            Assert.Contains("ctl=Edit", mBrowser.Url);
            // Each post fills in the field that the previous one left empty and empties another,
            // so a different message is expected each time.
            mBrowser.Click("Update", Values("mTermTextBox", "Nothing " + mTag, "mDefinitionTextBox", ""));
            Assert.Contains("Please enter a definition.", mBrowser.Text);
            Assert.DoesNotContain("Please enter a term.", mBrowser.Text);
            mBrowser.Click("Update", Values("mDefinitionTextBox", "A definition.", box.Item1, null));
            Assert.Contains("Please choose at least one category.", mBrowser.Text);

            mBrowser.Get(View);
            // None of the refused posts stored a term.
            Assert.Empty(Search(mTag, All));
        }

        [Fact]
        public void DoesNotOpenATermOfAnotherModule()
        {
            // Module 7 is not the page's module 2; the term is inserted directly because no page
            // of this module would make it.
            GlossaryInfo foreign = new GlossaryInfo { Term = "Foreign " + mTag, Definition = "Of module 7.", ModuleID = 7, DateTimeStamp = DateTime.Now };
            using (AlreRioDataContext context = SiteDatabase())
            {
                context.GlossaryInfos.InsertOnSubmit(foreign);
                context.SubmitChanges();
            }
            // The edit URL uses the GlossaryID read back after SubmitChanges. The page is expected
            // to go back to the view without showing the term or the edit form.
            mBrowser.Get(View + "&ctl=Edit&mid=2&GlossaryID=" + foreign.GlossaryID);
            Assert.DoesNotContain("ctl=", mBrowser.Url);
            Assert.DoesNotContain(foreign.Term, mBrowser.Html);
            Assert.DoesNotContain("mTermTextBox", mBrowser.Html);
            // The row still has its term and module 7, so the visit changed nothing.
            using (AlreRioDataContext context = SiteDatabase())
                Assert.Equal(7, context.GlossaryInfos.Single(g => g.GlossaryID == foreign.GlossaryID && g.Term == foreign.Term).ModuleID);
        }

        [Fact]
        public void AddsRenamesAndDeletesCategories()
        {
            mBrowser.Get(View).Click("Edit Categories");
            Assert.Contains("<th scope=\"col\">Category</th>", mBrowser.Html);
            mBrowser.Click("Add category");
            Assert.Contains(mSite.Resource("Glossary", "EditCategory", "requiredValidatorCategory.ErrorMessage"), mBrowser.Html);
            // Occurrences of "Select$" in the grid are used as a row count; inserting an empty
            // name must leave that count unchanged.
            int rows = Regex.Matches(mBrowser.Html, "Select\\$").Count;
            Assert.Equal(rows, Regex.Matches(mBrowser.Click("Insert", Values("txtCategoryName", "")).Html, "Select\\$").Count);

            string red = AddCategory("red"), blue = AddCategory("blue"), green = mTag + " green";
            SelectCategory(red).Click("Update", Values("txtCategoryName", green));
            Assert.Contains(">" + green + "<", mBrowser.Html);
            Assert.DoesNotContain(">" + red + "<", mBrowser.Html);
            Assert.Contains(">" + blue + "<", mBrowser.Html);
            // Renaming to an empty name is refused, and green keeps its name.
            SelectCategory(green).Click("Update", Values("txtCategoryName", ""));
            Assert.Contains(">" + green + "<", mBrowser.Html);

            string cobalt = AddTerm("Cobalt", "A blue pigment.", blue);
            mBrowser.Get(View).Click("Edit Categories");
            // Blue is deleted while Cobalt uses it; Cobalt is still found by tag search
            // afterwards.
            SelectCategory(blue).Click("Delete");
            Assert.DoesNotContain(">" + blue + "<", mBrowser.Html);
            Assert.Contains(">" + green + "<", mBrowser.Html);
            Assert.DoesNotContain(blue, mBrowser.Get(View).Text);
            Assert.Contains(green, mBrowser.Text);
            Assert.Equal(new[] { cobalt }, Search(mTag, All));
        }

        [Fact]
        public void ShowsTheTemplatesSavedInSettings()
        {
            mBrowser.Get(View).Click("Settings");
            Assert.Contains("Header template:", mBrowser.Text);
            string header = "<div class=\"hdr\">" + mTag + " Welcome</div>", footer = "<p class=\"ftr\">" + mTag + " Bye</p>";

            // These field ids contain "$" but not "dnn$", so Values still turns them into full
            // names through Field.
            mBrowser.Click("Update", Values("txtHeaderTemplate$txtDesktopHTML", header, "txtFooterTemplate$txtDesktopHTML", footer));
            Assert.DoesNotContain("ctl=", mBrowser.Url);
            string html = mBrowser.Html;
            // The header must come before the search button and the footer after it.
            Assert.True(html.IndexOf(header) >= 0 && html.IndexOf(header) < html.IndexOf("mSearchButton") && html.IndexOf("mSearchButton") < html.IndexOf(footer));
            Assert.Contains(footer, mBrowser.Click("Q").Html);

            mBrowser.Click("Settings");
            Assert.Equal(header, mBrowser.Form()[mBrowser.Field("txtHeaderTemplate$txtDesktopHTML")]);
            Assert.Equal(footer, mBrowser.Form()[mBrowser.Field("txtFooterTemplate$txtDesktopHTML")]);
            // This test made no terms, so once both templates are cleared the tag must appear
            // nowhere on the page.
            mBrowser.Click("Update", Values("txtHeaderTemplate$txtDesktopHTML", "", "txtFooterTemplate$txtDesktopHTML", ""));
            Assert.DoesNotContain(mTag, mBrowser.Html);
        }

        /// <summary>
        /// Form values: pairs of a field (its id, or its full name "dnn$...") and its value.
        /// </summary>
        private Dictionary<string, string> Values(params string[] pairs)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            // Even entries are fields and odd entries their values; a later pair for the same
            // field overwrites an earlier one.
            for (int i = 0; i < pairs.Length; i += 2)
                values[pairs[i].StartsWith("dnn$") ? pairs[i] : mBrowser.Field(pairs[i])] = pairs[i + 1];
            return values;
        }

        private AlreRioDataContext SiteDatabase()
        {
            // Opens a LINQ to SQL context on a new connection to the site's database at the
            // fixture's SQL port; callers dispose it with using.
            return new AlreRioDataContext(new SqlConnection("Server=127.0.0.1," + mSite.SqlPort + ";Database=AlreRio;User ID=sa;Password=sa;"));
        }

        private string AddCategory(string name)
        {
            name = mTag + " " + name;
            // The check below looks for the name as a whole element text in the categories grid.
            mBrowser.Get(View).Click("Edit Categories").Click("Add category").Click("Insert", Values("txtCategoryName", name));
            Assert.Contains(">" + name + "<", mBrowser.Html);
            return name;
        }

        private string AddTerm(string term, string definition, params string[] categories)
        {
            term += " " + mTag;
            mBrowser.Get(View).Click("Add Term");
            Dictionary<string, string> values = Values("mTermTextBox", term, "mDefinitionTextBox", definition);
            foreach (string category in categories)
                values[mBrowser.CheckBox(category).Item1] = mBrowser.CheckBox(category).Item2;
            Assert.DoesNotContain("ctl=", mBrowser.Click("Update", values).Url);
            return term;
        }

        private List<string> Search(string text, string category)
        {
            // The category text is escaped so that characters in it match literally; the option's
            // value is then posted as the dropdown choice.
            Match option = Regex.Match(mBrowser.Html, "<option[^>]*value=\"([^\"]*)\"[^>]*>" + Regex.Escape(category) + "</option>");
            Assert.True(option.Success, "No category " + category);
            return Terms(mBrowser.Click("Search", Values("mFilterTextBox", text, "mCategoryDropDownList", option.Groups[1].Value)));
        }

        private string SelectedCategory()
        {
            // If no option is selected, the failed match gives an empty string.
            return Regex.Match(mBrowser.Html, "<option selected=\"selected\" value=\"[^\"]*\">([^<]*)</option>").Groups[1].Value;
        }

        /// <summary>
        /// The terms of this test (those holding its tag) that the view lists, sorted.
        /// </summary>
        private List<string> Terms(SiteBrowser browser)
        {
            // Reads the bold text of each GlossaryTerm div, decodes HTML entities, keeps names
            // holding this test's tag and sorts them ignoring case.
            return Regex.Matches(browser.Html, "class=\"GlossaryTerm\"><b>(.*?)</b></div>").Cast<Match>().Select(m => HttpUtility.HtmlDecode(m.Groups[1].Value))
                .Where(t => t.Contains(mTag)).OrderBy(t => t, StringComparer.OrdinalIgnoreCase).ToList();
        }

        private void OpenEdit(string term)
        {
            // Singleline lets ".*?" cross line breaks, and because the match is lazy it stops at
            // the first Edit link after the term.
            Match edit = Regex.Match(mBrowser.Html, "<b>" + Regex.Escape(HttpUtility.HtmlEncode(term)) + "</b></div>.*?<a[^>]*href=\"([^\"]*)\"[^>]*>Edit</a>", RegexOptions.Singleline);
            Assert.True(edit.Success, "No edit link for " + term);
            mBrowser.Follow(edit.Groups[1].Value);
        }

        private SiteBrowser SelectCategory(string name)
        {
            // The Select link must be in the cell right before the cell holding exactly this
            // category name.
            Match select = Regex.Match(mBrowser.Html, "<a[^>]*href=\"([^\"]*)\"[^>]*>Select</a></td><td>" + Regex.Escape(name) + "</td>");
            Assert.True(select.Success, "No category " + name + " in the list");
            mBrowser.Follow(select.Groups[1].Value);
            // The edit box must show the chosen name, which confirms the intended row was opened.
            Assert.Equal(name, mBrowser.Form()[mBrowser.Field("txtCategoryName")]);
            return mBrowser;
        }
    }
}
