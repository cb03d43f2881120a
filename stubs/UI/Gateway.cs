// Stand-in for the Welririx framework (Welririx.Core.UI.Web): the web gateway that opens applets, reads their views
// from the .aspx/.ascx markup and passes on the user's actions, here typed as lines.
namespace Welririx.Core.UI.Web
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Text;
    using System.Text.RegularExpressions;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using Welririx.Data.Utilities;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Page = Welririx.UI.Web.Controls.Page;

    public class Gateway
    {
        #region Declarations

        private static readonly Regex m_Directive = new Regex(@"<%@\s*(\w+)(.*?)%>", RegexOptions.Singleline);
        /// <summary>
        /// Only double-quoted attributes are matched, so a tag with a single-quoted attribute is
        /// skipped as a whole; ASP.NET markup accepts both kinds of quotes.
        /// </summary>
        private static readonly Regex m_Tag = new Regex(@"<(/?)([\w]+)(?::(\w+))?((?:\s+[\w.-]+\s*=\s*""[^""]*"")*)\s*(/?)>");
        private static readonly Regex m_Attribute = new Regex(@"([\w.-]+)\s*=\s*""([^""]*)""");

        private readonly List<VisualApplet> m_Views = new List<VisualApplet>();
        private readonly List<string> m_Output = new List<string>();

        #endregion

        /// <param name="p_sRoot">The folder that holds the applets' pages.</param>
        public Gateway(string p_sRoot)
        {
            Root = p_sRoot;
            User = new User();
        }

        #region Properties

        public string Root { get; private set; }

        public User User { get; private set; }

        /// <summary>The open view on top.</summary>
        public VisualApplet Top
        {
            get { return m_Views.LastOrDefault(); }
        }

        #endregion

        #region Applets

        /// <summary>Opens an applet by its moniker, with the folder of its pages.</summary>
        public List<string> Open(string p_sMoniker, string p_sPagePath)
        {
            VisualApplet l_applet = ServerApplication.NewComponent(p_sMoniker, User) as VisualApplet;
            l_applet.PagePath = p_sPagePath;
            return Flush(Start(l_applet, new object[0]));
        }

        internal Result Start(VisualApplet p_Applet, object[] p_Args)
        {
            p_Applet.Gateway = this;
            m_Views.Add(p_Applet);
            return p_Applet.Open(p_Args);
        }

        internal Result Close(VisualApplet p_Applet)
        {
            m_Views.Remove(p_Applet);
            return Print("closed: " + (p_Applet.Title ?? p_Applet.GetType().Name));
        }

        internal Result Print(string p_sLine)
        {
            m_Output.Add(p_sLine);
            return Result.Success;
        }

        /// <summary>Runs a handler as an event of the client; at its end the views show their components' values.</summary>
        internal Result Raise(Func<Result> p_Handler)
        {
            Result result = p_Handler();
            foreach (VisualApplet l_view in m_Views.ToList())
            {
                result += l_view.ShowComponentValues();
            }
            return result;
        }

        private Result Raise(VisualApplet p_Applet, string p_sHandler, string p_sSourceID, params object[] p_Args)
        {
            MethodInfo l_method = p_Applet.GetType().GetMethod(p_sHandler);
            if (l_method == null)
            {
                return new Result(this, 0, ResultSeverity.Error, "No handler " + p_sHandler);
            }
            ParameterInfo[] l_parameters = l_method.GetParameters();
            p_Applet.VContext.SourceID = p_sSourceID;
            try
            {
                object[] l_args = l_parameters.Length == 1 && l_parameters[0].IsDefined(typeof(ParamArrayAttribute))
                    ? new object[] { p_Args }
                    : l_parameters.Select((l_p, i) => Convert.ChangeType(p_Args[i], l_p.ParameterType)).ToArray();
                return Raise(() => (Result)l_method.Invoke(p_Applet, l_args));
            }
            catch (Exception ex)
            {
                return new Result(this, 0, ResultSeverity.Error, p_sHandler + " failed: " + (ex.InnerException ?? ex).Message);
            }
        }

        #endregion

        #region Views

        /// <summary>Reads a page or user control from its markup: creates its code-behind class and its controls,
        /// fills the code-behind fields of the same ids, and raises Init and Load.</summary>
        internal Control ReadView(string p_sUrl)
        {
            if (string.IsNullOrEmpty(p_sUrl))
            {
                return new Page { Gateway = this };
            }
            string l_sMarkup = File.ReadAllText(Path.Combine(Root, p_sUrl));
            Dictionary<string, string> l_prefixes = new Dictionary<string, string>();
            Control l_root = null;
            foreach (Match l_directive in m_Directive.Matches(l_sMarkup))
            {
                Dictionary<string, string> l_attributes = Attributes(l_directive.Groups[2].Value);
                if (l_attributes.ContainsKey("inherits"))
                {
                    l_root = (Control)Activator.CreateInstance(ServerApplication.FindType(l_attributes["inherits"]));
                }
                else if (l_attributes.ContainsKey("tagprefix"))
                {
                    l_prefixes[l_attributes["tagprefix"]] = l_attributes["namespace"];
                }
            }
            if (l_root is Page)
            {
                ((Page)l_root).Gateway = this;
            }
            Stack<KeyValuePair<string, Control>> l_open = new Stack<KeyValuePair<string, Control>>();
            List<Control> l_created = new List<Control>();
            foreach (Match l_tag in m_Tag.Matches(m_Directive.Replace(l_sMarkup, "")))
            {
                string l_sName = l_tag.Groups[2].Value + ":" + l_tag.Groups[3].Value;
                if (l_tag.Groups[1].Value == "/")
                {
                    if (l_open.Count > 0 && l_open.Peek().Key == l_sName)
                    {
                        l_open.Pop();
                    }
                    continue;
                }
                Dictionary<string, string> l_attributes = Attributes(l_tag.Groups[4].Value);
                if (!l_attributes.ContainsKey("runat"))
                {
                    continue;
                }
                // Every unprefixed tag with runat becomes an HtmlForm here, whatever its name;
                // ASP.NET maps tags such as input or div to their own Html control classes.
                Control l_control = l_tag.Groups[3].Value.Length == 0
                    ? new HtmlForm()
                    : (Control)Activator.CreateInstance(ServerApplication.FindType(l_prefixes[l_tag.Groups[2].Value] + "." + l_tag.Groups[3].Value));
                foreach (KeyValuePair<string, string> l_attribute in l_attributes)
                {
                    PropertyInfo l_property = l_control.GetType().GetProperty(l_attribute.Key,
                        BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
                    if (l_property != null && l_property.CanWrite)
                    {
                        l_property.SetValue(l_control, Convert.ChangeType(l_attribute.Value, l_property.PropertyType));
                    }
                }
                Control l_parent = l_open.Count > 0 ? l_open.Peek().Value : l_root;
                if (l_parent is DropDownBox && l_control is DropDownItem)
                {
                    ((DropDownBox)l_parent).Items.Add((DropDownItem)l_control);
                }
                else
                {
                    l_parent.Controls.Add(l_control);
                }
                l_created.Add(l_control);
                if (l_tag.Groups[5].Value != "/")
                {
                    l_open.Push(new KeyValuePair<string, Control>(l_sName, l_control));
                }
            }
            foreach (Control l_control in l_created.Where(l_c => l_c.ID != null))
            {
                FieldInfo l_field = l_root.GetType().GetField(l_control.ID, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                if (l_field != null && l_field.FieldType.IsInstanceOfType(l_control))
                {
                    l_field.SetValue(l_root, l_control);
                }
            }
            MethodInfo l_page_Load = l_root.GetType().GetMethod("Page_Load", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            // AutoEventWireup is found only as this exact text, so other casing or spacing leaves
            // Page_Load wired; ASP.NET reads directive attributes case-insensitively.
            if (l_page_Load != null && !l_sMarkup.Contains("AutoEventWireup=\"false\""))
            {
                l_root.Load += (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), l_root, l_page_Load);
            }
            // Only the root's own Init and Load events fire here; ASP.NET raises Init on every
            // control in the tree, children first, and Load parent first.
            foreach (string l_sEvent in new[] { "OnInit", "OnLoad" })
            {
                typeof(Control).GetMethod(l_sEvent, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(l_root, new object[] { EventArgs.Empty });
            }
            return l_root;
        }

        private static Dictionary<string, string> Attributes(string p_sText)
        {
            return m_Attribute.Matches(p_sText).Cast<Match>()
                .ToDictionary(l_m => l_m.Groups[1].Value.ToLowerInvariant(), l_m => l_m.Groups[2].Value);
        }

        #endregion

        #region User actions

        /// <summary>Carries out one typed user action on the open view and gives back what it printed:
        /// click &lt;tab text | control id&gt;, set &lt;control id&gt; &lt;value&gt;, check|uncheck &lt;tree&gt; &lt;node&gt;,
        /// select &lt;tree&gt; &lt;node&gt;, menu &lt;tree&gt; &lt;node&gt; &lt;item&gt;, call &lt;handler&gt; [args], choose &lt;path&gt;, show.</summary>
        public List<string> Execute(string p_sLine)
        {
            string[] l_words = p_sLine.Trim().Split(new[] { ' ' }, 4, StringSplitOptions.RemoveEmptyEntries);
            string l_sRest = p_sLine.Trim().Substring(Math.Min(p_sLine.Trim().Length, l_words.Length > 0 ? l_words[0].Length + 1 : 0));
            VisualApplet l_top = Top;
            Result result = Result.Success;
            if (l_words.Length == 0)
            {
                return Flush(result);
            }
            if (l_top == null)
            {
                return Flush(new Result(this, 0, ResultSeverity.Error, "No view is open."));
            }
            Control l_target = l_words.Length > 1 ? l_top.FindControl(l_words[1]) : null;
            Tree l_tree = l_target as Tree;
            switch (l_words[0].ToLowerInvariant())
            {
                case "click":
                    Tab l_tab = GatewayControl.Descendants(l_top.Page).OfType<Tab>()
                        .FirstOrDefault(l_t => string.Equals(l_t.Text, l_sRest, StringComparison.OrdinalIgnoreCase) || l_t.ID == l_sRest);
                    GatewayControl l_control = l_top.FindControl(l_sRest) as GatewayControl;
                    if (l_tab != null)
                    {
                        result += Raise(l_top, l_tab.Handler, l_tab.Parent.ID, l_tab.ID);
                    }
                    else if (l_control != null)
                    {
                        if (l_control is CheckBox)
                        {
                            result += l_top.SetControlValue(l_control, l_control is RadioButton || !((CheckBox)l_control).Checked);
                        }
                        if (!string.IsNullOrEmpty(l_control.Handler))
                        {
                            result += Raise(l_top, l_control.Handler, l_control.ID);
                        }
                    }
                    else
                    {
                        result += new Result(this, 0, ResultSeverity.Error, "Nothing to click: " + l_sRest);
                    }
                    break;
                case "set":
                    GatewayControl l_edited = l_target as GatewayControl;
                    if (l_edited != null && l_words.Length > 2)
                    {
                        result += l_top.SetControlValue(l_edited, l_sRest.Substring(l_words[1].Length).Trim());
                        if (!string.IsNullOrEmpty(l_edited.Handler))
                        {
                            result += Raise(l_top, l_edited.Handler, l_edited.ID);
                        }
                    }
                    else
                    {
                        result += new Result(this, 0, ResultSeverity.Error, "No control to set: " + l_sRest);
                    }
                    break;
                case "check":
                case "uncheck":
                case "select":
                case "menu":
                    if (l_tree == null || l_words.Length < 3)
                    {
                        result += new Result(this, 0, ResultSeverity.Error, "No tree node: " + l_sRest);
                    }
                    else if (l_words[0] == "select")
                    {
                        l_tree.SelectionState.ActionNodeId = l_words[2];
                    }
                    else if (l_words[0] == "menu")
                    {
                        TreeNodeWeb l_node = l_tree.Root.Find(l_words[2]);
                        MenuCommand l_item = l_node == null || l_words.Length < 4 ? null : l_node.ContextMenu.FirstOrDefault(l_m => l_m.Text == l_words[3]);
                        if (l_item != null)
                        {
                            l_tree.SelectionState.ActionNodeId = l_node.Id;
                            result += Raise(l_top, l_item.Handler, l_tree.ID);
                        }
                        else
                        {
                            result += new Result(this, 0, ResultSeverity.Error, "No such node or menu item shown: " + l_sRest);
                        }
                    }
                    else
                    {
                        l_tree.Check(l_words[2], l_words[0] == "check");
                    }
                    break;
                case "call":
                    string l_sHandler = l_words.ElementAtOrDefault(1) ?? "";
                    result += Raise(l_top, l_sHandler, l_sHandler, l_words.Skip(2).SelectMany(l_w => l_w.Split(' ')).Cast<object>().ToArray());
                    break;
                case "choose":
                    DialogApplet l_dialog = l_top as DialogApplet;
                    result += l_dialog != null
                        ? Raise(() => l_dialog.Choose(l_sRest))
                        : new Result(this, 0, ResultSeverity.Error, "No dialog is open.");
                    break;
                case "show":
                    Print("view '" + l_top.Title + "'");
                    if (l_top.Page != null)
                    {
                        ShowControls(l_top.Page, "  ");
                    }
                    break;
                default:
                    result += new Result(this, 0, ResultSeverity.Error, "Unknown action: " + l_words[0]);
                    break;
            }
            return Flush(result);
        }

        private void ShowControls(Control p_Parent, string p_sIndent)
        {
            foreach (Control l_control in p_Parent.Controls)
            {
                GatewayControl l_gc = l_control as GatewayControl;
                if (l_gc != null)
                {
                    StringBuilder l_line = new StringBuilder(p_sIndent + l_gc.ID + " (" + l_gc.GetType().Name + ")");
                    if (l_gc is TextControl || l_gc is CheckBox || l_gc is DropDownBox || l_gc is RadioButtonArray)
                    {
                        l_line.Append(" = '" + Converter.CastToString(l_gc.Value) + "'");
                    }
                    if (l_gc is DropDownBox)
                    {
                        List<DropDownItem> l_items = ((DropDownBox)l_gc).Items;
                        l_line.Append(" items " + (l_items.Count > 0 ? l_items.First().Text + ".." + l_items.Last().Text : "none"));
                    }
                    if (l_gc is TabPane)
                    {
                        l_line.Append(" current tab: " + ((TabPane)l_gc).CurrentTab);
                    }
                    l_line.Append(l_gc.Visible ? "" : " [hidden]").Append(l_gc.Enabled ? "" : " [disabled]").Append(l_gc.Required ? " [required]" : "");
                    Print(l_line.ToString());
                    if (l_gc is Tree)
                    {
                        TreeSelectionState l_state = ((Tree)l_gc).SelectionState;
                        Print(p_sIndent + "  checked: " + string.Join(" ", l_state.CheckedNodeIds) + "; unchecked: " +
                            string.Join(" ", l_state.UncheckedNodeIds) + "; action node: " + l_state.ActionNodeId);
                        ShowNodes(((Tree)l_gc).Root, p_sIndent + "  ");
                    }
                    if (l_gc is Grid)
                    {
                        System.Data.DataTable l_data = ((Grid)l_gc).State.Data;
                        List<string> l_columns = l_gc.Controls.OfType<GridColumn>().Select(l_c => l_c.ID).ToList();
                        Print(p_sIndent + "  " + string.Join(" | ", l_columns));
                        foreach (System.Data.DataRow l_row in l_data.Rows)
                        {
                            Print(p_sIndent + "  " + string.Join(" | ", l_columns.Select(l_c => l_data.Columns.Contains(l_c) ? Converter.CastToString(l_row[l_c]) : "")));
                        }
                    }
                }
                ShowControls(l_control, l_gc == null ? p_sIndent : p_sIndent + "  ");
            }
        }

        private void ShowNodes(TreeNodeWeb p_Node, string p_sIndent)
        {
            foreach (TreeNodeWeb l_node in p_Node.Nodes)
            {
                Print(p_sIndent + "node " + l_node.Id + " '" + l_node.Text + "' " + l_node.CheckedState +
                    (l_node.ContextMenu.Count > 0 ? " menu: " + string.Join(", ", l_node.ContextMenu.Select(l_m => l_m.Text)) : ""));
                ShowNodes(l_node, p_sIndent + "  ");
            }
        }

        /// <summary>Gives back the lines printed since the last call, with the errors and warnings of the result.</summary>
        private List<string> Flush(Result p_Result)
        {
            List<string> l_lines = m_Output.ToList();
            l_lines.AddRange(p_Result.Entries.Where(l_e => l_e.Severity == ResultSeverity.Error || l_e.Severity == ResultSeverity.Warning)
                .Select(l_e => l_e.Severity.ToString().ToLowerInvariant() + ": " + l_e.Message));
            m_Output.Clear();
            return l_lines;
        }

        #endregion
    }

    /// <summary>A dialog whose answer the user gives: the gateway's "choose".</summary>
    public abstract class DialogApplet : ChildVisualApplet
    {
        public abstract Result Choose(string p_sPath);
    }
}
