using System;
using System.Windows.Forms;

namespace EPUBOptimizer
{
	/// <summary>
	/// Asks how to replace an odd word of a line. The buttons close the dialog with OK (replace and
	/// remember), Retry (replace this time), Abort (ask no more) or Cancel (keep the word);
	/// m_Result holds the edit box's text.
	/// </summary>
	public partial class FormRequestChange : Form
	{
		public string m_textFull = "";
		public string m_textWord = "";
		public int m_Items = 0;
		public int m_Page = 0;
		public string m_Result = "";

		public FormRequestChange()
		{
			InitializeComponent();
		}

		void FormRequestChangeLoad(object sender, EventArgs e)
		{
			m_LabelLine.Text = "Page " + m_Page.ToString() + ": " + m_textFull;
			m_LabelItems.Text = m_Items.ToString() + " known replacements";
			m_TextBoxWord.Text = m_textWord;
		}

		void FormRequestChangeFormClosing(object sender, FormClosingEventArgs e)
		{
			m_Result = m_TextBoxWord.Text;
		}
	}
}
