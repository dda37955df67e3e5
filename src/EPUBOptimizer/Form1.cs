using System;
using System.Windows.Forms;

namespace EPUBOptimizer
{
	/// <summary>
	/// The main window: a button per job and a log of what the jobs did. Its static helpers serve
	/// the other classes.
	/// </summary>
	public partial class Form1 : Form
	{
		/// <summary>
		/// The open main window, which WriteLog writes to.
		/// </summary>
		private static Form1 m_MainForm;
		/// <summary>
		/// The word replacements the user gave, kept across conversions and saved after each one.
		/// </summary>
		private TextReplacerClass m_TextReplacer = new TextReplacerClass();

		public Form1()
		{
			InitializeComponent();
			m_MainForm = this;
		}

		void Form1Load(object sender, EventArgs e)
		{
			m_TextReplacer.ReadData();
		}

		/// <summary>
		/// Asks for one file; "" when the user cancels.
		/// </summary>
		private string AskForFile(string title, string filter)
		{
			using (OpenFileDialog dlg = new OpenFileDialog())
			{
				dlg.Title = title;
				dlg.Filter = filter;
				return dlg.ShowDialog(this) == DialogResult.OK ? dlg.FileName : "";
			}
		}

		void ButtonPDF2XMLClick(object sender, EventArgs e)
		{
			string file = AskForFile("PDF2XML file", "PDF2XML files (*.xml)|*.xml");
			if (file.Length > 0)
				ConvertPDF2XML(file);
		}

		void ButtonHTML2EPUBClick(object sender, EventArgs e)
		{
			string file = AskForFile("HTML file", "HTML files (*.htm;*.html)|*.htm;*.html");
			if (file.Length > 0)
				ConvertHTML(file);
		}

		void ButtonDiffClick(object sender, EventArgs e)
		{
			string filter = "EPUB files (*.epub)|*.epub|All files (*.*)|*.*";
			string left = AskForFile("First file", filter);
			if (left.Length == 0)
				return;
			string right = AskForFile("Second file", filter);
			if (right.Length > 0)
				CompareFiles(left, right);
		}

		/// <summary>
		/// Converts a PDF2XML file to file.htm and file.htm.epub, again with a new converter as
		/// long as the user presses Repeat in the progress window.
		/// </summary>
		public void ConvertPDF2XML(string file)
		{
			string epub;
			do
			{
				PDF2XML_HtmlConverter converter = new PDF2XML_HtmlConverter();
				converter.SetFileName(file);
				converter.SetTextReplacer(ref m_TextReplacer);
				if (!converter.ReadXML())
					return;
				m_TextReplacer.WriteData();
				epub = converter.m_ConvertedEPUB;
			}
			while (epub == "repeat.....");
			WriteLog("EPUB written: " + epub);
		}

		public void ConvertHTML(string file)
		{
			new HTML2EPUBConverter().HTML2EPUBConvert(file, "");
			WriteLog("EPUB written: " + file + ".epub");
		}

		/// <summary>
		/// Compares two EPUBs, or any two files, in FormDiffEpub.
		/// </summary>
		public void CompareFiles(string left, string right)
		{
			using (FormDiffEpub dlg = new FormDiffEpub())
			{
				dlg.m_FilenameL = left;
				dlg.m_FilenameR = right;
				dlg.ShowDialog(this);
			}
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
