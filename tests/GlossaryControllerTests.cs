/*
 * Drives GlossaryController against the shared database in the same way as the FAQ tests. Helpers
 * create uniquely named categories and terms, and the tests check listing by letter, by category,
 * by filter text and by both, then update and delete. Terms are kept apart by module id (201,
 * 202), and Terms sorts lists so that the order results come back in does not matter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AlreRio.Modules.Glossary.Components;
using Xunit;

namespace AlreRio.Modules.Tests
{
    /// <summary>
    /// Glossary jobs through GlossaryController, DataManager's LINQ to SQL context on the
    /// provider's connection, and the Glossary install script's tables.
    /// </summary>
    [Collection("Database")]
    public class GlossaryControllerTests
    {
        private readonly GlossaryController mController = new GlossaryController();

        private GlossaryCategoryDefinitionInfo NewCategory(string name)
        {
            GlossaryCategoryDefinitionInfo category = new GlossaryCategoryDefinitionInfo { CategoryName = name + Guid.NewGuid().ToString("N").Substring(0, 6) };
            mController.CreateGlossaryCategoryDefinition(category);
            return category;
        }

        private GlossaryInfo NewTerm(int moduleId, string term, string definition, params GlossaryCategoryDefinitionInfo[] categories)
        {
            // GlossaryID is not set here; the test reads apple.GlossaryID afterwards, so
            // CreateGlossary is expected to fill it in on this object.
            GlossaryInfo glossary = new GlossaryInfo { Term = term, Definition = definition, ModuleID = moduleId, Categories = categories.ToList() };
            mController.CreateGlossary(glossary);
            return glossary;
        }

        private static IEnumerable<string> Terms(IEnumerable<GlossaryInfo> list)
        {
            return list.Select(g => g.Term).OrderBy(t => t);
        }

        [Fact]
        public void TermsAreFiledFoundUpdatedAndDeleted()
        {
            int moduleId = 201;
            GlossaryCategoryDefinitionInfo fruit = NewCategory("Fruit");
            GlossaryCategoryDefinitionInfo red = NewCategory("Red");
            GlossaryInfo apple = NewTerm(moduleId, "Apple", "A red or green fruit.", fruit, red);
            NewTerm(moduleId, "Avocado", "A green fruit with a stone.", fruit);
            NewTerm(moduleId, "Brick", "A red block of clay.", red);
            // Apricot is in module 202, so it must not show in module 201's "a" list or in its
            // count of 3.
            NewTerm(moduleId + 1, "Apricot", "Another module's fruit.", fruit);

            GlossaryInfo read = mController.GetGlossary(apple.GlossaryID);
            Assert.Equal("Apple", read.Term);
            Assert.Equal(new[] { fruit.GlossaryCategoryDefinitionID, red.GlossaryCategoryDefinitionID }, read.Categories.Select(c => c.GlossaryCategoryDefinitionID).OrderBy(id => id));
            // The stamp is only required to fall within the last five minutes.
            Assert.True(read.DateTimeStamp > DateTime.Now.AddMinutes(-5));

            // Lowercase "a" still finds "Apple" and "Avocado", so the letter lookup ignores case.
            Assert.Equal(new[] { "Apple", "Avocado" }, Terms(mController.ListGlossaryByLetter(moduleId, "a")));
            Assert.Equal(new[] { "Apple", "Brick" }, Terms(mController.ListGlossaryByCategory(moduleId, red.GlossaryCategoryDefinitionID)));
            // "RED" matches "red" in the Apple and Brick definitions, but not Avocado's.
            Assert.Equal(new[] { "Apple", "Brick" }, Terms(mController.ListGlossaryByFilter(moduleId, "RED")));
            Assert.Equal(new[] { "Brick" }, Terms(mController.ListGlossaryByFilterAndCategory(moduleId, "clay", red.GlossaryCategoryDefinitionID)));
            // "clay" occurs only in Brick, which is not in the fruit category.
            Assert.Empty(mController.ListGlossaryByFilterAndCategory(moduleId, "clay", fruit.GlossaryCategoryDefinitionID));
            Assert.Equal(3, mController.ListGlossary(moduleId).Count);

            read.Definition = "A fruit of the apple tree.";
            read.Categories = new List<GlossaryCategoryDefinitionInfo> { fruit };
            // The update replaces the category list, so Apple leaves red and only Brick stays
            // there.
            mController.UpdateGlossary(read);
            GlossaryInfo updated = mController.GetGlossary(apple.GlossaryID);
            Assert.Equal("A fruit of the apple tree.", updated.Definition);
            Assert.Equal(new[] { fruit.GlossaryCategoryDefinitionID }, updated.Categories.Select(c => c.GlossaryCategoryDefinitionID));
            Assert.Equal(new[] { "Brick" }, Terms(mController.ListGlossaryByCategory(moduleId, red.GlossaryCategoryDefinitionID)));

            mController.DeleteGlossary(updated);
            Assert.Null(mController.GetGlossary(apple.GlossaryID));
            // After Apple is deleted, Avocado is the only fruit term of this module.
            Assert.Equal(new[] { "Avocado" }, Terms(mController.ListGlossaryByCategory(moduleId, fruit.GlossaryCategoryDefinitionID)));
        }

        [Fact]
        public void CategoriesAreRenamedAndDeletedWithTheirLinks()
        {
            GlossaryCategoryDefinitionInfo category = NewCategory("Colour");
            GlossaryInfo term = NewTerm(202, "Blue", "A colour.", category);

            category.CategoryName = "Colours";
            mController.UpdateGlossaryCategoryDefinition(category);
            Assert.Equal("Colours", mController.GetGlossaryCategoryDefinition(category.GlossaryCategoryDefinitionID).CategoryName);
            // ListGlossaryCategoryDefinition takes no module, so it lists every category.
            Assert.Contains(mController.ListGlossaryCategoryDefinition(), c => c.CategoryName == "Colours");

            // The category is deleted while a term uses it; the term stays, and its link is
            // expected to be gone.
            mController.DeleteGlossaryCategoryDefinition(category);
            Assert.Null(mController.GetGlossaryCategoryDefinition(category.GlossaryCategoryDefinitionID));
            Assert.Empty(mController.GetGlossary(term.GlossaryID).Categories);
        }
    }
}
