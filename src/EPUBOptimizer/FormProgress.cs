using System;
using System.Windows.Forms;

namespace EPUBOptimizer
{
	/// <summary>
	/// Progress window of a conversion: each pass adds a node to the tree. With log set, a node's
	/// text also goes to the main window's log. The caller waits until OK (m_Done) or Repeat
	/// (m_Repeat and m_Done) is pressed; both are enabled by EnableOK.
	/// </summary>
	public partial class FormProgress : Form
	{
		public string m_Filename = "";
		public bool m_Done = false;
		public bool m_Repeat = false;

		public FormProgress()
		{
			InitializeComponent();
		}

		public TreeNode StartNode(string text, bool log = false)
		{
			TreeNode node = m_TreeView.Nodes.Add(text);
			node.EnsureVisible();
			if (log) { Form1.WriteLog(text); }
			return node;
		}

		public TreeNode StartSubNode(ref TreeNode node, string text)
		{
			return node.Nodes.Add(text);
		}

		public void AddToNode(ref TreeNode node, string text, bool log = false)
		{
			node.Nodes.Add(text);
			if (log) { Form1.WriteLog(text); }
		}

		public void RenameNode(ref TreeNode node, string text, bool log = false)
		{
			node.Text = text;
			if (log) { Form1.WriteLog(text); }
		}

		public void UpdateProgress(string text)
		{
			Text = "Progress " + m_Filename;
			m_LabelStatus.Text = text;
			Application.DoEvents();
		}

		public void EnableOK()
		{
			m_ButtonOK.Enabled = true;
			m_ButtonRepeat.Enabled = true;
		}

		void ButtonOKClick(object sender, EventArgs e)
		{
			m_Done = true;
		}

		void ButtonRepeatClick(object sender, EventArgs e)
		{
			m_Repeat = true;
			m_Done = true;
		}
	}
}
