// Stand-in for the Welririx framework (Welririx.UI.Web.Controls): the web gateway's controls, as server-side objects.
namespace Welririx.UI.Web.Controls
{
    using System.Collections.Generic;
    using System.Data;
    using System.Linq;
    using System.Web.UI.WebControls;
    using Welririx.Core;

    /// <summary>A control of the gateway: it may be bound to a property of a component and raise an applet handler.</summary>
    public class GatewayControl : WebControl
    {
        /// <summary>The CompList id of the bound component.</summary>
        public string Component { get; set; }

        /// <summary>The bound property of that component.</summary>
        public string Property { get; set; }

        /// <summary>The applet handler that a click or change raises.</summary>
        public string Handler { get; set; }

        public bool Required { get; set; }

        /// <summary>The value the control shows and the client posts.</summary>
        public virtual object Value { get; set; }

        /// <summary>Every control under the given one, depth first.</summary>
        public static IEnumerable<System.Web.UI.Control> Descendants(System.Web.UI.Control p_Control)
        {
            foreach (System.Web.UI.Control l_child in p_Control.Controls)
            {
                yield return l_child;
                foreach (System.Web.UI.Control l_descendant in Descendants(l_child))
                {
                    yield return l_descendant;
                }
            }
        }
    }

    public class Page : System.Web.UI.Page
    {
        /// <summary>The gateway that sends this page's commands to the client.</summary>
        internal Core.UI.Web.Gateway Gateway { get; set; }

        /// <summary>Applies a command to the page's controls and sends it to the client.</summary>
        public Result AddCommand(ClientCommand p_Command)
        {
            p_Command.Apply(this);
            return Gateway.Print("> " + p_Command);
        }
    }

    public class GroupArea : GatewayControl
    {
    }

    public class NavigationBar : GatewayControl
    {
    }

    /// <summary>A control that shows a text.</summary>
    public class TextControl : GatewayControl
    {
        public string Text { get; set; } = "";

        public override object Value
        {
            get { return Text; }
            set { Text = Data.Utilities.Converter.CastToString(value); }
        }
    }

    public class Button : TextControl
    {
    }

    /// <summary>A text; a link when it has a handler.</summary>
    public class Label : TextControl
    {
    }

    public class EditBox : TextControl
    {
    }

    public class TextTemplate : GatewayControl
    {
        public List<Label> Labels
        {
            get { return Controls.OfType<Label>().ToList(); }
        }
    }

    public class CheckBox : GatewayControl
    {
        private bool m_bChecked;

        public string Text { get; set; }

        public virtual bool Checked
        {
            get { return m_bChecked; }
            set { m_bChecked = value; }
        }

        public override object Value
        {
            get { return Checked; }
            set { Checked = Data.Utilities.Converter.StringToBoolean(Data.Utilities.Converter.CastToString(value)); }
        }
    }

    /// <summary>A check box of which one per GroupName is checked.</summary>
    public class RadioButton : CheckBox
    {
        public string GroupName { get; set; }

        public override bool Checked
        {
            get { return base.Checked; }
            set
            {
                System.Web.UI.Control l_root = this;
                while (value && l_root.Parent != null)
                {
                    l_root = l_root.Parent;
                }
                foreach (RadioButton l_other in Descendants(l_root).OfType<RadioButton>().Where(l_rb => l_rb != this && l_rb.GroupName == GroupName))
                {
                    l_other.Checked = false;
                }
                base.Checked = value;
            }
        }
    }

    /// <summary>A set of choices of which one is selected; Items is their comma separated list.</summary>
    public class RadioButtonArray : GatewayControl
    {
        private string m_sSelected = "";

        public string Items { get; set; }

        public override object Value
        {
            get { return m_sSelected; }
            set { m_sSelected = Items.Split(',').Contains(value as string) ? (string)value : ""; }
        }
    }

    public class DropDownItem : System.Web.UI.Control
    {
        public DropDownItem()
        {
        }

        public DropDownItem(string p_sText, string p_sValue, string p_sDescription)
        {
            Text = p_sText;
            Value = p_sValue;
            Description = p_sDescription;
        }

        public string Text { get; set; }

        public string Value { get; set; }

        public string Description { get; set; }
    }

    public class DropDownBox : GatewayControl
    {
        private string m_sSelectedText = "";

        public List<DropDownItem> Items { get; } = new List<DropDownItem>();

        /// <summary>The selection is kept, and shown once it is one of the items.</summary>
        public string SelectedText
        {
            get
            {
                DropDownItem l_item = Items.FirstOrDefault(l_i => l_i.Text == m_sSelectedText || l_i.Value == m_sSelectedText);
                return l_item == null ? "" : l_item.Text;
            }
            set { m_sSelectedText = value ?? ""; }
        }

        public override object Value
        {
            get { return SelectedText; }
            set { SelectedText = Data.Utilities.Converter.CastToString(value); }
        }

        /// <summary>The value of the selected item: what the binding stores.</summary>
        internal string SelectedValue
        {
            get { return Items.Where(l_i => l_i.Text == SelectedText).Select(l_i => l_i.Value).FirstOrDefault() ?? ""; }
        }
    }

    public class TabPane : GatewayControl
    {
        public string CurrentTab { get; set; }
    }

    /// <summary>A tab of a TabPane: its Text is its title, its Handler fills it.</summary>
    public class Tab : TextControl
    {
    }

    public enum TreeCheckedState
    {
        Unchecked,
        PartialCheck,
        CheckUnchangeable
    }

    public class MenuCommand
    {
        public MenuCommand(string p_sText, string p_sHandler)
        {
            Text = p_sText;
            Handler = p_sHandler;
        }

        public string Text { get; private set; }

        public string Handler { get; private set; }
    }

    public class TreeNodeWeb
    {
        public TreeNodeWeb(string p_sId, string p_sText)
        {
            Id = p_sId;
            Text = p_sText;
            MightHaveChildren = true;
        }

        public string Id { get; private set; }

        public string Text { get; set; }

        public bool HasCheckBox { get; set; }

        public string IconUrl { get; set; }

        public bool MightHaveChildren { get; set; }

        public TreeCheckedState CheckedState { get; set; }

        public List<MenuCommand> ContextMenu { get; } = new List<MenuCommand>();

        public List<TreeNodeWeb> Nodes { get; } = new List<TreeNodeWeb>();

        public TreeNodeWeb Find(string p_sId)
        {
            return Id == p_sId ? this : Nodes.Select(l_node => l_node.Find(p_sId)).FirstOrDefault(l_node => l_node != null);
        }
    }

    /// <summary>What the client tells of a tree: the node acted on, and the nodes checked and unchecked.</summary>
    public class TreeSelectionState
    {
        public string ActionNodeId { get; set; } = "";

        public List<string> CheckedNodeIds { get; } = new List<string>();

        public List<string> UncheckedNodeIds { get; } = new List<string>();
    }

    public class Tree : GatewayControl
    {
        public bool CascadeChecks { get; set; }

        public TreeNodeWeb Root { get; } = new TreeNodeWeb("Root", "");

        public TreeSelectionState SelectionState { get; } = new TreeSelectionState();

        public override object Value { get { return SelectionState; } set { } }

        /// <summary>Checks or unchecks a node as the user does; with CascadeChecks its shown children follow.</summary>
        public void Check(string p_sNodeId, bool p_bChecked)
        {
            SelectionState.UncheckedNodeIds.Remove(p_sNodeId);
            SelectionState.CheckedNodeIds.Remove(p_sNodeId);
            (p_bChecked ? SelectionState.CheckedNodeIds : SelectionState.UncheckedNodeIds).Add(p_sNodeId);
            TreeNodeWeb l_node = Root.Find(p_sNodeId);
            if (CascadeChecks && l_node != null)
            {
                foreach (TreeNodeWeb l_child in l_node.Nodes)
                {
                    Check(l_child.Id, p_bChecked);
                }
            }
        }
    }

    public class GridColumn : System.Web.UI.Control
    {
    }

    /// <summary>The data of a grid.</summary>
    public class GridState
    {
        public DataTable Data { get; private set; } = new DataTable();

        public Result AddData(DataTable p_Table)
        {
            Result result = Result.Success;
            Data = p_Table;
            return result;
        }
    }

    public class Grid : GatewayControl
    {
        public GridState State { get; } = new GridState();

        public override object Value { get { return State; } set { } }
    }
}
