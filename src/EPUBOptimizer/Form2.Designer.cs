namespace EPUBOptimizer
{
	partial class Form2
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TextBox m_TextBoxText;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_TextBoxText = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// m_TextBoxText
			// 
			this.m_TextBoxText.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_TextBoxText.Multiline = true;
			this.m_TextBoxText.Name = "m_TextBoxText";
			this.m_TextBoxText.ReadOnly = true;
			this.m_TextBoxText.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.m_TextBoxText.TabIndex = 0;
			this.m_TextBoxText.WordWrap = false;
			// 
			// Form2
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(700, 500);
			this.Controls.Add(this.m_TextBoxText);
			this.Name = "Form2";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Load += new System.EventHandler(this.Form2Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
