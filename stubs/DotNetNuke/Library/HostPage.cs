// Stand-in of the DotNetNuke host program (its host part): the one tab page, Default.aspx. It
// lists the tabs, shows the current tab's module with the control the query's ctl key names
// (View when none), offers the module's actions, and hosts a module's Settings control with
// Update and Cancel. Plain code written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Common;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;
using DotNetNuke.UI.Skins;

namespace DotNetNuke.HostSite
{
    public class DefaultPage : Page
    {
        private Skin mSkin;
        private readonly List<ActionLink> mActionLinks = new List<ActionLink>();

        /// <summary>
        /// One offered action: a plain link to its Url, or a postback link when the module has
        /// registered action handlers with the skin.
        /// </summary>
        private class ActionLink
        {
            public HostModule Module;
            public HyperLink Link;
            public LinkButton Button;
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            int tabId = Globals.CurrentTabId;
            string key = Request.QueryString["ctl"] ?? "";
            int moduleId;
            bool hasModuleId = int.TryParse(Request.QueryString["mid"], out moduleId);

            Panel tabs = new Panel { ID = "tabs", CssClass = "Tabs" };
            Form.Controls.Add(tabs);
            foreach (HostModule tab in HostModules.All)
            {
                tabs.Controls.Add(new HyperLink
                {
                    Text = HttpUtility.HtmlEncode(tab.TabName),
                    NavigateUrl = Globals.NavigateURL(tab.TabId),
                    CssClass = tab.TabId == tabId ? "Tab SelectedTab" : "Tab"
                });
                tabs.Controls.Add(new LiteralControl(" "));
            }

            mSkin = new Skin { ID = "dnn" };
            Form.Controls.Add(mSkin);
            // DotNetNuke places a tab's modules into the skin's panes. Here all of them go into
            // one Skin control in list order, and a ctl key shows just the one module that mid
            // names.
            if (key == "")
            {
                foreach (HostModule module in HostModules.All.Where(m => m.TabId == tabId))
                    AddModule(module, tabId, "");
            }
            else
            {
                HostModule module = hasModuleId ? HostModules.Find(moduleId) : HostModules.FindByTab(tabId);
                if (module == null)
                    mSkin.Controls.Add(new LiteralControl("<div class=\"NormalRed\">No such module.</div>"));
                else
                    AddModule(module, tabId, key);
            }
        }

        private void AddModule(HostModule module, int tabId, string key)
        {
            int moduleId = module.Module.ModuleID;
            Panel container = new Panel { ID = "pane" + moduleId, CssClass = "Module" };
            mSkin.Controls.Add(container);
            HostModuleControl definition = module.Error == null ? module.GetControl(key) : null;
            string title = module.Module.ModuleTitle + (definition != null && key != "" && definition.Title != "" ? " - " + definition.Title : "");
            container.Controls.Add(new LiteralControl("<h2 class=\"Head\">" + HttpUtility.HtmlEncode(title) + "</h2>"));
            if (module.Error != null)
            {
                ShowError(container, module.Error);
                return;
            }
            if (definition == null)
            {
                ShowError(container, "This module has no control with the key '" + key + "'.");
                return;
            }

            Control control;
            try
            {
                control = LoadControl(definition.Src);
            }
            catch (Exception exc)
            {
                Console.Error.WriteLine("Loading " + definition.Src + " failed: " + exc);
                HttpCompileException compile = exc as HttpCompileException;
                string details = compile != null && compile.Results != null
                    ? string.Join(" ", compile.Results.Errors.Cast<System.CodeDom.Compiler.CompilerError>().Where(x => !x.IsWarning).Take(5).Select(x => x.ToString()))
                    : "";
                ShowError(container, "The control " + definition.Src + " could not be loaded: " + exc.Message + " " + details);
                return;
            }
            control.ID = "ctr" + moduleId;
            PortalModuleBase portalModule = control as PortalModuleBase;
            if (portalModule != null)
                portalModule.ModuleConfiguration = module.Module;
            ModuleSettingsBase settings = control as ModuleSettingsBase;
            if (settings != null)
                settings.Load += delegate { settings.LoadSettings(); };
            container.Controls.Add(control);

            if (settings != null)
            {
                AddSettingsCommands(container, settings, tabId);
                return;
            }

            List<ModuleAction> actions = new List<ModuleAction>();
            IActionable actionable = control as IActionable;
            if (actionable != null)
            {
                try
                {
                    // Only Visible is checked. DotNetNuke also drops actions whose security access
                    // level the current user lacks, so its edit actions reach only editors, while
                    // this page offers every visible action to anyone.
                    actions.AddRange(actionable.ModuleActions.Where(a => a.Visible));
                }
                catch (Exception exc)
                {
                    Console.Error.WriteLine("Module actions of " + definition.Src + " failed: " + exc);
                }
            }
            if (module.GetControl("Settings") != null)
                actions.Add(new ModuleAction { ID = -1, Title = "Settings", CommandName = "ModuleSettings.Action", Url = Globals.NavigateURL(tabId, "Settings", "mid=" + moduleId), Visible = true });
            AddActions(container, module, actions);
        }

        private void AddActions(Panel container, HostModule module, List<ModuleAction> actions)
        {
            if (actions.Count == 0)
                return;
            Panel panel = new Panel { ID = "actions", CssClass = "Actions" };
            container.Controls.Add(panel);
            for (int i = 0; i < actions.Count; i++)
            {
                ModuleAction action = actions[i];
                string text = string.IsNullOrEmpty(action.Title) ? action.CommandName : action.Title;
                HyperLink link = new HyperLink { ID = "action" + i + "link", Text = HttpUtility.HtmlEncode(text), NavigateUrl = action.Url, CssClass = "CommandButton" };
                if (action.NewWindow)
                    link.Target = "_blank";
                LinkButton button = new LinkButton { ID = "action" + i, Text = HttpUtility.HtmlEncode(text), CssClass = "CommandButton", CausesValidation = false };
                button.Click += delegate
                {
                    if (!mSkin.RaiseModuleAction(module.Module, action) && !string.IsNullOrEmpty(action.Url))
                        Response.Redirect(action.Url, true);
                };
                panel.Controls.Add(link);
                panel.Controls.Add(button);
                panel.Controls.Add(new LiteralControl(" "));
                mActionLinks.Add(new ActionLink { Module = module, Link = link, Button = button });
            }
        }

        private void AddSettingsCommands(Panel container, ModuleSettingsBase settings, int tabId)
        {
            Panel panel = new Panel { ID = "commands", CssClass = "Commands" };
            container.Controls.Add(panel);
            LinkButton update = new LinkButton { ID = "cmdUpdate", Text = "Update", CssClass = "CommandButton" };
            update.Click += delegate
            {
                settings.UpdateSettings();
                Response.Redirect(Globals.NavigateURL(tabId), true);
            };
            LinkButton cancel = new LinkButton { ID = "cmdCancel", Text = "Cancel", CssClass = "CommandButton", CausesValidation = false };
            cancel.Click += delegate { Response.Redirect(Globals.NavigateURL(tabId), true); };
            panel.Controls.Add(update);
            panel.Controls.Add(new LiteralControl(" "));
            panel.Controls.Add(cancel);
        }

        private static void ShowError(Control container, string message)
        {
            container.Controls.Add(new LiteralControl("<div class=\"NormalRed ModuleError\">" + HttpUtility.HtmlEncode(message) + "</div>"));
        }

        /// <summary>
        /// Renders without indenting: Mono's writer would put its indent into a text area's
        /// content, and the browser would post it back as part of the text.
        /// </summary>
        protected override HtmlTextWriter CreateHtmlTextWriter(TextWriter tw)
        {
            return new HtmlTextWriter(tw, string.Empty);
        }

        /// <summary>
        /// A module that registered action handlers (during its load) gets its actions as
        /// postback links that raise them; the others get plain links.
        /// </summary>
        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            foreach (ActionLink action in mActionLinks)
            {
                bool raised = mSkin.HasModuleActionEvent(action.Module.Module.ModuleID);
                action.Button.Visible = raised;
                action.Link.Visible = !raised;
            }
        }
    }
}
