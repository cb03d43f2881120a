// Stand-in for the Welririx framework (Welririx.UI.Web): the commands a page sends to its client, applied here to the named controls.
namespace Welririx.UI.Web
{
    using Welririx.UI.Web.Controls;

    public abstract class ClientCommand
    {
        protected ClientCommand(string p_sTarget)
        {
            Target = p_sTarget;
        }

        /// <summary>The decorated name of the control the command is for.</summary>
        public string Target { get; private set; }

        internal virtual void Apply(Page p_Page)
        {
        }

        protected T Find<T>(Page p_Page) where T : class
        {
            return VisualApplet.FindDecorated(p_Page, Target) as T;
        }

        /// <summary>A node shown in the target tree.</summary>
        protected TreeNodeWeb FindNode(Page p_Page, string p_sNodeId)
        {
            Tree l_tree = Find<Tree>(p_Page);
            return l_tree == null ? null : l_tree.Root.Find(p_sNodeId);
        }
    }

    public class CmdSetControlAttribute : ClientCommand
    {
        public CmdSetControlAttribute(string p_sTarget, string p_sAttribute, bool p_bValue)
            : base(p_sTarget)
        {
            Attribute = p_sAttribute;
            AttributeValue = p_bValue;
        }

        public string Attribute { get; private set; }

        public bool AttributeValue { get; private set; }

        internal override void Apply(Page p_Page)
        {
            GatewayControl l_control = Find<GatewayControl>(p_Page);
            if (l_control != null)
            {
                switch (Attribute.ToLowerInvariant())
                {
                    case "visible": l_control.Visible = AttributeValue; break;
                    case "enabled": l_control.Enabled = AttributeValue; break;
                    case "required": l_control.Required = AttributeValue; break;
                }
            }
        }

        public override string ToString()
        {
            return "set " + Target + " " + Attribute + "=" + AttributeValue;
        }
    }

    public class CmdSetCurrentTab : ClientCommand
    {
        public CmdSetCurrentTab(string p_sTabPane, string p_sTabText)
            : base(p_sTabPane)
        {
            TabText = p_sTabText;
        }

        public string TabText { get; private set; }

        internal override void Apply(Page p_Page)
        {
            TabPane l_pane = Find<TabPane>(p_Page);
            if (l_pane != null)
            {
                l_pane.CurrentTab = TabText;
            }
        }

        public override string ToString()
        {
            return "current tab of " + Target + ": " + TabText;
        }
    }

    public class CmdSetFocus : ClientCommand
    {
        public CmdSetFocus(string p_sTarget)
            : base(p_sTarget)
        {
        }

        public override string ToString()
        {
            return "focus " + Target;
        }
    }

    public class CmdAddTreeNode : ClientCommand
    {
        public CmdAddTreeNode(string p_sTree, string p_sParentNodeId, TreeNodeWeb p_Node)
            : base(p_sTree)
        {
            ParentNodeId = p_sParentNodeId;
            Node = p_Node;
        }

        public string ParentNodeId { get; private set; }

        public TreeNodeWeb Node { get; private set; }

        internal override void Apply(Page p_Page)
        {
            TreeNodeWeb l_parent = FindNode(p_Page, ParentNodeId);
            if (l_parent != null)
            {
                l_parent.Nodes.Add(Node);
            }
        }

        public override string ToString()
        {
            return "add node " + Node.Id + " '" + Node.Text + "' under " + ParentNodeId + " of " + Target;
        }
    }

    public class CmdResetNode : ClientCommand
    {
        public CmdResetNode(string p_sTree, string p_sNodeId)
            : base(p_sTree)
        {
            NodeId = p_sNodeId;
        }

        public string NodeId { get; private set; }

        internal override void Apply(Page p_Page)
        {
            TreeNodeWeb l_node = FindNode(p_Page, NodeId);
            if (l_node != null)
            {
                l_node.Nodes.Clear();
            }
        }

        public override string ToString()
        {
            return "reset node " + NodeId + " of " + Target;
        }
    }

    public class CmdShowMessageBox : ClientCommand
    {
        public enum MessageBoxType
        {
            Information,
            Warning
        }

        public CmdShowMessageBox(string p_sMessage, MessageBoxType p_eType)
            : base("")
        {
            Message = p_sMessage;
            Type = p_eType;
        }

        public string Message { get; private set; }

        public MessageBoxType Type { get; private set; }

        public override string ToString()
        {
            return "message box (" + Type + "): " + Message;
        }
    }
}
