namespace EPUBOptimizer
{
	partial class Form1
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox m_TextBoxLog;
		private System.Windows.Forms.Button m_ButtonPDF2XML;
		private System.Windows.Forms.Button m_ButtonHTML2EPUB;
		private System.Windows.Forms.Button m_ButtonDiff;
		private System.Windows.Forms.Button m_ButtonOptimize;
		private System.Windows.Forms.GroupBox m_GroupOptimize;
		private System.Windows.Forms.CheckBox m_CheckBoxTags;
		private System.Windows.Forms.CheckBox m_CheckBoxQuotes;
		private System.Windows.Forms.CheckBox m_CheckBoxDividers;
		private System.Windows.Forms.CheckBox m_CheckBoxFontfaces;
		private System.Windows.Forms.CheckBox m_CheckBoxPages;
		private System.Windows.Forms.CheckBox m_CheckBoxSpaces;
		private System.Windows.Forms.CheckBox m_CheckBoxLongWords;
		private System.Windows.Forms.CheckBox m_CheckBoxNestedTags;
		private System.Windows.Forms.CheckBox m_CheckBoxReplace;
		private System.Windows.Forms.CheckBox m_CheckBoxReplaceEverywhere;
		private System.Windows.Forms.TextBox m_TextBoxReplaceFrom;
		private System.Windows.Forms.TextBox m_TextBoxReplaceTo;
		private System.Windows.Forms.TextBox m_TextBoxReplaceFromEverywhere;
		private System.Windows.Forms.TextBox m_TextBoxReplaceToEverywhere;
		private System.Windows.Forms.CheckedListBox m_ListChanges;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_TextBoxLog = new System.Windows.Forms.TextBox();
			this.m_ButtonPDF2XML = new System.Windows.Forms.Button();
			this.m_ButtonHTML2EPUB = new System.Windows.Forms.Button();
			this.m_ButtonDiff = new System.Windows.Forms.Button();
			this.m_ButtonOptimize = new System.Windows.Forms.Button();
			this.m_GroupOptimize = new System.Windows.Forms.GroupBox();
			this.m_CheckBoxTags = new System.Windows.Forms.CheckBox();
			this.m_CheckBoxQuotes = new System.Windows.Forms.CheckBox();
			this.m_CheckBoxDividers = new System.Windows.Forms.CheckBox();
			this.m_CheckBoxFontfaces = new System.Windows.Forms.CheckBox();
			this.m_CheckBoxPages = new System.Windows.Forms.CheckBox();
			this.m_CheckBoxSpaces = new System.Windows.Forms.CheckBox();
			this.m_CheckBoxLongWords = new System.Windows.Forms.CheckBox();
			this.m_CheckBoxNestedTags = new System.Windows.Forms.CheckBox();
			this.m_CheckBoxReplace = new System.Windows.Forms.CheckBox();
			this.m_CheckBoxReplaceEverywhere = new System.Windows.Forms.CheckBox();
			this.m_TextBoxReplaceFrom = new System.Windows.Forms.TextBox();
			this.m_TextBoxReplaceTo = new System.Windows.Forms.TextBox();
			this.m_TextBoxReplaceFromEverywhere = new System.Windows.Forms.TextBox();
			this.m_TextBoxReplaceToEverywhere = new System.Windows.Forms.TextBox();
			this.m_ListChanges = new System.Windows.Forms.CheckedListBox();
			this.m_GroupOptimize.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_ButtonPDF2XML
			// 
			this.m_ButtonPDF2XML.Location = new System.Drawing.Point(12, 12);
			this.m_ButtonPDF2XML.Name = "m_ButtonPDF2XML";
			this.m_ButtonPDF2XML.Size = new System.Drawing.Size(180, 27);
			this.m_ButtonPDF2XML.TabIndex = 1;
			this.m_ButtonPDF2XML.Text = "PDF2XML to HTML and EPUB...";
			this.m_ButtonPDF2XML.Click += new System.EventHandler(this.ButtonPDF2XMLClick);
			// 
			// m_ButtonHTML2EPUB
			// 
			this.m_ButtonHTML2EPUB.Location = new System.Drawing.Point(198, 12);
			this.m_ButtonHTML2EPUB.Name = "m_ButtonHTML2EPUB";
			this.m_ButtonHTML2EPUB.Size = new System.Drawing.Size(180, 27);
			this.m_ButtonHTML2EPUB.TabIndex = 2;
			this.m_ButtonHTML2EPUB.Text = "HTML to EPUB...";
			this.m_ButtonHTML2EPUB.Click += new System.EventHandler(this.ButtonHTML2EPUBClick);
			// 
			// m_ButtonDiff
			// 
			this.m_ButtonDiff.Location = new System.Drawing.Point(384, 12);
			this.m_ButtonDiff.Name = "m_ButtonDiff";
			this.m_ButtonDiff.Size = new System.Drawing.Size(180, 27);
			this.m_ButtonDiff.TabIndex = 3;
			this.m_ButtonDiff.Text = "Compare two EPUBs...";
			this.m_ButtonDiff.Click += new System.EventHandler(this.ButtonDiffClick);
			// 
			// m_ButtonOptimize
			// 
			this.m_ButtonOptimize.Location = new System.Drawing.Point(570, 12);
			this.m_ButtonOptimize.Name = "m_ButtonOptimize";
			this.m_ButtonOptimize.Size = new System.Drawing.Size(180, 27);
			this.m_ButtonOptimize.TabIndex = 4;
			this.m_ButtonOptimize.Text = "Optimize EPUB...";
			this.m_ButtonOptimize.Click += new System.EventHandler(this.ButtonOptimizeClick);
			// 
			// m_GroupOptimize
			// 
			this.m_GroupOptimize.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_GroupOptimize.Controls.Add(this.m_CheckBoxTags);
			this.m_GroupOptimize.Controls.Add(this.m_CheckBoxQuotes);
			this.m_GroupOptimize.Controls.Add(this.m_CheckBoxDividers);
			this.m_GroupOptimize.Controls.Add(this.m_CheckBoxFontfaces);
			this.m_GroupOptimize.Controls.Add(this.m_CheckBoxPages);
			this.m_GroupOptimize.Controls.Add(this.m_CheckBoxSpaces);
			this.m_GroupOptimize.Controls.Add(this.m_CheckBoxLongWords);
			this.m_GroupOptimize.Controls.Add(this.m_CheckBoxNestedTags);
			this.m_GroupOptimize.Controls.Add(this.m_CheckBoxReplace);
			this.m_GroupOptimize.Controls.Add(this.m_CheckBoxReplaceEverywhere);
			this.m_GroupOptimize.Controls.Add(this.m_TextBoxReplaceFrom);
			this.m_GroupOptimize.Controls.Add(this.m_TextBoxReplaceTo);
			this.m_GroupOptimize.Controls.Add(this.m_TextBoxReplaceFromEverywhere);
			this.m_GroupOptimize.Controls.Add(this.m_TextBoxReplaceToEverywhere);
			this.m_GroupOptimize.Location = new System.Drawing.Point(12, 45);
			this.m_GroupOptimize.Name = "m_GroupOptimize";
			this.m_GroupOptimize.Size = new System.Drawing.Size(760, 125);
			this.m_GroupOptimize.TabIndex = 5;
			this.m_GroupOptimize.TabStop = false;
			this.m_GroupOptimize.Text = "Optimizer";
			// 
			// m_CheckBoxTags
			// 
			this.m_CheckBoxTags.Location = new System.Drawing.Point(10, 20);
			this.m_CheckBoxTags.Name = "m_CheckBoxTags";
			this.m_CheckBoxTags.Size = new System.Drawing.Size(240, 20);
			this.m_CheckBoxTags.TabIndex = 0;
			this.m_CheckBoxTags.Text = "Merge equal neighbouring tags";
			// 
			// m_CheckBoxQuotes
			// 
			this.m_CheckBoxQuotes.Location = new System.Drawing.Point(10, 45);
			this.m_CheckBoxQuotes.Name = "m_CheckBoxQuotes";
			this.m_CheckBoxQuotes.Size = new System.Drawing.Size(240, 20);
			this.m_CheckBoxQuotes.TabIndex = 1;
			this.m_CheckBoxQuotes.Text = "Line break between quotes";
			// 
			// m_CheckBoxDividers
			// 
			this.m_CheckBoxDividers.Location = new System.Drawing.Point(10, 70);
			this.m_CheckBoxDividers.Name = "m_CheckBoxDividers";
			this.m_CheckBoxDividers.Size = new System.Drawing.Size(240, 20);
			this.m_CheckBoxDividers.TabIndex = 2;
			this.m_CheckBoxDividers.Text = "Join words divided by hyphens";
			// 
			// m_CheckBoxFontfaces
			// 
			this.m_CheckBoxFontfaces.Location = new System.Drawing.Point(10, 95);
			this.m_CheckBoxFontfaces.Name = "m_CheckBoxFontfaces";
			this.m_CheckBoxFontfaces.Size = new System.Drawing.Size(240, 20);
			this.m_CheckBoxFontfaces.TabIndex = 3;
			this.m_CheckBoxFontfaces.Text = "Remove font faces";
			// 
			// m_CheckBoxPages
			// 
			this.m_CheckBoxPages.Location = new System.Drawing.Point(260, 20);
			this.m_CheckBoxPages.Name = "m_CheckBoxPages";
			this.m_CheckBoxPages.Size = new System.Drawing.Size(240, 20);
			this.m_CheckBoxPages.TabIndex = 4;
			this.m_CheckBoxPages.Text = "Paragraph before page numbers";
			// 
			// m_CheckBoxSpaces
			// 
			this.m_CheckBoxSpaces.Location = new System.Drawing.Point(260, 45);
			this.m_CheckBoxSpaces.Name = "m_CheckBoxSpaces";
			this.m_CheckBoxSpaces.Size = new System.Drawing.Size(240, 20);
			this.m_CheckBoxSpaces.TabIndex = 5;
			this.m_CheckBoxSpaces.Text = "Reduce multiple spaces";
			// 
			// m_CheckBoxLongWords
			// 
			this.m_CheckBoxLongWords.Location = new System.Drawing.Point(260, 70);
			this.m_CheckBoxLongWords.Name = "m_CheckBoxLongWords";
			this.m_CheckBoxLongWords.Size = new System.Drawing.Size(240, 20);
			this.m_CheckBoxLongWords.TabIndex = 6;
			this.m_CheckBoxLongWords.Text = "Report long words";
			// 
			// m_CheckBoxNestedTags
			// 
			this.m_CheckBoxNestedTags.Location = new System.Drawing.Point(260, 95);
			this.m_CheckBoxNestedTags.Name = "m_CheckBoxNestedTags";
			this.m_CheckBoxNestedTags.Size = new System.Drawing.Size(240, 20);
			this.m_CheckBoxNestedTags.TabIndex = 7;
			this.m_CheckBoxNestedTags.Text = "Remove nested span tags";
			// 
			// m_CheckBoxReplace
			// 
			this.m_CheckBoxReplace.Location = new System.Drawing.Point(510, 20);
			this.m_CheckBoxReplace.Name = "m_CheckBoxReplace";
			this.m_CheckBoxReplace.Size = new System.Drawing.Size(240, 20);
			this.m_CheckBoxReplace.TabIndex = 8;
			this.m_CheckBoxReplace.Text = "Replace in texts:";
			// 
			// m_CheckBoxReplaceEverywhere
			// 
			this.m_CheckBoxReplaceEverywhere.Location = new System.Drawing.Point(510, 70);
			this.m_CheckBoxReplaceEverywhere.Name = "m_CheckBoxReplaceEverywhere";
			this.m_CheckBoxReplaceEverywhere.Size = new System.Drawing.Size(240, 20);
			this.m_CheckBoxReplaceEverywhere.TabIndex = 9;
			this.m_CheckBoxReplaceEverywhere.Text = "Replace everywhere:";
			// 
			// m_TextBoxReplaceFrom
			// 
			this.m_TextBoxReplaceFrom.Location = new System.Drawing.Point(510, 45);
			this.m_TextBoxReplaceFrom.Name = "m_TextBoxReplaceFrom";
			this.m_TextBoxReplaceFrom.Size = new System.Drawing.Size(115, 20);
			this.m_TextBoxReplaceFrom.TabIndex = 10;
			// 
			// m_TextBoxReplaceTo
			// 
			this.m_TextBoxReplaceTo.Location = new System.Drawing.Point(635, 45);
			this.m_TextBoxReplaceTo.Name = "m_TextBoxReplaceTo";
			this.m_TextBoxReplaceTo.Size = new System.Drawing.Size(115, 20);
			this.m_TextBoxReplaceTo.TabIndex = 11;
			// 
			// m_TextBoxReplaceFromEverywhere
			// 
			this.m_TextBoxReplaceFromEverywhere.Location = new System.Drawing.Point(510, 95);
			this.m_TextBoxReplaceFromEverywhere.Name = "m_TextBoxReplaceFromEverywhere";
			this.m_TextBoxReplaceFromEverywhere.Size = new System.Drawing.Size(115, 20);
			this.m_TextBoxReplaceFromEverywhere.TabIndex = 12;
			// 
			// m_TextBoxReplaceToEverywhere
			// 
			this.m_TextBoxReplaceToEverywhere.Location = new System.Drawing.Point(635, 95);
			this.m_TextBoxReplaceToEverywhere.Name = "m_TextBoxReplaceToEverywhere";
			this.m_TextBoxReplaceToEverywhere.Size = new System.Drawing.Size(115, 20);
			this.m_TextBoxReplaceToEverywhere.TabIndex = 13;
			// 
			// m_ListChanges
			// 
			this.m_ListChanges.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_ListChanges.CheckOnClick = true;
			this.m_ListChanges.HorizontalScrollbar = true;
			this.m_ListChanges.Location = new System.Drawing.Point(12, 176);
			this.m_ListChanges.Name = "m_ListChanges";
			this.m_ListChanges.Size = new System.Drawing.Size(760, 154);
			this.m_ListChanges.TabIndex = 6;
			// 
			// m_TextBoxLog
			// 
			this.m_TextBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_TextBoxLog.Location = new System.Drawing.Point(12, 336);
			this.m_TextBoxLog.Multiline = true;
			this.m_TextBoxLog.Name = "m_TextBoxLog";
			this.m_TextBoxLog.ReadOnly = true;
			this.m_TextBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.m_TextBoxLog.Size = new System.Drawing.Size(760, 213);
			this.m_TextBoxLog.TabIndex = 0;
			this.m_TextBoxLog.WordWrap = false;
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(784, 561);
			this.Controls.Add(this.m_ListChanges);
			this.Controls.Add(this.m_GroupOptimize);
			this.Controls.Add(this.m_ButtonOptimize);
			this.Controls.Add(this.m_ButtonDiff);
			this.Controls.Add(this.m_ButtonHTML2EPUB);
			this.Controls.Add(this.m_ButtonPDF2XML);
			this.Controls.Add(this.m_TextBoxLog);
			this.Name = "Form1";
			this.Text = "EPUBOptimizer";
			this.Load += new System.EventHandler(this.Form1Load);
			this.m_GroupOptimize.ResumeLayout(false);
			this.m_GroupOptimize.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
