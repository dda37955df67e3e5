namespace EPUBOptimizer
{
	partial class FormProgress
	{
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.TreeView m_TreeView;
		private System.Windows.Forms.Label m_LabelStatus;
		private System.Windows.Forms.Button m_ButtonOK;
		private System.Windows.Forms.Button m_ButtonRepeat;

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.m_TreeView = new System.Windows.Forms.TreeView();
			this.m_LabelStatus = new System.Windows.Forms.Label();
			this.m_ButtonOK = new System.Windows.Forms.Button();
			this.m_ButtonRepeat = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// m_TreeView
			// 
			this.m_TreeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
						| System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_TreeView.Location = new System.Drawing.Point(12, 12);
			this.m_TreeView.Name = "m_TreeView";
			this.m_TreeView.Size = new System.Drawing.Size(660, 400);
			this.m_TreeView.TabIndex = 0;
			// 
			// m_LabelStatus
			// 
			this.m_LabelStatus.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.m_LabelStatus.Location = new System.Drawing.Point(12, 423);
			this.m_LabelStatus.Name = "m_LabelStatus";
			this.m_LabelStatus.Size = new System.Drawing.Size(460, 20);
			this.m_LabelStatus.TabIndex = 1;
			// 
			// m_ButtonOK
			// 
			this.m_ButtonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ButtonOK.Enabled = false;
			this.m_ButtonOK.Location = new System.Drawing.Point(582, 418);
			this.m_ButtonOK.Name = "m_ButtonOK";
			this.m_ButtonOK.Size = new System.Drawing.Size(90, 27);
			this.m_ButtonOK.TabIndex = 3;
			this.m_ButtonOK.Text = "OK";
			this.m_ButtonOK.Click += new System.EventHandler(this.ButtonOKClick);
			// 
			// m_ButtonRepeat
			// 
			this.m_ButtonRepeat.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.m_ButtonRepeat.Enabled = false;
			this.m_ButtonRepeat.Location = new System.Drawing.Point(486, 418);
			this.m_ButtonRepeat.Name = "m_ButtonRepeat";
			this.m_ButtonRepeat.Size = new System.Drawing.Size(90, 27);
			this.m_ButtonRepeat.TabIndex = 2;
			this.m_ButtonRepeat.Text = "Repeat";
			this.m_ButtonRepeat.Click += new System.EventHandler(this.ButtonRepeatClick);
			// 
			// FormProgress
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(684, 457);
			this.Controls.Add(this.m_ButtonRepeat);
			this.Controls.Add(this.m_ButtonOK);
			this.Controls.Add(this.m_LabelStatus);
			this.Controls.Add(this.m_TreeView);
			this.Name = "FormProgress";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "Progress";
			this.ResumeLayout(false);
		}
	}
}
