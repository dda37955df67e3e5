/*
 * Converts an XML page-layout file, whose page, text and img elements carry position, size and
 * font attributes, into an HTML file and then an EPUB. ReadXML drives the whole run. It shows the
 * options dialog and applies the optional replacement files. It then loads every element into
 * m_TextItemList through ProcessNodes and AddItem, and runs a fixed chain of passes. These fix
 * coordinates, merge stray spaces and hyphens, and measure margins, indents and centering, before
 * Reflow chooses a join, a line break or a paragraph at each line end. The passes share the item
 * list, the font table m_Fonts and geometry fields such as m_PageRight and m_ShiftDelta, so the
 * order of calls in ReadXML matters.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;

namespace EPUBOptimizer
{
    /// <summary>
    /// Holds all state for one conversion. SetFileName must be called before ReadXML.
    /// SetTextReplacer may supply the replacer that Reflow asks about words with a capital after a
    /// lowercase letter; without it a new TextReplacerClass is used.
    /// </summary>
    public class PDF2XML_HtmlConverter
    {
        /// <summary>
        /// One distinct combination of CSS family, scaled size and color. CheckAddFont fills it and
        /// names it "ft" plus its position in m_Fonts. That name is also the CSS class written into
        /// the HTML header and referenced by each item's FontName.
        /// </summary>
        private struct FontEntry
        {
            /// <summary>
            /// Name such as "ft3". AdjustFontSizes parses the number after "ft" back out of item
            /// font names, so the number must match the list position given at creation.
            /// </summary>
            public string InternalFontName;
            /// <summary>
            /// Size after CheckAddFont's scaling, written as px in the CSS. AdjustFontSizes
            /// compares these values with m_FontSizeDiff.
            /// </summary>
            public int FontSize;
            /// <summary>
            /// Color from the color attribute. A missing color or white becomes "#000" in
            /// CheckAddFont.
            /// </summary>
            public string FontColor;
            /// <summary>
            /// CSS family list from GetFontFamily, for example "Times", or "name, Times" for faces
            /// it does not recognise.
            /// </summary>
            public string FontFamily;
            /// <summary>
            /// Raw face attribute, with ",italic" or ",bold" appended by GetNodeAttributes;
            /// GetFontBoldItalic reads the item's flags from this text.
            /// </summary>
            public string OrgFamily;
        }
        /// <summary>
        /// Font table whose list positions match the numbers in the "ft" names. It is cleared at
        /// the end of DoGlobalPREReplace, so the numbering restarts at ft0 when the document itself
        /// is loaded.
        /// </summary>
        private List<FontEntry> m_Fonts = new List<FontEntry>();

        /// <summary>
        /// One line of a replacement file. FontName is stored lowercased. Besides a font family it
        /// can be "global", and in the .repl pre-processing file also "pdf2xml"; both apply
        /// whatever the current font is.
        /// </summary>
        private struct ReplaceEntry
        {
            public string FontName;
            public string ReplaceFrom;
            public string ReplaceTo;
        }
        /// <summary>
        /// Entries from EPUBOptimizerReplacements.txt. ReplaceFromExternalFile applies them to each
        /// text element's content as it is read.
        /// </summary>
        private List<ReplaceEntry> m_ReplaceList = new List<ReplaceEntry>();
        /// <summary>
        /// Every text and image element in one list. Passes find neighbours by list position, mark
        /// items IsValid = false instead of deleting them, and the list is sorted again between
        /// stages.
        /// </summary>
        private List<PDFTextItem> m_TextItemList = new List<PDFTextItem>();

        /// <summary>
        /// After ReadXML this holds the path of the produced EPUB, or the marker "repeat....." when
        /// the progress window reports a repeat request. It stays empty when the options dialog is
        /// cancelled.
        /// </summary>
        public string m_ConvertedEPUB = "";
        /// <summary>
        /// Folder part of m_FileName, ending in a backslash; GetNodeAttributes resolves image src
        /// values against it.
        /// </summary>
        private string m_Path = "";
        private string m_FileName = "";

        /// <summary>
        /// Page geometry from the Determine passes, centering counters and the detected paragraph
        /// indent (-1 when none). m_ShiftDelta is the tolerance most passes use for "at the left
        /// margin". m_CheckForEnumEndPage is the last page of Reflow's numbered-line handling (-1
        /// disables it).
        /// </summary>
        private int m_PageBottom, m_PageTop, m_PageRight, m_MaxPageNr, m_CountCentered, m_CountCentered5, m_SecondaryLineStart = -1, m_ShiftDelta = 14, m_CheckForEnumEndPage = -1;
        /// <summary>
        /// Number of loaded items that contained at least one single-character word; AddItem counts
        /// each item once.
        /// </summary>
        private int m_SingleLetterBetweenSpaces;
        /// <summary>
        /// Reflow's counts: distinct words with a capital after a lowercase letter, and repeats of
        /// words already seen.
        /// </summary>
        private int m_CapitalLetterInsideWord, m_CapitalLetterInsideWordMultiple;
        /// <summary>
        /// Count of number lines removed in ReadXML, and the last number IsPageNumber accepted when
        /// only increasing numbers are allowed.
        /// </summary>
        private int m_RemovedNumberItems, m_LastRemovedNumber;
        /// <summary>
        /// Largest page width and height from page elements. When both m_NextColumn and
        /// m_NextColumnOffset are above zero, AddItem splits pages into columns.
        /// </summary>
        private int m_MaxPageWidth = 0, m_MaxPageHeight = 0, m_NextColumnOffset = 0, m_NextColumn = 0;
        /// <summary>
        /// Counters for the characters reported as single-character words (capital, lowercase,
        /// other) and for characters in the possible-ligature ranges, shown after loading.
        /// </summary>
        private int m_charCapital = 0, m_charNoCapital = 0, m_charNumber = 0, m_PossibleLigatures = 0;
        private bool m_ForceParagraph;
        private bool m_RemoveNumbers;
        private bool m_AlwaysUseLineLength;
        private bool m_UseLowercaseLettersToDetectNoBreak;
        private bool m_CompressSpaces = false;
        private bool m_RemoveInvalidCoordinates = false;
        private bool m_RemoveEmptyElements = false;
        private bool m_RemoveOverlappingSpaces = false;
        private bool m_PaintLoadNodeRed = false;
        /// <summary>
        /// Set by AddItem when any text still contains the two-character marker it checks for;
        /// ReadXML then shows a message box.
        /// </summary>
        private bool m_UnhandledPDF2XMLCodes = false;
        private bool m_ReplaceUnicode = false;
        /// <summary>
        /// Enables LinesCouldBeJoined; while it is false, no break Reflow wants is undone by that
        /// test.
        /// </summary>
        private bool m_TryToJoinLines = false;
        /// <summary>
        /// m_KeepCourier keeps the line breaks of Courier text. m_ContainsCourier is set by
        /// GetFontFamilyNameFromFontname whenever a Courier face is seen, and ReadXML reports it
        /// when Courier text is not kept.
        /// </summary>
        private bool m_KeepCourier;
        private bool m_ContainsCourier = false;
        /// <summary>
        /// Fraction of m_PageRight before which a line end counts as early in Reflow; ReadXML
        /// replaces the default with the option's percentage.
        /// </summary>
        private double m_LineBreakPercentage = 95.0 / 100.0;
        private FormProgress m_progress;
        /// <summary>
        /// Value of the last keeplinestructure attribute read. While it is above zero, AddItem
        /// marks every new item to keep its own line.
        /// </summary>
        private int m_KeepLineStructure = 0;

        /// <summary>
        /// Resolves an image src against the document folder. A name of two or more characters that
        /// starts with two backslashes, or has ':' as its second character, is returned unchanged.
        /// Any other name is appended to Path with exactly one backslash between, so "d:\books" and
        /// "img1.png" give "d:\books\img1.png". An empty Path falls back to the root of drive c.
        /// </summary>
        private string ExternalFileName(string Path, string File)
        {
            if (File.Length > 1)
            {
                if (File.Substring(0, 2) == @"\\" || File.Substring(1, 1) == ":")
                {
                    return File;
                }
            }
            if (Path == "") { Path = @"c:\"; }
            return Path + (Path.Substring(Path.Length - 1, 1) == @"\" ? "" : @"\") + File;
        }
        /// <summary>
        /// Returns 0 for an empty string and for any text Convert.ToInt32 rejects, such as "12.5"
        /// or a value beyond the int range, so attribute parsing never throws; "-5" gives -5.
        /// </summary>
        internal static int atol(string val)
        {
            int iRetVal = 0;
            if (val.Length == 0) { return iRetVal; }

            // Convert from a string to an integer.
            try
            {
                iRetVal = Convert.ToInt32(val);
            }

            catch (Exception)
            {
                iRetVal = 0;
            }
            return iRetVal;
        }
        public void SetFileName(string fn)
        {
            m_FileName = fn;
        }

        /// <summary>
        /// Stores the caller's replacer object. ReadXML resets its m_DontAsk flag at the start of
        /// each run, and Reflow passes it words with inner capitals.
        /// </summary>
        public void SetTextReplacer(ref TextReplacerClass tr)
        {
            m_TextReplacer = tr;
        }

        /// <summary>
        /// Runs one full conversion of m_FileName and returns false only when the options dialog is
        /// not confirmed with OK. An error while parsing the XML is shown in a message box, and the
        /// passes then continue with whatever items were loaded. The method writes m_FileName +
        /// ".htm", builds the EPUB from it, and then blocks until the progress window is closed.
        /// </summary>
        public bool ReadXML()
        {
            m_TextReplacer.m_DontAsk = false;
            // AddItem checks every character above 256 against this list, so it must be filled
            // before ProcessNodes runs.
            MakeListOfAcceptedUnicodeChars();
            m_ConvertedEPUB = "";
            m_Path = "";

            // ReplaceAlternativeChars maps s173 on every text element, so it gets its content
            // before the document is read.
            s173 = s173 + c173;
            FormPDFConverterOptions options = new FormPDFConverterOptions();
            options.ShowDialog();
            if (options.DialogResult != DialogResult.OK) { return false; }
            // Largest size difference at which AdjustFontSizes moves a font's items onto the main
            // font of the same family.
            m_FontSizeDiff = Form1.atol(options.m_SizeDiff);
            m_RemoveNumbers = options.m_RemoveNumbers;
            m_ForceParagraph = options.m_ForceParagraph;
            m_AlwaysUseLineLength = options.m_AlwaysUseLineLength;
            m_UseLowercaseLettersToDetectNoBreak = options.m_UseLowercaseNoBreak;
            Boolean bAddTrailingSpace = options.m_AddTrailingSpace;
            m_RemoveEmptyElements = options.m_RemoveEmptyElements;
            m_CompressSpaces = options.m_CompressSpaces;
            // Column split settings, plus the Y range outside which RemoveOutOfBoundsElements
            // drops text. columnstart and columnoffset attributes in the XML can overwrite the
            // column values while loading.
            m_NextColumn = Form1.atol(options.m_NextColumnStart);
            m_NextColumnOffset = Form1.atol(options.m_ColumnOffset);
            int CoordYMax = Form1.atol(options.m_CoordYMax);
            int CoordYMin = Form1.atol(options.m_CoordYMin);
            // Without a value the field keeps its current setting, -1 unless changed, and then no
            // page number qualifies for Reflow's numbered-line handling.
            if (options.m_CheckForEnumEndPage.Length > 0)
            {
                m_CheckForEnumEndPage = Form1.atol(options.m_CheckForEnumEndPage);
            }
            // The option is a percentage, so "95" becomes 0.95.
            m_LineBreakPercentage = (double)Form1.atol(options.m_LineBreakPercentage) / 100;
            Boolean bNoCenteringCheck = options.m_NoCenteringCheck;
            Boolean bIncreasingNumbersOnly = options.m_IncreasingNumbersOnly;
            m_RemoveInvalidCoordinates = options.m_RemoveInvalidCoordinates;
            m_RemoveOverlappingSpaces = options.m_RemoveOverlappingSpaces;
            m_ReplaceUnicode = options.m_ReplaceUnicode;
            m_TryToJoinLines = options.m_TryToJoinLines;
            m_KeepCourier = options.m_KeepCourier;
            // m_SimIndent keeps its current value, -1 unless changed, when no value is given;
            // SimulateIndent does nothing unless it is above zero.
            if (options.m_SimIndent.Length > 0)
            {
                m_SimIndent = atol(options.m_SimIndent);
            }

            // These counters are reported after loading and restart at zero for each run.
            m_charCapital = 0;
            m_charNoCapital = 0;
            m_charNumber = 0;
            m_PossibleLigatures = 0;

            // The progress window must exist before DoGlobalPREReplace and
            // ReadTextReplacementFile, which both add nodes to it.
            m_progress = new FormProgress();
            m_progress.Show();
            m_progress.UpdateProgress("Starting...");
            

            // replaceItem is a blank item; its only use is as the object on which IsAnotherLine is
            // called when removing numbers further down.
            PDFTextItem replaceItem = new PDFTextItem();
            m_TextItemList.Clear();

            string FileName = m_FileName;
            Form1.WriteLog(System.Environment.NewLine);
            Form1.WriteLog("Converting " + FileName);
            m_progress.m_Filename = m_FileName;
            // Restarts at 7 for each run; the indent detection below may lower it.
            m_ShiftDelta = 7;
            // ReadTextReplacementFile fills m_ReplaceList, which AddTextItem applies to every text
            // element, so it has to run before loading.
            ReadTextReplacementFile();
            // When a .repl file exists this rewrites the XML file on disk, so it has to finish
            // before the XmlTextReader opens that file.
            DoGlobalPREReplace(FileName);

            // Cuts FileName down to the part after the last backslash or slash. m_Path is derived
            // from that name's length a few lines below.
            FileName = FileName.Replace('/', '\\');
            while (FileName.Contains(@"\")) { Form1.FetchToken(ref FileName, @"\"); }

            m_node = m_progress.StartNode("Converting " + FileName, true);
            m_node.ForeColor = System.Drawing.Color.RoyalBlue;

            m_node = m_progress.StartNode("Reading...");

            XmlTextReader rd = new XmlTextReader(m_FileName);
            // With a null resolver no external DTD or entity is fetched while the document loads.
            rd.XmlResolver = null;
            try
            {
                m_progress.UpdateProgress("Reading File...");
                // For example, "d:\x\book.xml" leaves FileName as "book.xml", so m_Path becomes
                // "d:\x\". Replacing '/' with '\' keeps the length, so the subtraction still lines
                // up with the unchanged m_FileName.
                m_Path = m_FileName.Substring(0, m_FileName.Length - FileName.Length);

                XmlDocument doc = new XmlDocument();
                doc.Load(rd);
                // Numbering starts at 0 and each page element raises it, so the items of the first
                // page get page 1.
                ProcessNodes(doc.ChildNodes, 0);
            }
            catch (Exception e)
            {
                MessageBox.Show(e.Message);
            }
            rd.Close();
            m_progress.RenameNode(ref m_node, m_SingleLetterBetweenSpaces.ToString() + " single character words detected, " + m_charCapital.ToString() + " capitals, " + m_charNoCapital.ToString() + " non-capitals, " + m_charNumber.ToString() + " special characters", true);
            if (m_PossibleLigatures > 0)
            {
                m_progress.RenameNode(ref m_node, m_SingleLetterBetweenSpaces.ToString() + " single character words detected, " + m_charCapital.ToString() + " capitals, " + m_charNoCapital.ToString() + " non-capitals, " + m_charNumber.ToString() + " special characters, " + m_PossibleLigatures.ToString() + " unhandled possible ligatures", true);
            }

            // The load node turns crimson when any item had a single-character word, or AddItem
            // found a negative width.
            if (m_SingleLetterBetweenSpaces > 0 || m_PaintLoadNodeRed)
            {
                m_node.ForeColor = System.Drawing.Color.Crimson;
            }
            // Adds AddItem's collected messages under the load node, grouped by their prefix
            // letter.
            DisplayTextsDuringLoad();
            if (m_UnhandledPDF2XMLCodes)
            {
                MessageBox.Show("There are unhandled PDF2XML codes!");
            }
            // m_UnicodeChars holds each character above 256 that is missing from the accepted
            // list, together with its number of occurrences; each is listed with its code.
            if (m_UnicodeChars.Count > 0)
            {
                m_node = m_progress.StartNode(m_UnicodeChars.Count.ToString() + " unchecked unicode characters detected ");
                m_node.ForeColor = System.Drawing.Color.Crimson;
                foreach (KeyValuePair<Int32, Int32> kvp in m_UnicodeChars)
                {
                    String entryText = String.Format("0x{0:X}: {1} ({2})", kvp.Key, (char)kvp.Key, kvp.Value);
                    m_progress.AddToNode(ref m_node, entryText);
                }
            }
            // Lists the lines AddItem moved up because they sat inside the preceding item on the
            // same Y.
            if (m_ShiftedTexts.Count > 0)
            {
                m_node = m_progress.StartNode(m_ShiftedTexts.Count.ToString() + " overprinted lines detected ");
                foreach (string s in m_ShiftedTexts)
                {
                    m_progress.AddToNode(ref m_node, s);
                }
                m_node.ForeColor = System.Drawing.Color.Crimson;
            }
            if (m_ContainsCourier && !m_KeepCourier)
            {
                m_node = m_progress.StartNode("Text contains Courier font");
                m_node.ForeColor = System.Drawing.Color.Crimson;
            }

            /* Add an empty item to make sure the last line of the xml file */
            /* is added properly */
            PDFTextItem finalPage = new PDFTextItem();
            // A sentinel item on a page after every real page. The "following item" helpers never
            // return the last list entry, so without this item the last real line would never be
            // handled as a line end. The converter checks that the output ends with this "&nbsp;"
            // text.
            finalPage.IsValid = true;
            finalPage.PageNr = m_MaxPageNr + 1;
            finalPage.PosY = 200;
            finalPage.Text = "&nbsp;";
            m_TextItemList.Add(finalPage);
            // m_MaxPageNr now includes the sentinel page, which is why the page count reported
            // next subtracts one.
            m_MaxPageNr++;

            m_node = m_progress.StartNode((m_MaxPageNr - 1).ToString() + " pages, max dimensions X" + m_MaxPageWidth.ToString() + "/Y" + m_MaxPageHeight.ToString());
            m_node.ForeColor = System.Drawing.Color.RoyalBlue;

            m_node = m_progress.StartNode("Pictures...");
            int imagecount = 0;
            // Images count only when GetNodeAttributes found their file and marked them valid.
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid && m_TextItemList[i].IsImage)
                {
                    imagecount++;
                    m_progress.AddToNode(ref m_node, m_TextItemList[i].ImageName);
                }
            }
            m_progress.RenameNode(ref m_node, imagecount.ToString() + " pictures found");

            m_node.ForeColor = System.Drawing.Color.RoyalBlue;

            m_progress.UpdateProgress("Sorting, adjusting, calculating...");
            // AdjustStrangeCoordinates changes page numbers and coordinates, and
            // RemoveOutOfBoundsElements reads PosY. Both run before the first sort, so the sort
            // sees the corrected values.
            AdjustStrangeCoordinates(ref m_progress);
            RemoveOutOfBoundsElements(CoordYMin, CoordYMax);

            // The passes below find neighbours by list position, so the list is sorted after the
            // page and coordinate changes above.
            m_TextItemList.Sort();

            // AdjustFontSizes only renames fonts. HeightAdjustments then moves slightly lower
            // items onto their line's Y, which is why the list is sorted again afterwards.
            AdjustFontSizes();
            HeightAdjustments(ref m_progress);

            m_TextItemList.Sort();

            // Order matters here. The three space passes and the hyphen and space merges look at
            // each item's close neighbour. AddRequiredSpaces then adds word spaces, and
            // CheckOverlapping compares items that share a Y value.
            RemoveWrongSpaces(ref m_progress);
            RemoveWrongSpaces2(ref m_progress);
            RemoveWrongSpaces3(ref m_progress);
            AppendHyphens(ref m_progress);
            AppendSpaces(ref m_progress);
            if (bAddTrailingSpace) { AddRequiredSpaces(ref m_progress); }
            CheckOverlapping(ref m_progress);

            // The merges and CheckOverlapping changed widths and validity, so the list is sorted
            // once more before the line-start and margin passes.
            m_TextItemList.Sort();

            // DetermineLineStart clears IsLineStart for items that have something before them on
            // their line. AdjustLeftBoundaryOfPages then moves each page's margin to X 0, and
            // SimulateIndent turns leading spaces into an indent. All three run before the indent
            // histogram below reads PosX.
            DetermineLineStart();
            AdjustLeftBoundaryOfPages();
            SimulateIndent();

            // Reflow uses the page bottom and top when pages change. m_PageRight is needed by the
            // indent histogram and by CheckForCentering. DeterminePageBottom also invalidates page
            // numbers and blank lines at the foot of each page.
            DeterminePageBottom();
            DeterminePageTop();
            DeterminePageRight();
            m_node = m_progress.StartNode("Calculated PageTop: " + m_PageTop.ToString() + " / PageBottom: " + m_PageBottom.ToString() + " / PageRight: " + m_PageRight.ToString(), true);
            m_node.ForeColor = System.Drawing.Color.RoyalBlue;

            m_SecondaryLineStart = -1;
            int itemcount = 0;
            int LineCount = 0;

            if (!m_AlwaysUseLineLength)
            {
                // Histogram of line-start X values rounded to the nearest multiple of 4, so 37
                // becomes 36 and 38 becomes 40. Values above m_ShiftDelta + 2 that are also below
                // ten shift deltas or a tenth of m_PageRight count as indents. Every other line
                // start is counted in itemcount instead.
                Dictionary<int, int> StartDistanceList = new Dictionary<int, int>();
                for (int i = 0; i < m_TextItemList.Count; i++)
                {
                    int x = (m_TextItemList[i].PosX + 2) / 4 * 4;
                    if (m_TextItemList[i].IsValid && m_TextItemList[i].IsLineStart)
                    {
                        if (x > m_ShiftDelta + 2)
                        {
                            if (x < 10 * m_ShiftDelta || x < m_PageRight / 10)
                            {
                                AddValToDictKey(ref StartDistanceList, x, 1);
                                continue;
                            }
                        }
                        itemcount++;
                    }
                }
                // mv is the indent with the most lines among those holding at least 10 percent of
                // indented lines, or -1 when none does.
                int mv = GetMinMaxKeyFromDictionary(ref StartDistanceList, false,10,false,false);
                if (mv > 0)
                {
                    if (mv > m_ShiftDelta)
                    {
                        StartDistanceList.TryGetValue(mv, out LineCount);
                        // More than 20 indented lines are required. With LineCount * 30 above
                        // itemcount the indent is taken without asking; for example, 50 lines
                        // against 1000 gives 1500. Below that the user decides, and when both
                        // sides are exactly equal the indent is neither offered nor taken.
                        if (LineCount > 20)
                        {
                            bool Accepted = false;
                            if (LineCount * 30 < itemcount)
                            {
                                if (MessageBox.Show("Indent " + mv.ToString() + " with " + LineCount.ToString() + " occurences\ndetected. Accept this? (if it is not accepted, no indent will be used)", "Verify indent", MessageBoxButtons.YesNo) == DialogResult.Yes)
                                {
                                    Accepted = true;
                                }
                            }
                            if (Accepted || (LineCount * 30 > itemcount))
                            {
                                m_SecondaryLineStart = mv;
                                // m_ShiftDelta is lowered to two thirds of the indent when that is
                                // smaller. An indent of 12 gives 8, which leaves a value of 7
                                // unchanged.
                                if (m_SecondaryLineStart * 2 / 3 < m_ShiftDelta)
                                {
                                    m_ShiftDelta = m_SecondaryLineStart * 2 / 3;
                                }
                            }
                        }
                    }
                }
            }
            // CheckForCentering runs after indent detection because its left threshold adds
            // m_SecondaryLineStart when an indent was found.
            if (!bNoCenteringCheck)
            {
                CheckForCentering(ref m_progress);
            }

            // Both branches drop leading spaces from line starts and log at most 1999 of them.
            // Only the branch without an indent then shifts lines to the left margin.
            if (m_SecondaryLineStart > 0)
            {
                m_node = m_progress.StartNode("Using paragraph indent " + m_SecondaryLineStart.ToString() + " (" + LineCount.ToString() + "/" + itemcount.ToString() + ")", true);
                m_node.ForeColor = System.Drawing.Color.RoyalBlue;
                int cnt = 0;
                for (int i = 0; i < m_TextItemList.Count; i++)
                {
                    if (m_TextItemList[i].IsValid && !m_TextItemList[i].IsImage)
                    {
                        if (m_TextItemList[i].IsLineStart)
                        {
                            if (m_TextItemList[i].Text.StartsWith(" "))
                            {
                                m_TextItemList[i].Text = m_TextItemList[i].Text.TrimStart();
                                cnt++;
                                if (cnt < 2000) { m_progress.AddToNode(ref m_node, "Leading space removed" + GetStandardLogText(i)); }
                            }
                        }
                    }
                }
                if (cnt > 0)
                {
                    m_progress.RenameNode(ref m_node, "Using paragraph indent " + m_SecondaryLineStart.ToString() + " (" + LineCount.ToString() + "/" + itemcount.ToString() + "), " + cnt.ToString() + " leading spaces removed");
                    m_node.ForeColor = System.Drawing.Color.Crimson;
                }
            }
            else
            {
                m_node = m_progress.StartNode("No paragraph indent detected!", true);
                m_node.ForeColor = System.Drawing.Color.RoyalBlue;
                int cnt = 0;
                for (int i = 0; i < m_TextItemList.Count; i++)
                {
                    if (m_TextItemList[i].IsValid && !m_TextItemList[i].IsImage)
                    {
                        if (m_TextItemList[i].IsLineStart)
                        {
                            if (m_TextItemList[i].Text.StartsWith(" "))
                            {
                                m_TextItemList[i].Text = m_TextItemList[i].Text.TrimStart();
                                cnt++;
                                if (cnt < 2000) { m_progress.AddToNode(ref m_node, "Leading space removed" + GetStandardLogText(i)); }
                            }
                        }
                    }
                }
                if (cnt > 0)
                {
                    m_progress.RenameNode(ref m_node, "No paragraph indent detected, " + cnt.ToString() + " leading spaces removed");
                    m_node.ForeColor = System.Drawing.Color.Crimson;
                }

                // Without a detected indent, every non-centered line start moves to X 0, so
                // Reflow's left-margin tests measure from 0.
                ShiftLinesToTheLeft(ref m_progress);
            }
            // Takes out each line start that IsPageNumber accepts and whose following valid item
            // IsAnotherLine, called on a blank item, reports as another line. With
            // bIncreasingNumbersOnly, a number smaller than the last accepted one is kept.
            if (m_RemoveNumbers)
            {
                m_node = m_progress.StartNode("Removing numbers...");
                PDFTextItem nextitem = null;
                for (int i = 0; i < m_TextItemList.Count; i++)
                {
                    if (m_TextItemList[i].IsLineStart)
                    {
                        if (IsPageNumber(m_TextItemList[i].Text, bIncreasingNumbersOnly))
                        {
                            nextitem = GetFollowingItem(i);
                            if (replaceItem.IsAnotherLine(nextitem))
                            {
                                m_RemovedNumberItems++;
                                m_progress.AddToNode(ref m_node, "Removed out of bounds element" + GetStandardLogText(i));
                                m_TextItemList[i].IsValid = false;
                            }
                        }
                    }
                }
                m_progress.RenameNode(ref m_node, m_RemovedNumberItems.ToString() + " numbers removed!", true);
                if (m_RemovedNumberItems > 0)
                {
                    m_node.ForeColor = System.Drawing.Color.Crimson;
                }
                else
                {
                    m_node.Remove();
                }
            }
            // Reflow uses m_LineDist to judge vertical gaps, so the line distance is measured
            // first.
            GetStandardLineDistance(ref m_progress);

            // Reflow writes break markup into each item's TextAdd and may change Text. ConcatText
            // then joins the items in list order.
            Reflow(ref m_progress);

            // The used font list is built before ConcatText, because ConcatText marks every item
            // it consumes as invalid and BuildUsedFontList reads only valid items.
            BuildUsedFontList();
            String output = ConcatText(ref m_progress);

            m_node = m_progress.StartNode("Optimizing...");
            m_progress.UpdateProgress("Running optimizer...");
            TagOptimizer to = new TagOptimizer();
            to.DoOptimizeTags = true;
            m_progress.AddToNode(ref m_node, "Size after conversion: " + Form1.GMK(output.Length));
            output = to.Optimize(output, "pdfconverter");
            m_progress.AddToNode(ref m_node, "Size after optimization: " + Form1.GMK(output.Length));

            // Space compression runs again on the optimized markup when the option is set.
            output = CompressSpaces(output, m_CompressSpaces);
            m_progress.AddToNode(ref m_node, "Size after space-compression: " + Form1.GMK(output.Length));

            // The output must end with the markup around the sentinel "&nbsp;" item. If it does
            // not, the last page was lost somewhere along the way.
            if (output.Length > 8 && output.Substring(output.Length-8) == ">&nbsp; ")
            {
                m_progress.RenameNode(ref m_node, "Conversion completed, " + Form1.GMK(output.Length) + " Bytes");
                m_node.ForeColor = System.Drawing.Color.Green;
            }
            else
            {
                m_progress.RenameNode(ref m_node, "ERROR! Resulting data seems incomplete, " + Form1.GMK(output.Length) + " Bytes");
                m_node.ForeColor = System.Drawing.Color.Red;
                MessageBox.Show("Conversion Error!!");
            }

            // The .rep file is applied to the finished body markup after the completeness check,
            // so its replacements can touch tags as well as text.
            output = GlobalReplace(ref m_progress,output);
            m_progress.UpdateProgress("Saving...");
            /* now insert the html header     */
            PDFTextItem htmlStart = new PDFTextItem();
            htmlStart.IsValid = true;
            // CSS header: a default paragraph style, a centered image class, then two classes for
            // each font that the body uses.
            htmlStart.Text = "<!DOCTYPE HTML PUBLIC \"-//W3C//DTD HTML 4.01 Transitional//EN\">\r\n<HTML>\r\n<HEAD>\r\n  <META HTTP-EQUIV=\"content-type\" CONTENT=\"text/html; charset=utf-8\">\r\n  <style type=\"text/css\">\r\n\tp {text-align:justify;color:#000000;}\r\n\timg.centered {display: block; margin: 0px auto;}\r\n";
            foreach (FontEntry fe in m_Fonts)
            {
                /* Only print used fonts */
                if (m_UsedFontList.Contains(fe.InternalFontName))
                {
                    // For font ft2 with size 12, family Times and color #000 this writes ".ft2"
                    // with justified text and ".ft2c" with centered text. ConcatText and Reflow
                    // append "c" to the class of centered items to match.
                    String line = String.Format("\t.{0} ", fe.InternalFontName) + "{" + String.Format(" font-size: {0}px; font-family: {1}; color: {2}; text-align:justify;", fe.FontSize, fe.FontFamily, fe.FontColor) + "}\r\n";
                    htmlStart.Text += line;
                    line = String.Format("\t.{0}c ", fe.InternalFontName) + "{" + String.Format(" font-size: {0}px; font-family: {1}; color: {2}; text-align:center;", fe.FontSize, fe.FontFamily, fe.FontColor) + "}\r\n";
                    htmlStart.Text += line;
                }
            }
            htmlStart.Text += "  </style>\r\n</HEAD>\r\n<BODY>\r\n";
            htmlStart.Text += output;
            // ConcatText left every earlier item invalid. So this header-and-body item and the
            // closing item added next are the only items the write loop outputs.
            m_TextItemList.Add(htmlStart);

            /* now add end of output   */
            PDFTextItem htmlEnd = new PDFTextItem();
            htmlEnd.IsValid = true;
            htmlEnd.PageNr = m_MaxPageNr + 1;
            htmlEnd.Text = "\r\n  \r\n</BODY>\r\n</HTML>\r\n";
            m_TextItemList.Add(htmlEnd);
            m_MaxPageNr++;

            /* Sort, remove all invalid text elements and out it */
            m_TextItemList.Sort();
            // StreamWriter without an explicit encoding writes UTF-8, which matches the charset
            // declared in the header. Any earlier .htm output of the same input is overwritten.
            StreamWriter sw = new StreamWriter(m_FileName + ".htm", false);

            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid)
                {
                    sw.Write(m_TextItemList[i].Text);
                }
            }
            sw.Flush();
            sw.Close();

            // The size line is informational, and any error while reading the file size is
            // ignored.
            try
            {
                FileInfo fi = new FileInfo(m_FileName + ".htm");
                m_progress.AddToNode(ref m_node, "Size of htm file: " + Form1.GMK(fi.Length));
            }
            catch (Exception)
            {
            }

            HTML2EPUBConverter hc = new HTML2EPUBConverter();
            m_progress.UpdateProgress("Building ePUB...");
            // The resulting EPUB is expected as m_FileName + ".htm.epub", the name stored in
            // m_ConvertedEPUB below.
            hc.HTML2EPUBConvert(m_FileName + ".htm", "");
            m_progress.UpdateProgress("Done...");

            m_ConvertedEPUB = m_FileName + ".htm.epub";

            try
            {
                FileInfo fi = new FileInfo(m_ConvertedEPUB);
                m_progress.AddToNode(ref m_node, "Size of epub file: " + Form1.GMK(fi.Length));
            }
            catch (Exception)
            {
            }

            // Waits until the progress window reports done or is disposed, pumping window messages
            // every 100 ms so the window keeps responding.
            m_progress.EnableOK();
            while (m_progress.m_Done == false && !m_progress.IsDisposed)
            {
                Application.DoEvents();
                Thread.Sleep(100);
            }
            // The caller receives the marker text instead of a file name when a repeat was
            // requested.
            if (m_progress.m_Repeat) { m_ConvertedEPUB = "repeat....."; }
            m_progress.Dispose();
            return true;
        }
        /// <summary>
        /// Applies "&lt;xml file&gt;.repl" directly to the raw XML text before parsing. Each line
        /// is split with FetchToken at ';' and '=' into font, search text and replacement; a search
        /// text starting with "0x" is given as hex pairs. The XML is then cut at '&lt;' and '&gt;'.
        /// Text between tags is replaced using the "pdf2xml", "global" and current-font entries,
        /// and tags are copied unchanged, with "font " tags updating the current font. The result
        /// overwrites the XML and the .repl file is renamed to ".repl.done", so a later run finds
        /// no .repl file.
        /// </summary>
        private void DoGlobalPREReplace(string filename)
        {
            Dictionary<String, int> replaceCount = new Dictionary<String, int>();
            List<ReplaceEntry> repl = new List<ReplaceEntry>();
            if (System.IO.File.Exists(filename + ".repl"))
            {
                TreeNode node = m_progress.StartNode("Global Pre-Processing Text-Replace...");
                Encoding utf8 = Encoding.UTF8;
                using (StreamReader readFile = new StreamReader(filename + ".repl", utf8))
                {
                    while (!readFile.EndOfStream)
                    {
                        string inScan = readFile.ReadLine();
                        string origFont = Form1.FetchToken(ref inScan, ";");
                        string replfrom = Form1.FetchToken(ref inScan, "=");
                        // For example, "0x4142" becomes two characters, with codes 0x41 and 0x42.
                        if (replfrom.StartsWith("0x"))
                        {
                            replfrom = GetStringFromHex(replfrom.Substring(2));
                        }

                        ReplaceEntry re = new ReplaceEntry();
                        re.FontName = origFont.ToLower();
                        re.ReplaceFrom = replfrom;
                        re.ReplaceTo = inScan;
                        // Only the font and the search text must have content; an entry with an
                        // empty replacement is kept and deletes its search text.
                        if (re.FontName.Length > 0 && re.ReplaceFrom.Length > 0 && re.ReplaceTo.Length >= 0)
                        {
                            AddValToDictKey(ref replaceCount, origFont, 1);
                            repl.Add(re);
                        }
                    }
                }
                m_progress.AddToNode(ref node, filename + ".repl");
                foreach (KeyValuePair<String, Int32> kvp in replaceCount)
                {
                    m_progress.AddToNode(ref node, kvp.Key + ": " + kvp.Value);
                }

                String instring;
                using (StreamReader readInFile = new StreamReader(filename, utf8))
                {
                    instring = readInFile.ReadToEnd();

                    StringBuilder sb = new StringBuilder();
                    // Text before the first font tag is matched against entries for "Times".
                    String curFont = "Times";
                    Int64 cnt = 0;
                    while (instring.Length > 0)
                    {
                        // Progress is refreshed with the remaining length about every 200
                        // segments.
                        if (cnt++ > 200)
                        {
                            cnt = 0;
                            m_progress.UpdateProgress(instring.Length.ToString());
                        }
                        String token = Form1.FetchToken(ref instring, "<");
                        // Entries are applied in file order, so a later entry sees the output of
                        // earlier ones. Font entries are compared with the family CheckAddFont
                        // derives, lowercased, such as "times", not with the raw face.
                        foreach (ReplaceEntry re in repl)
                        {
                            if (re.FontName.ToLower() == "pdf2xml")
                            {
                                token = token.Replace(re.ReplaceFrom, re.ReplaceTo);
                            }
                            else if (re.FontName.ToLower() == "global")
                            {
                                token = token.Replace(re.ReplaceFrom, re.ReplaceTo);
                            }
                            else if (re.FontName.ToLower() == curFont.ToLower())
                            {
                                token = token.Replace(re.ReplaceFrom, re.ReplaceTo);
                            }
                        }
                        sb.Append(token);
                        // A segment that still contains the two-character marker after all
                        // replacements is logged with the hex code of a character that follows the
                        // marker.
                        if (token.Contains("\xFF\xFF"))
                        {
                            String testToken = token;
                            Form1.FetchToken(ref testToken, "\xFF\xFF");
                            if (testToken.Length > 1) { testToken = testToken.Substring(1); }
                            if (testToken.Length > 1) { m_progress.AddToNode(ref node, "Not replaced data (" + String.Format("{0:x}", (Int32)testToken[0]) + "): " + token); }
                        }
                        if (instring.Length > 0)
                        {
                            String fontInfo = Form1.FetchToken(ref instring, ">");
                            // Only tags that start with "font " change the current font, through
                            // the face attribute and the same CheckAddFont mapping used for text.
                            // Every tag goes back into the output unchanged.
                            if (fontInfo.StartsWith("font "))
                            {
                                String fontname = Form1.GetSubstring(ref fontInfo, "face=\"", "\"");
                                FontEntry fe = new FontEntry();
                                PDFTextItem pi = new PDFTextItem();
                                fe.OrgFamily = fontname;
                                CheckAddFont(ref fe, ref pi);
                                curFont = fe.FontFamily;
                            }
                            sb.Append("<" + fontInfo + ">");
                        }
                    }
                    instring = sb.ToString();
                }
                using (StreamWriter writeFile = new StreamWriter(filename, false, utf8))
                {
                    writeFile.Write(instring);
                }

                try
                {
                    // Any error while deleting or renaming is ignored; the rewritten XML stays in
                    // place either way.
                    System.IO.File.Delete(filename + ".repl.done");
                    System.IO.File.Move(filename + ".repl", filename + ".repl.done");
                }
                catch (Exception)
                {
                }
            }

            // CheckAddFont added entries while the tags were scanned. Clearing m_Fonts restarts
            // the "ft" numbering at ft0 for ProcessNodes, and it runs even when no .repl file
            // exists.
            m_Fonts.Clear();
        }

        /// <summary>
        /// Linear search for the first item whose Text equals the given text; returns -1 when there
        /// is none.
        /// </summary>
        private int GetIndexOfElement(String text)
        {
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].Text == text)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Decodes consecutive two-digit hex pairs, so "4142" gives "AB". The input length must be
        /// even, because Substring(i, 2) on a trailing single digit throws.
        /// </summary>
        private string GetStringFromHex(string s)
        {
            string retval = "";
            s = s.ToLower();
            for (int i = 0; i < s.Length; i += 2)
            {
                retval += GetCharFromHex(s.Substring(i, 2));
            }
            return retval;
        }

        /// <summary>
        /// Accumulates every digit into one character code, so "20ac" gives 0x20AC. Characters
        /// other than 0-9 and a-f count as digit 0.
        /// </summary>
        private char GetCharFromHex(string s)
        {
            s = s.ToLower();
            long lval = 0;
            for (int i = 0; i < s.Length; i++)
            {
                char ch = s[i];
                int outval = 0;
                if (ch >= '0' && ch <= '9')
                {
                    outval = ch - '0';
                }
                if (ch >= 'a' && ch <= 'f')
                {
                    outval = ch - 'a' + 10;
                }
                lval = lval * 16 + outval;
            }
            return (char)lval;
        }

        /// <summary>
        /// Loads the application-wide replacement list from EPUBOptimizerReplacements.txt in the
        /// program folder and appends it to m_ReplaceList. Lines use the same "font;from=to" layout
        /// as the .repl file. A "0x" search text is read as a single character, and entries with an
        /// empty replacement are skipped. Nothing is logged when the file is missing.
        /// </summary>
        private void ReadTextReplacementFile()
        {
            Dictionary<String, int> replaceCount = new Dictionary<String, int>();

            string filename = Application.StartupPath + @"\" + "EPUBOptimizerReplacements.txt";
            if (System.IO.File.Exists(filename))
            {
                Encoding utf8 = Encoding.UTF8;
                using (StreamReader readFile = new StreamReader(filename, utf8))
                {
                    while (!readFile.EndOfStream)
                    {
                        string inScan = readFile.ReadLine();
                        string origFont = Form1.FetchToken(ref inScan, ";");
                        string replfrom = Form1.FetchToken(ref inScan, "=");
                        if (replfrom.StartsWith("0x"))
                        {
                            // Unlike the .repl reader, all the hex digits here form one character,
                            // as in "0x2019".
                            replfrom = GetCharFromHex(replfrom.Substring(2)).ToString();
                        }

                        ReplaceEntry re = new ReplaceEntry();
                        re.FontName = origFont.ToLower();
                        re.ReplaceFrom = replfrom;
                        re.ReplaceTo = inScan;
                        if (re.FontName.Length > 0 && re.ReplaceFrom.Length > 0 && re.ReplaceTo.Length > 0)
                        {
                            AddValToDictKey(ref replaceCount, origFont, 1);
                            m_ReplaceList.Add(re);
                        }
                    }
                }
                TreeNode node = m_progress.StartNode("Using " + m_ReplaceList.Count.ToString() + " text-replacements");
                m_progress.AddToNode(ref node, filename);
                foreach (KeyValuePair<String, Int32> kvp in replaceCount)
                {
                    m_progress.AddToNode(ref node, kvp.Key + ": " + kvp.Value);
                }
            }
        }
        /// <summary>
        /// Moves each valid, non-centered text line start with PosX above 0 to X 0, widening it by
        /// the same amount so PosXEnd stays put. For example, X 20 with width 300 becomes X 0 with
        /// width 320. The node is removed when nothing moved.
        /// </summary>
        private void ShiftLinesToTheLeft(ref FormProgress progress)
        {
            TreeNode node = progress.StartNode("Shifting lines...");
            int shiftCount = 0;
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid && m_TextItemList[i].IsCentered == false && m_TextItemList[i].IsImage == false)
                {
                    if (m_TextItemList[i].IsLineStart && m_TextItemList[i].PosX > 0)
                    {
                        shiftCount++;
                        if (shiftCount < 2000) { progress.AddToNode(ref node, "Line shifted" + GetStandardLogText(i)); }
                        m_TextItemList[i].Width += m_TextItemList[i].PosX;
                        m_TextItemList[i].PosX = 0;
                    }
                }
            }
            progress.RenameNode(ref node, shiftCount.ToString() + " lines shifted to left border");
            if (shiftCount > 0)
            {
                node.ForeColor = System.Drawing.Color.Crimson;
            }
            else
            {
                node.Remove();
            }
        }



        /// <summary>
        /// Invalidates text items whose PosY lies below CoordYMin or above CoordYMax; the two
        /// bounds themselves still count as inside, and images are kept. Each distinct text is
        /// logged once, so repeated texts show only their first removal. The loop stops before the
        /// last list entry.
        /// </summary>
        private void RemoveOutOfBoundsElements(int CoordYMin, int CoordYMax)
        {
            TreeNode node = m_progress.StartNode("Out of bounds elements...");
            List<String> duplist = new List<string>();
            int removed = 0;
            for (int i = 0; i < m_TextItemList.Count - 1; i++)
            {
                if (m_TextItemList[i].IsValid == true)
                {
                    if (!m_TextItemList[i].IsImage)
                    {
                        if (m_TextItemList[i].PosY < CoordYMin || m_TextItemList[i].PosY > CoordYMax)
                        {
                            removed++;
                            m_TextItemList[i].IsValid = false;
                            if (!duplist.Contains(m_TextItemList[i].Text))
                            {
                                duplist.Add(m_TextItemList[i].Text);
                                m_progress.AddToNode(ref node, "Removed out-of-bounds element" + GetStandardLogText(i));
                            }
                        }
                    }
                }
            }
            m_progress.RenameNode(ref node, removed.ToString() + " out-of-bounds elements removed!", true);
            if (removed > 0)
            {
                node.ForeColor = System.Drawing.Color.Crimson;
            }
            else
            {
                node.Remove();
            }
        }

        /// <summary>
        /// Marks whole lines as centered when their left and right margins roughly match. A
        /// candidate is a line start lying more than five shift deltas from the left, plus the
        /// paragraph indent when one is known, whose own end is more than five shift deltas short
        /// of m_PageRight. The line's right end is the largest PosXEnd among following items until
        /// IsAnotherLine is true. Marked items are written with the "c" class variants by
        /// ConcatText and Reflow.
        /// </summary>
        private void CheckForCentering(ref FormProgress progress)
        {
            TreeNode node = progress.StartNode("Checking for centering...");
            Int32 delta = m_ShiftDelta * 5;
            if (m_SecondaryLineStart >= 0) { delta += m_SecondaryLineStart; }
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid == true)
                {
                    if (m_TextItemList[i].IsLineStart == true)
                    {
                        if (m_TextItemList[i].PosX > delta && (m_PageRight - m_TextItemList[i].PosXEnd) > (m_ShiftDelta * 5))
                        {
                            Int32 maxRight = m_TextItemList[i].PosXEnd;
                            bool done = false;
                            int j = i;
                            do
                            {
                                PDFTextItem nextitem = GetFollowingItem(j);
                                j++;
                                if (nextitem != null && !m_TextItemList[i].IsAnotherLine(nextitem))
                                {
                                    if (nextitem.PosXEnd > maxRight)
                                    {
                                        maxRight = nextitem.PosXEnd;
                                    }
                                }
                                else
                                {
                                    done = true;
                                }
                            } while (!done);

                            // For example, with m_PageRight 500, PosX 100 and a right end of 395,
                            // RightIndent is 105 and diff is 5. That is below a height of 12, so
                            // the line is centered.
                            Int32 RightIndent = m_PageRight - maxRight;
                            Int32 PosX = m_TextItemList[i].PosX;
                            Int32 diff = RightIndent - PosX;
                            if (diff < 0) { diff *= -1; }
                            /* Don't force single lines on the left portion of the page to be centered: their margins decide! */
                            /* On complete pages, don't do that either. */
                            if (m_TextItemList[i].PosX > m_PageRight / 3) { diff = 0; }
                            // The difference is computed again when the space after the line start
                            // item is at least its own PosX. This overrides the zero set for lines
                            // starting beyond a third of m_PageRight.
                            if ((m_PageRight - m_TextItemList[i].PosXEnd) >= m_TextItemList[i].PosX) { diff = Math.Abs(RightIndent - PosX); }
                            
                            if (diff < m_TextItemList[i].Height)
                            {
                                m_TextItemList[i].IsCentered = true;
                                progress.AddToNode(ref node, "Centered (Step1)" + GetStandardLogText(i));
                                m_CountCentered++;
                                if (m_TextItemList[i].PageNr > 5)
                                {
                                    m_CountCentered5++;
                                }

                                done = false;
                                j = i;
                                do
                                {
                                    PDFTextItem nextitem = GetFollowingItem(j);
                                    // j follows the actual list position of each item found,
                                    // because GetFollowingItem skips invalid entries.
                                    j = m_TextItemList.IndexOf(nextitem);
                                    if (nextitem != null && !m_TextItemList[i].IsAnotherLine(nextitem))
                                    {
                                        m_TextItemList[j].IsCentered = true;
                                        m_CountCentered++;
                                        if (m_TextItemList[j].PageNr > 5)
                                        {
                                            m_CountCentered5++;
                                        }
                                        progress.AddToNode(ref node, "Centered (Step2)" + GetStandardLogText(j));
                                    }
                                    else
                                    {
                                        done = true;
                                    }
                                } while (!done);
                            }
                        }
                    }
                }
            }
            progress.RenameNode(ref node, m_CountCentered.ToString() + " elements centered, " + m_CountCentered5.ToString() + " after page 5", true);
        }

        /// <summary>
        /// Drops the spaces around one-character items whose width is at most the height divided by
        /// 2.5, and raises a width below a third of the height to that third. Example: "a " with
        /// height 12 and width 3 passes (3 &lt;= 4.8) and becomes "a" with width 4 and PosXEnd
        /// moved to match. Only texts that actually had spaces qualify, because the trimmed and
        /// full lengths must differ.
        /// </summary>
        private void RemoveWrongSpaces(ref FormProgress progress)
        {
            TreeNode node = progress.StartNode("Checking for incorrect spaces...");
            int hits = 0;
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid == true)
                {
                    if (!m_TextItemList[i].IsImage)
                    {
                        String trimmedText = m_TextItemList[i].Text.Trim();
                        if (trimmedText.Length == 1 && trimmedText.Length != m_TextItemList[i].Text.Length)
                        {
                            if (m_TextItemList[i].Width <= m_TextItemList[i].Height / 2.5)
                            {
                                if (m_TextItemList[i].Height / 3 > m_TextItemList[i].Width)
                                {
                                    m_TextItemList[i].Width = m_TextItemList[i].Height / 3;
                                    m_TextItemList[i].PosXEnd = m_TextItemList[i].PosX + m_TextItemList[i].Width;
                                }
                                m_TextItemList[i].Text = trimmedText;
                                hits++;
                                String after = "";
                                PDFTextItem nextitem = GetFollowingItem(i);
                                if (nextitem != null)
                                {
                                    after = " -> [" + nextitem.Text + "]";
                                    if (m_TextItemList[i].IsAnotherLine(nextitem)) { after = "-> NewLine"; }
                                }
                                progress.AddToNode(ref node, "Space removed" + GetStandardLogText(i) + after);
                            }
                        }
                    }
                }
            }
            progress.RenameNode(ref node, hits.ToString() + " incorrect spaces removed", true);
            if (hits > 0)
            {
                node.ForeColor = System.Drawing.Color.Crimson;
            }
            else
            {
                node.Remove();
            }
        }
        /// <summary>
        /// Drops the leading space of the next text item on the same line when a narrow
        /// one-character item (width at most a third of its height) is followed closer than a ninth
        /// of that height. Sentence ends as TextEndsWithEndMarker sees them, and ',', ':', ';' and
        /// '-', keep the space. The next item loses a quarter of the height in width while its
        /// right end stays fixed; height 18 allows a gap below 2 and removes 4.
        /// </summary>
        private void RemoveWrongSpaces2(ref FormProgress progress)
        {
            TreeNode node = progress.StartNode("Checking for incorrect spaces L2...");
            int hits = 0;
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid == true)
                {
                    if (!m_TextItemList[i].IsImage)
                    {
                        String removeSpace = m_TextItemList[i].Text;
                        if (removeSpace.Length == 1)
                        {
                            if (m_TextItemList[i].Width <= m_TextItemList[i].Height / 3)
                            {
                                Int32 f = GetFollowingItemIndex(i, true, false);
                                if (f >= 0)
                                {
                                    if (!m_TextItemList[i].IsAnotherLine(m_TextItemList[f]))
                                    {
                                        if ((m_TextItemList[f].PosX - m_TextItemList[i].PosXEnd) < m_TextItemList[i].Height / 9)
                                        {
                                            if (m_TextItemList[f].Text.Length > 0)
                                            {
                                                if (m_TextItemList[f].Text.Substring(0, 1) == " ")
                                                {
                                                    if (TextEndsWithEndMarker(m_TextItemList[i].Text) == false)
                                                    {
                                                        if (m_TextItemList[i].Text != ",")
                                                        {
                                                            if (m_TextItemList[i].Text != ":")
                                                            {
                                                                if (m_TextItemList[i].Text != ";")
                                                                {
                                                                    if (m_TextItemList[i].Text != "-")
                                                                    {
                                                                        m_TextItemList[f].Text = m_TextItemList[f].Text.TrimStart();
                                                                        m_TextItemList[f].Width -= m_TextItemList[i].Height / 4;
                                                                        m_TextItemList[f].PosX = m_TextItemList[f].PosXEnd - m_TextItemList[f].Width;
                                                                        hits++;
                                                                        if (hits < 2000)
                                                                        {
                                                                            progress.AddToNode(ref node, "Space removed" + GetStandardLogText(f));
                                                                        }
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            progress.RenameNode(ref node, hits.ToString() + " incorrect spaces removed (Step2)", true);
            if (hits > 0)
            {
                node.ForeColor = System.Drawing.Color.Crimson;
            }
            else
            {
                node.Remove();
            }
        }


        /// <summary>
        /// Removes the trailing space of a single capital A-Z when text follows on its line closer
        /// than a ninth of its height and is lower than the capital by more than the factor 1.3.
        /// This joins an enlarged capital to the rest of its word: a capital of height 30 qualifies
        /// before text of height 20, since 30 &gt; 26. Items that IsPageNumber accepts are skipped.
        /// </summary>
        private void RemoveWrongSpaces3(ref FormProgress progress)
        {
            TreeNode node = progress.StartNode("Checking for incorrect spaces L3...");
            int hits = 0;
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid == true)
                {
                    if (!m_TextItemList[i].IsImage)
                    {
                        if (m_TextItemList[i].Text.Trim().Length == 1 && m_TextItemList[i].Text.EndsWith(" ") && !IsPageNumber(m_TextItemList[i].Text, false))
                        {
                            char ch = m_TextItemList[i].Text.Trim()[0];
                            if (ch >= 'A' && ch <= 'Z')
                            {
                                Int32 f = GetFollowingItemIndex(i, true, false);
                                if (f >= 0)
                                {
                                    if (!m_TextItemList[i].IsAnotherLine(m_TextItemList[f]))
                                    {
                                        if ((m_TextItemList[f].PosX) < (m_TextItemList[i].PosXEnd) + (m_TextItemList[i].Height / 9))
                                        {
                                            if ((m_TextItemList[i].Height) > (int)(m_TextItemList[f].Height * 1.3))
                                            {
                                                m_TextItemList[i].Text = m_TextItemList[i].Text.TrimEnd();
                                                hits++;
                                                if (hits < 2000) { progress.AddToNode(ref node, "Space removed" + GetStandardLogText(i) + "[" + m_TextItemList[f].Text + "]"); }
                                            }
                                        }

                                    }
                                }
                            }
                        }
                    }
                }
            }
            progress.RenameNode(ref node, hits.ToString() + " incorrect spaces removed (Step3)", true);
            if (hits > 0)
            {
                node.ForeColor = System.Drawing.Color.Crimson;
            }
            else
            {
                node.Remove();
            }
        }

        /// <summary>
        /// Merges a following item that is exactly one space into the current item when it starts
        /// closer than a fifth of the current height, for example under 3 at height 15. The space
        /// item is invalidated and its width added, so the current PosXEnd now covers it.
        /// </summary>
        private void AppendSpaces(ref FormProgress progress)
        {
            TreeNode node = progress.StartNode("Appending Spaces...");
            int hits = 0;
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid == true)
                {
                    if (!m_TextItemList[i].IsImage)
                    {
                        Int32 f = GetFollowingItemIndex(i, true, false);
                        if (f >= 0)
                        {
                            if (!m_TextItemList[i].IsAnotherLine(m_TextItemList[f]))
                            {
                                if (m_TextItemList[f].Text == " ")
                                {
                                    int distance = m_TextItemList[f].PosX - m_TextItemList[i].PosXEnd;
                                    if (distance < m_TextItemList[i].Height / 5)
                                    {
                                        m_TextItemList[f].IsValid = false;
                                        m_TextItemList[i].Text += " ";
                                        m_TextItemList[i].Width += m_TextItemList[f].Width;
                                        m_TextItemList[i].PosXEnd = m_TextItemList[i].PosX + m_TextItemList[i].Width;
                                        hits++;
                                        if (hits < 1000)
                                        {
                                            progress.AddToNode(ref node, "Appended space" + GetStandardLogText(i));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            progress.RenameNode(ref node, hits.ToString() + " solitary spaces appended", true);
            if (hits > 0)
            {
                node.ForeColor = System.Drawing.Color.Crimson;
            }
            else
            {
                node.Remove();
            }
        }
        /// <summary>
        /// Merges a following "-" item, spaces around it included, into a current item that does
        /// not end with a space and lies closer than a fifth of its height. PosYEnd and Height grow
        /// when the hyphen reaches lower, so the word and its hyphen form one item for the later
        /// line-end checks.
        /// </summary>
        private void AppendHyphens(ref FormProgress progress)
        {
            TreeNode node = progress.StartNode("Appending hyphens...");
            int hits = 0;
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid == true)
                {
                    if (!m_TextItemList[i].IsImage)
                    {
                        Int32 f = GetFollowingItemIndex(i, true, false);
                        if (f >= 0)
                        {
                            if (!m_TextItemList[i].IsAnotherLine(m_TextItemList[f]))
                            {
                                if (m_TextItemList[f].Text.Trim() == "-")
                                {
                                    if (m_TextItemList[i].Text.Length > 0)
                                    {
                                        if (m_TextItemList[i].Text.Substring(m_TextItemList[i].Text.Length - 1) != " ")
                                        {
                                            Int32 distance = m_TextItemList[f].PosX - m_TextItemList[i].PosXEnd;
                                            if (distance < m_TextItemList[i].Height / 5)
                                            {
                                                m_TextItemList[f].IsValid = false;
                                                m_TextItemList[i].Text += m_TextItemList[f].Text;
                                                m_TextItemList[i].Width += m_TextItemList[f].Width;
                                                m_TextItemList[i].PosXEnd = m_TextItemList[i].PosX + m_TextItemList[i].Width;
                                                if (m_TextItemList[i].PosYEnd < m_TextItemList[f].PosYEnd)
                                                {
                                                    m_TextItemList[i].PosYEnd = m_TextItemList[f].PosYEnd;
                                                    m_TextItemList[i].Height = m_TextItemList[i].PosYEnd - m_TextItemList[i].PosY;
                                                }
                                                hits++;
                                                if (hits < 1000)
                                                {
                                                    progress.AddToNode(ref node, "Appended hyphen" + GetStandardLogText(i));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            progress.RenameNode(ref node, hits.ToString() + " hyphens appended", true);
            if (hits > 0)
            {
                node.ForeColor = System.Drawing.Color.Crimson;
            }
            else
            {
                node.Remove();
            }
        }
        /// <summary>
        /// Measures the vertical step from each valid text item to the next valid text item on the
        /// same page, as a percentage of the item's height; Y 100 to Y 118 at height 12 gives 150.
        /// Steps of zero or less, as between items of one line, are ignored. m_LineDist becomes the
        /// most frequent value holding at least 30 percent of all samples, or -1 when none does.
        /// </summary>
        private void GetStandardLineDistance(ref FormProgress progress)
        {
            Dictionary<int, int> DistanceDict = new Dictionary<int, int>();
            TreeNode node = progress.StartNode("Calculating standard line distance...");
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid)
                {
                    if (!m_TextItemList[i].IsImage)
                    {
                        Int32 fi = GetFollowingItemIndex(i, true, false);
                        if (fi >= 0)
                        {
                            if (m_TextItemList[i].PageNr == m_TextItemList[fi].PageNr)
                            {
                                Int32 Distance = m_TextItemList[fi].PosY - m_TextItemList[i].PosY;
                                if (m_TextItemList[i].Height > 0)
                                {
                                    Distance = (Distance * 100) / m_TextItemList[i].Height;
                                }
                                if (Distance > 0)
                                {
                                    AddValToDictKey(ref DistanceDict, Distance, 1);
                                }
                            }
                        }
                    }
                }
            }
            m_LineDist = GetMinMaxKeyFromDictionary(ref DistanceDict, false, 30, false, false);
            progress.RenameNode(ref node, "Standard line distance is " + m_LineDist.ToString() + " percent", true);
        }

        /// <summary>
        /// Ensures a trailing space on items that end a word. That applies when the next valid item
        /// is on the same line but at least a fifth of the height away, or on another line while
        /// this item neither ends with a hyphen nor is blank. AddSpace leaves empty text and text
        /// already ending in a space unchanged, so only real additions are counted. ReadXML calls
        /// this only when the trailing-space option is set.
        /// </summary>
        private void AddRequiredSpaces(ref FormProgress progress)
        {
            TreeNode node = progress.StartNode("Adding spaces...");
            Int32 cnt = 0;
            Int32 spaceCnt = 0;
            Int32 after5Cnt = 0;
            for (var i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid == true)
                {

                    if (!m_TextItemList[i].IsImage)
                    {
                        cnt++;
                        PDFTextItem followingitem = GetFollowingItem(i);
                        Boolean doIt = false;
                        if (!m_TextItemList[i].IsAnotherLine(followingitem))
                        {
                            Int32 distance = followingitem.PosX - m_TextItemList[i].PosXEnd;
                            if (distance >= m_TextItemList[i].Height / 5)
                            {
                                doIt = true;
                            }
                        }
                        else
                        {
                            if (m_TextItemList[i].TextEndsWithHyphen() == false)
                            {
                                doIt = true;
                            }
                            if (m_TextItemList[i].Text.Trim().Length == 0) { doIt = false; }
                        }
                        if (doIt == true)
                        {
                            String appendText = AddSpace(m_TextItemList[i].Text);
                            if (appendText != m_TextItemList[i].Text)
                            {
                                m_TextItemList[i].Text = appendText;
                                spaceCnt++;
                                if (m_TextItemList[i].PageNr > 5)
                                {
                                    after5Cnt++;
                                }
                            }
                        }
                    }
                }
            }
            string s = String.Format("{0} elements, {1} spaces added, {2} after page 5", cnt, spaceCnt, after5Cnt);
            progress.RenameNode(ref node, s, true);
        }

        /// <summary>
        /// Formats an item's position for log lines as ": P&lt;page&gt;/Y&lt;y&gt;/X&lt;x&gt;
        /// [text]"; an index outside the list gives "&lt;unknown index&gt;".
        /// </summary>
        private string GetStandardLogText(int index)
        {
            string logText = "<unknown index>";
            if (index >= 0 && index < m_TextItemList.Count)
            {
                logText = ": P" + m_TextItemList[index].PageNr.ToString() + "/Y" + m_TextItemList[index].PosY.ToString() + "/X" + m_TextItemList[index].PosX.ToString() + " [" + m_TextItemList[index].Text + "]";
            }
            return logText;
        }

        /// <summary>
        /// The main font is the "ft" number carrying the most characters among fonts holding at
        /// least 10 percent of all text. Every font with the main font's size then takes over the
        /// items of same-family fonts whose size differs by at most m_FontSizeDiff. With size 12
        /// and a difference of 2, Times fonts of 13 or 14 are renamed to the size-12 one. Only
        /// FontName changes; item heights stay as read.
        /// </summary>
        private void AdjustFontSizes()
        {
            TreeNode node = m_progress.StartNode("Adjusting fontsizes...");
            Dictionary<int, int> usedFonts = new Dictionary<int, int>();
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid == true)
                {
                    if (m_TextItemList[i].IsImage == false)
                    {
                        int num = 0;
                        // Font names that do not start with "ft" are tallied under number 0.
                        if (m_TextItemList[i].FontName.StartsWith("ft"))
                        {
                            num = atol(m_TextItemList[i].FontName.Substring(2));
                        }
                        AddValToDictKey(ref usedFonts, num, m_TextItemList[i].Text.Length);
                    }
                }
            }
            int maxindex = GetMinMaxKeyFromDictionary(ref usedFonts, false, 10, false, false);
            int fontsizeReplaceCnt = 0;
            if (maxindex >= 0)
            {
                int orig_size = 0;
                string oldFont = "ft" + maxindex.ToString();
                foreach (FontEntry fe in m_Fonts)
                {
                    if (fe.InternalFontName == oldFont)
                    {
                        orig_size = fe.FontSize;
                    }
                }
                // m_MainFontSize stays 0 when the main number has no entry in m_Fonts, which
                // disables Reflow's footnote test.
                m_MainFontSize = orig_size;
                for (int i = 0; i < m_Fonts.Count; i++)
                {
                    if (m_Fonts[i].FontSize == orig_size)
                    {
                        int found = 0;
                        for (int j = 0; j < m_Fonts.Count; j++)
                        {
                            if (m_Fonts[i].FontFamily == m_Fonts[j].FontFamily)
                            {
                                if (m_Fonts[i].FontSize != m_Fonts[j].FontSize && Math.Abs(m_Fonts[i].FontSize - m_Fonts[j].FontSize) <= m_FontSizeDiff)
                                {
                                    {
                                        for (int k = 0; k < m_TextItemList.Count; k++)
                                        {
                                            if (m_TextItemList[k].IsValid && !m_TextItemList[k].IsImage)
                                            {
                                                if (m_TextItemList[k].FontName == m_Fonts[j].InternalFontName)
                                                {
                                                    found++;
                                                    fontsizeReplaceCnt++;
                                                    m_TextItemList[k].FontName = m_Fonts[i].InternalFontName;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        if (found > 0)
                        {
                            m_progress.AddToNode(ref node, found.ToString() + " elements replaced with family " + m_Fonts[i].FontFamily);
                        }
                    }
                }
            }
            m_progress.RenameNode(ref node, fontsizeReplaceCnt.ToString() + " fonts replaced", false);
            if (fontsizeReplaceCnt == 0)
            {
                node.Remove();
            }

        }

        /// <summary>
        /// Walks the list backwards to find each page's last line. If that line is blank or
        /// IsPageNumber accepts it, its items are invalidated and the search goes on with the line
        /// above. The line's text includes earlier items on the same line back to its line start.
        /// Otherwise its PosYEnd, rounded down to a multiple of 5 (703 gives 700), is tallied and
        /// the page is done. So this pass also removes numbers and empty lines at page bottoms.
        /// </summary>
        private void DeterminePageBottom()
        {
            Dictionary<int, int> DetectedPageBottoms = new Dictionary<int, int>();
            int pagenum = -1;
            Boolean Detected = false;
            for (int i = m_TextItemList.Count - 1; i >= 0; i--)
            {
                if (m_TextItemList[i].IsValid == true)
                {
                    if (m_TextItemList[i].IsImage == false)
                    {
                        int curpage = m_TextItemList[i].PageNr;
                        if (curpage != pagenum)
                        {
                            Detected = false;
                            pagenum = curpage;
                        }
                        if (Detected == false)
                        {
                            List<int> Dispose = new List<int>();
                            Dispose.Add(i);
                            String DisposeText = m_TextItemList[i].Text;
                            if (m_TextItemList[i].IsLineStart == false)
                            {  /* add previous item if not beginning of line */
                                int j = i;
                                Boolean Exit = false;
                                while (Exit == false)
                                {
                                    j--;
                                    if (j < 0) { Exit = true; }
                                    if (Exit == false)
                                    {
                                        if (m_TextItemList[j].PageNr != pagenum) { Exit = true; }
                                        if (m_TextItemList[j].IsImage) { Exit = true; }
                                        if (Exit == false)
                                        {
                                            if (m_TextItemList[j].IsValid == true)
                                            {
                                                Dispose.Add(j);
                                                DisposeText = m_TextItemList[j].Text + DisposeText;
                                                if (m_TextItemList[j].IsLineStart == true) { Exit = true; }
                                            }
                                        }
                                    }
                                }
                            }
                            if (IsPageNumber(DisposeText, false) == true || DisposeText.Trim().Length <= 0)
                            {
                                foreach (int j in Dispose)
                                {
                                    m_TextItemList[j].IsValid = false;
                                }
                            }
                            else
                            {
                                AddValToDictKey(ref DetectedPageBottoms, m_TextItemList[i].PosYEnd / 5 * 5, 1);
                                Detected = true;
                            }
                        }
                    }
                }
            }


            // Among bottoms with at least a 30 percent share the largest Y wins, so {700: 40, 720:
            // 55, 650: 5} gives 720. Without such a bottom, the largest Y of all is used.
            m_PageBottom = GetMinMaxKeyFromDictionary(ref DetectedPageBottoms, false, 30, true, false);
            if (m_PageBottom < 0)
            {
                m_PageBottom = GetMinMaxKeyFromDictionary(ref DetectedPageBottoms, false, 0, true, false);
            }
        }

        /// <summary>
        /// Collects the right end of every text item after which IsAnotherLine is true for the next
        /// text item, rounded to the nearest 10 (473 gives 470, 475 gives 480). m_PageRight is the
        /// most frequent value with at least a 20 percent share, else with at least 5 percent, else
        /// 1000.
        /// </summary>
        private void DeterminePageRight()
        {
            Dictionary<int, int> LinePos = new Dictionary<int, int>();
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid)
                {
                    if (!m_TextItemList[i].IsImage)
                    {
                        PDFTextItem nextitem = GetFollowingTextItem(i);
                        if (m_TextItemList[i].IsAnotherLine(nextitem))
                        {
                            AddValToDictKey(ref LinePos, (m_TextItemList[i].PosXEnd + 5) / 10 * 10, 1);
                        }
                    }
                }
            }
            m_PageRight = GetMinMaxKeyFromDictionary(ref LinePos, false, 20, false, false);
            if (m_PageRight < 0)
            {
                m_PageRight = GetMinMaxKeyFromDictionary(ref LinePos, false, 5, false, false);
            }
            if (m_PageRight < 0)
            {
                m_PageRight = 1000;
            }
        }
        /// <summary>
        /// Tallies the PosY of each page's first valid text item. m_PageTop is the smallest value
        /// holding at least 10 percent of pages, or 0 when none does.
        /// </summary>
        private void DeterminePageTop()
        {
            Dictionary<int, int> DetectedPageTops = new Dictionary<int, int>();
            int pagenum = -1;
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid == true)
                {
                    if (m_TextItemList[i].IsImage == false)
                    {
                        int curpage = m_TextItemList[i].PageNr;
                        if (curpage != pagenum)
                        {
                            AddValToDictKey(ref DetectedPageTops, m_TextItemList[i].PosY, 1);
                            pagenum = curpage;
                        }
                    }
                }
            }
            m_PageTop = GetMinMaxKeyFromDictionary(ref DetectedPageTops, true, 10, true, false);
            if (m_PageTop < 0) { m_PageTop = 0; }
        }

        /// <summary>
        /// Decides per page which items begin a line. Each text item gets a band from X 0 to its
        /// right end, 2 units shorter at top and bottom; an item whose band intersects that of an
        /// earlier item on the page loses IsLineStart. Their X values, rounded to 4, are tallied.
        /// When one value holds at least half of them, over more than 10 lines, and lies beyond a
        /// fifth of the text width from the left, the page is logged as possibly multi-column.
        /// </summary>
        private void DetermineLineStart()
        {
            TreeNode node = null;
            int lastpage = 0;
            int lastpageline = 0;
            int pminX = 9999;
            int pmaxX = 0;
            for (int j = 0; j < m_TextItemList.Count; j++)
            {
                if (m_TextItemList[j].IsValid && m_TextItemList[j].IsImage == false && m_TextItemList[j].PosX < pminX)
                {
                    pminX = m_TextItemList[j].PosX;
                }
                if (m_TextItemList[j].IsValid && m_TextItemList[j].IsImage == false && m_TextItemList[j].PosXEnd > pmaxX)
                {
                    pmaxX = m_TextItemList[j].PosXEnd;
                }

                if (m_TextItemList[j].IsValid)
                {
                    int curpage = m_TextItemList[j].PageNr;
                    if (curpage != lastpage)
                    {
                        Dictionary<int, int> StartDistanceList = new Dictionary<int, int>();

                        List<Rectangle> rectlist = new List<Rectangle>();
                        // A page's items are handled only when the first item with a different
                        // page number is reached; they are the range from lastpageline up to j.
                        for (int i = lastpageline; i < j && i < m_TextItemList.Count; i++)
                        {
                            if (m_TextItemList[i].IsValid && m_TextItemList[i].IsImage == false)
                            {
                                Rectangle nextEntry = new Rectangle(0, m_TextItemList[i].PosY + 2, m_TextItemList[i].PosX + m_TextItemList[i].Width, m_TextItemList[i].Height - 4);
                                bool overlapping = false;

                                for (int k = 0; overlapping == false && k < rectlist.Count; k++)
                                {
                                    overlapping = nextEntry.IntersectsWith(rectlist[k]);
                                }

                                rectlist.Add(nextEntry);
                                if (overlapping == true)
                                {
                                    m_TextItemList[i].IsLineStart = false;
                                    AddValToDictKey(ref StartDistanceList, (m_TextItemList[i].PosX + 2) / 4 * 4, 1);
                                }
                            }
                        }
                        Int32 maxUsedCount = GetMinMaxKeyFromDictionary(ref StartDistanceList, true, 50, false, true);
                        if (maxUsedCount > 10)
                        {
                            Int32 maxused = GetMinMaxKeyFromDictionary(ref StartDistanceList, true, 50, false, false);
                            // pminX and pmaxX are the extremes of all valid text items seen so
                            // far, not of this page alone.
                            Int32 ind = (pmaxX - pminX) / 5;
                            if (maxused > ind + pminX)
                            {
                                if (node == null)
                                {
                                    node = m_progress.StartNode("Possible multi column pages");
                                    node.ForeColor = System.Drawing.Color.Crimson;
                                }
                                if (node != null)
                                {
                                    m_progress.AddToNode(ref node, "Page " + lastpage.ToString() + " has " + maxUsedCount.ToString() + " lines with secondard indent " + maxused.ToString());
                                }
                            }
                        }
                        lastpage = m_TextItemList[j].PageNr;
                        lastpageline = j;
                    }
                }
            }
        }

        /// <summary>
        /// When m_SimIndent is above zero, each line start beginning with a space loses its leading
        /// spaces and moves right by m_SimIndent, keeping its right end. X 0 with width 300 and an
        /// indent of 20 becomes X 20 with width 280. This lets the indent histogram in ReadXML see
        /// paragraphs that were marked only by spaces.
        /// </summary>
        private void SimulateIndent()
        {
            if (m_SimIndent > 0)
            {
                TreeNode node = m_progress.StartNode("Simulating indent...");
                int cnt = 0;
                for (int i = 0; i < m_TextItemList.Count; i++)
                {
                    if (m_TextItemList[i].IsValid)
                    {
                        if (m_TextItemList[i].IsLineStart)
                        {
                            if (!m_TextItemList[i].IsImage)
                            {
                                if (m_TextItemList[i].Text.StartsWith(" "))
                                {
                                    cnt++;
                                    m_TextItemList[i].Text = m_TextItemList[i].Text.TrimStart();
                                    m_TextItemList[i].PosX += m_SimIndent;
                                    m_TextItemList[i].Width = m_TextItemList[i].PosXEnd - m_TextItemList[i].PosX;
                                }
                            }
                        }
                    }
                }
                string s = String.Format("{0} indents simulated", cnt);
                m_progress.RenameNode(ref node, s, true);
            }
        }

        /// <summary>
        /// Shifts each page so its text margin lands at X 0. The margin is the smallest line-start
        /// X, rounded to 4, held by at least 20 percent of the page's line starts, or by 3 percent
        /// when none reaches that. Every item of the page, images and invalid ones included, moves
        /// left by the margin; results below half of m_ShiftDelta become 0. With margin 72 and
        /// m_ShiftDelta 7, X 92 becomes 20 and X 74 becomes 0.
        /// </summary>
        private void AdjustLeftBoundaryOfPages()
        {
            int lastpage = 0;
            int pminx = 999999;
            int lastpageline = 0;
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid)
                {
                    if (m_TextItemList[i].IsLineStart)
                    {
                        int curpage = m_TextItemList[i].PageNr;
                        if (curpage != lastpage)
                        {
                            // pminx is below 999999 only when the previous page had a further line
                            // start after its first one, so a page with a single line start is not
                            // shifted.
                            if (pminx < 999999)
                            {
                                /* determine left boundary by creating a list of equal aligned positions and checking for max used */
                                Dictionary<int, int> LinePos = new Dictionary<int, int>();
                                int j;
                                for (j = lastpageline; j < i && j < m_TextItemList.Count; j++)
                                {
                                    if (m_TextItemList[j].IsValid && m_TextItemList[j].IsImage == false && m_TextItemList[j].IsLineStart && m_TextItemList[j].PosX >= 0)
                                    {
                                        AddValToDictKey(ref LinePos, (m_TextItemList[j].PosX + 2) / 4 * 4, 1);
                                    }
                                }

                                int mincnt = GetMinMaxKeyFromDictionary(ref LinePos, true, 20, true, false);
                                if (mincnt < 0)
                                {
                                    mincnt = GetMinMaxKeyFromDictionary(ref LinePos, true, 3, true, false);
                                }
                                pminx = 999999;
                                if (mincnt >= 0)
                                {
                                    pminx = mincnt;
                                }

                                if (pminx < 999999)
                                {
                                    for (j = lastpageline; j < i && j < m_TextItemList.Count; j++)
                                    {
                                        PDFTextItem item = m_TextItemList[j];
                                        item.PosX -= pminx;
                                        if (item.PosX < (m_ShiftDelta / 2))
                                        {
                                            item.PosX = 0;
                                        }
                                        item.PosXEnd = item.PosX + item.Width;
                                        m_TextItemList[j] = item;
                                    }
                                }
                            }
                            lastpage = m_TextItemList[i].PageNr;
                            pminx = 999999;
                            lastpageline = i;
                        }
                        else
                        {
                            if (m_TextItemList[i].PosX < pminx) pminx = m_TextItemList[i].PosX;
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Walks the XML tree depth-first. img and text elements become items carrying the current
        /// page number. A page element records its width and height as page-size maxima and raises
        /// the number for its own subtree and for the elements after it, so pages are numbered 1,
        /// 2, and so on in document order.
        /// </summary>
        private void ProcessNodes(XmlNodeList nodes, int currentpage)
        {
            PDFTextItem newitem;
            FontEntry newfont;
            foreach (XmlNode node in nodes)
            {
                if (node.Name == "img") { AddImgItem(node, currentpage); }
                if (node.Name == "text") { AddTextItem(node, currentpage); }
                if (node.Name == "page")
                {
                    /* Adjust max page dimensions */
                    newitem = new PDFTextItem();
                    newfont = new FontEntry();
                    GetNodeAttributes(node, ref newitem, ref newfont);
                    if (newitem.Width > m_MaxPageWidth) { m_MaxPageWidth = newitem.Width; }
                    if (newitem.Height > m_MaxPageHeight) { m_MaxPageHeight = newitem.Height; }
                    currentpage++;
                }
                if (node.HasChildNodes) { ProcessNodes(node.ChildNodes, currentpage); }
            }
        }

        /// <summary>
        /// Negative coordinates are clamped to 0. GetNodeAttributes sets IsValid only when the src
        /// file exists, and AddItem ignores the item otherwise.
        /// </summary>
        private void AddImgItem(XmlNode node, int currentpage)
        {

            PDFTextItem newitem = new PDFTextItem();
            newitem.PageNr = currentpage;
            GetNodeAttributes(node, ref newitem);
            if (newitem.PosX < 0) { newitem.PosX = 0; }
            if (newitem.PosY < 0) { newitem.PosY = 0; }

            AddItem(newitem);
        }

        /// <summary>
        /// Builds a text item from the element's inner XML, so entities and inline tags such as
        /// bold markup stay in Text. Attributes are read from the element and then from each
        /// ancestor below the page element, with later reads overwriting earlier ones. The text
        /// then goes through the replacement list, the fixed character mappings and optional space
        /// compression. CheckAddFont finally replaces the raw face in FontName with the internal
        /// "ft" name.
        /// </summary>
        private void AddTextItem(XmlNode node, int currentpage)
        {
            PDFTextItem newitem = new PDFTextItem();
            newitem.PageNr = currentpage;
            newitem.Text = node.InnerXml;
            newitem.IsValid = true;

            Boolean finished = false;
            FontEntry fontEntry = new FontEntry();
            while (finished == false)
            {
                GetNodeAttributes(node, ref newitem, ref fontEntry);

                if (node.ParentNode != null) { node = node.ParentNode; }
                else { finished = true; }
                if (node.Name == "page") { finished = true; }
            }

            newitem.Text = ReplaceFromExternalFile(newitem.Text, fontEntry.OrgFamily.ToLower());
            newitem.Text = ReplaceAlternativeChars(newitem.Text);
            newitem.Text = CompressSpaces(newitem.Text, m_CompressSpaces);

            // Items in these two faces are marked invalid, so AddItem leaves them out of the list.
            if (fontEntry.OrgFamily.Contains("BookmakersLogos") || fontEntry.OrgFamily.Contains("Bookmaker'sLogos"))
            {
                newitem.IsValid = false;
            }

            CheckAddFont(ref fontEntry, ref newitem);

            newitem.KeepLineStructure = false;
            if (m_KeepCourier && fontEntry.OrgFamily.ToLower().Contains("courier"))
            {
                newitem.KeepLineStructure = true;
            }

            AddItem(newitem);
        }

        /// <summary>
        /// Maps a raw font to an m_Fonts entry. The size is scaled by (size + 1) * 4 / 10 and,
        /// above 35, rounded to tens: 29 gives 12, 100 gives 40, and 110 gives 44 and then 40. An
        /// entry with the same family, size and color is reused; otherwise a new "ftN" name is made
        /// with N as the current count. font is a ref to a struct, so the caller sees the computed
        /// family and size.
        /// </summary>
        private void CheckAddFont(ref FontEntry font, ref PDFTextItem item)
        {
            font.FontFamily = GetFontFamily(font.OrgFamily);
            if (font.FontColor == null || font.FontColor.Length <= 0) { font.FontColor = "#000"; }
            if (font.FontColor == "#FFFFFF" || font.FontColor == "#FFF")
            {
                font.FontColor = "#000";
            }
            font.FontSize = (font.FontSize + 1) * 4 / 10;
            if (font.FontSize > 35)
            {
                font.FontSize = ((font.FontSize + 5) / 10) * 10;
            }
            for (int i = 0; i < m_Fonts.Count; i++)
            {
                if (m_Fonts[i].FontFamily == font.FontFamily && m_Fonts[i].FontSize == font.FontSize && m_Fonts[i].FontColor == font.FontColor)
                {
                    item.FontName = m_Fonts[i].InternalFontName;
                    GetFontBoldItalic(ref item, font.OrgFamily);
                    return;
                }
            }
            font.InternalFontName = String.Format("ft{0}", m_Fonts.Count);
            m_Fonts.Add(font);
            item.FontName = font.InternalFontName;
            GetFontBoldItalic(ref item, font.OrgFamily);
        }

        /// <summary>
        /// Maps known substrings of the lowercased name to a family, or returns an empty string.
        /// Every check runs and the last match wins, so "timesnewroman" matches "roman" and then
        /// "times" and gives "Times".
        /// </summary>
        private string GetFontFamilyNameFromFontname(string fontname)
        {
            fontname = fontname.ToLower();
            String family = "";
            if (fontname.Contains("roman")) { family = "Roman"; }
            if (fontname.Contains("arial")) { family = "Arial"; }
            if (fontname.Contains("garamond")) { family = "Garamond"; }
            if (fontname.Contains("palatino")) { family = "Palatino"; }
            if (fontname.Contains("antiqua")) { family = "Antiqua"; }
            if (fontname.Contains("minion")) { family = "Minion"; }
            if (fontname.Contains("helvetica")) { family = "Helvetica"; }
            if (fontname.Contains("swiss")) { family = "Swiss"; }
            if (fontname.Contains("impact")) { family = "Impact"; }
            if (fontname.Contains("script")) { family = "Script"; }
            if (fontname.Contains("decorative")) { family = "Decorative"; }
            if (fontname.Contains("blackletter")) { family = "Blackletter"; }
            if (fontname.Contains("fraktur")) { family = "Fraktur"; }
            if (fontname.Contains("comic")) { family = "Comic Sans"; }
            if (fontname.Contains("modern")) { family = "Modern"; }
            if (fontname.Contains("courier")) { family = "Courier"; m_ContainsCourier = true; }
            if (fontname.Contains("calibri")) { family = "Calibri"; }
            if (fontname.Contains("verdana")) { family = "Verdana"; }
            if (fontname.Contains("frosty")) { family = "Frosty"; }
            if (fontname.Contains("georgia")) { family = "Georgia"; }
            if (fontname.Contains("avqest")) { family = "Avqest"; }
            if (fontname.Contains("monospace")) { family = "Monospace"; }
            if (fontname.Contains("times")) { family = "Times"; }
            return family;
        }
        /// <summary>
        /// Derives a CSS family from a raw face. Parts before a '+' are tried one at a time until
        /// one names a known family. What remains is lowercased, stripped of ",bold" and ",italic"
        /// and cut at the first '-', so "ABCDEF+Garamond-Bold" gives "Garamond". An unrecognised
        /// name is returned as "name, Times", a CSS list whose second entry is used when the first
        /// is not available.
        /// </summary>
        private string GetFontFamily(string OrgFont)
        {
            String strFamily = OrgFont;
            Boolean found = false;
            while (found == false && strFamily.Contains("+"))
            {
                String returnVal = Form1.FetchToken(ref strFamily, "+");
                String retFamily = GetFontFamilyNameFromFontname(returnVal);
                if (retFamily.Length > 0)
                {
                    found = true;
                    strFamily = returnVal;
                }
            }
            strFamily = strFamily.ToLower();
            if (strFamily.Contains(",bold")) { strFamily = strFamily.Replace(",bold", ""); }
            if (strFamily.Contains(",italic")) { strFamily = strFamily.Replace(",italic", ""); }
            if (strFamily.Contains("-"))
            {
                String ret = Form1.FetchToken(ref strFamily, "-");
                strFamily = ret;
            }

            String retFamilyName = GetFontFamilyNameFromFontname(strFamily);
            if (retFamilyName.Length <= 0)
            {
                retFamilyName = strFamily + ", Times";
            }
            return retFamilyName;
        }
        /// <summary>
        /// Flags come from "bold" or "italic" anywhere in the lowercased face, which includes the
        /// suffixes GetNodeAttributes appends.
        /// </summary>
        private void GetFontBoldItalic(ref PDFTextItem item, string fontdesc)
        {
            fontdesc = fontdesc.ToLower();
            item.FontBold = fontdesc.Contains("bold");
            item.FontItalic = fontdesc.Contains("italic");
        }
        /// <summary>
        /// Normalises a loaded item, appends it to m_TextItemList and scans its text for things to
        /// report. Invalid items are ignored completely, so they never reach the list or the
        /// counters.
        /// </summary>
        private void AddItem(PDFTextItem newitem)
        {
            if (newitem.IsValid)
            {
                /* next column */
                if (m_NextColumn > 0 && m_NextColumnOffset > 0)
                {
                    // Columns become consecutive pseudo pages: the page number is multiplied by 10
                    // and each step past m_NextColumn adds 1 and moves X left by the offset. With
                    // column start 300 and offset 280, page 4 at X 350 becomes page 41 at X 70.
                    newitem.PageNr *= 10;
                    while (newitem.PosX > m_NextColumn)
                    {
                        newitem.PageNr = newitem.PageNr + 1;
                        newitem.PosX -= m_NextColumnOffset;
                    }
                }
                // Once a keeplinestructure value above zero has been read, every later item keeps
                // its line structure.
                if (m_KeepLineStructure > 0) { newitem.KeepLineStructure = true; }

                /* check for possible errors */
                if (newitem.Width < 0)
                {
                    // A negative width is rebuilt as an item ending at PosX + Width, with an
                    // estimated width of half the height per character. PosX 200, width -50, four
                    // characters at height 10 give X 130 to 150.
                    m_PaintLoadNodeRed = true;
                    m_TextsDuringLoad.Add("M-Negative width: P" + newitem.PageNr.ToString().ToString() + "/Y" + newitem.PosY.ToString() + "/X" + newitem.PosX.ToString() + " [" + newitem.Text + "]");
                    newitem.PosX += newitem.Width;
                    newitem.Width = newitem.Text.Length * newitem.Height / 2;
                    newitem.PosXEnd = newitem.PosX;
                    newitem.PosX -= newitem.Width;
                }
                if (newitem.Width < 0) { newitem.Width = -newitem.Width; }
                if (newitem.Height <= 0) { newitem.Height = 5; }

                // Y is rounded to the nearest multiple of 4 (101 gives 100, 102 gives 104), so
                // items on slightly different baselines compare equal.
                newitem.PosY = (newitem.PosY + 2) / 4 * 4;

                newitem.PosXEnd = newitem.PosX + newitem.Width;
                newitem.PosYEnd = newitem.PosY + newitem.Height;
                // Text still containing this two-character marker makes ReadXML show its warning
                // message.
                if (newitem.Text.Contains("\xFF\xFF")) { m_UnhandledPDF2XMLCodes = true; }
                // With the option set, blank text items are dropped; images are kept.
                if (m_RemoveEmptyElements == true)
                {
                    if (newitem.Text.Trim().Length == 0)
                    {
                        if (!newitem.IsImage) { newitem.IsValid = false; }
                    }
                }

                /* check for shifted lines */
                if (m_TextItemList.Count > 1)
                {
                    // Overprint check against the last two items. If the previous item is on the
                    // same page and Y, starts at or before the new one and reaches more than 1.8
                    // new heights past its X, and the item before lies higher, the previous item
                    // moves up by half that gap. Previous items at Y 120 and 100 with a new item
                    // at Y 120 move the previous one to 110.
                    if (m_TextItemList[m_TextItemList.Count - 1].PageNr == newitem.PageNr)
                    {
                        if (m_TextItemList[m_TextItemList.Count - 1].IsValid == true)
                        {
                            if (m_TextItemList[m_TextItemList.Count - 1].IsImage == false)
                            {
                                if (m_TextItemList[m_TextItemList.Count - 1].PosY == newitem.PosY)
                                {
                                    if (m_TextItemList[m_TextItemList.Count - 1].PosX <= newitem.PosX)
                                    {
                                        if (m_TextItemList[m_TextItemList.Count - 1].PosXEnd > newitem.PosX + 1.8 * newitem.Height)
                                        {
                                            if (m_TextItemList[m_TextItemList.Count - 2].PageNr == newitem.PageNr)
                                            {
                                                if (m_TextItemList[m_TextItemList.Count - 2].IsValid == true)
                                                {
                                                    if (m_TextItemList[m_TextItemList.Count - 2].IsImage == false)
                                                    {
                                                        if (m_TextItemList[m_TextItemList.Count - 2].PosY < newitem.PosY)
                                                        {
                                                            m_TextItemList[m_TextItemList.Count - 1].PosY -= (newitem.PosY - m_TextItemList[m_TextItemList.Count - 2].PosY) / 2;
                                                            m_TextItemList[m_TextItemList.Count - 1].PosYEnd = m_TextItemList[m_TextItemList.Count - 1].PosY + m_TextItemList[m_TextItemList.Count - 1].Height;

                                                            // Same text CheckOverlapping builds, with "Yx" in
                                                            // place of the Y value, so that pass can recognise
                                                            // lines moved here even though their Y has changed.
                                                            string logText = "P" + m_TextItemList[m_TextItemList.Count - 1].PageNr.ToString() + "/Yx/X" + m_TextItemList[m_TextItemList.Count - 1].PosX.ToString() + " [" + m_TextItemList[m_TextItemList.Count - 1].Text.Trim() + "]";

                                                            m_ShiftedTexts.Add(logText);
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                m_TextItemList.Add(newitem);
                if (newitem.PageNr > m_MaxPageNr) { m_MaxPageNr = newitem.PageNr; }

                /* check for a single letter between spaces */
                int charsuntilSpace = 100;
                // charsuntilSpace counts non-space characters since the last space and starts at
                // 100, so a leading space does not look like the end of a one-character word. At
                // each space with at most one character before it, the preceding character is
                // checked; two spaces in a row also pass, reporting a space. Only the first hit
                // per item is logged.
                Boolean singleLetter = false;
                Int32 postLetterCount = 0;
                char lastchar = '-';
                for (int i = 0; i < newitem.Text.Length; i++)
                {
                    char ch = newitem.Text[i];
                    if (ch != ' ')
                    {
                        charsuntilSpace++;
                    }
                    else
                    {
                        if (charsuntilSpace > 1)
                        {
                            postLetterCount = 0;
                        }
                        if (charsuntilSpace <= 1)
                        {
                            // Digits, this punctuation and the few characters given by code are
                            // not counted as single-character words.
                            if (lastchar != '=' && lastchar != '+' && lastchar != '-' && lastchar != (Char)171 && lastchar != '"' && lastchar != '.' && lastchar != ',' && lastchar != (Char)8211 && lastchar != (Char)8212 && lastchar != (Char)8226 && lastchar != '#' && lastchar != '$' && lastchar != '0' && lastchar != '1' && lastchar != '2' && lastchar != '3' && lastchar != '4' && lastchar != '5' && lastchar != '6' && lastchar != '7' && lastchar != '8' && lastchar != '9' && lastchar != (Char)8722 && lastchar != (Char)8230 && lastchar != '*' && lastchar != '?' && lastchar != (Char)183 && lastchar != (Char)169 && lastchar != '|' && lastchar != '!' && lastchar != '/' && lastchar != (Char)224)
                            {
                                postLetterCount++;
                            }
                            if (postLetterCount >= 1 && singleLetter == false)
                            {
                                Boolean isBoolean = false;
                                // An "O" or "o" followed by " ja", or by a word starting with a
                                // capital A-Z, is not reported.
                                if (lastchar == 'O' || lastchar == 'o')
                                {
                                    if (newitem.Text.Substring(i).ToLower().StartsWith(" ja ") || newitem.Text.Substring(i).ToLower().StartsWith(" ja.") || newitem.Text.Substring(i).ToLower().StartsWith(" ja,")) { isBoolean = true; }
                                    if (!isBoolean)
                                    {
                                        if (newitem.Text.Length > i + 2)
                                        {
                                            if (newitem.Text.Substring(i, 1) == " " && newitem.Text[i + 1] >= 'A' && newitem.Text[i + 1] <= 'Z') { isBoolean = true; }
                                        }
                                    }
                                }
                                if (isBoolean == false)
                                {
                                    String logText = "";
                                    // The log prefix selects the group in DisplayTextsDuringLoad:
                                    // C for A-Z, N for a-z, S for anything else.
                                    if (lastchar >= 'A' && lastchar <= 'Z') { logText = "C-"; m_charCapital++; }
                                    else if (lastchar >= 'a' && lastchar <= 'z') { logText = "N-"; m_charNoCapital++; }
                                    else { logText = "S-"; m_charNumber++; }

                                    logText += "Single character word (" + lastchar + ")";
                                    singleLetter = true;
                                    m_TextsDuringLoad.Add(logText + ": P" + newitem.PageNr.ToString().ToString() + "/Y" + newitem.PosY.ToString() + "/X" + newitem.PosX.ToString() + " [" + newitem.Text + "]");
                                }
                            }
                        }
                        charsuntilSpace = 0;
                    }
                    lastchar = ch;
                    // Characters above 256 that are missing from the accepted list are counted on
                    // every occurrence. They are logged only the first time, since m_UnicodeChars
                    // is not cleared in ReadXML. With m_ReplaceUnicode, their occurrences in this
                    // item get the code appended in brackets.
                    if (ch > 256 && !m_AcceptedUnicodeChars.Contains((int)ch))
                    {
                        if (!m_UnicodeChars.ContainsKey((Int32)ch))
                        {
                            if (m_ReplaceUnicode)
                            {
                                newitem.Text = newitem.Text.Replace(ch.ToString(), String.Format("{0}[0x{1:X}]", ch, (int)ch));
                            }
                            String logText = String.Format("U-UniCode 0x{0:X}: {1} P", (int)ch, ch);
                            m_TextsDuringLoad.Add(logText + newitem.PageNr.ToString().ToString() + "/Y" + newitem.PosY.ToString() + "/X" + newitem.PosX.ToString() + " [" + newitem.Text + "]");
                        }
                        AddValToDictKey(ref m_UnicodeChars, (Int32)ch, 1);
                        // Characters in these three code ranges are also counted and logged as
                        // possible ligatures, on every occurrence.
                        if (((ch > (Char)0x110 && ch < (Char)0x160)) || ((ch > (Char)0xFB00 && ch < (Char)0xFC00)) || (ch > (Char)0xE000 && ch < (Char)0xE100))
                        {
                            m_PossibleLigatures++;
                            String logText = String.Format("L-Possible ligature 0x{0:X}: P", (int)ch);
                            m_TextsDuringLoad.Add(logText + newitem.PageNr.ToString().ToString() + "/Y" + newitem.PosY.ToString() + "/X" + newitem.PosX.ToString() + " [" + newitem.Text + "]");

                        }
                    }
                }
                if (singleLetter == true)
                {
                    m_SingleLetterBetweenSpaces++;
                }
            }
        }

        /// <summary>
        /// Sorting puts all messages with the same prefix letter before '-' next to each other, so
        /// each prefix gets one sub node under the load node, with at most 1000 entries shown per
        /// group.
        /// </summary>
        private void DisplayTextsDuringLoad()
        {
            /* Sort and display texts */
            if (m_TextsDuringLoad.Count > 0)
            {
                m_TextsDuringLoad.Sort();
                TreeNode subnode = new TreeNode();
                String lastChar = "";
                Int32 count = 0;
                foreach (string s in m_TextsDuringLoad)
                {
                    string sl = s;
                    String firstChar = Form1.FetchToken(ref sl, "-");
                    if (firstChar != lastChar)
                    {
                        count = 0;
                        lastChar = firstChar;
                        String text = "<undefined>";
                        firstChar = firstChar.ToUpper();
                        if (firstChar == "C") { text = "Capital letters"; }
                        if (firstChar == "N") { text = "Non-capital letters"; }
                        if (firstChar == "S") { text = "Special characters"; }
                        if (firstChar == "U") { text = "Unicode characters"; }
                        if (firstChar == "L") { text = "Ligatures (possibly)"; }
                        if (firstChar == "M") { text = "Negative width"; }
                        subnode = m_progress.StartSubNode(ref m_node, text);
                    }
                    if (count++ < 1000)
                    {
                        m_progress.AddToNode(ref subnode, s);
                    }
                }
            }
        }

        private void MakeListOfAcceptedUnicodeChars()
        {
            // AddItem checks characters above 256 against this list; characters found here are
            // neither logged nor counted as unchecked.
            m_AcceptedUnicodeChars.Clear();

            /* Latin */
            m_AcceptedUnicodeChars.Add((char) 0x101);
            m_AcceptedUnicodeChars.Add((char) 0x103);
            m_AcceptedUnicodeChars.Add((char) 0x105);
            m_AcceptedUnicodeChars.Add((char) 0x106);
            m_AcceptedUnicodeChars.Add((char) 0x107);
            m_AcceptedUnicodeChars.Add((char) 0x10C);
            m_AcceptedUnicodeChars.Add((char) 0x10D);
            m_AcceptedUnicodeChars.Add((char) 0x116);
            m_AcceptedUnicodeChars.Add((char) 0x117);
            m_AcceptedUnicodeChars.Add((char) 0x119);
            m_AcceptedUnicodeChars.Add((char) 0x12A);
            m_AcceptedUnicodeChars.Add((char) 0x12B);
            m_AcceptedUnicodeChars.Add((char) 0x141);
            m_AcceptedUnicodeChars.Add((char) 0x142);
            m_AcceptedUnicodeChars.Add((char) 0x144);
            m_AcceptedUnicodeChars.Add((char) 0x14C);
            m_AcceptedUnicodeChars.Add((char) 0x14D);
            m_AcceptedUnicodeChars.Add((char) 0x151);
            m_AcceptedUnicodeChars.Add((char) 0x159);
            m_AcceptedUnicodeChars.Add((char) 0x15A);
            m_AcceptedUnicodeChars.Add((char) 0x15B);
            m_AcceptedUnicodeChars.Add((char) 0x15E);
            m_AcceptedUnicodeChars.Add((char) 0x15F);
            m_AcceptedUnicodeChars.Add((char) 0x160);
            m_AcceptedUnicodeChars.Add((char) 0x161);
            m_AcceptedUnicodeChars.Add((char) 0x16B);
            m_AcceptedUnicodeChars.Add((char) 0x17B);
            m_AcceptedUnicodeChars.Add((char) 0x17C);
            m_AcceptedUnicodeChars.Add((char) 0x17D);
            m_AcceptedUnicodeChars.Add((char) 0x17E);
            m_AcceptedUnicodeChars.Add((char) 0x1FD);
            m_AcceptedUnicodeChars.Add((char) 0x21F);
            m_AcceptedUnicodeChars.Add((char) 0x315);

            /* Greek */
            m_AcceptedUnicodeChars.Add((char) 0x374);
            m_AcceptedUnicodeChars.Add((char) 0x391);
            m_AcceptedUnicodeChars.Add((char) 0x393);
            m_AcceptedUnicodeChars.Add((char) 0x394);
            m_AcceptedUnicodeChars.Add((char) 0x395);
            m_AcceptedUnicodeChars.Add((char) 0x396);
            m_AcceptedUnicodeChars.Add((char) 0x398);
            m_AcceptedUnicodeChars.Add((char) 0x399);
            m_AcceptedUnicodeChars.Add((char) 0x39A);
            m_AcceptedUnicodeChars.Add((char) 0x39B);
            m_AcceptedUnicodeChars.Add((char) 0x39C);
            m_AcceptedUnicodeChars.Add((char) 0x39D);
            m_AcceptedUnicodeChars.Add((char) 0x39E);
            m_AcceptedUnicodeChars.Add((char) 0x39F);
            m_AcceptedUnicodeChars.Add((char) 0x3A0);
            m_AcceptedUnicodeChars.Add((char) 0x3A3);
            m_AcceptedUnicodeChars.Add((char) 0x3A4);
            m_AcceptedUnicodeChars.Add((char) 0x3A5);
            m_AcceptedUnicodeChars.Add((char) 0x3A7);
            m_AcceptedUnicodeChars.Add((char) 0x3A8);
            m_AcceptedUnicodeChars.Add((char) 0x3A9);
            m_AcceptedUnicodeChars.Add((char) 0x3B1);
            m_AcceptedUnicodeChars.Add((char) 0x3B3);
            m_AcceptedUnicodeChars.Add((char) 0x3B4);
            m_AcceptedUnicodeChars.Add((char) 0x3B5);
            m_AcceptedUnicodeChars.Add((char) 0x3B6);
            m_AcceptedUnicodeChars.Add((char) 0x3B7);
            m_AcceptedUnicodeChars.Add((char) 0x3B9);
            m_AcceptedUnicodeChars.Add((char) 0x3BA);
            m_AcceptedUnicodeChars.Add((char) 0x3BB);
            m_AcceptedUnicodeChars.Add((char) 0x3BC);
            m_AcceptedUnicodeChars.Add((char) 0x3BD);
            m_AcceptedUnicodeChars.Add((char) 0x3BF);
            m_AcceptedUnicodeChars.Add((char) 0x3C0);
            m_AcceptedUnicodeChars.Add((char) 0x3C1);
            m_AcceptedUnicodeChars.Add((char) 0x3C2);
            m_AcceptedUnicodeChars.Add((char) 0x3C3);
            m_AcceptedUnicodeChars.Add((char) 0x3C4);
            m_AcceptedUnicodeChars.Add((char) 0x3C5);
            m_AcceptedUnicodeChars.Add((char) 0x3C7);
            m_AcceptedUnicodeChars.Add((char) 0x3C9);
            m_AcceptedUnicodeChars.Add((char) 0x3D1);
            m_AcceptedUnicodeChars.Add((char) 0x3D5);

            /* Cyrillic */
            m_AcceptedUnicodeChars.Add((char) 0x0410); // А [A] CYRILLIC CAPITAL LETTER A
            m_AcceptedUnicodeChars.Add((char) 0x0411); // Б [B] CYRILLIC CAPITAL LETTER BE
            m_AcceptedUnicodeChars.Add((char) 0x0412); // В [V] CYRILLIC CAPITAL LETTER VE
            m_AcceptedUnicodeChars.Add((char) 0x0413); // Г [G] CYRILLIC CAPITAL LETTER GHE
            m_AcceptedUnicodeChars.Add((char) 0x0414); // Д [D] CYRILLIC CAPITAL LETTER DE
            m_AcceptedUnicodeChars.Add((char) 0x0415); // Е [E] CYRILLIC CAPITAL LETTER IE
            m_AcceptedUnicodeChars.Add((char) 0x0417); // З [Z] CYRILLIC CAPITAL LETTER ZE
            m_AcceptedUnicodeChars.Add((char) 0x0418); // И [I] CYRILLIC CAPITAL LETTER I
            m_AcceptedUnicodeChars.Add((char) 0x0419); // Й [J, Y] CYRILLIC CAPITAL LETTER SHORT I
            m_AcceptedUnicodeChars.Add((char) 0x041A); // К [K] CYRILLIC CAPITAL LETTER KA
            m_AcceptedUnicodeChars.Add((char) 0x041B); // Л [L] CYRILLIC CAPITAL LETTER EL
            m_AcceptedUnicodeChars.Add((char) 0x041C); // М [M] CYRILLIC CAPITAL LETTER EM
            m_AcceptedUnicodeChars.Add((char) 0x041D); // Н [N] CYRILLIC CAPITAL LETTER EN
            m_AcceptedUnicodeChars.Add((char) 0x041E); // О [O] CYRILLIC CAPITAL LETTER O
            m_AcceptedUnicodeChars.Add((char) 0x041F); // П [P] CYRILLIC CAPITAL LETTER PE
            m_AcceptedUnicodeChars.Add((char) 0x0420); // Р [R] CYRILLIC CAPITAL LETTER ER
            m_AcceptedUnicodeChars.Add((char) 0x0421); // С [S] CYRILLIC CAPITAL LETTER ES
            m_AcceptedUnicodeChars.Add((char) 0x0422); // Т [T] CYRILLIC CAPITAL LETTER TE
            m_AcceptedUnicodeChars.Add((char) 0x0423); // У [U] CYRILLIC CAPITAL LETTER U
            m_AcceptedUnicodeChars.Add((char) 0x0424); // Ф [F] CYRILLIC CAPITAL LETTER EF
            m_AcceptedUnicodeChars.Add((char) 0x0425); // Х [X] CYRILLIC CAPITAL LETTER HA
            m_AcceptedUnicodeChars.Add((char) 0x0427); // Ч [CH] CYRILLIC CAPITAL LETTER CHE
            m_AcceptedUnicodeChars.Add((char) 0x0428); // Ш [SH] CYRILLIC CAPITAL LETTER SHA
            m_AcceptedUnicodeChars.Add((char) 0x042F); // Я [JA] CYRILLIC CAPITAL LETTER YA
            m_AcceptedUnicodeChars.Add((char) 0x0430); // а [a] CYRILLIC SMALL LETTER A
            m_AcceptedUnicodeChars.Add((char) 0x0431); // б [b] CYRILLIC SMALL LETTER BE
            m_AcceptedUnicodeChars.Add((char) 0x0432); // в [v] CYRILLIC SMALL LETTER VE
            m_AcceptedUnicodeChars.Add((char) 0x0433); // г [g] CYRILLIC SMALL LETTER GHE
            m_AcceptedUnicodeChars.Add((char) 0x0434); // д [d] CYRILLIC SMALL LETTER DE
            m_AcceptedUnicodeChars.Add((char) 0x0435); // е [e] CYRILLIC SMALL LETTER IE
            m_AcceptedUnicodeChars.Add((char) 0x0436); // ж [zh] CYRILLIC SMALL LETTER ZHE
            m_AcceptedUnicodeChars.Add((char) 0x0437); // з [z] CYRILLIC SMALL LETTER ZE
            m_AcceptedUnicodeChars.Add((char) 0x0438); // и [i] CYRILLIC SMALL LETTER I
            m_AcceptedUnicodeChars.Add((char) 0x0439); // й [j, y] CYRILLIC SMALL LETTER SHORT I
            m_AcceptedUnicodeChars.Add((char) 0x043A); // к [k] CYRILLIC SMALL LETTER KA
            m_AcceptedUnicodeChars.Add((char) 0x043B); // л [l] CYRILLIC SMALL LETTER EL
            m_AcceptedUnicodeChars.Add((char) 0x043C); // м [m] CYRILLIC SMALL LETTER EM
            m_AcceptedUnicodeChars.Add((char) 0x043D); // н [n] CYRILLIC SMALL LETTER EN
            m_AcceptedUnicodeChars.Add((char) 0x043E); // о [o] CYRILLIC SMALL LETTER O
            m_AcceptedUnicodeChars.Add((char) 0x043F); // п [p] CYRILLIC SMALL LETTER PE
            m_AcceptedUnicodeChars.Add((char) 0x0440); // р [r] CYRILLIC SMALL LETTER ER
            m_AcceptedUnicodeChars.Add((char) 0x0441); // с [s] CYRILLIC SMALL LETTER ES
            m_AcceptedUnicodeChars.Add((char) 0x0442); // т [t] CYRILLIC SMALL LETTER TE
            m_AcceptedUnicodeChars.Add((char) 0x0443); // у [u] CYRILLIC SMALL LETTER U
            m_AcceptedUnicodeChars.Add((char) 0x0445); // х [x] CYRILLIC SMALL LETTER HA
            m_AcceptedUnicodeChars.Add((char) 0x0446); // ц [c] CYRILLIC SMALL LETTER TSE
            m_AcceptedUnicodeChars.Add((char) 0x0447); // ч [ch] CYRILLIC SMALL LETTER CHE
            m_AcceptedUnicodeChars.Add((char) 0x0448); // ш [sh] CYRILLIC SMALL LETTER SHA
            m_AcceptedUnicodeChars.Add((char) 0x0449); // щ [shch] CYRILLIC SMALL LETTER SHCHA
            m_AcceptedUnicodeChars.Add((char) 0x044B); // ы [y] CYRILLIC SMALL LETTER YERU
            m_AcceptedUnicodeChars.Add((char) 0x044C); // ь [j, ʹ] CYRILLIC SMALL LETTER SOFT SIGN
            m_AcceptedUnicodeChars.Add((char) 0x044E); // ю [ju] CYRILLIC SMALL LETTER YU
            m_AcceptedUnicodeChars.Add((char) 0x044F); // я [ja] CYRILLIC SMALL LETTER YA
            m_AcceptedUnicodeChars.Add((char) 0x0456); // і [i] CYRILLIC SMALL LETTER BYELORUSSIAN-UKRAINIAN I
            m_AcceptedUnicodeChars.Add((char) 0x0457); // ї [i] CYRILLIC SMALL LETTER YI
            m_AcceptedUnicodeChars.Add((char) 0x1ED0); // Ồ LATIN CAPITAL LETTER O WITH CIRCUMFLEX AND GRAVE
            m_AcceptedUnicodeChars.Add((char) 0x1ED1); // ồ LATIN SMALL LETTER O WITH CIRCUMFLEX AND GRAVE
            m_AcceptedUnicodeChars.Add((char) 0x1FBF); // ᾿ GREEK PSILI

            /* Other punctuation */
            m_AcceptedUnicodeChars.Add((char) 0x2013);
            m_AcceptedUnicodeChars.Add((char) 0x2014);
            m_AcceptedUnicodeChars.Add((char) 0x2015);
            m_AcceptedUnicodeChars.Add((char) 0x2018);
            m_AcceptedUnicodeChars.Add((char) 0x2019);
            m_AcceptedUnicodeChars.Add((char) 0x201A);
            m_AcceptedUnicodeChars.Add((char) 0x201C);
            m_AcceptedUnicodeChars.Add((char) 0x201D);
            m_AcceptedUnicodeChars.Add((char) 0x201E);
            m_AcceptedUnicodeChars.Add((char) 0x2020);
            m_AcceptedUnicodeChars.Add((char) 0x2021);
            m_AcceptedUnicodeChars.Add((char) 0x2022);
            m_AcceptedUnicodeChars.Add((char) 0x2026);
            m_AcceptedUnicodeChars.Add((char) 0x2030);
            m_AcceptedUnicodeChars.Add((char) 0x2039);
            m_AcceptedUnicodeChars.Add((char) 0x203A);
            m_AcceptedUnicodeChars.Add((char) 0x2044);
            m_AcceptedUnicodeChars.Add((char) 0x2081);
            m_AcceptedUnicodeChars.Add((char) 0x2082);
            m_AcceptedUnicodeChars.Add((char) 0x20AC);
            m_AcceptedUnicodeChars.Add((char) 0x2154);
            m_AcceptedUnicodeChars.Add((char) 0x2191);
            m_AcceptedUnicodeChars.Add((char) 0x2192);

            /* Other Mathematical Operators */
            m_AcceptedUnicodeChars.Add((char) 0x2122);
            m_AcceptedUnicodeChars.Add((char) 0x2126);
            m_AcceptedUnicodeChars.Add((char) 0x2202);
            m_AcceptedUnicodeChars.Add((char) 0x2206);
            m_AcceptedUnicodeChars.Add((char) 0x220F);
            m_AcceptedUnicodeChars.Add((char) 0x2212);
            m_AcceptedUnicodeChars.Add((char) 0x2217);
            m_AcceptedUnicodeChars.Add((char) 0x2219);
            m_AcceptedUnicodeChars.Add((char) 0x221A);
            m_AcceptedUnicodeChars.Add((char) 0x221E);
            m_AcceptedUnicodeChars.Add((char) 0x2227);
            m_AcceptedUnicodeChars.Add((char) 0x2228);
            m_AcceptedUnicodeChars.Add((char) 0x2264);
            m_AcceptedUnicodeChars.Add((char) 0x2265);
            m_AcceptedUnicodeChars.Add((char) 0x22C5);

            /* Box Drawing */
            m_AcceptedUnicodeChars.Add((char) 0x2500);
            m_AcceptedUnicodeChars.Add((char) 0x2502);
            m_AcceptedUnicodeChars.Add((char) 0x253C);

            /* Block element [ █ ] FULL BLOCK */
            m_AcceptedUnicodeChars.Add((char) 0x2588);

            /* GEOMETRIC SHAPES */
            m_AcceptedUnicodeChars.Add((char) 0x25A0); // ■ [■] BLACK SQUARE     
            m_AcceptedUnicodeChars.Add((char) 0x25BA); // ► [►] BLACK RIGHT-POINTING POINTER
            m_AcceptedUnicodeChars.Add((char) 0x25CA); // ◊ [◊] LOZENGE
            m_AcceptedUnicodeChars.Add((char) 0x25CF); // ● [●] BLACK CIRCLE            
            m_AcceptedUnicodeChars.Add((char) 0x263A); // ☺ [☺] WHITE SMILING FACE      

        }

        /// <summary>
        /// Applies m_ReplaceList entries in list order when the entry is "global" or its font name
        /// occurs anywhere in the lowercased raw face, so an entry for "times" also matches
        /// "abcdef+timesnewroman".
        /// </summary>
        private string ReplaceFromExternalFile(String instring, String font)
        {
            foreach (ReplaceEntry re in m_ReplaceList)
            {
                if (re.FontName == "global" || font.Contains(re.FontName))
                {
                    instring = instring.Replace(re.ReplaceFrom, re.ReplaceTo);
                }
            }
            return instring;
        }

        private string ReplaceAlternativeChars(string instring)
        {
            instring = instring.Replace("\n", "");
            instring = instring.Replace("\u00A0", " ");
            instring = instring.Replace("ȱ", " ");           // #8206;
            instring = instring.Replace("‐", "-");           // #8208;
            instring = instring.Replace(s173, "-");          // #173;
            instring = instring.Replace("\u0097", "-");        // #8212;
            instring = instring.Replace("\u0096–", "-");        // #8212;
            instring = instring.Replace("\u0096", "-");        // #8212;
            instring = instring.Replace("Ȭ", "-");           // <U+02AC>
            instring = instring.Replace("\u0095", "*");        // #183;
            instring = instring.Replace("\u0092", "'");        // #39;
            instring = instring.Replace("\u0091", "'");        // #39;
            instring = instring.Replace("ȇ", "'");           // #39;
            instring = instring.Replace("\u008B", "‹");        // #8249;
            instring = instring.Replace("\u009B", "›");        // #8250;
            instring = instring.Replace("\uF6B9", "‹");        // #8249;
            instring = instring.Replace("\uF6B8", "›");        // #8250;
            instring = instring.Replace("\u0094", "”");        // #8221;
            instring = instring.Replace("\u0084", "„");        // #8222;
            instring = instring.Replace("ʹ", "'");           // #8242;
            instring = instring.Replace("\u0093", "“");        // #8220;
            instring = instring.Replace("¨a", "ä");          // #228;    (2/25/2011)
            instring = instring.Replace("¨u", "ü");          // #252;    (2/25/2011)
            instring = instring.Replace("¨o", "ö");          // #246;    (2/25/2011)
            instring = instring.Replace("¨A", "Ä");          // #196;    (2/25/2011)
            instring = instring.Replace("¨U", "Ü");          // #220;    (2/25/2011)
            instring = instring.Replace("¨O", "Ö");          // #214;    (2/25/2011)
            instring = instring.Replace("ﬀ", "ff");          // #64256;  (2/25/2011)
            instring = instring.Replace("ﬁ", "fi");          // #64257;  (2/25/2011)
            instring = instring.Replace("ﬂ", "fl");          // #64258;  (2/25/2011)
            instring = instring.Replace("ﬃ", "ffi");         // #64259;  (2/25/2011)
            instring = instring.Replace("ﬄ", "ffl");         // #64260;  (2/25/2011)
            instring = instring.Replace("ﬅ", "ft");          // #64261;  (2/25/2011)
            instring = instring.Replace("ﬆ", "st");          // #64262;  (2/25/2011)
            instring = instring.Replace("Æ", "Ae");          // #198;    (2/25/2011)
            instring = instring.Replace("æ", "ae");          // #230;    (2/25/2011)
            instring = instring.Replace("ᵫ", "ue");          // #7531;   (2/25/2011)
            instring = instring.Replace("Ğ", "ft");          // #286;    (2/25/2011)
            instring = instring.Replace("ğ", "fft");         // #287;    (2/25/2011)
            instring = instring.Replace("Ġ", "fb");          // #288;    (2/25/2011)
            instring = instring.Replace("ġ", "ffb");         // #289;    (2/25/2011)
            instring = instring.Replace("Ģ", "fh");          // #290;    (2/25/2011)
            instring = instring.Replace("ģ", "ffh");         // #291;    (2/25/2011)
            instring = instring.Replace("Ĥ", "fk");          // #292;    (2/25/2011)
            instring = instring.Replace("ĥ", "ffk");         // #293;    (2/25/2011)
            instring = instring.Replace("Ħ", "fj");          // #294;    (2/25/2011)
            instring = instring.Replace("Ĳ", "Ij");          // #306;    (2/25/2011)
            instring = instring.Replace("ĳ", "ij");          // #307;    (2/25/2011)
            instring = instring.Replace("Ĵ", "tt");          // #308;    (2/25/2011)
            instring = instring.Replace("Œ", "Oe");          // #338;    (2/25/2011)
            instring = instring.Replace("œ", "oe");          // #339;    (2/25/2011)
            instring = instring.Replace(" E r ", " Er ");
            return instring;
        }

        /// <summary>
        /// For images, which need no font: the font values are read into an entry that is thrown
        /// away.
        /// </summary>
        private void GetNodeAttributes(XmlNode node, ref PDFTextItem newitem)
        {
            FontEntry font = new FontEntry();
            GetNodeAttributes(node, ref newitem, ref font);
        }
        /// <summary>
        /// Copies known attributes of one element into the item and the font entry, leaving unknown
        /// ones alone. "face" sets both the item's FontName and OrgFamily. "italic" and "bold"
        /// count by presence alone and append a suffix to OrgFamily, so a face read after them
        /// replaces the suffix. The column and keeplinestructure attributes change converter fields
        /// that AddItem applies to all later items.
        /// </summary>
        private void GetNodeAttributes(XmlNode node, ref PDFTextItem newitem, ref FontEntry font)
        {
            if (node.Attributes != null)
            {
                foreach (XmlAttribute nodeattr in node.Attributes)
                {
                    if (nodeattr.Name == "src")
                    {
                        String strval = nodeattr.Value;
                        // A missing .png is looked up as .jpg, with the whole name lowercased.
                        // Only a file that exists marks the item as a valid image.
                        if (!File.Exists(ExternalFileName(m_Path, strval)))
                        {
                            /* missing PNG images are replaced by JPG files */
                            if (strval.ToLower().EndsWith(".png"))
                            {
                                strval = strval.ToLower().Replace(".png", ".jpg");
                            }
                        }
                        if (File.Exists(ExternalFileName(m_Path, strval)))
                        {
                            newitem.IsImage = true;
                            newitem.IsValid = true;
                            newitem.ImageName = strval;
                            newitem.ImagePath = ExternalFileName(m_Path, strval);
                        }
                    }
                    if (nodeattr.Name == "x")
                    {
                        newitem.PosX = atol(nodeattr.Value);
                    }
                    if (nodeattr.Name == "y")
                    {
                        newitem.PosY = atol(nodeattr.Value);
                    }
                    if (nodeattr.Name == "width")
                    {
                        newitem.Width = atol(nodeattr.Value);
                    }
                    if (nodeattr.Name == "height")
                    {
                        newitem.Height = atol(nodeattr.Value);
                    }
                    if (nodeattr.Name == "face")
                    {
                        newitem.FontName = nodeattr.Value;
                    }
                    if (nodeattr.Name == "size")
                    {
                        font.FontSize = atol(nodeattr.Value);
                    }
                    if (nodeattr.Name == "face")
                    {
                        font.OrgFamily = nodeattr.Value;
                    }
                    if (nodeattr.Name == "color")
                    {
                        font.FontColor = nodeattr.Value;
                    }
                    if (nodeattr.Name == "italic")
                    {
                        font.OrgFamily = font.OrgFamily + ",italic";
                    }
                    if (nodeattr.Name == "bold")
                    {
                        font.OrgFamily = font.OrgFamily + ",bold";
                    }
                    if (nodeattr.Name == "columnstart")
                    {
                        // columnstart sets both the split position and the offset; a columnoffset
                        // attribute can then change the offset alone.
                        m_NextColumn = atol(nodeattr.Value);
                        m_NextColumnOffset = atol(nodeattr.Value);
                    }
                    if (nodeattr.Name == "columnoffset")
                    {
                        m_NextColumnOffset = atol(nodeattr.Value);
                    }
                    if (nodeattr.Name == "keeplinestructure")
                    {
                        m_KeepLineStructure = atol(nodeattr.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Picks one entry from a histogram of key to count. Entries whose integer share of the
        /// total is below MinPercentage are skipped. Among the rest, the first one seen starts the
        /// choice and the smallest (MinVal) or largest key (CompareKey) or count wins, with ties
        /// kept for the earlier entry. It returns the key, or the count when GetVal is set, and -1
        /// when the dictionary is empty, the counts sum to zero or no entry reaches the share. From
        /// {20: 50, 40: 30, 60: 20} at 30 percent, the largest count gives 20 and the largest key
        /// gives 40.
        /// </summary>
        private int GetMinMaxKeyFromDictionary(ref Dictionary<int, int> dict, bool MinVal, int MinPercentage, bool CompareKey, bool GetVal)
        {
            KeyValuePair<int, int> retval = new KeyValuePair<int, int>(-1, -1);
            int totalusage = 0;
            foreach (KeyValuePair<int, int> kvp in dict)
            {
                totalusage += kvp.Value;
            }
            if (totalusage <= 0)
            {
                return retval.Key;
            }
            foreach (KeyValuePair<int, int> kvp in dict)
            {
                int usage = (kvp.Value * 100) / totalusage;
                if (usage >= MinPercentage)
                {
                    if (retval.Key == -1)
                    {
                        retval = kvp;
                    }
                    if (MinVal == true)
                    {
                        if (CompareKey == true)
                        {
                            if (kvp.Key < retval.Key)
                            {
                                retval = kvp;
                            }
                        }
                        else
                        {
                            if (kvp.Value < retval.Value)
                            {
                                retval = kvp;
                            }
                        }

                    }
                    else
                    {
                        if (CompareKey == true)
                        {
                            if (kvp.Key > retval.Key)
                            {
                                retval = kvp;
                            }
                        }
                        else
                        {
                            if (kvp.Value > retval.Value)
                            {
                                retval = kvp;
                            }
                        }
                    }
                }
            }
            if (GetVal)
            {
                return retval.Value;
            }
            else
            {
                return retval.Key;
            }
        }
        /// <summary>
        /// Adds AddVal to the count stored under Key, creating the entry with AddVal when it is
        /// missing.
        /// </summary>
        private void AddValToDictKey(ref Dictionary<string, int> dict, String Key, int AddVal)
        {
            int count = 0;
            if (dict.TryGetValue(Key, out count))
            {
                dict[Key] = count + AddVal;
            }
            else
            {
                dict.Add(Key, AddVal);
            }
        }
        /// <summary>
        /// Integer-key version of the same counter update, used for all position histograms.
        /// </summary>
        private void AddValToDictKey(ref Dictionary<int, int> dict, int Key, int AddVal)
        {
            int count = 0;
            if (dict.TryGetValue(Key, out count))
            {
                dict[Key] = count + AddVal;
            }
            else
            {
                dict.Add(Key, AddVal);
            }
        }
        /// <summary>
        /// Returns the index of the next item after index that passes the filters, or -1. The
        /// search stops before the last list entry, so that entry is never returned, and an index
        /// of Count - 2 always yields -1.
        /// </summary>
        private int GetFollowingItemIndex(int index, Boolean MustBeValid, Boolean ImagesAccepted)
        {
            Boolean tryagain;
            do
            {
                index++;
                if (index >= m_TextItemList.Count - 1)
                {
                    return -1;
                }
                tryagain = false;
                if (MustBeValid)
                {
                    if (m_TextItemList[index].IsValid == false) { tryagain = true; }
                }
                if (ImagesAccepted == false)
                {
                    if (m_TextItemList[index].IsImage) { tryagain = true; }
                }
            } while (tryagain);
            return index;
        }
        /// <summary>
        /// Next valid item, image or text, or null; same end rule as GetFollowingItemIndex.
        /// </summary>
        private PDFTextItem GetFollowingItem(int index)
        {
            do
            {
                index++;
                if (index >= m_TextItemList.Count - 1)
                {
                    return null;
                }
            } while (m_TextItemList[index].IsValid == false);
            return m_TextItemList[index];
        }
        /// <summary>
        /// Next valid item that is not an image, or null; same end rule.
        /// </summary>
        private PDFTextItem GetFollowingTextItem(int index)
        {
            do
            {
                index++;
                if (index >= m_TextItemList.Count - 1)
                {
                    return null;
                }
            } while (m_TextItemList[index].IsValid == false || m_TextItemList[index].IsImage == true);
            return m_TextItemList[index];
        }
        /// <summary>
        /// Returns the item right after index whether it is valid or not. Reflow uses it to read
        /// the text of invalidated items lying between two lines.
        /// </summary>
        private PDFTextItem GetFollowingItemInvalidAlso(int index)
        {
            index++;
            if (index >= m_TextItemList.Count - 1)
            {
                return null;
            }
            return m_TextItemList[index];
        }
        /// <summary>
        /// Appends one space unless the text is empty or already ends with a space, so callers can
        /// tell by comparison whether anything changed.
        /// </summary>
        private String AddSpace(String instring)
        {
            if (instring.Length > 0)
            {
                if (instring.Substring(instring.Length - 1, 1) != " ")
                {
                    instring += " ";
                }
            }
            return instring;
        }

        /// <summary>
        /// Text counts as a page number when, after removing spaces, dashes, '~', '|' and escaped
        /// angle brackets, fewer than five characters remain and Form1.atol gives a positive value;
        /// "- 12 -" becomes "12" and passes. With CheckMinVal, a number below the last one accepted
        /// is rejected, and each accepted number is remembered for later calls.
        /// </summary>
        private bool IsPageNumber(String text, Boolean CheckMinVal)
        {
            String num = text.Replace(" ", "");
            num = num.Replace("-", "");
            num = num.Replace("~", "");
            num = num.Replace("|", "");
            num = num.Replace("–", "");
            num = num.Replace("—", "");
            num = num.Replace("&lt;", "");
            num = num.Replace("&gt;", "");
            num = num.Trim();
            if (num.Length < 5 && Form1.atol(num) > 0)
            {
                if (CheckMinVal == true)
                {
                    if (Form1.atol(num) < m_LastRemovedNumber) { return false; }
                    m_LastRemovedNumber = Form1.atol(num);
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// True when the trimmed text ends with one of these quote, closing-bracket or sentence-end
        /// characters. Reflow and RemoveWrongSpaces2 treat such text as the end of a sentence or
        /// quotation.
        /// </summary>
        private bool TextEndsWithEndMarker(String text)
        {
            text = text.Trim();
            if (text.Length > 0)
            {
                String last = text.Substring(text.Length - 1);
                if (last == "«") { return true; }
                if (last == "»") { return true; }
                if (last == "'") { return true; }
                if (last == "\"") { return true; }
                if (last == ".") { return true; }
                if (last == "?") { return true; }
                if (last == "!") { return true; }
                if (last == ")") { return true; }
                if (last == "‹") { return true; }
                if (last == "“") { return true; }
            }
            return false;
        }

        /// <summary>
        /// Checks the last character, or the first when beginsWith is set, against the quote
        /// characters; an "&amp;quot;" entity at that end also counts as a quote.
        /// </summary>
        private bool IsQuotationMarker(String text, bool beginsWith)
        {
            text = text.Trim();
            if (text.Length > 0)
            {
                String last = text.Substring(text.Length - 1);
                if (text.Length > 5)
                {
                    if (text.Substring(text.Length - 6) == "&quot;")
                    {
                        last = "'";
                    }
                }
                if (beginsWith)
                {
                    last = text.Substring(0, 1);
                    if (text.Length > 5)
                    {
                        if (text.Substring(0, 6) == "&quot;")
                        {
                            last = "'";
                        }
                    }
                }
                if (last == "«") { return true; }
                if (last == "'") { return true; }
                if (last == "\"") { return true; }
                if (last == "»") { return true; }
            }
            return false;
        }

        /// <summary>
        /// Cuts the text piece by piece at the nearest space, line feed or angle bracket. It
        /// returns the longest piece that is not markup, a link, a hyphenated word or a dot run,
        /// compared against the longest word passed in.
        /// </summary>
        private String FindLongestWord(String longestword, String text)
        {
            Char[] sep = new Char[] { ' ', '\n', '<', '>' };
            while (text.Length > 0)
            {
                String strSep = " ";
                Int32 foundPos = text.IndexOfAny(sep);
                if (foundPos >= 0)
                {
                    strSep = text.Substring(foundPos, 1);
                }
                String val = Form1.FetchToken(ref text, strSep);
                if (val.Contains("<")) { continue; }
                if (val.Contains(">")) { continue; }
                if (val.Contains("src=\"")) { continue; }
                if (val.Contains("-")) { continue; }
                if (val.Contains("http://")) { continue; }
                if (val.Contains("....")) { continue; }
                if (val.Length > longestword.Length) { longestword = val; }
            }
            return longestword;
        }

        /// <summary>
        /// Collects the FontName of every valid text item once; ReadXML writes CSS only for these
        /// names.
        /// </summary>
        private void BuildUsedFontList()
        {
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid && !m_TextItemList[i].IsImage)
                {
                    if (!m_UsedFontList.Contains(m_TextItemList[i].FontName))
                    {
                        m_UsedFontList.Add(m_TextItemList[i].FontName);
                    }
                }
            }
        }

        /// <summary>
        /// Occurrence count per character code for characters above 256 missing from
        /// m_AcceptedUnicodeChars; ReadXML lists them after loading.
        /// </summary>
        private Dictionary<int, int> m_UnicodeChars = new Dictionary<Int32, Int32>();
        private List<int> m_AcceptedUnicodeChars = new List<int>();

        /// <summary>
        /// Filled before ConcatText invalidates the items, so the header lists only classes the
        /// body uses.
        /// </summary>
        private List<String> m_UsedFontList = new List<string>();
        /// <summary>
        /// Texts of lines AddItem moved up, in the format CheckOverlapping also builds so it can
        /// label them as overprinted.
        /// </summary>
        private List<String> m_ShiftedTexts = new List<string>();
        /// <summary>
        /// Load messages, each starting with a category letter and '-'; DisplayTextsDuringLoad
        /// shows them grouped.
        /// </summary>
        private List<String> m_TextsDuringLoad = new List<string>();

        /// <summary>
        /// ReadXML appends c173 to s173 at its start, and ReplaceAlternativeChars maps s173 to "-".
        /// </summary>
        private Char c173 = (char)(0xAD);
        private String s173 = "";
        /// <summary>
        /// Default size tolerance for AdjustFontSizes; ReadXML overwrites it from the options.
        /// </summary>
        private int m_FontSizeDiff = 2;
        /// <summary>
        /// Default replacer, used unless SetTextReplacer supplies another one.
        /// </summary>
        private TextReplacerClass m_TextReplacer = new TextReplacerClass();

        /// <summary>
        /// Usual line step as a percentage of text height, from GetStandardLineDistance; -1 until
        /// measured or when no value dominates.
        /// </summary>
        private int m_LineDist = -1;
        /// <summary>
        /// Indent in PosX units that SimulateIndent adds; -1, or any value not above zero, disables
        /// it.
        /// </summary>
        private int m_SimIndent = -1;
        /// <summary>
        /// CSS size of the main font, set by AdjustFontSizes. Reflow converts it back to item
        /// height for its footnote test and skips that test unless it is above zero.
        /// </summary>
        private int m_MainFontSize = -1;
        /// <summary>
        /// Node that the current stage logs into; ReadXML replaces it stage by stage.
        /// </summary>
        private TreeNode m_node = new TreeNode();

        /// <summary>
        /// Concatenates all valid items into body markup in list order. Images become a centered
        /// IMG with the escaped file name, between line breaks. For text, each change of FontName
        /// on an item with text opens a self-closing element whose class is the font name, plus "c"
        /// when centered: a p the first time, a span afterwards. Bold and italic items are wrapped,
        /// and each item's TextAdd from Reflow follows its text. Every consumed item is set
        /// invalid, which ReadXML relies on when writing the file.
        /// </summary>
        private String ConcatText(ref FormProgress progress)
        {
            String retval = "";
            List<String> htmlparts = new List<string>();
            String curFont = "";
            int lastPos = 0;
            int pagenum = -1;
            Boolean first = true;
            String longestword = "";
            PDFTextItem item = new PDFTextItem();
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                item = m_TextItemList[i];
                if (item.IsValid)
                {
                    if (item.PageNr != pagenum)
                    {
                        pagenum = item.PageNr;
                        progress.UpdateProgress("Concatenating page " + pagenum.ToString() + " / " + m_MaxPageNr.ToString());
                    }

                    if (item.IsImage == true)
                    {
                        retval += String.Concat("\r\n<br/><IMG src=\"" + Uri.EscapeDataString(item.ImageName) + "\" class=\"centered\" /><br/>\r\n");
                        if (item.Text.Length > 0) { retval += item.Text; }
                        if (item.TextAdd.Length > 0) { retval += item.TextAdd; }
                    }
                    else
                    {
                        // curFont changes only for items with text, so an empty item in another
                        // font does not emit a class element.
                        if (curFont != item.FontName)
                        {
                            if (item.IsValid)
                            {
                                if (item.Text.Length > 0)
                                {
                                    curFont = item.FontName;
                                    String centered = "";
                                    if (item.IsCentered)
                                    {
                                        centered = "c";
                                    }
                                    if (first)
                                    {
                                        first = false;
                                        retval += "<p class=\"" + item.FontName + centered + "\"/>";
                                    }
                                    else
                                    {
                                        retval += "<span class=\"" + item.FontName + centered + "\"/>";
                                    }
                                }
                            }
                        }
                        String append = item.Text;
                        if (item.FontBold)
                        {
                            append = "<b>" + append + "</b>";
                        }
                        if (item.FontItalic)
                        {
                            append = "<i>" + append + "</i>";
                        }
                        append += item.TextAdd;
                        retval += append;
                    }
                    // Output over 30000 characters moves into htmlparts, so later appends work on
                    // a short string; each part is scanned for the longest word before it is
                    // stored.
                    if (retval.Length > 30000)
                    {
                        longestword = FindLongestWord(longestword, retval);
                        htmlparts.Add(retval);
                        retval = "";
                    }
                    if (lastPos != item.PosY) { lastPos = item.PosY; }
                    item.IsValid = false;
                    m_TextItemList[i] = item;
                }
            }
            if (retval.Length > 0)
            {
                longestword = FindLongestWord(longestword, retval);
            }
            // The parts are space-compressed one by one and joined with a StringBuilder.
            StringBuilder sb = new StringBuilder();
            foreach (string s in htmlparts)
            {
                sb.Append(CompressSpaces(s, m_CompressSpaces));
            }
            sb.Append(CompressSpaces(retval, m_CompressSpaces));
            retval = sb.ToString();
            progress.StartNode("Longest word is: " + longestword, true);
            return retval;
        }

        /// <summary>
        /// Collapses runs of spaces by repeating the pairwise replacement until the length stops
        /// shrinking: five spaces become three, then two, then one. When DoIt is false the text is
        /// returned unchanged.
        /// </summary>
        private string CompressSpaces(string instring, Boolean DoIt)
        {
            if (DoIt == false) { return instring; }
            if (instring.Contains("  "))
            {
                int len_after = 0;
                int len_before = 0;
                do
                {
                    len_before = instring.Length;
                    instring = instring.Replace("  ", " ");
                    len_after = instring.Length;
                } while (len_after < len_before);
            }
            return instring;
        }

        /// <summary>
        /// Moves text coordinates outside the largest page size onto neighbouring pages: each full
        /// page width or height beyond an edge shifts the item by one page. PosY -50 with a largest
        /// height of 800 becomes PosY 750 on the previous page. Changed items get new end
        /// coordinates and are then either invalidated or logged as corrected, according to
        /// m_RemoveInvalidCoordinates. Nothing is done when no page size was read.
        /// </summary>
        private void AdjustStrangeCoordinates(ref FormProgress progress)
        {
            TreeNode node = progress.StartNode("Adjusting coordinates...");
            if (m_MaxPageHeight <= 0 || m_MaxPageWidth <= 0) { return; }
            int adjcnt = 0;
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid && !m_TextItemList[i].IsImage)
                {
                    int oldXPos = m_TextItemList[i].PosX;
                    int oldYPos = m_TextItemList[i].PosY;
                    int oldPage = m_TextItemList[i].PageNr;

                    while (m_TextItemList[i].PosX < 0)
                    {
                        m_TextItemList[i].PosX += m_MaxPageWidth;
                        m_TextItemList[i].PageNr -= 1;
                    }
                    while (m_TextItemList[i].PosX > m_MaxPageWidth)
                    {
                        m_TextItemList[i].PosX -= m_MaxPageWidth;
                        m_TextItemList[i].PageNr += 1;
                    }

                    while (m_TextItemList[i].PosY < 0)
                    {
                        m_TextItemList[i].PosY += m_MaxPageHeight;
                        m_TextItemList[i].PageNr -= 1;
                    }
                    while (m_TextItemList[i].PosY > m_MaxPageHeight)
                    {
                        m_TextItemList[i].PosY -= m_MaxPageHeight;
                        m_TextItemList[i].PageNr += 1;
                    }

                    if (oldXPos != m_TextItemList[i].PosX || oldYPos != m_TextItemList[i].PosY || oldPage != m_TextItemList[i].PageNr)
                    {
                        m_TextItemList[i].PosXEnd = m_TextItemList[i].PosX +
                                                    m_TextItemList[i].Width;
                        m_TextItemList[i].PosYEnd = m_TextItemList[i].PosY +
                                                    m_TextItemList[i].Height;
                        adjcnt++;
                        if (m_RemoveInvalidCoordinates == true)
                        {
                            progress.AddToNode(ref node, "Misplaced element removed: P" + oldPage.ToString() + "/Y" + oldYPos.ToString() + "/X" + oldXPos.ToString() + " [" + m_TextItemList[i].Text + "]");
                            m_TextItemList[i].IsValid = false;
                        }
                        else
                        {
                            progress.AddToNode(ref node, "Coordinates corrected: P" + oldPage.ToString() + "/Y" + oldYPos.ToString() + "/X" + oldXPos.ToString() + " to" + GetStandardLogText(i));
                        }
                    }
                }
            }
            if (adjcnt > 0)
            {
                if (m_RemoveInvalidCoordinates == true)
                {
                    progress.RenameNode(ref node, adjcnt.ToString() + " misplaced elements removed", true);
                }
                else
                {
                    progress.RenameNode(ref node, adjcnt.ToString() + " invalid coordinates corrected", true);
                }
                node.ForeColor = System.Drawing.Color.Crimson;
            }
            else
            {
                progress.RenameNode(ref node, "0 invalid coordinates detected", true);
                node.Remove();
            }
        }

        /// <summary>
        /// Moves items that sit slightly lower than the start of their line onto the line's Y, so
        /// later passes can compare Y values for equality. On one page, an item at most delta below
        /// the line's Y takes that Y, while a larger step starts a new line; delta is two thirds of
        /// the height, 8 for height 12. Items that also overlap what came before, have the previous
        /// item's height and are wider than 1.1 heights are logged as overprinted.
        /// </summary>
        private void HeightAdjustments(ref FormProgress progress)
        {
            TreeNode node = null;
            int lastpage = -1;
            int lastchanged = -1;
            int lastHeight = 0;
            int lastPos = 0;
            int detected = 0;
            int lastxend = 0;
            int delta = 8;

            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid && !m_TextItemList[i].IsImage)
                {
                    // The first text item, and the first item of each page, become the new line
                    // reference.
                    if (lastchanged < 0 || lastpage < 0 || lastpage != m_TextItemList[i].PageNr)
                    {
                        lastchanged = m_TextItemList[i].PosY;
                        lastpage = m_TextItemList[i].PageNr;
                        delta = (m_TextItemList[i].Height * 2) / 3;
                        lastxend = m_TextItemList[i].PosXEnd;
                    }
                    else
                    {
                        int difference = m_TextItemList[i].PosY - lastchanged;
                        if (difference > 0)
                        {
                            if (difference <= delta)
                            {
                                if (lastHeight == m_TextItemList[i].Height)
                                {
                                    if (lastxend > m_TextItemList[i].PosX)
                                    {
                                        if (m_TextItemList[i].Width > m_TextItemList[i].Height * 1.1)
                                        {
                                            if (lastPos < m_TextItemList[i].PosXEnd)
                                            {
                                                detected++;
                                                /* generate node only if needed */
                                                if (node == null)
                                                {
                                                    node = progress.StartNode("Check Overprinted lines...");
                                                    node.ForeColor = System.Drawing.Color.Crimson;
                                                }
                                                if (node != null)
                                                {
                                                    progress.AddToNode(ref node, "Overprinted line" + GetStandardLogText(i));
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // For example, with a line at Y 100 and delta 8, an item at 104 moves to
                        // 100, while an item at 112 becomes the new reference.
                        if (difference > 0 && difference <= delta)
                        {
                            m_TextItemList[i].PosY = lastchanged;
                            m_TextItemList[i].PosYEnd = m_TextItemList[i].PosY + m_TextItemList[i].Height;
                            if (lastxend < m_TextItemList[i].PosXEnd)
                            {
                                lastxend = m_TextItemList[i].PosXEnd;
                            }
                        }
                        else
                        {
                            lastchanged = m_TextItemList[i].PosY;
                            if (difference > delta)
                            {
                                lastxend = m_TextItemList[i].PosXEnd;
                            }
                        }
                        // delta follows the height of the item that currently reaches furthest
                        // right on the line.
                        if (lastxend <= m_TextItemList[i].PosXEnd)
                        {
                            delta = (m_TextItemList[i].Height * 2) / 3;
                        }
                    }
                    lastHeight = m_TextItemList[i].Height;
                    lastPos = m_TextItemList[i].PosX;
                }
            }
            if (node != null)
            {
                progress.RenameNode(ref node, detected.ToString() + " overprinted lines (Step2)");
            }
        }

        /// <summary>
        /// Finds text items that start more than half their height before the right end of the item
        /// that opened or last extended their line. Identical texts count as duplicates, and the
        /// later one is invalidated. Other pairs are logged, as dangerous when the overlap exceeds
        /// the height. With m_RemoveOverlappingSpaces, the reference item loses one trailing space
        /// when the overlapping item reaches further right.
        /// </summary>
        private void CheckOverlapping(ref FormProgress progress)
        {
            TreeNode node = progress.StartNode("Checking for overlapping...");
            int lastRight = 0;
            int lastY = 0;
            int lastpage = -1;
            int overlapcnt = 0;
            int overlapdang = 0;
            int lastchanged = -1;
            int overlappren = 0;
            int overlappairs = 0;
            String lastText = "";
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                if (m_TextItemList[i].IsValid && !m_TextItemList[i].IsImage)
                {
                    if (m_TextItemList[i].PosY == lastY && m_TextItemList[i].PageNr == lastpage)
                    {
                        if (m_TextItemList[i].PosX + (m_TextItemList[i].Height / 2) < lastRight)
                        {
                            if (lastText.Trim().Length > 0 && m_TextItemList[i].Text.Trim().Length > 0)
                            {
                                if (lastText.Trim() == m_TextItemList[i].Text.Trim())
                                {
                                    m_TextItemList[i].IsValid = false;
                                    overlapcnt++;
                                    progress.AddToNode(ref node, "Overlapping identical text removed" + GetStandardLogText(i));
                                }
                                else
                                {
                                    overlappairs++;
                                    String detText = "Overlap";
                                    if (lastRight - m_TextItemList[i].PosX > m_TextItemList[i].Height)
                                    {
                                        detText = "Dangerous Overlap";
                                        overlapdang++;
                                    }
                                    if (m_RemoveOverlappingSpaces == true)
                                    {
                                        if (lastchanged >= 0 && m_TextItemList[i].PosXEnd > m_TextItemList[lastchanged].PosXEnd)
                                        {
                                            if (m_TextItemList[lastchanged].Text.Length > 0)
                                            {
                                                if (m_TextItemList[lastchanged].Text.EndsWith(" "))
                                                {
                                                    m_TextItemList[lastchanged].Text = m_TextItemList[lastchanged].Text.Substring(0, m_TextItemList[lastchanged].Text.Length - 1);
                                                    detText = "Trailing space removed";
                                                }
                                            }
                                        }
                                    }
                                    // lastchanged is already set at this point, because the first
                                    // item of every line goes through the branch that sets it. A
                                    // match in m_ShiftedTexts means AddItem already moved this
                                    // line up.
                                    String logText = "P" + m_TextItemList[lastchanged].PageNr.ToString() + "/Yx/X" + m_TextItemList[lastchanged].PosX.ToString() + " [" + m_TextItemList[lastchanged].Text.Trim() + "]";
                                    if (m_ShiftedTexts.Contains(logText))
                                    {
                                        overlappren++;
                                        detText = "Overprinted line";
                                    }
                                    progress.AddToNode(ref node, detText + GetStandardLogText(i) + " <- (X" + lastRight + ") [" + lastText + "], Delta=" + (lastRight - m_TextItemList[i].PosX).ToString());
                                }
                            }
                        }
                        else
                        {
                            lastRight = m_TextItemList[i].PosXEnd;
                            lastText = m_TextItemList[i].Text;
                            lastchanged = i;
                        }
                    }
                    else
                    {
                        lastText = m_TextItemList[i].Text;
                        lastRight = m_TextItemList[i].PosXEnd;
                        lastY = m_TextItemList[i].PosY;
                        lastpage = m_TextItemList[i].PageNr;
                        lastchanged = i;
                    }
                }
            }
            if (overlappairs > 0)
            {
                progress.RenameNode(ref node, "ATTENTION! " + overlappairs.ToString() + " overlapping text elements detected, " + overlapdang.ToString() + " are dangerous!", true);
                if (overlappren > 0)
                {
                    progress.RenameNode(ref node, "ATTENTION! " + overlappairs.ToString() + " overlapping text elements detected, " + overlapdang.ToString() + " are dangerous, " + overlappren.ToString() + " overprinted lines", true);
                }
                node.ForeColor = System.Drawing.Color.Crimson;
            }
            if (overlapcnt > 0)
            {
                progress.AddToNode(ref node, overlapcnt.ToString() + " overlapping identical texts removed", true);
            }
            if (overlappairs <= 0 && overlapcnt <= 0)
            {
                progress.RenameNode(ref node, "0 overlap problems detected!", true);
                node.Remove();
            }
        }

        /// <summary>
        /// Applies the .rep file, named by replacing ".xml" in the input path (book.xml gives
        /// book.rep), to the finished body markup. Each line is split at '=' into search text and
        /// replacement. Matches are counted by stepping one character past each hit, then replaced
        /// with String.Replace, and every search text with hits is logged.
        /// </summary>
        private string GlobalReplace(ref FormProgress progress, string instring)
        {
            String replFile = m_FileName.Replace(".xml", ".rep");
            if (File.Exists(replFile))
            {
                TreeNode node = progress.StartNode("Replacing text...");
                Int32 repCnt = 0;
                Encoding utf8 = Encoding.UTF8;
                using (StreamReader readFile = new StreamReader(replFile, utf8))
                {
                    while (!readFile.EndOfStream)
                    {
                        String inScan = readFile.ReadLine();
                        while (inScan.Length > 0)
                        {
                            String replFrom = Form1.FetchToken(ref inScan, "=");
                            if (replFrom.Length > 0 && inScan.Length > 0)
                            {
                                int pos = 0;
                                int cnt = 0;
                                Boolean found = false;
                                do
                                {
                                    int newPos = instring.IndexOf(replFrom, pos);
                                    if (newPos < 0)
                                    {
                                        found = true;
                                    }
                                    else
                                    {
                                        repCnt++;
                                        cnt++;
                                        pos = newPos + 1;
                                        if (pos >= instring.Length)
                                        {
                                            found = true;
                                        }
                                    }
                                } while (found == false);
                                instring = instring.Replace(replFrom, inScan);
                                if (cnt > 0)
                                {
                                    progress.AddToNode(ref node, "Replaced " + cnt + " times [" + replFrom + "] with [" + inScan + "]");
                                }
                            }
                        }
                    }
                }
                if (repCnt > 0)
                {
                    progress.RenameNode(ref node, repCnt.ToString() + " texts replaced");
                    node.ForeColor = System.Drawing.Color.Crimson;
                }
                else
                {
                    progress.RenameNode(ref node, "0 texts replaced");
                }
            }
            return instring;
        }

        /// <summary>
        /// Tells whether a break Reflow wants could be dropped because both lines look like one
        /// paragraph. It requires m_TryToJoinLines, equal bold, italic and height, and a next item
        /// that is not forced onto a new line. Then a lowercase start of the next text, a hyphen at
        /// the end, or a missing sentence end in the current text is enough.
        /// </summary>
        private Boolean LinesCouldBeJoined(PDFTextItem item, PDFTextItem nextitem)
        {
            if (m_TryToJoinLines == false) { return false; }
            if (item.FontBold != nextitem.FontBold) { return false; }
            if (item.FontItalic != nextitem.FontItalic) { return false; }
            if (nextitem.ForceNewLine == true) { return false; }
            if (item.Height != nextitem.Height)
            {
                return false;
            }
            Boolean val = false;
            if (nextitem.Text.Length > 0 && item.Text.Length > 0)
            {
                if (nextitem.Text[0] >= 'a' && nextitem.Text[0] <= 'z') { val = true; }
                if (item.TextEndsWithHyphen() == true) { val = true; }
                if (TextEndsWithEndMarker(item.Text) == false) { val = true; }
            }
            return val;
        }
        /// <summary>
        /// Decides how each line ends. Item texts accumulate until IsAnotherLine says the next
        /// valid item starts another line. Flags are then computed from margins, vertical gap, page
        /// change, fonts, hyphens, centering and footnotes. The outcome goes into the last item's
        /// TextAdd: a paragraph end with a new styled paragraph, a line break, nothing so the lines
        /// run on, or removal of a line-end hyphen. The line is then checked for words with a
        /// capital after a lowercase letter.
        /// </summary>
        private void Reflow(ref FormProgress progress)
        {
            TreeNode node = progress.StartNode("Reflowing...");
            TreeNode nodeTextReplacements = null;
            double averagelen = 0;
            double averagecount = 0;
            // Running average line length, starting at 40; only lines at least as long as the
            // current average and without a dot run update it.
            double detectedlen = 40;
            String accumulated = "";
            int reflowcount = 0;
            int catLen = 0;
            // Converts the main CSS size back to item height units, inverting CheckAddFont's
            // scaling: size 12 gives 30 minus 2, so 28.
            int bigFontSize = m_MainFontSize * 10 / 4 - 2;
            int lastPageFN = -1;
            Boolean insertHR = false;
            int supposedFNCount = 0;
            List<String> capitalInWord = new List<string>();

            PDFTextItem item = new PDFTextItem();
            PDFTextItem nextitem = new PDFTextItem();
            for (int i = 0; i < m_TextItemList.Count; i++)
            {
                item = m_TextItemList[i];
                if (item.IsValid)
                {
                    nextitem = GetFollowingItem(i);
                    Boolean forceBreak = false;
                    Boolean breakIfPossible = false;
                    Boolean forceNewLine = false;
                    Boolean newLine = false;
                    Boolean hardHyphen = false;
                    Boolean noBreak = false;
                    Boolean noSpace = false;
                    Boolean fontChanged = false;
                    Boolean dropCapital = false;
                    Boolean alreadyJoined = false;
                    // accumulated holds the text of the current line so far, and catLen the
                    // tallest item height on it; both are reset after each line end.
                    accumulated += item.Text;
                    if (item.Height > catLen) { catLen = item.Height; }
                    if (nextitem != null && item.IsAnotherLine(nextitem))
                    {
                        if (item.PageNr != reflowcount)
                        {
                            reflowcount = item.PageNr;
                            progress.UpdateProgress("Reflowing page " + reflowcount.ToString() + " / " + m_MaxPageNr.ToString());
                        }
                        if (accumulated.Length >= detectedlen)
                        {
                            if (!accumulated.Contains("....."))
                            {
                                averagecount++;
                                averagelen += accumulated.Length;
                                detectedlen = averagelen / averagecount;
                            }
                        }
                        // A line ending before m_LineBreakPercentage of m_PageRight gets a new
                        // line when it ends a sentence, and always when it ends before half of
                        // that. With m_PageRight 500 and 0.95, a line ending at 300 with '.'
                        // qualifies, and so does any line ending before 237.5.
                        if (item.PosXEnd < (m_PageRight * m_LineBreakPercentage))
                        {
                            if (TextEndsWithEndMarker(accumulated))
                            {
                                forceNewLine = true;
                            }
                            if (item.PosXEnd < m_PageRight * m_LineBreakPercentage / 2) { forceNewLine = true; }
                        }
                        if (nextitem.IsLineStart == true && TextEndsWithEndMarker(accumulated) == false && item.PosXEnd < m_PageRight * m_LineBreakPercentage / 2)
                        {
                            forceNewLine = true;
                        }
                        if (forceNewLine == true && LinesCouldBeJoined(item, nextitem) == true)
                        {
                            forceNewLine = false;
                        }

                        // Gap threshold: five sixths of the tallest item, or two thirds of the
                        // measured line step. catLen 12 gives 10, or 12 with m_LineDist 150. A
                        // larger gap ends the paragraph when either line is a line start.
                        Int32 curTextheight = catLen * 5 / 6;
                        if (m_LineDist > 0) { curTextheight = catLen * m_LineDist / 100 * 2 / 3; }
                        if (nextitem.PosY - item.PosYEnd > 0 && (nextitem.PosY - item.PosYEnd) > curTextheight)
                        {
                            if (nextitem.IsLineStart == true || item.IsLineStart == true)
                            {
                                forceBreak = true;
                                // With number removal on, the texts of invalidated items between
                                // this item and the next are joined. If they form a page number,
                                // the gap came from a removed number and the paragraph break is
                                // dropped.
                                if (m_RemoveNumbers == true)
                                {
                                    PDFTextItem nitem = null;
                                    String numCheck = "";
                                    Int32 pos = i;
                                    do
                                    {
                                        nitem = GetFollowingItemInvalidAlso(pos);
                                        if (nitem != null && nitem != nextitem)
                                        {
                                            if (nitem.IsValid == false) { numCheck += nitem.Text; }
                                        }
                                        pos++;
                                    } while (nitem != null && nitem != nextitem);
                                    if (numCheck.Length > 0 && (IsPageNumber(numCheck, false) == true)) { forceBreak = false; }
                                }
                                if (forceBreak == true && LinesCouldBeJoined(item, nextitem) == true) { forceBreak = false; }
                            }
                        }
                        // Leaving a page whose last line ends more than three heights above
                        // m_PageBottom forces a break. The break is kept only if font or height
                        // changes, the next text is a page number, or this text ends a sentence.
                        if (nextitem.PageNr > item.PageNr && (m_PageBottom - item.PosYEnd) > (3 * item.Height))
                        {
                            forceBreak = true;
                            if (item.FontName == nextitem.FontName)
                            {
                                if (item.Height == nextitem.Height)
                                {
                                    if (IsPageNumber(nextitem.Text, false) == false)
                                    {
                                        if (TextEndsWithEndMarker(item.Text) == false)
                                        {
                                            forceBreak = false;
                                        }
                                    }
                                }
                            }
                        }
                        // A line made of one blank item forces a paragraph break.
                        if (item.Text == accumulated && item.PosY != nextitem.PosY && accumulated.Trim().Length <= 0)
                        {
                            forceBreak = true;
                        }

                        // hardHyphen makes the hyphen be removed further down so the word
                        // continues on the next line. For a single-item line start that is
                        // indented and either ends early or lies beyond the paragraph indent, the
                        // hyphen is removed only when the next text starts lowercase. Otherwise it
                        // is removed unless the next text starts with A-Z, Ä, Ö or Ü.
                        if (item.TextEndsWithHyphen() == true)
                        {
                            if (item.IsLineStart == true && item.Text == accumulated && item.PosX > m_ShiftDelta &&
                                (forceNewLine == true || (m_SecondaryLineStart >= 0 && item.PosX > m_SecondaryLineStart + m_ShiftDelta)))
                            {
                                if (nextitem.Text.Length > 1 && nextitem.Text[0] >= 'a' && nextitem.Text[0] <= 'z')
                                {
                                    hardHyphen = true;
                                }
                            }
                            else
                            {
                                hardHyphen = true;
                                if (nextitem.Text.Length > 1)
                                {
                                    if ((nextitem.Text[0] >= 'A' && nextitem.Text[0] <= 'Z') ||
                                         nextitem.Text[0] == 'Ä' || nextitem.Text[0] == 'Ö' || nextitem.Text[0] == 'Ü')
                                    {
                                        hardHyphen = false;
                                    }
                                }
                            }
                        }
                        // A single-item line start that is indented beyond m_ShiftDelta and
                        // followed by a line at the left margin gets its own line, unless a
                        // paragraph indent is known and the line is not indented more than twice
                        // that indent plus m_ShiftDelta.
                        if (item.IsLineStart == true && item.Text == accumulated && item.PosX > nextitem.PosX &&
                             item.PosY != nextitem.PosY && nextitem.PosX < m_ShiftDelta && item.PosX > m_ShiftDelta)
                        {
                            if (m_SecondaryLineStart < 0 || item.PosX > m_SecondaryLineStart + m_SecondaryLineStart + m_ShiftDelta)
                            {
                                newLine = true;
                            }
                        }
                        // Two consecutive line starts that differ in italic, bold or height are
                        // kept on separate lines.
                        if (item.IsLineStart == true && nextitem.IsLineStart == true &&
                            (item.FontItalic != nextitem.FontItalic || item.FontBold != nextitem.FontBold || item.Height != nextitem.Height))
                        {
                            newLine = true;
                        }
                        // A sentence end followed by a page-number text on another Y also ends the
                        // line.
                        if (item.PosY != nextitem.PosY && TextEndsWithEndMarker(accumulated) == true &&
                             IsPageNumber(nextitem.Text, false) == true) { newLine = true; }

                        // A line ending with a quote followed by one starting with a quote gets a
                        // line break unless other rules decide otherwise.
                        if (IsQuotationMarker(accumulated, false) && IsQuotationMarker(nextitem.Text, true)) { breakIfPossible = true; }
                        if (item.FontName != nextitem.FontName)
                        {
                            if (nextitem.PageNr > item.PageNr || (nextitem.PageNr == item.PageNr && nextitem.PosY != item.PosY))
                            {
                                fontChanged = true;
                                String testacc = accumulated.Trim();
                                // A single visible character that is taller than the next item and
                                // not right of it counts as an enlarged initial, not as a font
                                // change. It is trimmed below so it joins the following text.
                                if (item.PosX <= nextitem.PosX && testacc.Length == 1 && item.Height > nextitem.Height)
                                {
                                    dropCapital = true;
                                    fontChanged = false;
                                }
                                // After a font change, a next line start taller than 1.1 times
                                // this line's tallest item opens a new paragraph.
                                if (fontChanged == true && nextitem.IsLineStart && nextitem.Height > (int)(catLen * 1.1))
                                {
                                    newLine = true;
                                }
                            }
                        }
                        // An indented next line start, or a next text beginning with two spaces,
                        // asks for a break at the line end.
                        if (dropCapital == false &&
                            item.PosY != nextitem.PosY && nextitem.PosX > m_ShiftDelta && nextitem.IsLineStart == true) { noSpace = true; }
                        if (dropCapital == false &&
                             item.PosY != nextitem.PosY && nextitem.Text.Length > 2 && nextitem.Text.Substring(0, 2) == "  ") { noSpace = true; } /* space with another space */

                        // With the lowercase option, a next line starting lowercase decides as
                        // follows. An indented next line starts a new paragraph, measured beyond
                        // the paragraph indent plus m_ShiftDelta, or beyond m_ShiftDelta when no
                        // indent is known. Leaving a page with footnotes forces a break. Otherwise
                        // the lines run on, and a trailing hyphen is removed instead.
                        if (forceBreak == false && dropCapital == false && hardHyphen == false &&
                            m_UseLowercaseLettersToDetectNoBreak == true && nextitem.Text.Length > 1 &&
                            nextitem.Text[0] >= 'a' && nextitem.Text[0] <= 'z')
                        {
                            Boolean intended = false;
                            if (nextitem.IsLineStart == true)
                            {
                                if (m_SecondaryLineStart >= 0)
                                {
                                    if (nextitem.PosX > m_SecondaryLineStart + m_ShiftDelta) { intended = true; }
                                }
                                else
                                {
                                    if (nextitem.PosX > m_ShiftDelta) { intended = true; }
                                }
                            }
                            if (intended == true)
                            {
                                newLine = true;
                            }
                            else if (lastPageFN >= 0 && lastPageFN == item.PageNr && nextitem.PageNr != item.PageNr)
                            {
                                forceBreak = true;
                            }
                            else
                            {
                                noBreak = true;
                                if (item.TextEndsWithHyphen() == true) { newLine = false; hardHyphen = true; noBreak = false; }
                            }
                        }
                        // A jump of more than one page forces a break unless columns are split,
                        // since column pseudo pages step by 10 per page.
                        if (nextitem.PageNr - item.PageNr > 1 && m_NextColumn <= 0) { forceBreak = true; }

                        // After a page change, a next line lower than half its height below
                        // m_PageTop is not the top line of its page, so a break is forced unless
                        // the lines could be joined.
                        if (nextitem.PageNr > item.PageNr && nextitem.PosY > (m_PageTop + nextitem.Height / 2) && forceBreak == false)
                        {
                            forceBreak = true;
                            if (LinesCouldBeJoined(item, nextitem) == true) { forceBreak = false; }
                        }
                        // With the lowercase option, a line at the left margin of the next page
                        // continues the current one when nothing above asked for a break and this
                        // page had no footnotes.
                        if (hardHyphen == false && m_UseLowercaseLettersToDetectNoBreak)
                        {
                            if (nextitem.PageNr != item.PageNr && nextitem.IsLineStart == true)
                            {
                                if (nextitem.PosX < m_ShiftDelta)
                                {
                                    if (forceBreak == false && fontChanged == false && forceNewLine == false && newLine == false)
                                    {
                                        if (lastPageFN < 0 || lastPageFN != item.PageNr)
                                        {
                                            noBreak = true;
                                        }
                                    }
                                }
                            }
                        }
                        // Up to m_CheckForEnumEndPage, a next text beginning with a positive
                        // number before '.' (as in "12. Title") or containing a dot run gets its
                        // own line with a plain break.
                        if (item.PageNr <= m_CheckForEnumEndPage)
                        {
                            String tmpText = nextitem.Text;
                            String toInt = Form1.FetchToken(ref tmpText, ".");
                            if (Form1.atol(toInt) > 0)
                            {
                                noBreak = false;
                                alreadyJoined = true;
                                forceNewLine = false;
                            }
                            else if (nextitem.Text.Contains("...."))
                            {
                                noBreak = false;
                                alreadyJoined = true;
                                forceNewLine = false;
                            }
                        }
                        // Consecutive centered lines are not given paragraph breaks by newLine or
                        // noSpace; they are joined with line breaks below.
                        if (nextitem.IsCentered && item.IsCentered)
                        {
                            newLine = false;
                            noSpace = false;
                        }

                        // A switch between centered and normal text, or between image and text,
                        // always starts a new paragraph and cancels hyphen removal and run-on.
                        if (nextitem.IsCentered != item.IsCentered || nextitem.IsImage != item.IsImage)
                        {
                            hardHyphen = false;
                            newLine = true;
                            noBreak = false;
                        }
                        if (fontChanged && nextitem.PageNr != item.PageNr)
                        {
                            newLine = true;
                        }

                        // Footnote detection on one page. A forced break before a smaller line at
                        // the left margin marks the page as having footnotes when the next line
                        // lies below 0.66 of the largest page height, or on page 1. Both lines
                        // must be near or below bigFontSize. The first such break on a page also
                        // gets a horizontal rule.
                        if (nextitem.PageNr == item.PageNr && m_MainFontSize > 0)
                        {
                            if (forceBreak == true)
                            {
                                if (nextitem.PosX < m_ShiftDelta && nextitem.IsCentered == false && nextitem.IsLineStart &&
                                     nextitem.Height < item.Height && nextitem.Height < bigFontSize && item.Height <= bigFontSize + 3)
                                {
                                    if (nextitem.PosY > m_MaxPageHeight * 0.66 || item.PageNr == 1)
                                    {
                                        if (lastPageFN != item.PageNr)
                                        {
                                            insertHR = true;
                                        }
                                        lastPageFN = item.PageNr;
                                        hardHyphen = false;
                                    }
                                }
                            }
                        }
                        // Leaving a page with footnotes always ends the line, so footnote text is
                        // not run into the next page.
                        if (lastPageFN == item.PageNr && nextitem.PageNr != item.PageNr)
                        {
                            noBreak = false;
                            hardHyphen = false;
                            forceNewLine = true;
                        }
                        // An item that keeps its line structure always ends with a line break. An
                        // item before such an item ends its paragraph.
                        if (item.KeepLineStructure)
                        {
                            hardHyphen = false;
                            forceNewLine = true;
                            noBreak = false;
                            newLine = false;
                            noSpace = false;
                        }
                        else if (nextitem.KeepLineStructure)
                        {
                            hardHyphen = false;
                            forceNewLine = true;
                            noBreak = false;
                            forceBreak = true;
                        }
                        // When noBreak is set, nothing is appended and the next line's text
                        // continues directly after this one.
                        if (noBreak == false)
                        {
                            String center = "";
                            if (nextitem.IsCentered == true)
                            {
                                center = "c";
                            }
                            String paraBegin = "";
                            // paraBegin opens the next paragraph with the next item's font class,
                            // plus "c" when that item is centered.
                            if (nextitem.FontName.Length > 0)
                            {
                                paraBegin += String.Format("<p class=\"" + nextitem.FontName + center + "\" />");
                            }
                            if (hardHyphen == false)
                            {
                                if (forceBreak == true || newLine == true)
                                {
                                    if (insertHR == true)
                                    {
                                        if (item.PageNr > 2)
                                        {
                                            supposedFNCount++;
                                        }
                                        insertHR = false;
                                       item.TextAdd += "<hr></hr>";
                                    }
                                    // Paragraph end: a closing "<p/>", a new self-closing
                                    // paragraph with the next font class, and
                                    // Constants.NBSPString.
                                    item.TextAdd += "<p/>\r\n" + paraBegin + Constants.NBSPString + "\r\n";
                                }
                                else
                                {
                                    if (forceNewLine == true || breakIfPossible == true || noSpace == true)
                                    {
                                        // A line-level break becomes a new paragraph when
                                        // m_ForceParagraph is set or the page has footnotes, and a
                                        // "<br/>" otherwise.
                                        if (m_ForceParagraph == true || lastPageFN == item.PageNr)
                                        {
                                            item.TextAdd += paraBegin + Constants.NBSPString + "\r\n";
                                        }
                                        else
                                        {
                                            item.TextAdd += "<br/>" + Constants.NBSPString + "\r\n";
                                        }
                                    }
                                    else if (alreadyJoined || (item.IsCentered == true && nextitem.IsCentered == true))
                                    {
                                        item.TextAdd += "<br/>\r\n";
                                    }
                                    // The enlarged initial loses its surrounding spaces so it runs
                                    // straight into its word.
                                    if (dropCapital)
                                    {
                                        item.Text = item.Text.Trim();
                                    }
                                }
                            }
                            else if (item.IsValid)
                            {
                                // Removes the line-end hyphen while keeping trailing closing tags.
                                // The text is reversed, tags at its front are peeled off, and a
                                // '-' not followed by a space is dropped. So "Zeit-</i>" becomes
                                // ">i/<-tieZ" and then "Zeit</i>".
                                String strrep = item.Text.TrimEnd();
                                if (strrep.Length >= 2)
                                {
                                    String val = "";
                                    for (int j = 0; j < strrep.Length; j++)
                                    {
                                        val = strrep[j] + val;
                                    }
                                    String tags = "";
                                    while (val.Length > 0 && val.Substring(0, 1) == ">")
                                    {
                                        tags += Form1.FetchToken(ref val, "<");
                                        tags += "<";
                                        val = val.TrimStart();
                                    }
                                    if (val.Length >= 2 && val.Substring(0, 1) == "-" && val.Substring(1, 1) != " ")
                                    {
                                        val = val.Substring(1);
                                        // A word split as "k-" before a next text starting with
                                        // "k" is rewritten to end in "c", so "Druk-" and "ker"
                                        // join to "Drucker".
                                        if (val.Substring(0, 1) == "k" && nextitem != null && nextitem.Text.StartsWith("k"))
                                        {
                                            val = "c" + val.Substring(1);
                                        }
                                        val = tags + val;
                                        strrep = "";
                                        for (int j = 0; j < val.Length; j++)
                                        {
                                            strrep = val[j] + strrep;
                                        }
                                        item.Text = strrep;
                                    }
                                }
                            }
                        }
                        m_TextItemList[i] = item;

                        /* check for capital inside words! */
                        Boolean found_cap = false;
                        // Looks for a capital A-Z right after a lowercase a-z in the finished
                        // line. The word is the last space-separated piece up to the next space
                        // after the capital; punctuation is stripped for the tally, while the
                        // unstripped form is passed to the replacer.
                        for (int j = 1; j < accumulated.Length; j++)
                        {
                            if (accumulated[j] >= 'A' && accumulated[j] <= 'Z')
                            {
                                if (accumulated[j - 1] >= 'a' && accumulated[j - 1] <= 'z')
                                {
                                    int nextPos = accumulated.IndexOf(" ", j);
                                    if (nextPos < 0) { nextPos = accumulated.Length; }
                                    String testwd = accumulated.Substring(0, nextPos);
                                    while (testwd.Contains(" "))
                                    {
                                        Form1.FetchToken(ref testwd, " ");
                                    }
                                    String origtestwd = testwd;
                                    testwd = testwd.Replace(".", "");
                                    testwd = testwd.Replace(",", "");
                                    testwd = testwd.Replace("?", "");
                                    testwd = testwd.Replace("«", "");
                                    testwd = testwd.Replace("»", "");
                                    testwd = testwd.Replace("'", "");
                                    testwd = testwd.Replace("!", "");
                                    testwd = testwd.Replace(".", "");
                                    testwd = testwd.Replace(":", "");
                                    testwd = testwd.Replace(";", "");
                                    testwd = testwd.Replace("\"", "");
                                    Boolean ReplCapital = false;
                                    String repStr = "";
                                    // Only when the current item contains the word and ReplaceText
                                    // returns true is repStr put in place of the word in the
                                    // current item. A result equal to the word is logged as kept.
                                    if (m_TextItemList[i].Text.Contains(origtestwd) && m_TextReplacer.ReplaceText(accumulated, origtestwd, ref repStr,m_TextItemList[i].PageNr))
                                    {
                                        ReplCapital = true;
                                        m_TextItemList[i].Text = m_TextItemList[i].Text.Replace(origtestwd,
                                                                                                 repStr);
                                        if (nodeTextReplacements == null)
                                        {
                                            nodeTextReplacements = progress.StartSubNode(ref node, "Modified items");
                                        }
                                        if (nodeTextReplacements != null)
                                        {
                                            string logText = "Modified: P" + m_TextItemList[i].PageNr.ToString() + "/Y" + m_TextItemList[i].PosY.ToString() + "/X" + m_TextItemList[i].PosX.ToString() + " [" + origtestwd + "]->[" + m_TextItemList[i].Text + "]";
                                            if (origtestwd == repStr)
                                            {
                                                logText = "Kept: P" + m_TextItemList[i].PageNr.ToString() + "/Y" + m_TextItemList[i].PosY.ToString() + "/X" + m_TextItemList[i].PosX.ToString() + " [" + origtestwd + "]->[" + m_TextItemList[i].Text + "]";
                                            }
                                            progress.AddToNode(ref nodeTextReplacements, logText);
                                        }
                                    }
                                    // Words the replacer does not handle are tallied: new ones
                                    // increase the distinct count, and repeats increase the
                                    // multiple count. Only the first new word of each line is
                                    // logged.
                                    if (ReplCapital == false)
                                    {
                                        if (capitalInWord.IndexOf(testwd) >= 0)
                                        {
                                            m_CapitalLetterInsideWordMultiple++;
                                        }
                                        else
                                        {
                                            capitalInWord.Add(testwd);
                                            m_CapitalLetterInsideWord++;
                                            if (found_cap == false)
                                            {
                                                found_cap = true;
                                                progress.AddToNode(ref node, "Capital letter in word: P" + m_TextItemList[i].PageNr.ToString() + "/Y" + m_TextItemList[i].PosY.ToString() + "/X" + m_TextItemList[i].PosX.ToString() + " [" + testwd + "] [" + accumulated + "]");

                                            }
                                        }
                                    }
                                }
                            }
                        }
                        // The next line starts with empty text and a zero tallest height.
                        accumulated = "";
                        catLen = 0;
                    }
                }
            }
            // Footnote pages after page 2 are reported here; the rule insertion itself is not
            // limited to those pages.
            if (supposedFNCount > 0)
            {
                progress.AddToNode(ref node, supposedFNCount.ToString() + " footnotes detected");
                node.ForeColor = System.Drawing.Color.Crimson;
            }

            if (m_CapitalLetterInsideWord > 0)
            {
                progress.RenameNode(ref node, m_CapitalLetterInsideWord.ToString() + " capital letters inside words found, " + m_CapitalLetterInsideWordMultiple.ToString() + " multiple occurences", true);
                node.ForeColor = System.Drawing.Color.Crimson;
            }
            else
            {
                progress.RenameNode(ref node, "Reflowing done", true);
            }
        }
    }
}
