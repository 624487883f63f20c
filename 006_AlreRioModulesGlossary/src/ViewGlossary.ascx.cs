using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.Security;
using DotNetNuke.Services.Exceptions;
using DotNetNuke.Services.Localization;
using DotNetNuke.UI.Utilities;
using AlreRio.Modules.Glossary.Components;

namespace AlreRio.Modules.Glossary
{
    public class ViewGlossary : PortalModuleBase, IActionable
    {
        #region Controls

        protected PlaceHolder mHeaderSettingPlaceHolder;
        protected LinkButton mlnkGlossary;
        protected Repeater mCategoryList;
        protected Label lblSearchTerm;
        protected TextBox mFilterTextBox;
        protected Label lblIn;
        protected DropDownList mCategoryDropDownList;
        protected LinkButton mSearchButton;
        protected Label lblSelectLetter;
        protected HtmlGenericControl mNavLetter;
        protected Label lblResults;
        protected Repeater mResultList;
        protected PlaceHolder mFooterSettingPlaceHolder;

        #endregion

       #region Private

       private string headerTemplate;
       private string HeaderTemplate
        {
            get
            {
                // Caches even an empty result, so settings and resources are read at most once per
                // control instance.
                if (headerTemplate == null)
                {
                    if (!String.IsNullOrEmpty((string)this.Settings["headertemplate"]))
                        headerTemplate = (string)this.Settings["headertemplate"];
                    else
                        headerTemplate = Localization.GetString("HeaderTemplate.Text", LocalResourceFile);
                }
                return headerTemplate;
            }
           
        }

        private string footerTemplate;
        private string FooterTemplate
        {
            get
            {
                // Unlike the header, an empty cached value is read again on every access.
                if (String.IsNullOrEmpty(footerTemplate))
                {
                    if (!String.IsNullOrEmpty((string)this.Settings["footertemplate"]))
                        footerTemplate = (string)this.Settings["footertemplate"];
                    else
                        footerTemplate = Localization.GetString("FooterTemplate.Text", LocalResourceFile);
                }                
                return footerTemplate;
            }
        }

        private void PopulateTemplate()
        {
            Label lblContent = new Label {Text = HeaderTemplate};
            mHeaderSettingPlaceHolder.Controls.Clear();
            mHeaderSettingPlaceHolder.Controls.Add(lblContent);

            Label lblFooterContent = new Label {Text = FooterTemplate};
            mFooterSettingPlaceHolder.Controls.Clear();
            mFooterSettingPlaceHolder.Controls.Add(lblFooterContent);
        }

        private void PopulateCategoryCombo()
        {
            GlossaryController oc = new GlossaryController();
            var definition = oc.ListGlossaryCategoryDefinition();

            // Value "0" stands for all categories. PopulateGlossaryByFilter and SetIndex rely on
            // it.
            mCategoryDropDownList.Items.Add(new ListItem(Localization.GetString("AllCategory.Text", LocalResourceFile), "0"));
            foreach (var def in definition)
            {
                mCategoryDropDownList.Items.Add(new ListItem(def.CategoryName,
                                                            def.GlossaryCategoryDefinitionID.ToString()));
            }
        }

        private void PopulateCategoryMenu()
        {
            GlossaryController oc = new GlossaryController();
            mCategoryList.DataSource = oc.ListGlossaryCategoryDefinition();
            mCategoryList.DataBind();
        }

        private void PopulateGlossaryByLetter(string letter)
        {
            // Get the Glossary by Letter
            GlossaryController oc = new GlossaryController();
            if (letter == "All")
                mResultList.DataSource = oc.ListGlossaryByLetter(ModuleId, "%");
            else
                mResultList.DataSource = oc.ListGlossaryByLetter(ModuleId, letter);
            mResultList.DataBind();
        }

        private void PopulateGlossaryByCat(long categoryid)
        {
            // Keeps the drop-down in step with the chosen category, so a later search stays inside
            // it.
            SetIndex(mCategoryDropDownList, categoryid);
            GlossaryController oc = new GlossaryController();
            mResultList.DataSource = oc.ListGlossaryByCategory(ModuleId, categoryid);
            mResultList.DataBind();
        }

        private void PopulateLetters()
        {
            mNavLetter.Controls.Clear();
            for (char letter = 'A'; letter <= 'Z'; letter++)
            {
                LinkButton lnkLetter = new LinkButton();
                lnkLetter.Text = letter.ToString();
                lnkLetter.CommandArgument = letter.ToString();
                lnkLetter.Command += letterLinkButton_Command;
                mNavLetter.Controls.Add(lnkLetter);

                // Add | symbol
                Label lblSymbol = new Label();
                lblSymbol.Text = " | ";
                mNavLetter.Controls.Add(lblSymbol);
            }
        }

        /// <summary>
        /// Selects the first item whose value matches. If none matches, it falls back to index 0,
        /// the "all categories" entry.
        /// </summary>
        private void SetIndex(DropDownList dropDownList, long value)
        {
            int index = 0;
            for (int i = 0; i < dropDownList.Items.Count; i++)
            {
                if (dropDownList.Items[i].Value == value.ToString())
                {
                    index = i;
                    break;
                }
            }
            dropDownList.SelectedIndex = index;
        }

        private void PopulateGlossaryByFilter(string filter, long categoryDefinitionId)
        {
            // The box shows the filter as typed, while the query uses the trimmed text.
            mFilterTextBox.Text = filter;
            SetIndex(mCategoryDropDownList, categoryDefinitionId);
            var oc = new GlossaryController();
            var resultInfos = new List<GlossaryInfo>();
            if (categoryDefinitionId == 0)
            {
                // AddRange runs the query here, before binding, rather than during DataBind.
                resultInfos.AddRange(oc.ListGlossaryByFilter(ModuleId, filter.Trim()));
            } else
            {
                resultInfos.AddRange(oc.ListGlossaryByFilterAndCategory(ModuleId, filter.Trim(), categoryDefinitionId));
            }

            mResultList.DataSource = resultInfos;
            mResultList.DataBind();
        }        

        public string GetNavCategoryURL(string category)
        {
            // For example, category "5" gives a link to this tab with Category=5.
            var parameter = new List<string> {"Category=" + category};
            return Globals.NavigateURL(TabId, "", parameter.ToArray());
        }     

        public bool DisplayAudit() 
        {
            var retURL=false;
            // Only the exact setting "Y" turns this on. A missing or differently cased value
            // returns false.
            if ((string)Settings["auditinfo"] == "Y")
            {
                retURL = true;
            }

            return retURL;
        }

        #endregion

        #region Events
        protected void Page_Load(object sender, EventArgs e)
        {
            try
            {   // Populate Letter
                // Dynamic buttons are rebuilt on every request, postbacks included, so a letter
                // click finds its Command handler.
                PopulateLetters();
                // Added labels are not kept across postbacks, so the templates are added again on
                // each load.
                PopulateTemplate();

                // If this is the first visit to the page
                if (!Page.IsPostBack)
                {
                    PopulateCategoryMenu();
                    PopulateCategoryCombo();
                    // Letter wins over the other parameters. Filter is used only together with
                    // Category. Category alone binds no result list. With no parameters, terms
                    // under "A" are shown.
                    if (Request.Params["Letter"] != null)
                        PopulateGlossaryByLetter(Request.Params["Letter"].ToString());
                    else if (Request.Params["Filter"] != null && 
                        Request.Params["Category"] != null)
                        PopulateGlossaryByFilter(Request.Params["Filter"].ToString(), long.Parse(Request.Params["Category"].ToString()));
                    else if (Request.Params["Category"] == null)
                        PopulateGlossaryByLetter("A");
                }
               
            }
            catch (Exception exc)
            {
                //Module failed to load
                Exceptions.ProcessModuleLoadException(this, exc, true);
            }
        }

        protected void mlnkGlossary_Click(object sender, EventArgs e)
        {
            // Always searches every category and resets the drop-down to all categories.
            PopulateGlossaryByFilter(mFilterTextBox.Text, 0L);
        }

        protected void mSearchButton_Click(object sender, EventArgs e)
        {
            PopulateGlossaryByFilter(mFilterTextBox.Text, Convert.ToInt64(mCategoryDropDownList.SelectedValue));
        }

        protected void mCategoryList_ItemCommand(object source, RepeaterCommandEventArgs e)
        {
            if (e.CommandName.Equals("click"))
            {
                // long.Parse throws unless the command argument is a whole number.
                PopulateGlossaryByCat(long.Parse(e.CommandArgument.ToString()));
            }
        }

        void letterLinkButton_Command(object sender, CommandEventArgs e)
        {
            PopulateGlossaryByLetter(e.CommandArgument.ToString());
        }

        #endregion

        #region Optional Interfaces
        /// <summary>
		/// AddText adds the Edit Text to the Module Actions Menu
		/// </summary>
		/// <value>Edit Actionto be added to module action list</value>    
        public ModuleActionCollection ModuleActions
        {
            get
            {
                var collModuleActions = new ModuleActionCollection();
                // Both actions need edit rights. The second one opens the EditCategory control.
                collModuleActions.Add(GetNextActionID(),
                                      Localization.GetString("AddContent.Action", LocalResourceFile),
                                      ModuleActionType.AddContent, "",
                                      "", EditUrl(), false,
                                      SecurityAccessLevel.Edit, true, false);
                collModuleActions.Add(GetNextActionID(),
                                      Localization.GetString("ContentOptions.Action", LocalResourceFile),
                                      ModuleActionType.AddContent, "",
                                      "", EditUrl("EditCategory"), false,
                                      SecurityAccessLevel.Edit, true, false);
                return collModuleActions;
            }
        }
        #endregion
        private string GetListURL()
        {
            ModuleController mc = new ModuleController();
            return Globals.NavigateURL(mc.GetModuleByDefinition(PortalId, "Lists").TabID);
        }
    }


}
