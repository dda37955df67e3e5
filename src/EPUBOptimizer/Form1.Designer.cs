namespace EPUBOptimizer
{
	partial class Form1
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox m_TextBoxLog;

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
			this.SuspendLayout();
			// 
			// m_TextBoxLog
			// 
			this.m_TextBoxLog.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_TextBoxLog.Location = new System.Drawing.Point(12, 12);
			this.m_TextBoxLog.Multiline = true;
			this.m_TextBoxLog.Name = "m_TextBoxLog";
			this.m_TextBoxLog.ReadOnly = true;
			this.m_TextBoxLog.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.m_TextBoxLog.Size = new System.Drawing.Size(760, 537);
			this.m_TextBoxLog.TabIndex = 0;
			this.m_TextBoxLog.WordWrap = false;
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(784, 561);
			this.Controls.Add(this.m_TextBoxLog);
			this.Name = "Form1";
			this.Text = "EPUBOptimizer";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
