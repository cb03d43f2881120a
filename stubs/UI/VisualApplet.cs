// Stand-in for the Welririx framework (Welririx.UI.Web): applets, the server side of the gateway's views.
namespace Welririx.UI.Web.Events
{
    using Welririx.Core;

    /// <summary>An applet handler that another applet calls back, e.g. when a popup closes.</summary>
    public delegate Result EventDelegate(params object[] p_Args);
}

namespace Welririx.UI.Web
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Reflection;
    using System.Web.UI;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.UI.Web;
    using Welririx.Data.Utilities;
    using Welririx.UI.Web.Controls;
    using Welririx.UI.Web.Events;
    using Page = Welririx.UI.Web.Controls.Page;

    /// <summary>The components of an applet, each under an id that the view's bindings name.</summary>
    public class ComponentList
    {
        private readonly Dictionary<string, object> m_Components = new Dictionary<string, object>();

        public void Add(object p_Component, string p_sID)
        {
            m_Components[p_sID] = p_Component;
        }

        public object GetByID(string p_sID)
        {
            object l_component;
            return m_Components.TryGetValue(p_sID, out l_component) ? l_component : null;
        }
    }

    /// <summary>What the client tells of the event being handled.</summary>
    public class ViewContext
    {
        /// <summary>The id of the control that raised the event.</summary>
        public string SourceID { get; set; }
    }

    public abstract class VisualApplet
    {
        #region Declarations

        private readonly Dictionary<string, object> m_State = new Dictionary<string, object>();

        #endregion

        protected VisualApplet()
        {
            CompList = new ComponentList();
            VContext = new ViewContext();
        }

        #region Properties

        /// <summary>The folder of the applet's pages, given by the gateway.</summary>
        public string PagePath { get; internal set; }

        protected virtual string PageUrl
        {
            get { return PagePath; }
        }

        public ComponentList CompList { get; private set; }

        public ViewContext VContext { get; private set; }

        public User CurrentUser
        {
            get { return Gateway.User; }
        }

        /// <summary>The open view.</summary>
        public Page Page { get; private set; }

        public string Title { get; private set; }

        internal Gateway Gateway { get; set; }

        internal EventDelegate CloseDelegate { get; set; }

        #endregion

        #region Lifecycle

        protected virtual Result SetDefaultValues()
        {
            return Result.Success;
        }

        public virtual Result InitView()
        {
            return Result.Success;
        }

        /// <summary>Shows the components' values in the view.</summary>
        protected virtual Result InitialLoad()
        {
            return ShowComponentValues();
        }

        protected virtual void CleanUpStateSettings()
        {
            m_State.Clear();
        }

        public virtual Result DefaultClearRule()
        {
            return ShowComponentValues();
        }

        /// <summary>Opens the applet as the gateway does: default values, view, first load.</summary>
        internal Result Open(object[] p_Args)
        {
            Result result = SetDefaultValues();
            if (result.IsSuccess)
            {
                MethodInfo l_initView = GetType().GetMethods().First(l_m => l_m.Name == "InitView" && l_m.GetParameters().Length == p_Args.Length);
                result += (Result)l_initView.Invoke(this, p_Args);
            }
            if (result.IsSuccess)
            {
                result += InitialLoad();
            }
            return result;
        }

        #endregion

        #region Components and state

        public object NewComponent(string p_sMoniker, User p_User)
        {
            return ServerApplication.NewComponent(p_sMoniker, p_User);
        }

        public void SaveStateValue(string p_sName, object p_Value)
        {
            m_State[p_sName] = p_Value;
        }

        public object GetStateValue(string p_sName)
        {
            object l_value;
            return m_State.TryGetValue(p_sName, out l_value) ? l_value : null;
        }

        public void ClearStateValue(string p_sName)
        {
            m_State.Remove(p_sName);
        }

        public string LoadLocalString(string p_sID)
        {
            return ServerApplication.Strings.LoadLocalString(p_sID, this);
        }

        #endregion

        #region Controls

        public Control FindControl(string p_sID)
        {
            return Page == null ? null : GatewayControl.Descendants(Page).FirstOrDefault(l_c => l_c.ID == p_sID);
        }

        /// <summary>The name the client knows a control by: the ids of its containers and its own, joined by '_'.</summary>
        public string GetDecoratedName(string p_sID)
        {
            Control l_control = FindControl(p_sID);
            return l_control == null ? p_sID : DecoratedName(l_control);
        }

        public object GetControlValue(string p_sDecoratedName)
        {
            GatewayControl l_control = FindDecorated(Page, p_sDecoratedName) as GatewayControl;
            return l_control == null ? null : l_control.Value;
        }

        public object GetControlValueContaining(string p_sID)
        {
            GatewayControl l_control = FindControl(p_sID) as GatewayControl;
            return l_control == null ? null : l_control.Value;
        }

        public Result SetControlValueContaining(string p_sID, object p_Value)
        {
            Result result = Result.Success;
            GatewayControl l_control = FindControl(p_sID) as GatewayControl;
            if (l_control != null)
            {
                result += SetControlValue(l_control, p_Value);
            }
            else
            {
                result += new Result(this, 0, ResultSeverity.Error, "Control not found: " + p_sID);
            }
            return result;
        }

        /// <summary>Sets a control's value, as the user or the code does, and hands it to the bound property.</summary>
        internal Result SetControlValue(GatewayControl p_Control, object p_Value)
        {
            Result result = Result.Success;
            p_Control.Value = p_Value;
            object l_component;
            PropertyInfo l_property = BoundProperty(p_Control, out l_component);
            if (l_property != null)
            {
                object l_value = p_Control is DropDownBox ? ((DropDownBox)p_Control).SelectedValue : p_Control.Value;
                try
                {
                    l_property.SetValue(l_component, ToPropertyType(l_value, l_property.PropertyType));
                }
                catch (Exception ex) when (ex is FormatException || ex is OverflowException)
                {
                    result += new Result(this, 0, ResultSeverity.Error, "Invalid value for " + p_Control.ID, ex);
                }
            }
            return result;
        }

        /// <summary>Shows the bound components' values in their controls; an edit box shows an unset number as empty.</summary>
        internal Result ShowComponentValues()
        {
            Result result = Result.Success;
            foreach (GatewayControl l_control in Page == null ? new GatewayControl[0] : GatewayControl.Descendants(Page).OfType<GatewayControl>())
            {
                object l_component;
                PropertyInfo l_property = BoundProperty(l_control, out l_component);
                if (l_property != null)
                {
                    object l_value = l_property.GetValue(l_component);
                    l_control.Value = l_control is EditBox && Equals(l_value, NullDefault.IntDefault) ? NullDefault.StringDefault : Converter.CastToString(l_value);
                }
            }
            return result;
        }

        /// <summary>The property a control is bound to, and its component; null when unbound.</summary>
        private PropertyInfo BoundProperty(GatewayControl p_Control, out object p_Component)
        {
            p_Component = p_Control.Component == null ? null : CompList.GetByID(p_Control.Component);
            return p_Component == null ? null : p_Component.GetType().GetProperty(p_Control.Property ?? "");
        }

        private static object ToPropertyType(object p_Value, Type p_Type)
        {
            string l_sValue = Converter.CastToString(p_Value).Trim();
            if (p_Type == typeof(bool))
            {
                return p_Value is bool ? p_Value : Converter.StringToBoolean(l_sValue);
            }
            if (p_Type == typeof(int) || p_Type == typeof(decimal))
            {
                return Convert.ChangeType(l_sValue.Length == 0 ? "0" : l_sValue, p_Type, CultureInfo.InvariantCulture);
            }
            return l_sValue;
        }

        internal static string DecoratedName(Control p_Control)
        {
            List<string> l_ids = new List<string>();
            for (Control l_c = p_Control; l_c != null; l_c = l_c.Parent)
            {
                if (!string.IsNullOrEmpty(l_c.ID) && !(l_c is System.Web.UI.Page))
                {
                    l_ids.Insert(0, l_c.ID);
                }
            }
            return string.Join("_", l_ids);
        }

        /// <summary>The control with that decorated name, or else with that id.</summary>
        internal static Control FindDecorated(Control p_Root, string p_sName)
        {
            List<Control> l_controls = p_Root == null ? new List<Control>() : GatewayControl.Descendants(p_Root).ToList();
            return l_controls.FirstOrDefault(l_c => l_c.ID != null && DecoratedName(l_c) == p_sName)
                ?? l_controls.FirstOrDefault(l_c => l_c.ID == p_sName);
        }

        /// <summary>False while a visible, enabled, required control is empty; a message names them.</summary>
        public bool ValidatePageControls()
        {
            List<string> l_empty = GatewayControl.Descendants(Page).OfType<GatewayControl>()
                .Where(l_c => l_c.Required && l_c.Visible && l_c.Enabled && Converter.CastToString(l_c.Value).Trim().Length == 0)
                .Select(l_c => l_c.ID).ToList();
            if (l_empty.Count > 0)
            {
                OpenMessageBox("Please fill in the required fields: " + string.Join(", ", l_empty), CmdShowMessageBox.MessageBoxType.Warning);
            }
            return l_empty.Count == 0;
        }

        #endregion

        #region Views

        public Result SetViewTabTitle(string p_sTitle)
        {
            Title = p_sTitle;
            return Gateway.Print("title: " + p_sTitle);
        }

        /// <summary>Opens the page at the url as the applet's view.</summary>
        public Result SetViewPage(string p_sUrl)
        {
            Page = (Page)Gateway.ReadView(p_sUrl);
            return Gateway.Print("view: " + p_sUrl);
        }

        public Result OpenModalWindow(string p_sUrl, int p_iWidth, int p_iHeight, string p_sTitle)
        {
            Title = p_sTitle;
            Page = string.IsNullOrEmpty(p_sUrl) ? new Page() : (Page)Gateway.ReadView(p_sUrl);
            return Gateway.Print("modal window '" + p_sTitle + "' (" + p_iWidth + "x" + p_iHeight + "): " + p_sUrl);
        }

        /// <summary>Fills a tab of a tab pane with a user control and shows the components' values in it.</summary>
        public Result FillTab(string p_sTabPane, string p_sTab, string p_sPath)
        {
            Result result = Result.Success;
            TabPane l_pane = FindDecorated(Page, p_sTabPane) as TabPane;
            Tab l_tab = l_pane == null ? null : GatewayControl.Descendants(l_pane).OfType<Tab>().FirstOrDefault(l_t => l_t.ID == p_sTab);
            if (l_tab != null)
            {
                l_pane.CurrentTab = l_tab.Text;
                result += SwapView(l_tab, p_sPath);
            }
            else
            {
                result += new Result(this, 0, ResultSeverity.Error, "Tab not found: " + p_sTabPane + "/" + p_sTab);
            }
            return result;
        }

        /// <summary>Puts the user control at the path in place of the container's content.</summary>
        public Result SwapView(string p_sContainer, string p_sPath)
        {
            Result result = Result.Success;
            Control l_container = FindControl(p_sContainer);
            if (l_container != null)
            {
                result += SwapView(l_container, p_sPath);
            }
            else
            {
                result += new Result(this, 0, ResultSeverity.Error, "Container not found: " + p_sContainer);
            }
            return result;
        }

        private Result SwapView(Control p_Container, string p_sPath)
        {
            p_Container.Controls.Clear();
            p_Container.Controls.Add(Gateway.ReadView(p_sPath));
            return ShowComponentValues();
        }

        public Result OpenMessageBox(string p_sMessage, CmdShowMessageBox.MessageBoxType p_eType)
        {
            return Page.AddCommand(new CmdShowMessageBox(p_sMessage, p_eType));
        }

        /// <summary>Opens a child applet: default values, InitView with the arguments, first load.</summary>
        public Result CallChildApplet(string p_sMoniker, EventDelegate p_OnClose, params object[] p_Args)
        {
            Result result = Result.Success;
            VisualApplet l_child = NewComponent(p_sMoniker, CurrentUser) as VisualApplet;
            if (l_child != null)
            {
                l_child.PagePath = PagePath;
                l_child.CloseDelegate = p_OnClose;
                result += Gateway.Start(l_child, p_Args);
            }
            else
            {
                result += new Result(this, 0, ResultSeverity.Error, "Applet not found: " + p_sMoniker);
            }
            return result;
        }

        public Result CloseView()
        {
            CleanUpStateSettings();
            return Gateway.Close(this);
        }

        #endregion
    }

    /// <summary>An applet opened by another, in a modal window.</summary>
    public abstract class ChildVisualApplet : VisualApplet
    {
        /// <summary>Closes the window; when confirmed, the opener's handler gets the values.</summary>
        public Result CloseModalView(bool p_bConfirmed, params object[] p_Values)
        {
            Result result = CloseView();
            if (p_bConfirmed && CloseDelegate != null)
            {
                result += Gateway.Raise(() => CloseDelegate(p_Values));
            }
            return result;
        }
    }
}
