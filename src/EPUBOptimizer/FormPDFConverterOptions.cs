/*
 * Shows the PDF conversion options as a dialog, and a click on Go copies each checkbox and text
 * box value into the matching public m_ field. Go also carries DialogResult.OK, so that same click
 * closes the dialog. Until Go is clicked, the fields keep their initializers, and some of these
 * differ from the control defaults, for example m_SizeDiff "" against the box's "2".
 */
#pragma warning disable 1591
using System;
using System.Windows.Forms;

namespace EPUBOptimizer
{
	public partial class FormPDFConverterOptions : Form
	{
		/// <summary>
		/// ctor
		/// </summary>
		public FormPDFConverterOptions()
		{
			//
			// The InitializeComponent() call is required for Windows Forms designer support.
			//
			InitializeComponent();
		}
		
		/// <summary>
		/// Numbers are copied as raw text with no parsing or range check, so an empty or
		/// non-numeric entry is passed on unchanged.
		/// </summary>
		void ButtonGoClick(object sender, EventArgs e)
		{
			m_SizeDiff = textBoxSizeDiff.Text;
			m_LineBreakPercentage = textLineBreakPercentage.Text;
			m_ForceParagraph = checkBoxForceParagraph.Checked;
			m_RemoveNumbers = checkBoxRemoveNumbers.Checked;
			m_AlwaysUseLineLength = checkBoxAlwaysUseLineLength.Checked;
			m_UseLowercaseNoBreak = checkBoxLowercaseNoBreak.Checked;
			m_OptimizeSpaces = checkBoxOptimizeSpaces.Checked;
			m_AddTrailingSpace = checkBoxAddTrailingSpace.Checked;
			m_NextColumnStart = textBoxNextColumn.Text;
			m_ColumnOffset = textBoxOffset.Text;
			m_IndentsDoNotForceParagraph = checkBoxIndentsDoNotForcePara.Checked;
			m_RemoveEmptyElements = checkBoxRemoveEmptyElements.Checked;
			m_CoordYMax = textBoxMaxY.Text;
			m_CoordYMin = textBoxMinY.Text;
			m_CompressSpaces = checkBoxCompressSpaces.Checked;
			m_RemoveAnyFont = checkBoxRemoveAnyFontSize.Checked;
			m_CheckForEnumEndPage = textBoxCheckForEnum.Text;
			// The sense is inverted: a checked box means the centering check is skipped.
			m_NoCenteringCheck = checkBoxCheckCentering.Checked;
			m_IncreasingNumbersOnly = checkBoxIncreasingNumbers.Checked;
			m_RemoveInvalidCoordinates = checkBoxRemoveInvalidCoordinates.Checked;
			m_RemoveOverlappingSpaces = checkBoxRemoveOverlappingSpaces.Checked;
			m_SimIndent = textBoxSimIndent.Text;
			m_ReplaceUnicode = checkBoxReplaceUnicode.Checked;
			m_KeepCourier = checkBoxKeepCourier.Checked;

			// The PDF structure checkbox sets the line-joining flag.
			m_TryToJoinLines = checkBoxPDFStructure.Checked;
		}
	}
}
#pragma warning restore 1591
