using System;
using System.Web.UI.WebControls;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using AlreRio.Modules.FAQ.Components;
namespace AlreRio.Modules.FAQ
{
	/// <summary>
	/// Edit control for one entry. The IActionable part adds menu links for adding content and
	/// editing categories.
	/// </summary>
	public class EditFAQ : DotNetNuke.Entities.Modules.PortalModuleBase, DotNetNuke.Entities.Modules.IActionable
	{
		protected System.Web.UI.UserControl lblQuestion;
		protected TextBox mQuestionTextBox;
		protected Label mQuestionValidator;
		protected System.Web.UI.UserControl lblAnswer;
		protected TextBox mAnswerTextBox;
		protected Label mAnswerValidator;
		protected System.Web.UI.UserControl lblCategory;
		protected CheckBoxList mCategoryCheckBoxs;
		protected Label mCategoryValidator;
		protected LinkButton cmdUpdate;
		protected LinkButton cmdDelete;
		protected LinkButton cmdCancel;
		
		readonly FAQController _controller = new FAQController();
		
		private void PopulateCategories()
		{
			mCategoryCheckBoxs.Items.Clear();
			foreach (FAQCategoryDefinitionInfo objCategoryDefinition in _controller.GetAllFAQCategoryDefinitions())
			{
				mCategoryCheckBoxs.Items.Add(new ListItem(objCategoryDefinition.CategoryName, objCategoryDefinition.CategoryDefinitionID.ToString()));
			}
		}
		
		/// <summary>
		/// Kept in ViewState so the id survives postbacks. Zero means a new entry is being created.
		/// </summary>
		private long FAQID {
			get {
				if (ViewState["FAQID"] != null) {
					return Convert.ToInt64(ViewState["FAQID"]);
				} else {
					return 0;
				}
			}
			set { ViewState["FAQID"] = value; }
		}
		
		protected void Page_Load(object sender, EventArgs e)
		{
			try {
				//Populate the list of categories
				if (!(Page.IsPostBack)) {
					PopulateCategories();
					
					if (Request.Params["FAQID"] != null) {
						// A non-numeric FAQID throws here and goes to ProcessModuleLoadException.
						FAQID = Convert.ToInt64(Request.Params["FAQID"]);
						FAQInfo objFAQ = _controller.GetFAQ(FAQID, ModuleId);
						PopulateFAQ(objFAQ);
					}
				}
				// Runs on every request because FAQID comes back from ViewState. Delete stays
				// hidden for a new entry.
				cmdDelete.Visible = !(FAQID == 0);
			} catch (Exception exc) {
				Exceptions.ProcessModuleLoadException(this, exc);
			}
		}
		
		/// <summary>
		/// Needs PopulateCategories to have run first, because it only ticks items already in the
		/// list. Stored categories with no matching item are skipped.
		/// </summary>
		private void PopulateFAQ(FAQInfo objFAQ)
		{
			//Populate FAQ Categories
			if (objFAQ.FAQCategoryInfo != null)
			{
				foreach (FAQCategoryInfo objCategory in objFAQ.FAQCategoryInfo)
				{
					foreach (ListItem li in mCategoryCheckBoxs.Items)
					{
						if (li.Value == objCategory.CategoryDefinitionID.ToString())
						{
							li.Selected = true;
							break;
						}
					}
				}
			}
			
			mAnswerTextBox.Text = objFAQ.AnswerRichText;
			mQuestionTextBox.Text = objFAQ.QuestionRichText;
		}
		
		protected void cmdCancel_Click(object sender, EventArgs e)
		{
			try {
				Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(TabId), true);
			} catch (Exception exc) {
				Exceptions.ProcessModuleLoadException(this, exc);
			}
		}
		
		private bool ValidateData()
		{
			// Hide all three messages first so one left over from an earlier postback does not
			// stay visible.
			mQuestionValidator.Visible = false;
			mAnswerValidator.Visible = false;
			mCategoryValidator.Visible = false;
			
			// Checks stop at the first failure, so only one message shows at a time.
			// Whitespace-only text passes.
			if (string.IsNullOrEmpty(mQuestionTextBox.Text))
			{
				mQuestionValidator.Visible = true;
				return false;
			}
			
			if (string.IsNullOrEmpty(mAnswerTextBox.Text))
			{
				mAnswerValidator.Visible = true;
				return false;
			}
			
			//Make sure at least one category was selected
			bool selected = false;
			foreach (ListItem li in mCategoryCheckBoxs.Items)
			{
				if (li.Selected)
				{
					selected = true;
					break;
				}
				
			}
			if (!selected)
				mCategoryValidator.Visible = true;
			
			return selected;
		}
		
		protected void cmdUpdate_Click(object sender, EventArgs e)
		{
			if (!ValidateData())
				return;
			
			try {
				FAQInfo objFAQ = new FAQInfo();
				
				// Loads the stored entry so fields this page does not edit keep their values.
				if (FAQID > 0)
					objFAQ = _controller.GetFAQ(FAQID, ModuleId);
				
				objFAQ = SaveFAQ(objFAQ);
				
				// SaveFAQ copies the ViewState id into objFAQ, so this picks update versus create.
				if (objFAQ.FAQID > 0) {
					_controller.UpdateFAQ(objFAQ);
				} else
					_controller.CreateFAQ(objFAQ);
				
				Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(TabId), true);
			} catch (Exception exc) {
				Exceptions.ProcessModuleLoadException(this, exc);
			}
		}
		
		private FAQInfo SaveFAQ(FAQInfo objFAQ)
		{
			// Selected categories are appended to whatever the collection already holds.
			foreach (ListItem li in mCategoryCheckBoxs.Items)
			{
				if (li.Selected)
                    objFAQ.FAQCategoryInfo.Add(new FAQCategoryInfo {CategoryDefinitionID = long.Parse(li.Value)});
			}
			
			objFAQ.ModuleID = ModuleId;
			objFAQ.Answer = mAnswerTextBox.Text;
			// The plain and rich-text fields both get the same text box value.
			objFAQ.AnswerRichText = mAnswerTextBox.Text;
			objFAQ.Question = mQuestionTextBox.Text;
			objFAQ.QuestionRichText = mQuestionTextBox.Text;
			
			// Set last, so the ViewState id replaces any id on the loaded record.
			objFAQ.FAQID = FAQID;
			return objFAQ;
		}
		
		protected void cmdDelete_Click(object sender, EventArgs e)
		{
			try {
				FAQInfo objFAQ = _controller.GetFAQ(FAQID, ModuleId);
				_controller.DeleteFAQ(objFAQ);
				Response.Redirect(DotNetNuke.Common.Globals.NavigateURL(TabId), true);
			} catch (Exception exc) {
				Exceptions.ProcessModuleLoadException(this, exc);
			}
		}
		
		public DotNetNuke.Entities.Modules.Actions.ModuleActionCollection ModuleActions {
			get {
				DotNetNuke.Entities.Modules.Actions.ModuleActionCollection Actions = new DotNetNuke.Entities.Modules.Actions.ModuleActionCollection();
				Actions.Add(GetNextActionID(), Localization.GetString("Content.Action", LocalResourceFile), "AddContent.Action", "", "view.gif", DotNetNuke.Common.Globals.NavigateURL(), false, DotNetNuke.Security.SecurityAccessLevel.Edit, true, false);
				Actions.Add(GetNextActionID(), Localization.GetString("ContentOptions.Action", LocalResourceFile), "AddContent.Action", "", "", EditUrl("EditCategory"), false, DotNetNuke.Security.SecurityAccessLevel.Edit, true, false);
				return Actions;
			}
		}
	}
}
