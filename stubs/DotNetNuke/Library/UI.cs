// Stand-in of the DotNetNuke host program (DotNetNuke.UI): the text editor and label controls,
// the skin that holds the modules and their action handlers, and the in-place label editor.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using DotNetNuke.Entities.Modules;
using DotNetNuke.Entities.Modules.Actions;

namespace DotNetNuke.UI.UserControls
{
    /// <summary>
    /// A plain multi-line text box; its text is kept across postbacks.
    /// </summary>
    public class TextEditor : UserControl
    {
        private readonly TextBox mTextBox = new TextBox { ID = "txtDesktopHTML", TextMode = TextBoxMode.MultiLine, Rows = 8, Columns = 80 };

        public TextEditor()
        {
            Controls.Add(mTextBox);
        }

        public string Text
        {
            get { return mTextBox.Text; }
            set { mTextBox.Text = value; }
        }
    }

    /// <summary>
    /// A field label showing its localized text: ResourceKey (or the control's ID) + ".Text" from
    /// the enclosing module's local resources, else Text.
    /// </summary>
    public class LabelControl : UserControl
    {
        public string Text { get; set; }
        public string ResourceKey { get; set; }
        public string ControlName { get; set; }
        public string Suffix { get; set; }

        protected override void Render(HtmlTextWriter writer)
        {
            string text = Text;
            Control parent = Parent;
            while (parent != null && !(parent is PortalModuleBase))
                parent = parent.Parent;
            if (parent != null)
                text = Services.Localization.Localization.GetString((ResourceKey ?? ID) + ".Text", ((PortalModuleBase)parent).LocalResourceFile) ?? text;
            Control target = string.IsNullOrEmpty(ControlName) ? null : NamingContainer.FindControl(ControlName);
            writer.Write("<label class=\"SubHead\"" + (target == null ? "" : " for=\"" + target.ClientID + "\"") + ">"
                + HttpUtility.HtmlEncode(text + Suffix) + "</label>");
        }
    }
}

namespace DotNetNuke.UI.Skins
{
    /// <summary>
    /// The host page's frame around the modules; module controls register their action handlers
    /// here and the host raises them when an action is chosen.
    /// </summary>
    public class Skin : UserControl
    {
        private readonly Dictionary<int, List<ActionEventHandler>> mActionEventListeners = new Dictionary<int, List<ActionEventHandler>>();

        public static Skin GetParentSkin(PortalModuleBase module)
        {
            Control parent = module.Parent;
            while (parent != null && !(parent is Skin))
                parent = parent.Parent;
            return (Skin)parent;
        }

        public void RegisterModuleActionEvent(int ModuleID, ActionEventHandler e)
        {
            List<ActionEventHandler> listeners;
            if (!mActionEventListeners.TryGetValue(ModuleID, out listeners))
                mActionEventListeners[ModuleID] = listeners = new List<ActionEventHandler>();
            listeners.Add(e);
        }

        /// <summary>
        /// Whether the module has registered action handlers (the host page offers its actions
        /// as postback links then).
        /// </summary>
        internal bool HasModuleActionEvent(int ModuleID)
        {
            return mActionEventListeners.ContainsKey(ModuleID);
        }

        /// <summary>
        /// Raises the handlers registered for the module; false when there are none.
        /// </summary>
        public bool RaiseModuleAction(ModuleInfo module, ModuleAction action)
        {
            List<ActionEventHandler> listeners;
            if (!mActionEventListeners.TryGetValue(module.ModuleID, out listeners))
                return false;
            foreach (ActionEventHandler listener in listeners)
                listener(this, new ActionEventArgs(action, module));
            return true;
        }
    }
}

namespace DotNetNuke.UI.WebControls
{
    public class DNNLabelEditEventArgs : EventArgs
    {
        private readonly string mText;

        public DNNLabelEditEventArgs(string text)
        {
            mText = text;
        }

        public string Text
        {
            get { return mText; }
        }
    }

    public delegate void DNNLabelEditEventHandler(object source, DNNLabelEditEventArgs e);

    /// <summary>
    /// Shows its content; when editing is enabled it also offers the content in a text area with a
    /// Save button, and saving raises UpdateLabel with the new text.
    /// </summary>
    public class DNNLabelEdit : Label, IPostBackDataHandler
    {
        private string mPostedText;

        public bool EditEnabled { get; set; }

        public event DNNLabelEditEventHandler UpdateLabel;

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            if (EditEnabled)
                Page.RegisterRequiresPostBack(this);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            StringWriter content = new StringWriter();
            base.RenderContents(new HtmlTextWriter(content));
            writer.Write(content.ToString());
            if (!EditEnabled)
                return;
            writer.Write("<div class=\"LabelEdit\"><textarea name=\"" + UniqueID + "\" rows=\"6\" cols=\"60\">"
                + HttpUtility.HtmlEncode(content.ToString()) + "</textarea><br /><input type=\"submit\" name=\"" + UniqueID
                + "$save\" value=\"Save\" /></div>");
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            if (postCollection[UniqueID + "$save"] == null)
                return false;
            mPostedText = postCollection[UniqueID];
            return true;
        }

        /// <summary>
        /// Raises UpdateLabel; the label then shows the saved text, as it stands in the editor.
        /// </summary>
        public void RaisePostDataChangedEvent()
        {
            if (UpdateLabel != null)
                UpdateLabel(this, new DNNLabelEditEventArgs(mPostedText));
            Controls.Clear();
            Text = mPostedText;
        }
    }

    /// <summary>
    /// The toolbar of an in-place editor: shows its buttons by their tool tips.
    /// </summary>
    [ParseChildren(true, "Buttons")]
    public class DNNToolBar : WebControl
    {
        private readonly List<DNNToolBarButton> mButtons = new List<DNNToolBarButton>();

        [PersistenceMode(PersistenceMode.InnerDefaultProperty)]
        public List<DNNToolBarButton> Buttons
        {
            get { return mButtons; }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            foreach (DNNToolBarButton button in mButtons)
                writer.Write("<span class=\"ToolBarButton\" title=\"" + HttpUtility.HtmlAttributeEncode(button.ToolTip) + "\">"
                    + HttpUtility.HtmlEncode(button.Text ?? button.ToolTip) + "</span> ");
        }
    }

    public class DNNToolBarButton : Control
    {
        public string ToolTip { get; set; }
        public string Text { get; set; }
        public string ControlAction { get; set; }
    }
}
