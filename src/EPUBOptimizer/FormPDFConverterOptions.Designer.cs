#pragma warning disable 1591
namespace EPUBOptimizer
{
	partial class FormPDFConverterOptions
	{
		/// <summary>
		/// Designer variable used to keep track of non-visual components.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		
		private System.Windows.Forms.Label labelFontReplace;
		private System.Windows.Forms.TextBox textBoxSizeDiff;
		private System.Windows.Forms.Button buttonGo;
		private System.Windows.Forms.Label labelLineBreak;
		private System.Windows.Forms.TextBox textLineBreakPercentage;
		private System.Windows.Forms.CheckBox checkBoxForceParagraph;
		private System.Windows.Forms.CheckBox checkBoxRemoveNumbers;
		private System.Windows.Forms.CheckBox checkBoxAlwaysUseLineLength;
		private System.Windows.Forms.CheckBox checkBoxLowercaseNoBreak;
		private System.Windows.Forms.CheckBox checkBoxOptimizeSpaces;
		private System.Windows.Forms.CheckBox checkBoxAddTrailingSpace;
		private System.Windows.Forms.TextBox textBoxNextColumn;
		private System.Windows.Forms.Label labelNextColumn;
		private System.Windows.Forms.TextBox textBoxOffset;
		private System.Windows.Forms.CheckBox checkBoxIndentsDoNotForcePara;
		private System.Windows.Forms.CheckBox checkBoxRemoveEmptyElements;
		private System.Windows.Forms.TextBox textBoxMinY;
		private System.Windows.Forms.Label labelMinY;
		private System.Windows.Forms.TextBox textBoxMaxY;
		private System.Windows.Forms.Label labelMaxY;
		private System.Windows.Forms.CheckBox checkBoxCompressSpaces;
		private System.Windows.Forms.CheckBox checkBoxRemoveAnyFontSize;
		private System.Windows.Forms.TextBox textBoxCheckForEnum;
		private System.Windows.Forms.Label labelCheckForEnum;
		private System.Windows.Forms.CheckBox checkBoxCheckCentering;
		private System.Windows.Forms.CheckBox checkBoxIncreasingNumbers;
		private System.Windows.Forms.CheckBox checkBoxRemoveInvalidCoordinates;
		private System.Windows.Forms.CheckBox checkBoxRemoveOverlappingSpaces;
		private System.Windows.Forms.TextBox textBoxSimIndent;
		private System.Windows.Forms.Label labelSimIndent;
		private System.Windows.Forms.CheckBox checkBoxReplaceUnicode;
		private System.Windows.Forms.CheckBox checkBoxKeepCourier;
		private System.Windows.Forms.CheckBox checkBoxPDFStructure;
		
		public bool m_ForceParagraph;
		public bool m_RemoveNumbers;
		public bool m_AlwaysUseLineLength;
		public bool m_UseLowercaseNoBreak = true;
		public bool m_OptimizeSpaces;
		public bool m_AddTrailingSpace = true;
		public bool m_IndentsDoNotForceParagraph;
		public bool m_RemoveEmptyElements;
		public bool m_CompressSpaces;
		public bool m_RemoveAnyFont;
		public bool m_NoCenteringCheck;
		public bool m_RemoveInvalidCoordinates;
		public bool m_RemoveOverlappingSpaces;
		public bool m_ReplaceUnicode;
		public bool m_KeepCourier;
		
		public bool m_TryToJoinLines;
		
		public bool m_IncreasingNumbersOnly = true;
		public string m_SizeDiff = "";
		public string m_SimIndent = "";
		public string m_LineBreakPercentage = "";
		public string m_NextColumnStart = "";
		public string m_ColumnOffset = "";
		public string m_CoordYMin = "0";
		public string m_CoordYMax = "99999";
		public string m_CheckForEnumEndPage = "-1";
		
		/// <summary>
		/// Disposes resources used by the form.
		/// </summary>
		/// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}
		
		/// <summary>
		/// This method is required for Windows Forms designer support.
		/// Do not change the method contents inside the source code editor. The Forms designer might
		/// not be able to load this method if it was changed manually.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FormPDFConverterOptions));
			this.labelFontReplace = new System.Windows.Forms.Label();
			this.textBoxSizeDiff = new System.Windows.Forms.TextBox();
			this.buttonGo = new System.Windows.Forms.Button();
			this.labelLineBreak = new System.Windows.Forms.Label();
			this.textLineBreakPercentage = new System.Windows.Forms.TextBox();
			this.checkBoxForceParagraph = new System.Windows.Forms.CheckBox();
			this.checkBoxRemoveNumbers = new System.Windows.Forms.CheckBox();
			this.checkBoxAlwaysUseLineLength = new System.Windows.Forms.CheckBox();
			this.checkBoxLowercaseNoBreak = new System.Windows.Forms.CheckBox();
			this.checkBoxOptimizeSpaces = new System.Windows.Forms.CheckBox();
			this.checkBoxAddTrailingSpace = new System.Windows.Forms.CheckBox();
			this.textBoxNextColumn = new System.Windows.Forms.TextBox();
			this.labelNextColumn = new System.Windows.Forms.Label();
			this.textBoxOffset = new System.Windows.Forms.TextBox();
			this.checkBoxIndentsDoNotForcePara = new System.Windows.Forms.CheckBox();
			this.checkBoxRemoveEmptyElements = new System.Windows.Forms.CheckBox();
			this.textBoxMinY = new System.Windows.Forms.TextBox();
			this.labelMinY = new System.Windows.Forms.Label();
			this.textBoxMaxY = new System.Windows.Forms.TextBox();
			this.labelMaxY = new System.Windows.Forms.Label();
			this.checkBoxCompressSpaces = new System.Windows.Forms.CheckBox();
			this.checkBoxRemoveAnyFontSize = new System.Windows.Forms.CheckBox();
			this.textBoxCheckForEnum = new System.Windows.Forms.TextBox();
			this.labelCheckForEnum = new System.Windows.Forms.Label();
			this.checkBoxCheckCentering = new System.Windows.Forms.CheckBox();
			this.checkBoxIncreasingNumbers = new System.Windows.Forms.CheckBox();
			this.checkBoxRemoveInvalidCoordinates = new System.Windows.Forms.CheckBox();
			this.checkBoxRemoveOverlappingSpaces = new System.Windows.Forms.CheckBox();
			this.textBoxSimIndent = new System.Windows.Forms.TextBox();
			this.labelSimIndent = new System.Windows.Forms.Label();
			this.checkBoxReplaceUnicode = new System.Windows.Forms.CheckBox();
			this.checkBoxKeepCourier = new System.Windows.Forms.CheckBox();
			this.checkBoxPDFStructure = new System.Windows.Forms.CheckBox();
			this.SuspendLayout();
			// 
			// labelFontReplace
			// 
			this.labelFontReplace.Location = new System.Drawing.Point(29, 11);
			this.labelFontReplace.Name = "labelFontReplace";
			this.labelFontReplace.Size = new System.Drawing.Size(191, 28);
			this.labelFontReplace.TabIndex = 0;
			this.labelFontReplace.Text = "Replace Fonts with this size difference from main font (-1 disables)";
			this.labelFontReplace.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxSizeDiff
			// 
			this.textBoxSizeDiff.Location = new System.Drawing.Point(226, 19);
			this.textBoxSizeDiff.Name = "textBoxSizeDiff";
			this.textBoxSizeDiff.Size = new System.Drawing.Size(42, 20);
			this.textBoxSizeDiff.TabIndex = 1;
			this.textBoxSizeDiff.Text = "2";
			this.textBoxSizeDiff.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// buttonGo
			// 
			this.buttonGo.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
			this.buttonGo.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonGo.Location = new System.Drawing.Point(336, 541);
			this.buttonGo.Name = "buttonGo";
			this.buttonGo.Size = new System.Drawing.Size(129, 27);
			this.buttonGo.TabIndex = 29;
			this.buttonGo.Text = "Go!";
			this.buttonGo.UseVisualStyleBackColor = true;
			this.buttonGo.Click += new System.EventHandler(this.ButtonGoClick);
			// 
			// labelLineBreak
			// 
			this.labelLineBreak.Location = new System.Drawing.Point(29, 58);
			this.labelLineBreak.Name = "labelLineBreak";
			this.labelLineBreak.Size = new System.Drawing.Size(191, 28);
			this.labelLineBreak.TabIndex = 2;
			this.labelLineBreak.Text = "Add line break if a line is below this percentage of average line length";
			this.labelLineBreak.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textLineBreakPercentage
			// 
			this.textLineBreakPercentage.Location = new System.Drawing.Point(226, 63);
			this.textLineBreakPercentage.Name = "textLineBreakPercentage";
			this.textLineBreakPercentage.Size = new System.Drawing.Size(42, 20);
			this.textLineBreakPercentage.TabIndex = 3;
			this.textLineBreakPercentage.Text = "95";
			this.textLineBreakPercentage.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// checkBoxForceParagraph
			// 
			this.checkBoxForceParagraph.Location = new System.Drawing.Point(336, 14);
			this.checkBoxForceParagraph.Name = "checkBoxForceParagraph";
			this.checkBoxForceParagraph.Size = new System.Drawing.Size(446, 21);
			this.checkBoxForceParagraph.TabIndex = 15;
			this.checkBoxForceParagraph.Text = "Force paragraph instead of simple line break";
			this.checkBoxForceParagraph.UseVisualStyleBackColor = true;
			// 
			// checkBoxRemoveNumbers
			// 
			this.checkBoxRemoveNumbers.Location = new System.Drawing.Point(337, 33);
			this.checkBoxRemoveNumbers.Name = "checkBoxRemoveNumbers";
			this.checkBoxRemoveNumbers.Size = new System.Drawing.Size(445, 31);
			this.checkBoxRemoveNumbers.TabIndex = 16;
			this.checkBoxRemoveNumbers.Text = "Remove text elements that contain only numbers (pagenumbers within text). Will alse remove chapters that are only numbers if their font is not big!";
			this.checkBoxRemoveNumbers.UseVisualStyleBackColor = true;
			// 
			// checkBoxAlwaysUseLineLength
			// 
			this.checkBoxAlwaysUseLineLength.Location = new System.Drawing.Point(337, 61);
			this.checkBoxAlwaysUseLineLength.Name = "checkBoxAlwaysUseLineLength";
			this.checkBoxAlwaysUseLineLength.Size = new System.Drawing.Size(445, 48);
			this.checkBoxAlwaysUseLineLength.TabIndex = 17;
			this.checkBoxAlwaysUseLineLength.Text = resources.GetString("checkBoxAlwaysUseLineLength.Text");
			this.checkBoxAlwaysUseLineLength.UseVisualStyleBackColor = true;
			// 
			// checkBoxLowercaseNoBreak
			// 
			this.checkBoxLowercaseNoBreak.Checked = true;
			this.checkBoxLowercaseNoBreak.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxLowercaseNoBreak.Location = new System.Drawing.Point(336, 108);
			this.checkBoxLowercaseNoBreak.Name = "checkBoxLowercaseNoBreak";
			this.checkBoxLowercaseNoBreak.Size = new System.Drawing.Size(446, 19);
			this.checkBoxLowercaseNoBreak.TabIndex = 18;
			this.checkBoxLowercaseNoBreak.Text = "Lowercase letters at line start force \"no break\"";
			this.checkBoxLowercaseNoBreak.UseVisualStyleBackColor = true;
			// 
			// checkBoxOptimizeSpaces
			// 
			this.checkBoxOptimizeSpaces.Location = new System.Drawing.Point(336, 126);
			this.checkBoxOptimizeSpaces.Name = "checkBoxOptimizeSpaces";
			this.checkBoxOptimizeSpaces.Size = new System.Drawing.Size(446, 40);
			this.checkBoxOptimizeSpaces.TabIndex = 19;
			this.checkBoxOptimizeSpaces.Text = "Try to optimize words that are \"stretched\" (= letter, space, letter, space...). This could give erroneous results in english texts!";
			this.checkBoxOptimizeSpaces.UseVisualStyleBackColor = true;
			// 
			// checkBoxAddTrailingSpace
			// 
			this.checkBoxAddTrailingSpace.Checked = true;
			this.checkBoxAddTrailingSpace.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxAddTrailingSpace.Location = new System.Drawing.Point(336, 161);
			this.checkBoxAddTrailingSpace.Name = "checkBoxAddTrailingSpace";
			this.checkBoxAddTrailingSpace.Size = new System.Drawing.Size(446, 49);
			this.checkBoxAddTrailingSpace.TabIndex = 20;
			this.checkBoxAddTrailingSpace.Text = resources.GetString("checkBoxAddTrailingSpace.Text");
			this.checkBoxAddTrailingSpace.UseVisualStyleBackColor = true;
			// 
			// textBoxNextColumn
			// 
			this.textBoxNextColumn.Location = new System.Drawing.Point(226, 103);
			this.textBoxNextColumn.Name = "textBoxNextColumn";
			this.textBoxNextColumn.Size = new System.Drawing.Size(42, 20);
			this.textBoxNextColumn.TabIndex = 5;
			this.textBoxNextColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// labelNextColumn
			// 
			this.labelNextColumn.Location = new System.Drawing.Point(29, 102);
			this.labelNextColumn.Name = "labelNextColumn";
			this.labelNextColumn.Size = new System.Drawing.Size(191, 111);
			this.labelNextColumn.TabIndex = 4;
			this.labelNextColumn.Text = resources.GetString("labelNextColumn.Text");
			this.labelNextColumn.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxOffset
			// 
			this.textBoxOffset.Location = new System.Drawing.Point(226, 127);
			this.textBoxOffset.Name = "textBoxOffset";
			this.textBoxOffset.Size = new System.Drawing.Size(42, 20);
			this.textBoxOffset.TabIndex = 6;
			this.textBoxOffset.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// checkBoxIndentsDoNotForcePara
			// 
			this.checkBoxIndentsDoNotForcePara.Location = new System.Drawing.Point(336, 236);
			this.checkBoxIndentsDoNotForcePara.Name = "checkBoxIndentsDoNotForcePara";
			this.checkBoxIndentsDoNotForcePara.Size = new System.Drawing.Size(446, 36);
			this.checkBoxIndentsDoNotForcePara.TabIndex = 22;
			this.checkBoxIndentsDoNotForcePara.Text = "Lines with indent do not force a paragraph. Useful if paragraphs have no indents, but the pages have different indents.";
			this.checkBoxIndentsDoNotForcePara.UseVisualStyleBackColor = true;
			// 
			// checkBoxRemoveEmptyElements
			// 
			this.checkBoxRemoveEmptyElements.Checked = true;
			this.checkBoxRemoveEmptyElements.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxRemoveEmptyElements.Location = new System.Drawing.Point(336, 207);
			this.checkBoxRemoveEmptyElements.Name = "checkBoxRemoveEmptyElements";
			this.checkBoxRemoveEmptyElements.Size = new System.Drawing.Size(446, 31);
			this.checkBoxRemoveEmptyElements.TabIndex = 21;
			this.checkBoxRemoveEmptyElements.Text = "Remove empty and \"space only\" text elements. This should only be used if trailing spaces are added.";
			this.checkBoxRemoveEmptyElements.UseVisualStyleBackColor = true;
			// 
			// textBoxMinY
			// 
			this.textBoxMinY.Location = new System.Drawing.Point(226, 230);
			this.textBoxMinY.Name = "textBoxMinY";
			this.textBoxMinY.Size = new System.Drawing.Size(42, 20);
			this.textBoxMinY.TabIndex = 8;
			this.textBoxMinY.Text = "0";
			this.textBoxMinY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// labelMinY
			// 
			this.labelMinY.Location = new System.Drawing.Point(29, 222);
			this.labelMinY.Name = "labelMinY";
			this.labelMinY.Size = new System.Drawing.Size(191, 28);
			this.labelMinY.TabIndex = 7;
			this.labelMinY.Text = "Only add text elements with Y coordinate above";
			this.labelMinY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// textBoxMaxY
			// 
			this.textBoxMaxY.Location = new System.Drawing.Point(226, 264);
			this.textBoxMaxY.Name = "textBoxMaxY";
			this.textBoxMaxY.Size = new System.Drawing.Size(42, 20);
			this.textBoxMaxY.TabIndex = 10;
			this.textBoxMaxY.Text = "99999";
			this.textBoxMaxY.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// labelMaxY
			// 
			this.labelMaxY.Location = new System.Drawing.Point(29, 256);
			this.labelMaxY.Name = "labelMaxY";
			this.labelMaxY.Size = new System.Drawing.Size(191, 28);
			this.labelMaxY.TabIndex = 9;
			this.labelMaxY.Text = "Only add text elements with Y coordinate below";
			this.labelMaxY.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBoxCompressSpaces
			// 
			this.checkBoxCompressSpaces.Checked = true;
			this.checkBoxCompressSpaces.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxCompressSpaces.Location = new System.Drawing.Point(337, 269);
			this.checkBoxCompressSpaces.Name = "checkBoxCompressSpaces";
			this.checkBoxCompressSpaces.Size = new System.Drawing.Size(446, 31);
			this.checkBoxCompressSpaces.TabIndex = 23;
			this.checkBoxCompressSpaces.Text = "Compress space-characters (i.e. double or multiple spaces are reduced to one single space)";
			this.checkBoxCompressSpaces.UseVisualStyleBackColor = true;
			// 
			// checkBoxRemoveAnyFontSize
			// 
			this.checkBoxRemoveAnyFontSize.Location = new System.Drawing.Point(337, 298);
			this.checkBoxRemoveAnyFontSize.Name = "checkBoxRemoveAnyFontSize";
			this.checkBoxRemoveAnyFontSize.Size = new System.Drawing.Size(446, 31);
			this.checkBoxRemoveAnyFontSize.TabIndex = 24;
			this.checkBoxRemoveAnyFontSize.Text = "(Remove page numbers in any font size (normally only fonts smaller or equal to the main font are removed to prevent removal of chapter numbers at page bottoms))";
			this.checkBoxRemoveAnyFontSize.UseVisualStyleBackColor = true;
			// 
			// textBoxCheckForEnum
			// 
			this.textBoxCheckForEnum.Location = new System.Drawing.Point(226, 322);
			this.textBoxCheckForEnum.Name = "textBoxCheckForEnum";
			this.textBoxCheckForEnum.Size = new System.Drawing.Size(42, 20);
			this.textBoxCheckForEnum.TabIndex = 12;
			this.textBoxCheckForEnum.Text = "10";
			this.textBoxCheckForEnum.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// labelCheckForEnum
			// 
			this.labelCheckForEnum.Location = new System.Drawing.Point(29, 314);
			this.labelCheckForEnum.Name = "labelCheckForEnum";
			this.labelCheckForEnum.Size = new System.Drawing.Size(191, 63);
			this.labelCheckForEnum.TabIndex = 11;
			this.labelCheckForEnum.Text = "Check for enumerations until page (this is very slow and is normally used for contentslist only, checking until page 10 is normally enough)";
			this.labelCheckForEnum.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBoxCheckCentering
			// 
			this.checkBoxCheckCentering.Location = new System.Drawing.Point(336, 329);
			this.checkBoxCheckCentering.Name = "checkBoxCheckCentering";
			this.checkBoxCheckCentering.Size = new System.Drawing.Size(446, 31);
			this.checkBoxCheckCentering.TabIndex = 25;
			this.checkBoxCheckCentering.Text = "Do not check for centering. If the structure of a PDF is too strange, it might be better to switch this on.";
			this.checkBoxCheckCentering.UseVisualStyleBackColor = true;
			// 
			// checkBoxIncreasingNumbers
			// 
			this.checkBoxIncreasingNumbers.Checked = true;
			this.checkBoxIncreasingNumbers.CheckState = System.Windows.Forms.CheckState.Checked;
			this.checkBoxIncreasingNumbers.Location = new System.Drawing.Point(336, 358);
			this.checkBoxIncreasingNumbers.Name = "checkBoxIncreasingNumbers";
			this.checkBoxIncreasingNumbers.Size = new System.Drawing.Size(446, 31);
			this.checkBoxIncreasingNumbers.TabIndex = 26;
			this.checkBoxIncreasingNumbers.Text = "Remove numbers: Only remove increasing numbers. Example: if a 6 is removed, a following number < 6 will not be touched.";
			this.checkBoxIncreasingNumbers.UseVisualStyleBackColor = true;
			// 
			// checkBoxRemoveInvalidCoordinates
			// 
			this.checkBoxRemoveInvalidCoordinates.Location = new System.Drawing.Point(336, 389);
			this.checkBoxRemoveInvalidCoordinates.Name = "checkBoxRemoveInvalidCoordinates";
			this.checkBoxRemoveInvalidCoordinates.Size = new System.Drawing.Size(446, 31);
			this.checkBoxRemoveInvalidCoordinates.TabIndex = 27;
			this.checkBoxRemoveInvalidCoordinates.Text = "Remove elements with invalid coordinates instead of correcting them (sometimes \"watermarks\" are placed outside the visible area)";
			this.checkBoxRemoveInvalidCoordinates.UseVisualStyleBackColor = true;
			// 
			// checkBoxRemoveOverlappingSpaces
			// 
			this.checkBoxRemoveOverlappingSpaces.Location = new System.Drawing.Point(336, 420);
			this.checkBoxRemoveOverlappingSpaces.Name = "checkBoxRemoveOverlappingSpaces";
			this.checkBoxRemoveOverlappingSpaces.Size = new System.Drawing.Size(446, 22);
			this.checkBoxRemoveOverlappingSpaces.TabIndex = 28;
			this.checkBoxRemoveOverlappingSpaces.Text = "Remove trailing spaces of overlapping elements";
			this.checkBoxRemoveOverlappingSpaces.UseVisualStyleBackColor = true;
			// 
			// textBoxSimIndent
			// 
			this.textBoxSimIndent.Location = new System.Drawing.Point(226, 387);
			this.textBoxSimIndent.Name = "textBoxSimIndent";
			this.textBoxSimIndent.Size = new System.Drawing.Size(42, 20);
			this.textBoxSimIndent.TabIndex = 14;
			this.textBoxSimIndent.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// 
			// labelSimIndent
			// 
			this.labelSimIndent.Location = new System.Drawing.Point(29, 379);
			this.labelSimIndent.Name = "labelSimIndent";
			this.labelSimIndent.Size = new System.Drawing.Size(191, 41);
			this.labelSimIndent.TabIndex = 13;
			this.labelSimIndent.Text = "A leading space in a line is converted to an indent of";
			this.labelSimIndent.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// checkBoxReplaceUnicode
			// 
			this.checkBoxReplaceUnicode.Location = new System.Drawing.Point(336, 444);
			this.checkBoxReplaceUnicode.Name = "checkBoxReplaceUnicode";
			this.checkBoxReplaceUnicode.Size = new System.Drawing.Size(446, 22);
			this.checkBoxReplaceUnicode.TabIndex = 30;
			this.checkBoxReplaceUnicode.Text = "Replace unhandled Unicode characters with their char-code for easier identification";
			this.checkBoxReplaceUnicode.UseVisualStyleBackColor = true;
			// 
			// checkBoxKeepCourier
			// 
			this.checkBoxKeepCourier.Location = new System.Drawing.Point(337, 470);
			this.checkBoxKeepCourier.Name = "checkBoxKeepCourier";
			this.checkBoxKeepCourier.Size = new System.Drawing.Size(446, 22);
			this.checkBoxKeepCourier.TabIndex = 31;
			this.checkBoxKeepCourier.Text = "Keep Text-structure of texts in Courier-Font";
			this.checkBoxKeepCourier.UseVisualStyleBackColor = true;
			// 
			// checkBoxPDFStructure
			// 
			this.checkBoxPDFStructure.Location = new System.Drawing.Point(337, 496);
			this.checkBoxPDFStructure.Name = "checkBoxPDFStructure";
			this.checkBoxPDFStructure.Size = new System.Drawing.Size(446, 31);
			this.checkBoxPDFStructure.TabIndex = 32;
			this.checkBoxPDFStructure.Text = "PDF has strange line breaks and line distances (enabling this option will try to join lines, this might give worse results for well formatted PDFs)";
			this.checkBoxPDFStructure.UseVisualStyleBackColor = true;
			// 
			// FormPDFConverterOptions
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(801, 576);
			this.Controls.Add(this.checkBoxPDFStructure);
			this.Controls.Add(this.checkBoxKeepCourier);
			this.Controls.Add(this.checkBoxReplaceUnicode);
			this.Controls.Add(this.textBoxSimIndent);
			this.Controls.Add(this.labelSimIndent);
			this.Controls.Add(this.checkBoxRemoveOverlappingSpaces);
			this.Controls.Add(this.checkBoxRemoveInvalidCoordinates);
			this.Controls.Add(this.checkBoxIncreasingNumbers);
			this.Controls.Add(this.checkBoxCheckCentering);
			this.Controls.Add(this.textBoxCheckForEnum);
			this.Controls.Add(this.labelCheckForEnum);
			this.Controls.Add(this.checkBoxRemoveAnyFontSize);
			this.Controls.Add(this.checkBoxCompressSpaces);
			this.Controls.Add(this.textBoxMaxY);
			this.Controls.Add(this.labelMaxY);
			this.Controls.Add(this.textBoxMinY);
			this.Controls.Add(this.labelMinY);
			this.Controls.Add(this.checkBoxRemoveEmptyElements);
			this.Controls.Add(this.checkBoxIndentsDoNotForcePara);
			this.Controls.Add(this.textBoxOffset);
			this.Controls.Add(this.textBoxNextColumn);
			this.Controls.Add(this.labelNextColumn);
			this.Controls.Add(this.checkBoxAddTrailingSpace);
			this.Controls.Add(this.checkBoxOptimizeSpaces);
			this.Controls.Add(this.checkBoxLowercaseNoBreak);
			this.Controls.Add(this.checkBoxAlwaysUseLineLength);
			this.Controls.Add(this.checkBoxRemoveNumbers);
			this.Controls.Add(this.checkBoxForceParagraph);
			this.Controls.Add(this.textLineBreakPercentage);
			this.Controls.Add(this.labelLineBreak);
			this.Controls.Add(this.buttonGo);
			this.Controls.Add(this.textBoxSizeDiff);
			this.Controls.Add(this.labelFontReplace);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Name = "FormPDFConverterOptions";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "PDFConverter Options";
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
#pragma warning restore 1591
