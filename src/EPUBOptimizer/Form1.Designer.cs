namespace EPUBOptimizer
{
	partial class Form1
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox m_TextBoxLog;
		private System.Windows.Forms.Button m_ButtonPDF2XML;
		private System.Windows.Forms.Button m_ButtonHTML2EPUB;
		private System.Windows.Forms.Button m_ButtonDiff;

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
			// m_TextBoxLog
			// 
			this.m_TextBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_TextBoxLog.Location = new System.Drawing.Point(12, 45);
			this.m_TextBoxLog.Multiline = true;
			this.m_TextBoxLog.Name = "m_TextBoxLog";
			this.m_TextBoxLog.ReadOnly = true;
			this.m_TextBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.m_TextBoxLog.Size = new System.Drawing.Size(760, 504);
			this.m_TextBoxLog.TabIndex = 0;
			this.m_TextBoxLog.WordWrap = false;
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(784, 561);
			this.Controls.Add(this.m_ButtonDiff);
			this.Controls.Add(this.m_ButtonHTML2EPUB);
			this.Controls.Add(this.m_ButtonPDF2XML);
			this.Controls.Add(this.m_TextBoxLog);
			this.Name = "Form1";
			this.Text = "EPUBOptimizer";
			this.Load += new System.EventHandler(this.Form1Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
