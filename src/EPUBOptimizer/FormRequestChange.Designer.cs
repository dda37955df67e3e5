namespace EPUBOptimizer
{
	partial class FormRequestChange
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Label m_LabelLine;
		private System.Windows.Forms.Label m_LabelItems;
		private System.Windows.Forms.TextBox m_TextBoxWord;
		private System.Windows.Forms.Button m_ButtonReplace;
		private System.Windows.Forms.Button m_ButtonOnce;
		private System.Windows.Forms.Button m_ButtonStop;
		private System.Windows.Forms.Button m_ButtonKeep;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_LabelLine = new System.Windows.Forms.Label();
			this.m_LabelItems = new System.Windows.Forms.Label();
			this.m_TextBoxWord = new System.Windows.Forms.TextBox();
			this.m_ButtonReplace = new System.Windows.Forms.Button();
			this.m_ButtonOnce = new System.Windows.Forms.Button();
			this.m_ButtonStop = new System.Windows.Forms.Button();
			this.m_ButtonKeep = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_LabelLine
			// 
			this.m_LabelLine.Location = new System.Drawing.Point(12, 9);
			this.m_LabelLine.Name = "m_LabelLine";
			this.m_LabelLine.Size = new System.Drawing.Size(560, 60);
			this.m_LabelLine.TabIndex = 0;
			// 
			// m_LabelItems
			// 
			this.m_LabelItems.Location = new System.Drawing.Point(12, 72);
			this.m_LabelItems.Name = "m_LabelItems";
			this.m_LabelItems.Size = new System.Drawing.Size(560, 20);
			this.m_LabelItems.TabIndex = 1;
			// 
			// m_TextBoxWord
			// 
			this.m_TextBoxWord.Location = new System.Drawing.Point(12, 95);
			this.m_TextBoxWord.Name = "m_TextBoxWord";
			this.m_TextBoxWord.Size = new System.Drawing.Size(560, 20);
			this.m_TextBoxWord.TabIndex = 2;
			// 
			// m_ButtonReplace
			// 
			this.m_ButtonReplace.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.m_ButtonReplace.Location = new System.Drawing.Point(12, 125);
			this.m_ButtonReplace.Name = "m_ButtonReplace";
			this.m_ButtonReplace.Size = new System.Drawing.Size(134, 27);
			this.m_ButtonReplace.TabIndex = 3;
			this.m_ButtonReplace.Text = "Replace and remember";
			// 
			// m_ButtonOnce
			// 
			this.m_ButtonOnce.DialogResult = System.Windows.Forms.DialogResult.Retry;
			this.m_ButtonOnce.Location = new System.Drawing.Point(154, 125);
			this.m_ButtonOnce.Name = "m_ButtonOnce";
			this.m_ButtonOnce.Size = new System.Drawing.Size(134, 27);
			this.m_ButtonOnce.TabIndex = 4;
			this.m_ButtonOnce.Text = "Replace this time";
			// 
			// m_ButtonStop
			// 
			this.m_ButtonStop.DialogResult = System.Windows.Forms.DialogResult.Abort;
			this.m_ButtonStop.Location = new System.Drawing.Point(296, 125);
			this.m_ButtonStop.Name = "m_ButtonStop";
			this.m_ButtonStop.Size = new System.Drawing.Size(134, 27);
			this.m_ButtonStop.TabIndex = 5;
			this.m_ButtonStop.Text = "Ask no more";
			// 
			// m_ButtonKeep
			// 
			this.m_ButtonKeep.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.m_ButtonKeep.Location = new System.Drawing.Point(438, 125);
			this.m_ButtonKeep.Name = "m_ButtonKeep";
			this.m_ButtonKeep.Size = new System.Drawing.Size(134, 27);
			this.m_ButtonKeep.TabIndex = 6;
			this.m_ButtonKeep.Text = "Keep word";
			// 
			// FormRequestChange
			// 
			this.AcceptButton = this.m_ButtonReplace;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.m_ButtonKeep;
			this.ClientSize = new System.Drawing.Size(584, 164);
			this.Controls.Add(this.m_ButtonKeep);
			this.Controls.Add(this.m_ButtonStop);
			this.Controls.Add(this.m_ButtonOnce);
			this.Controls.Add(this.m_ButtonReplace);
			this.Controls.Add(this.m_TextBoxWord);
			this.Controls.Add(this.m_LabelItems);
			this.Controls.Add(this.m_LabelLine);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Name = "FormRequestChange";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Replace word?";
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.FormRequestChangeFormClosing);
			this.Load += new System.EventHandler(this.FormRequestChangeLoad);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
