using System;
using System.Windows.Forms;

namespace EPUBOptimizer
{
	/// <summary>
	/// Shows the text of one archive entry, titled with its name.
	/// </summary>
	public partial class Form2 : Form
	{
		public string m_Text = "";
		public string m_FileName = "";

		public Form2()
		{
			InitializeComponent();
		}

		void Form2Load(object sender, EventArgs e)
		{
			Text = m_FileName;
			m_TextBoxText.Text = m_Text;
		}
	}
}
