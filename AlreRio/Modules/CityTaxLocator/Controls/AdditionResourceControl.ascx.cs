/*
 * Shows the module's additional comment as in-place editable HTML and saves edits through
 * CityTaxLocatorController. ShowMessage, called by the search view, stores the hosting module and
 * the loaded comment in session. lblContent_UpdateLabel, raised on a later postback, reads both
 * back to save the text and synchronize the module.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.UI.Skins;
using DotNetNuke.Entities.Modules;
using DotNetNuke.UI.WebControls;
using AlreRio.Modules.CityTaxLocator.Components;

namespace AlreRio.Modules.CityTaxLocator.Controls
{
    public partial class AdditionResourceControl : System.Web.UI.UserControl
    {
        /// <summary>
        /// Held in session because the update handler runs on a later request; every page in the
        /// same session shares this key.
        /// </summary>
        private PortalModuleBase Module
        {
            get
            {
                if(Session["Module"] != null)
                    return Session["Module"] as PortalModuleBase;
                return null;
            }
            set
            {
                Session["Module"] = value;
            }
        }

        private CityTaxCommentInfo CityTaxComment
        {
            get
            {
                if (Session["CityTaxComment"] == null)
                    return null;

                return Session["CityTaxComment"] as CityTaxCommentInfo;
            }
            set
            {
                Session["CityTaxComment"] = value;
            }
        }

        public void ShowMessage(PortalModuleBase module)
        {
            this.Visible = true;

            Module = module;

            CityTaxLocatorController controller = new CityTaxLocatorController();
            // Editing is offered only to users who may edit the module, and only once any records
            // exist.
            lblContent.EditEnabled = Module.IsEditable && controller.GetCityTaxRecordCount() > 0;

            CityTaxComment = controller.GetCityTaxComment();

            //load resources
            if (lblContent.EditEnabled)
            {
                foreach (DNNToolBarButton toolBarButton in tbEIPHTML.Buttons)
                {
                    // Each button's ToolTip holds a key suffix: a ToolTip of Bold becomes the
                    // cmdBold string from the view control's resource file.
                    toolBarButton.ToolTip = DotNetNuke.Services.Localization.Localization.GetString("cmd" + toolBarButton.ToolTip, "./App_LocalResources/ViewCityTaxLocator.ascx.resx");
                }
            }

            string strHTML = "";
            if (CityTaxComment != null)
            {
                // An empty comment shows the [Addition Comment] placeholder; with no comment
                // record at all the label stays empty.
                strHTML = String.IsNullOrEmpty(CityTaxComment.AdditionComment) ? "[Addition Comment]" : CityTaxComment.AdditionComment;
            }

            lblContent.Controls.Add(new LiteralControl(strHTML));

            // Register Edit Action Click Event
            Skin ParentSkin = Skin.GetParentSkin(Module);
            if (ParentSkin != null)
            {
                ParentSkin.RegisterModuleActionEvent(Module.ModuleId, ModuleAction_Click);
            }
        }

        public void lblContent_UpdateLabel(object source, DNNLabelEditEventArgs e)
        {
            CityTaxLocatorController controller = new CityTaxLocatorController();
            CityTaxCommentInfo comment = new CityTaxCommentInfo();

            // Updating the session copy keeps that record's other fields; without one, a new blank
            // record is sent.
            if(CityTaxComment != null)
                comment = CityTaxComment;          

            // The placeholder itself is never saved, so accepting it unchanged leaves the stored
            // comment as it was.
            if (e.Text != "[Addition Comment]")
            {
                comment.AdditionComment = e.Text;
                controller.UpdateCityTaxCommentInfo(comment);
            }

            DotNetNuke.Entities.Modules.ModuleController.SynchronizeModule(Module.ModuleId);
        }

        public void ModuleAction_Click(object sender, DotNetNuke.Entities.Modules.Actions.ActionEventArgs e)
        {
            if (e.Action.Url.Length > 0)
            {
                Response.Redirect(e.Action.Url, true);
            }
        }
    }
}
