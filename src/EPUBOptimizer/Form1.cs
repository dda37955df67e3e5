using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;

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
		/// <summary>
		/// The optimizer of the last optimized book, which keeps the changes the user rejected.
		/// </summary>
		private TagOptimizer m_TagOptimizer = new TagOptimizer();
		private string m_OptimizedFile = "";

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

		void ButtonOptimizeClick(object sender, EventArgs e)
		{
			string file = AskForFile("EPUB file", "EPUB files (*.epub)|*.epub");
			if (file.Length > 0)
				OptimizeEPUB(file);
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
		/// Runs the chosen optimizations over each markup and CSS entry of an EPUB and saves it as
		/// file.optimized.epub, with the other entries as they were. The changes are listed checked;
		/// on a new run of the same book the unchecked ones are not made again.
		/// </summary>
		public void OptimizeEPUB(string file)
		{
			if (file == m_OptimizedFile)
			{
				for (int i = 0; i < m_ListChanges.Items.Count; i++)
				{
					if (!m_ListChanges.GetItemChecked(i))
						m_TagOptimizer.m_NoChange.Add((string)m_ListChanges.Items[i]);
				}
				m_TagOptimizer.m_Changes.Clear();
			}
			else
			{
				m_TagOptimizer.ClearChanges();
				m_OptimizedFile = file;
			}
			m_TagOptimizer.DoOptimizeTags = m_CheckBoxTags.Checked;
			m_TagOptimizer.DoOptimizeQuotes = m_CheckBoxQuotes.Checked;
			m_TagOptimizer.DoOptimizeDividers = m_CheckBoxDividers.Checked;
			m_TagOptimizer.DoOptimizeFontfaces = m_CheckBoxFontfaces.Checked;
			m_TagOptimizer.DoOptimizePages = m_CheckBoxPages.Checked;
			m_TagOptimizer.DoOptimizeSpaces = m_CheckBoxSpaces.Checked;
			m_TagOptimizer.DoGlobalReplace = m_CheckBoxReplace.Checked;
			m_TagOptimizer.m_ReplaceFrom = m_TextBoxReplaceFrom.Text;
			m_TagOptimizer.m_ReplaceTo = m_TextBoxReplaceTo.Text;
			m_TagOptimizer.DoGlobalReplaceEverywhere = m_CheckBoxReplaceEverywhere.Checked;
			m_TagOptimizer.m_ReplaceFromEverywhere = m_TextBoxReplaceFromEverywhere.Text;
			m_TagOptimizer.m_ReplaceToEverywhere = m_TextBoxReplaceToEverywhere.Text;
			m_TagOptimizer.DoCheckLongWords = m_CheckBoxLongWords.Checked;
			m_TagOptimizer.RemoveNestedTags = m_CheckBoxNestedTags.Checked;

			string output = file + ".optimized.epub";
			using (ZipFile zipIn = ZipFile.Read(file))
			using (ZipFile zipOut = new ZipFile())
			{
				// mimetype goes first and stored, as an EPUB needs it.
				foreach (ZipEntry entry in zipIn.Entries.OrderBy(e => e.FileName != "mimetype"))
				{
					if (entry.IsDirectory)
					{
						zipOut.AddDirectoryByName(entry.FileName);
						continue;
					}
					MemoryStream data = new MemoryStream();
					entry.Extract(data);
					byte[] bytes = data.ToArray();
					string ext = Path.GetExtension(entry.FileName).ToLower();
					if (ext == ".htm" || ext == ".html" || ext == ".xhtml" || ext == ".css")
						bytes = Encoding.UTF8.GetBytes(m_TagOptimizer.Optimize(Encoding.UTF8.GetString(bytes), entry.FileName));
					ZipEntry added = zipOut.AddEntry(entry.FileName, bytes);
					if (entry.FileName == "mimetype")
						added.CompressionMethod = CompressionMethod.None;
				}
				zipOut.Save(output);
			}

			m_ListChanges.Items.Clear();
			m_ListChanges.Items.AddRange(m_TagOptimizer.m_Changes.ToArray());
			for (int i = 0; i < m_ListChanges.Items.Count; i++)
				m_ListChanges.SetItemChecked(i, true);
			int changes = m_TagOptimizer.m_Changes.Count(c => !c.StartsWith("Processing: "));
			WriteLog("Optimized EPUB written: " + output + ", " + changes.ToString() + " changes");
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
