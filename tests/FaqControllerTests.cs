/*
 * Drives FAQController against a database shared with the rest of the "Database" collection,
 * through the NewCategory and NewFaq helpers. Each test creates its categories and FAQs, then
 * reads, searches, updates and deletes them and asserts on what comes back. Categories get a
 * random name suffix, and FAQs are kept apart by module id (101, 102, 103). Later calls use the
 * ids of the created objects, so the create calls are expected to set CategoryDefinitionID and
 * FAQID on the objects they are given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreRio.Modules.FAQ.Components;
using Xunit;

namespace AlreRio.Modules.Tests
{
    /// <summary>
    /// FAQ jobs through FAQController, its provider from DataProvider.Instance() and the stored
    /// procedures of the FAQ install script.
    /// </summary>
    [Collection("Database")]
    public class FaqControllerTests
    {
        /// <summary>
        /// xUnit builds a new class instance for every test, so this controller is not carried
        /// between tests; only the database is.
        /// </summary>
        private readonly FAQController mController = new FAQController();

        private FAQCategoryDefinitionInfo NewCategory(string name)
        {
            // Guid format "N" gives 32 hex digits with no dashes, so "Billing" becomes "Billing"
            // followed by six hex digits, and names stay unique across runs.
            FAQCategoryDefinitionInfo category = new FAQCategoryDefinitionInfo { CategoryName = name + Guid.NewGuid().ToString("N").Substring(0, 6) };
            mController.CreateFAQCategoryDefinition(category);
            return category;
        }

        private FAQInfo NewFaq(int moduleId, string question, string answer, params FAQCategoryDefinitionInfo[] categories)
        {
            // The question and the answer are each passed for two constructor parameters; FAQID
            // starts at 0 and is read back after CreateFAQ.
            FAQInfo faq = new FAQInfo(0, question, question, answer, answer, categories.ToList(), moduleId, DateTime.MinValue);
            mController.CreateFAQ(faq);
            return faq;
        }

        [Fact]
        public void FaqIsCreatedFoundUpdatedAndDeleted()
        {
            int moduleId = 101;
            FAQCategoryDefinitionInfo billing = NewCategory("Billing");
            FAQCategoryDefinitionInfo shipping = NewCategory("Shipping");
            FAQInfo refund = NewFaq(moduleId, "How do I get a refund?", "Write to us.", billing, shipping);
            NewFaq(moduleId, "Where is my parcel?", "On its way.", shipping);
            // This FAQ is in module 102, so the empty search below counts 2 for module 101, not 3.
            NewFaq(moduleId + 1, "Refund in another module?", "Not here.", billing);

            FAQInfo read = mController.GetFAQ(refund.FAQID, moduleId);
            Assert.Equal("How do I get a refund?", read.Question);
            // The ids are sorted because the stored order of categories is not relied on; the
            // expected array assumes billing, created first, has the lower id.
            Assert.Equal(new[] { billing.CategoryDefinitionID, shipping.CategoryDefinitionID }, read.Categories.Select(c => c.CategoryDefinitionID).OrderBy(id => id));
            // Reads are scoped by module: the right FAQID under another module gives null.
            Assert.Null(mController.GetFAQ(refund.FAQID, moduleId + 1));

            // "REFUND" matches "refund" in the first question, so search ignores case; "Refund in
            // another module?" is left out because it is in module 102.
            Assert.Equal(new[] { "How do I get a refund?" }, mController.SearchFAQ("REFUND", moduleId).Select(f => f.Question));
            Assert.Equal(2, mController.SearchFAQ("", moduleId).Count);
            Assert.Equal(2, mController.SearchFAQByCatetory(shipping.CategoryDefinitionID, moduleId).Count);
            // "way" matches only "On its way."; the refund FAQ is in shipping too but lacks the
            // word.
            Assert.Equal(new[] { "Where is my parcel?" }, mController.SearchFAQByFilter("way", shipping.CategoryDefinitionID, moduleId).Select(f => f.Question));
            Assert.Empty(mController.SearchFAQByFilter("way", billing.CategoryDefinitionID, moduleId));

            read.Answer = "Write to billing.";
            read.Categories = new List<FAQCategoryDefinitionInfo> { shipping };
            mController.UpdateFAQ(read);
            FAQInfo updated = mController.GetFAQ(refund.FAQID, moduleId);
            Assert.Equal("Write to billing.", updated.Answer);
            Assert.Equal(new[] { shipping.CategoryDefinitionID }, updated.Categories.Select(c => c.CategoryDefinitionID));
            Assert.Empty(mController.SearchFAQByCatetory(billing.CategoryDefinitionID, moduleId));

            // The copy read before the update is stale now: both writes refuse it.
            read.Answer = "Stale.";
            Assert.Throws<ArgumentException>(() => mController.UpdateFAQ(read));
            Assert.Throws<ArgumentException>(() => mController.DeleteFAQ(read));
            // The refused update left the stored answer as it was.
            Assert.Equal("Write to billing.", mController.GetFAQ(refund.FAQID, moduleId).Answer);

            mController.DeleteFAQ(updated);
            Assert.Null(mController.GetFAQ(refund.FAQID, moduleId));
            // Only the parcel FAQ is left in shipping.
            Assert.Single(mController.SearchFAQByCatetory(shipping.CategoryDefinitionID, moduleId));
        }

        [Fact]
        public void CategoriesAreRenamedCheckedForUseAndDeleted()
        {
            FAQCategoryDefinitionInfo used = NewCategory("Used");
            FAQCategoryDefinitionInfo unused = NewCategory("Unused");
            NewFaq(102, "Question?", "Answer.", used);

            unused.CategoryName = "Renamed";
            mController.UpdateFAQCategoryDefinition(unused);
            Assert.Equal("Renamed", mController.GetFAQCategoryDefinition(unused.CategoryDefinitionID).CategoryName);

            // The first category is linked by the FAQ in module 102; the renamed one has no links.
            Assert.True(mController.IsExsitingRefereceCategory(used));
            Assert.False(mController.IsExsitingRefereceCategory(unused));

            mController.DeleteFAQCategoryDefinition(unused);
            mController.DeleteFAQCategoryDefinition(used);
            Assert.Null(mController.GetFAQCategoryDefinition(unused.CategoryDefinitionID));
            Assert.Null(mController.GetFAQCategoryDefinition(used.CategoryDefinitionID));
            Assert.Empty(mController.GetFAQ(mController.SearchFAQ("", 102).Single().FAQID, 102).Categories);
        }

        [Fact]
        public void FailedWriteLeavesNothingBehind()
        {
            FAQCategoryDefinitionInfo category = NewCategory("Rollback");
            // The question row and the first link are written before the missing category fails.
            Assert.ThrowsAny<Exception>(() => NewFaq(103, "Half written?", "No.", category, null));

            // Nothing of the half-written FAQ stays, neither the question row nor its link, so the
            // create is expected to undo all of its writes when one fails.
            Assert.Empty(mController.SearchFAQ("", 103));
            Assert.False(mController.IsExsitingRefereceCategory(category));
        }
    }
}
