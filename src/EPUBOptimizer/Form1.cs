using System;
using System.Windows.Forms;

namespace EPUBOptimizer
{
	/// <summary>
	/// The main window: a log of what the jobs did. Its static helpers serve the other classes.
	/// </summary>
	public partial class Form1 : Form
	{
		/// <summary>
		/// The open main window, which WriteLog writes to.
		/// </summary>
		private static Form1 m_MainForm;

		public Form1()
		{
			InitializeComponent();
			m_MainForm = this;
		}

		public static String FetchToken(ref String instr, String delimiter)
		{
			return FormDiffEpub.FetchToken(ref instr, delimiter);
		}

		public static string GMK(long nr)
		{
			return FormDiffEpub.GMK(nr);
		}

		public static int atol(string val)
		{
			return PDF2XML_HtmlConverter.atol(val);
		}

		/// <summary>
		/// Returns the text between start and the next end after it, or "" when start is missing.
		/// s is left as it was.
		/// </summary>
		public static String GetSubstring(ref String s, String start, String end)
		{
			int pos = s.IndexOf(start, StringComparison.Ordinal);
			if (pos < 0)
				return "";
			String rest = s.Substring(pos + start.Length);
			int endpos = rest.IndexOf(end, StringComparison.Ordinal);
			return endpos < 0 ? rest : rest.Substring(0, endpos);
		}

		public static void WriteLog(String text)
		{
			if (m_MainForm != null && !m_MainForm.IsDisposed)
			{
				m_MainForm.m_TextBoxLog.AppendText(text + Environment.NewLine);
			}
		}
	}
}
