/*
 * Compares two files side by side, normally two EPUB zip archives, with each archive read fully
 * into memory as a list of ZipFileData entries (one per file, directories skipped). On load both
 * sides are read, entries with the same name (ignoring case) are matched, and text entries with
 * equal content are flagged identical. Both lists are then drawn grouped and coloured. Selecting,
 * double-clicking or pressing Diff looks entries up again by name in these lists, either to show
 * one side alone or to render a diff_match_patch comparison in the lower browser pane. m_FilenameL
 * and m_FilenameR must be set before the form loads, since Load reads from them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Web;
using System.Windows.Forms;
using External.controls;
using Ionic.Zip;

namespace EPUBOptimizer
{
  public class FormDiffEpub : Form
  {
    /// <summary>
    /// In-memory entries for each side, rebuilt by ReadZipContents and re-sorted in place by
    /// ListZipContents.
    /// </summary>
    private List<ZipFileData> m_ZipFileDataLeft = new List<ZipFileData>();
    private List<ZipFileData> m_ZipFileDataRight = new List<ZipFileData>();
    public string m_FilenameL = "";
    public string m_FilenameR = "";
    /// <summary>
    /// Total uncompressed bytes of each side, shown in the info labels.
    /// </summary>
    private long m_FileSizeL;
    private long m_FileSizeR;
    /// <summary>
    /// Set by MarkIdenticFiles when a same-named .ncx pair has equal text; Load then retitles and
    /// recolours the form.
    /// </summary>
    private bool m_NCXIdentical;
    /// <summary>
    /// Names of the items last selected in each list, used by the Diff and Show buttons; empty
    /// until a selection is made.
    /// </summary>
    private string m_SelectedL = "";
    private string m_SelectedR = "";
    /// <summary>
    /// Splitter position saved before the top pane is shrunk to 75 pixels, so a right-click in the
    /// diff view can restore it.
    /// </summary>
    private int m_OldSplitterDistance = 100;
    private IContainer components;
    private SplitContainer splitContainerV;
    private SplitContainer splitContainerH;
    private WebBrowser DiffBrowser;
    private ListView listLeft;
    private ColumnHeader columnHeader1;
    private ListView listRight;
    private ColumnHeader columnHeader2;
    private Button buttonOpenL;
    private Button buttonOpenR;
    private Label labelInfoL1;
    private Label labelInfoL2;
    private Label labelInfoR2;
    private Label labelInfoR1;
    private Button buttonDiff;
    private Button buttonShowL;
    private Button buttonShowR;
    private PictureBoxExtended pictureBoxLeft;
    private PictureBoxExtended pictureBoxRight;

    public FormDiffEpub()
    {
      InitializeComponent();
    }

    /// <summary>
    /// The order matters: identity flags must be set before listing, because ListZipContents groups
    /// items by those flags.
    /// </summary>
    private void FormDiffEpub_Load(object sender, EventArgs e)
    {
      ReadZipContents(m_FilenameL, ref m_ZipFileDataLeft, ref m_FileSizeL);
      ReadZipContents(m_FilenameR, ref m_ZipFileDataRight, ref m_FileSizeR);

      MarkIdenticFiles();

      ListZipContents(false, ref listLeft, ref m_ZipFileDataLeft);
      ListZipContents(false, ref listRight, ref m_ZipFileDataRight);

      labelInfoL1.Text = m_FilenameL;
      labelInfoR1.Text = m_FilenameR;
      labelInfoL2.Text = GMK(m_FileSizeL);
      labelInfoR2.Text = GMK(m_FileSizeR);

      if (m_NCXIdentical)
      {
        Text += " - NCX identical";
        BackColor = Color.Peru;
      }

      // Moves the form to the top edge of the screen while keeping its horizontal position.
      Point loc = Location;
      loc.Y = 0;
      Location = loc;

      // When each side holds exactly one entry, e.g. two plain files that are not archives, they
      // are diffed straight away without needing a selection.
      if (m_ZipFileDataLeft.Count == 1 && m_ZipFileDataRight.Count == 1)
      {
        DiffFiles(m_ZipFileDataLeft[0].Filename, m_ZipFileDataRight[0].Filename);
      }
    } // end FormDiffEpub_Load

    /// <summary>
    /// Fills zData with one entry per non-directory archive member and sums sizes into size.
    /// Directory entries add their UncompressedSize to the total but are not stored. Each member is
    /// extracted into its own MemoryStream, which the list entry keeps for later diffing and image
    /// display. A missing file leaves both outputs empty. Any exception while reading switches to
    /// the catch path, which treats the whole file as a single entry.
    /// </summary>
    private void ReadZipContents(string csZipFile, ref List<ZipFileData> zData, ref long size)
    {
      size = 0;
      zData.Clear();
      if (!File.Exists(csZipFile))
      {
        return;
      }

      ZipFile z = null;
      try
      {
        z = ZipFile.Read(csZipFile);
        foreach (ZipEntry e in z)
        {
          ZipFileData zdata = new ZipFileData();
          zdata.Filename = e.FileName;
          zdata.IsDir = e.IsDirectory;
          zdata.IsDeleted = false;
          zdata.IsIdentic = false;
          zdata.IsUnique = true;
          zdata.FileSize = e.UncompressedSize;
          size += e.UncompressedSize;
          zdata.Data = new MemoryStream();

          // if not dir => read data
          if (!e.IsDirectory)
          {
            e.Extract(zdata.Data);
            zData.Add(zdata);
          }
        } // next
        z.Dispose();
      }
      catch (Exception)
      {
        // possibly no zip file: the entries read so far are dropped and the file is one entry
        if (z != null)
          z.Dispose();
        zData.Clear();
        size = 0;
        string csName = csZipFile;
        while (csName.Contains("\\"))
          FetchToken(ref csName, "\\");
        try
        {
          ZipFileData zdata = new ZipFileData();
          zdata.Filename = csName;
          zdata.IsDir = false;
          zdata.IsDeleted = false;
          zdata.IsUnique = true;
          zdata.Data = new MemoryStream(File.ReadAllBytes(csZipFile));
          zdata.FileSize = zdata.Data.Length;
          size += zdata.Data.Length;
          zData.Add(zdata);
        }
        catch (Exception e)
        {
          // If even the raw read fails, zData stays empty and size stays 0.
          MessageBox.Show(e.Message);
        }
      }
    } // end ReadZipContents

    /// <summary>
    /// Rebuilds the list view from zData after sorting zData itself by name. Items go in three
    /// passes. The first pass takes names found on both sides whose content is not flagged
    /// identical. The second takes names present on one side only. The third takes identical
    /// entries. MarkIdenticFiles sets IsIdentic only on entries it has already made non-unique, so
    /// every entry lands in exactly one pass. Within a pass, later colour assignments override
    /// earlier ones. For example, a unique .ttf file ends up DarkOrange, not Aquamarine.
    /// </summary>
    private void ListZipContents(bool newdata, ref ListView listview, ref List<ZipFileData> zData)
    {
      int iSelectedIndex = -1;
      int iTopIndex = -1;
      if (listview.TopItem != null)
      {
        iTopIndex = listview.TopItem.Index;
      }

      if (listview.SelectedItems.Count > 0)
      {
        iSelectedIndex = listview.SelectedItems[0].Index;
      }

      // sort alphabetically
      zData.Sort(delegate(ZipFileData x, ZipFileData y) { return x.Filename.CompareTo(y.Filename); });
      listview.Items.Clear();

      // first insert common files:
      foreach (ZipFileData data in zData)
      {
        if (!data.IsIdentic && !data.IsUnique)
        {
          ListViewItem item1 = listview.Items.Add(data.Filename);
          if (IsPicture(data.Filename))
          {
            item1.ForeColor = Color.Red;
          }

          if (IsBMP(data.Filename))
          {
            item1.BackColor = Color.Crimson;
          }

          if (IsFont(data.Filename))
          {
            item1.BackColor = Color.Aquamarine;
          }

          if (data.IsDeleted)
          {
            item1.BackColor = Color.SeaGreen;
          }

          if (data.IsIdentic)
          {
            item1.ForeColor = Color.DarkGray;
          }

          if (data.IsUnique)
          {
            item1.BackColor = Color.DarkOrange;
          }
        }
      }

      // then insert unique files:
      foreach (ZipFileData data in zData)
      {
        if (data.IsUnique)
        {
          ListViewItem item1 = listview.Items.Add(data.Filename);
          if (IsPicture(data.Filename))
          {
            item1.ForeColor = Color.Red;
          }

          if (IsBMP(data.Filename))
          {
            item1.BackColor = Color.Crimson;
          }

          if (IsFont(data.Filename))
          {
            item1.BackColor = Color.Aquamarine;
          }

          if (data.IsDeleted)
          {
            item1.BackColor = Color.SeaGreen;
          }

          if (data.IsIdentic)
          {
            item1.ForeColor = Color.DarkGray;
          }

          if (data.IsUnique)
          {
            item1.BackColor = Color.DarkOrange;
          }
        }
      }

      // last identic files
      foreach (ZipFileData data in zData)
      {
        if (data.IsIdentic)
        {
          ListViewItem item1 = listview.Items.Add(data.Filename);
          if (IsPicture(data.Filename))
          {
            item1.ForeColor = Color.Red;
          }

          if (IsBMP(data.Filename))
          {
            item1.BackColor = Color.Crimson;
          }

          if (IsFont(data.Filename))
          {
            item1.BackColor = Color.Aquamarine;
          }

          if (data.IsDeleted)
          {
            item1.BackColor = Color.SeaGreen;
          }

          if (data.IsIdentic)
          {
            item1.ForeColor = Color.DarkGray;
          }

          if (data.IsUnique)
          {
            item1.BackColor = Color.DarkOrange;
          }
        }
      } // next
    } // end ListZipContents

    /// <summary>
    /// Returns the whole stream of the entry whose name matches ignoring case, decoded as text by
    /// StreamReader. It returns "" when no entry matches. If several entries match, the last one
    /// wins. The stream is rewound first because earlier reads leave it at the end.
    /// </summary>
    private string GetTextData(string filename, ref List<ZipFileData> zData)
    {
      string result = "";
      // find file data
      for (int i = 0; i < zData.Count; i++)
      {
        string csFilename = zData[i].Filename.ToLower();
        if (csFilename.ToLower() == filename.ToLower())
        {
          zData[i].Data.Position = 0;
          StreamReader swri = new StreamReader(zData[i].Data);
          result = swri.ReadToEnd();
        }
      }
      return result;
    }

    /// <summary>
    /// Compares every left entry with every right entry by lower-cased name. ZipFileData is a
    /// struct, so each flag change is made on a copy and written back into the list; changing the
    /// copy alone would leave the list unchanged. Matching names are always marked not unique. Only
    /// text-type names (IsASCII) are compared by content. A cheap length check comes before the
    /// full string comparison. Binary pairs with the same name are never flagged identical.
    /// </summary>
    private void MarkIdenticFiles()
    {
      for (int l = 0; l < m_ZipFileDataLeft.Count; l++)
      {
        string lname = m_ZipFileDataLeft[l].Filename.ToLower();

        for (int r = 0; r < m_ZipFileDataRight.Count; r++)
        {
          string rname = m_ZipFileDataRight[r].Filename.ToLower();
          if (rname == lname)
            // filenames are the same
          {
            // mark as not unique
            ZipFileData data = m_ZipFileDataLeft[l];
            data.IsUnique = false;
            m_ZipFileDataLeft[l] = data;
            data = m_ZipFileDataRight[r];
            data.IsUnique = false;
            m_ZipFileDataRight[r] = data;

            // data identic?
            if (IsASCII(lname))
            {
              m_ZipFileDataLeft[l].Data.Position = 0;
              StreamReader lread = new StreamReader(m_ZipFileDataLeft[l].Data);
              string ltext = lread.ReadToEnd();

              m_ZipFileDataRight[r].Data.Position = 0;
              StreamReader rread = new StreamReader(m_ZipFileDataRight[r].Data);
              string rtext = rread.ReadToEnd();

              if (ltext.Length == rtext.Length)
              {
                if (ltext == rtext)
                // total match
                {
                  data = m_ZipFileDataLeft[l];
                  data.IsIdentic = true;
                  m_ZipFileDataLeft[l] = data;
                  data = m_ZipFileDataRight[r];
                  data.IsIdentic = true;
                  m_ZipFileDataRight[r] = data;
                  if (lname.ToLower().EndsWith(".ncx"))
                  {
                    m_NCXIdentical = true;
                  }
                }
              }
            }
          }
        } // next right
      } // next left
    } // end MarkIdenticFiles

    /// <summary>
    /// Each Is* check strips everything up to the last dot with FetchToken and compares the
    /// remainder case-insensitively. For example, "OEBPS/img/Cover.JPG" gives "jpg", and a dotless
    /// name such as "mimetype" is compared whole.
    /// </summary>
    private bool IsPicture(string name)
    {
      while (name.Contains("."))
        FetchToken(ref name, ".");
      name = name.ToLower();
      if (name == "jpg")
        return true;
      if (name == "jpeg")
        return true;
      if (name == "png")
        return true;
      if (name == "gif")
        return true;
      return false;
    }

    private bool IsFont(string name)
    {
      while (name.Contains("."))
        FetchToken(ref name, ".");
      name = name.ToLower();
      if (name == "ttf")
        return true;
      if (name == "otf")
        return true;
      return false;
    }

    /// <summary>
    /// Names without a dot, such as "iTunesArtwork", and leading-dot names such as ".DS_Store",
    /// reduce to the whole word after the last dot, which is why such words appear here.
    /// </summary>
    private bool IsBMP(string name)
    {
      while (name.Contains("."))
        FetchToken(ref name, ".");
      name = name.ToLower();
      if (name == "bmp")
        return true;
      if (name == "ico")
        return true;
      if (name == "itunesartwork")
        return true;
      if (name == "ds_store")
        return true;
      if (name == "plist")
        return true;
      if (name == "dat")
        return true;
      if (name == "db")
        return true;
      if (name == "pdf")
        return true;
      return false;
    }

    private bool IsASCII(string name)
    {
      while (name.Contains("."))
        FetchToken(ref name, ".");
      name = name.ToLower();
      if (name == "opf")
        return true;
      if (name == "html")
        return true;
      if (name == "htm")
        return true;
      if (name == "css")
        return true;
      if (name == "xhtml")
        return true;
      if (name == "xml")
        return true;
      if (name == "xpgt")
        return true;
      if (name == "ncx")
        return true;
      if (name == "txt")
        return true;
      if (name == "mimetype")
        return true;
      return false;
    }

    private bool IsData(string name)
    {
      while (name.Contains("."))
        FetchToken(ref name, ".");
      name = name.ToLower();
      if (name == "html")
        return true;
      if (name == "htm")
        return true;
      if (name == "xhtml")
        return true;
      if (name == "xml")
        return true;
      if (name == "txt")
        return true;
      return false;
    }

    private bool IsCSS(string name)
    {
      while (name.Contains("."))
        FetchToken(ref name, ".");
      name = name.ToLower();
      if (name == "css")
        return true;
      return false;
    }

    /// <summary>
    /// Splits instr at the first ordinal occurrence of delimiter. It returns the part before it and
    /// leaves the part after it in instr. Without a delimiter it returns all of instr and sets
    /// instr to empty. Called in a loop while the delimiter remains, it leaves only the last
    /// segment. For example, "a.b.css" gives "b.css" and then "css". Only one character after the
    /// match is skipped, so the delimiter is assumed to be one character long.
    /// </summary>
    public static String FetchToken(ref String instr, String delimiter)
    {
      string result = String.Empty;

      int nextPos = instr.IndexOf(delimiter, StringComparison.Ordinal);
      if (nextPos < 0)
      {
        result = instr;
        instr = String.Empty;
      }
      else
      {
        result = instr.Substring(0, nextPos);
        String rest = instr.Substring(nextPos + 1);
        instr = rest;
      }

      return result;
    } // end fetchToken

    private void buttonOpenL_Click(object sender, EventArgs e)
    {
      OpenEPUB(m_FilenameL);
    }

    private void buttonOpenR_Click(object sender, EventArgs e)
    {
      OpenEPUB(m_FilenameR);
    }

    /// <summary>
    /// Hands the path to Process.Start, which opens it with the application associated with it by
    /// the shell. Failures are shown in a message box rather than thrown.
    /// </summary>
    private void OpenEPUB(string f)
    {
      try
      {
        Process.Start(f);
      }
      catch (Exception exception)
      {
        MessageBox.Show(exception.Message);
      }
    }

    /// <summary>
    /// Walks the digits from right to left and puts a dot before each completed group of three when
    /// more digits remain. Tracing 1500678: "678", then ".678", then "500.678", then "1.500.678".
    /// Zero gives "0".
    /// </summary>
    public static string GMK(long nr)
    // convert 1500678 => "1.500.678"
    {
      string ltext = nr.ToString();
      String result = "";

      int l = 0;
      while (ltext.Length > 0)
      {
        result = ltext.Substring(ltext.Length - 1, 1) + result;
        ltext = ltext.Substring(0, ltext.Length - 1);
        l++;
        if (l >= 3 && ltext.Length > 0)
        {
          l = 0;
          result = "." + result;
        }
      }

      return result;
    } // end GMK

    /// <summary>
    /// Unlike GetTextData, this lookup and IsUnique below match names case-sensitively. They return
    /// "" and false respectively when nothing matches.
    /// </summary>
    private string GetSizeString(ref List<ZipFileData> zData, string filename)
    {
      foreach (ZipFileData data in zData)
      {
        if (data.Filename == filename)
        {
          return GMK(data.FileSize);
        }
      }
      return "";
    } // end GetSizeString

    private bool IsUnique(ref List<ZipFileData> zData, string filename)
    {
      foreach (ZipFileData data in zData)
      {
        if (data.Filename == filename)
        {
          return data.IsUnique;
        }
      }
      return false;
    } // end IsUnique

    /// <summary>
    /// Decides on a message or a rendered diff and writes it into a fresh browser document. If
    /// either name is a picture, only the message is shown. Missing or empty text on either side
    /// gives "Can not diff...". Equal text is reported as identical. Copies stripped of CR, LF,
    /// space and tab are compared to detect differences that are whitespace only. Otherwise the top
    /// pane shrinks to 75 pixels and diff_match_patch builds HTML.
    /// </summary>
    private void DiffFiles(string l, string r)
    {
      Cursor = Cursors.WaitCursor;
      string result = "";

      if (IsPicture(l) || IsPicture(r))
      {
        result = "Can not diff pictures...";
      }
      else
      {
        string lText = GetTextData(l, ref m_ZipFileDataLeft);
        string rText = GetTextData(r, ref m_ZipFileDataRight);

        string csLtext = lText.Replace("\r", "");
        csLtext = csLtext.Replace("\n", "");
        csLtext = csLtext.Replace(" ", "");
        csLtext = csLtext.Replace("\t", "");
        string csRtext = rText.Replace("\r", "");
        csRtext = csRtext.Replace("\n", "");
        csRtext = csRtext.Replace(" ", "");
        csRtext = csRtext.Replace("\t", "");

        if (lText.Length <= 0 || rText.Length <= 0)
        {
          result = "Can not diff...";
        }
        else
        {
          if (lText == rText)
          {
            result = "Files are identical!";
          }
          else
          if (csLtext == csRtext)
          {
            result = "Difference in Whitespaces only";
          }
          else
          {
            // move diff browser up
            if (splitContainerV.SplitterDistance > 75)
              m_OldSplitterDistance = splitContainerV.SplitterDistance;
            splitContainerV.SplitterDistance = 75;

            // use diff_match_patch
            DiffMatchPatch.diff_match_patch diffObj = new DiffMatchPatch.diff_match_patch();
            // Diff_Timeout limits diff_main to 3 seconds; past that, diff_main returns a coarser
            // but still valid diff.
            diffObj.Diff_Timeout = 3.0f;
            diffObj.Diff_EditCost = 4;
            List<DiffMatchPatch.Diff> diffs = diffObj.diff_main(lText, rText);
            diffObj.diff_cleanupSemantic(diffs);
            result = diffObj.diff_prettyHtml(diffs);
            // diff_prettyHtml marks each newline with a pilcrow entity before its <br>; removing
            // the entity keeps the line breaks without the symbol.
            result = result.Replace("&para;", "");

            DiffBrowser.DocumentText = result;
          }
        }
      }
      // Each outcome, message or diff HTML, ends up written into a newly opened blank document.
      DiffBrowser.Navigate("about:blank");
      DiffBrowser.Document.OpenNew(false);
      DiffBrowser.Document.Write(result);
      DiffBrowser.Refresh();
      Cursor = Cursors.Default;
    } // end DiffFiles

    private void listRight_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (listRight.SelectedItems.Count > 0)
      {
        labelInfoR2.Text = GetSizeString(ref m_ZipFileDataRight, listRight.SelectedItems[0].Text) + " / "
                           + GMK(m_FileSizeR) + " (" + listRight.SelectedItems[0].Text + ")";
        m_SelectedR = listRight.SelectedItems[0].Text;
      }
    }

    private void listLeft_SelectedIndexChanged(object sender, EventArgs e)
    {
      if (listLeft.SelectedItems.Count > 0)
      {
        labelInfoL2.Text = GetSizeString(ref m_ZipFileDataLeft, listLeft.SelectedItems[0].Text) + " / "
                           + GMK(m_FileSizeL) + " (" + listLeft.SelectedItems[0].Text + ")";
        m_SelectedL = listLeft.SelectedItems[0].Text;
      }
    }

    /// <summary>
    /// Double-clicking a text-type name that exists on both sides diffs it against the same name on
    /// the right, and the lookup there ignores case. A text-type name present on one side only does
    /// nothing. Any other type is shown on its own.
    /// </summary>
    private void listLeft_MouseDoubleClick(object sender, MouseEventArgs e)
{
  if (listLeft.SelectedItems.Count > 0)
  {
    if (IsASCII(listLeft.SelectedItems[0].Text))
    {
      if (!IsUnique(ref m_ZipFileDataLeft, listLeft.SelectedItems[0].Text))
      {
                            DiffFiles(listLeft.SelectedItems[0].Text, listLeft.SelectedItems[0].Text);
                            return;
      }
    }
    else
    {
      ShowL(listLeft.SelectedItems[0].Text);
    }
  }
}

    private void buttonDiff_Click(object sender, EventArgs e)
    {
      // If nothing has been selected on a side, its name is "" and GetTextData returns "", so the
      // browser shows "Can not diff...".
      DiffFiles(m_SelectedL, m_SelectedR);
    }

private void listRight_MouseDoubleClick(object sender, MouseEventArgs e)
{
  if (listRight.SelectedItems.Count > 0)
  {
          if (IsASCII(listRight.SelectedItems[0].Text))
    {
      if (!IsUnique(ref m_ZipFileDataRight, listRight.SelectedItems[0].Text))
      {
                      DiffFiles(listRight.SelectedItems[0].Text, listRight.SelectedItems[0].Text);
                      return;
      }
    }
    else
    {
      ShowR(listRight.SelectedItems[0].Text);
    }
  }
}

    private void buttonShowL_Click(object sender, EventArgs e)
    {
      ShowL(m_SelectedL);
    }

    /// <summary>
    /// Pictures open in the overlay picture box on that side. Anything else is passed as decoded
    /// text to a modal Form2, which is disposed after it closes.
    /// </summary>
    private void ShowL(String f)
    {
      if (IsPicture(f))
      {
        ShowImage(ref m_ZipFileDataLeft, ref pictureBoxLeft, f, -1, -1);
      }
      else
      {
        Form2 dlg = new Form2();
        dlg.m_Text = GetTextData(f, ref m_ZipFileDataLeft);
        dlg.m_FileName = f;
        dlg.ShowDialog();
        dlg.Dispose();
      }
    }

    private void buttonShowR_Click(object sender, EventArgs e)
    {
      ShowR(m_SelectedR);
    }

    private void ShowR(string f)
    {
      if (IsPicture(f))
      {
        ShowImage(ref m_ZipFileDataRight, ref pictureBoxRight, f, -1, -1);
      }
      else
      {
        Form2 dlg = new Form2();
        dlg.m_Text = GetTextData(f, ref m_ZipFileDataRight);
        dlg.m_FileName = f;
        dlg.ShowDialog();
        dlg.Dispose();
      }
    }

    /// <summary>
    /// The Width and Height arguments are not read here. The match needs the exact, case-sensitive
    /// name and a picture extension. The entry's MemoryStream stays in the list, which keeps it
    /// alive for the image as Image.FromStream requires. The previous image is disposed before it
    /// is replaced.
    /// </summary>
    private void ShowImage(ref List<ZipFileData> zData, ref PictureBoxExtended zBox, string imagename, int Width,
      int Height)
    {
      Image image;
      foreach (ZipFileData data in zData)
      {
        if (data.Filename == imagename && IsPicture(data.Filename))
        {
          data.Data.Position = 0;
          image = Image.FromStream(data.Data);
          if (zBox.Image != null)
            zBox.Image.Dispose();
          zBox.Image = image;
          PicBox_Resize(ref zBox);
          zBox.Visible = true;
        }
      }
    } // end ShowImage

    /// <summary>
    /// Zooms the image down to fit when it is at least as wide or tall as the box; otherwise it
    /// shows the image centred at its own size. When the box has no image yet, reading Image.Size
    /// throws, and the catch ignores it.
    /// </summary>
    private void PicBox_Resize(ref PictureBoxExtended zBox)
    {
      try
      {
        Size pic = zBox.Image.Size;
        Size box = zBox.Size;
        if (pic.Width >= box.Width || pic.Height >= box.Height)
        {
          zBox.SizeMode = PictureBoxSizeMode.Zoom;
        }
        else
        {
          zBox.SizeMode = PictureBoxSizeMode.CenterImage;
        }
      }
      catch (Exception)
      {
      }
    } // end PicBox_Resize

    private void pictureBoxLeft_Resize(object sender, EventArgs e)
    {
      PicBox_Resize(ref pictureBoxLeft);
    }

    private void pictureBoxRight_Resize(object sender, EventArgs e)
    {
      PicBox_Resize(ref pictureBoxRight);
    }

    /// <summary>
    /// Hiding the overlay reveals the list docked underneath it in the same panel.
    /// </summary>
    private void pictureBoxRight_Click(object sender, EventArgs e)
    {
      pictureBoxRight.Visible = false;
    }

    private void pictureBoxLeft_Click(object sender, EventArgs e)
    {
      pictureBoxLeft.Visible = false;
    }

    /// <summary>
    /// The document is there only once it has loaded: each one gets the right-click toggle, once.
    /// </summary>
    private void DiffBrowser_DocumentCompleted(object sender, WebBrowserDocumentCompletedEventArgs e)
    {
      DiffBrowser.Document.MouseDown -= new HtmlElementEventHandler(this.DiffBrowser_Document_MouseDown);
      DiffBrowser.Document.MouseDown += new HtmlElementEventHandler(this.DiffBrowser_Document_MouseDown);
    }

    /// <summary>
    /// A right mouse button press toggles the top pane between 75 pixels and the last remembered
    /// distance. A left press is ignored.
    /// </summary>
    private void DiffBrowser_Document_MouseDown(object sender, HtmlElementEventArgs e)
    {
      if (e.MouseButtonsPressed == MouseButtons.Right)
      {
        // toggle bottom pane 
        if (splitContainerV.SplitterDistance > 75)
        {
          m_OldSplitterDistance = splitContainerV.SplitterDistance;
          splitContainerV.SplitterDistance = 75;
        }
        else
        {
          splitContainerV.SplitterDistance = m_OldSplitterDistance;
        }
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && components != null)
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. splitContainerV is split horizontally, with both lists on top and the diff
    /// browser below. Each picture box is added to its panel before the list it covers, so it sits
    /// in front when visible, and starts hidden. The DocumentCompleted handler is wired before
    /// DocumentText is assigned, so the first document also gets the right-click handler.
    /// </summary>
    private void InitializeComponent()
    {
      this.splitContainerV = new System.Windows.Forms.SplitContainer();
      this.splitContainerH = new System.Windows.Forms.SplitContainer();
      this.pictureBoxLeft = new External.controls.PictureBoxExtended();
      this.listLeft = new System.Windows.Forms.ListView();
      this.columnHeader1 = new System.Windows.Forms.ColumnHeader();
      this.pictureBoxRight = new External.controls.PictureBoxExtended();
      this.listRight = new System.Windows.Forms.ListView();
      this.columnHeader2 = new System.Windows.Forms.ColumnHeader();
      this.DiffBrowser = new System.Windows.Forms.WebBrowser();
      this.buttonOpenL = new System.Windows.Forms.Button();
      this.buttonOpenR = new System.Windows.Forms.Button();
      this.labelInfoL1 = new System.Windows.Forms.Label();
      this.labelInfoL2 = new System.Windows.Forms.Label();
      this.labelInfoR2 = new System.Windows.Forms.Label();
      this.labelInfoR1 = new System.Windows.Forms.Label();
      this.buttonDiff = new System.Windows.Forms.Button();
      this.buttonShowL = new System.Windows.Forms.Button();
      this.buttonShowR = new System.Windows.Forms.Button();
      this.splitContainerV.Panel1.SuspendLayout();
      this.splitContainerV.Panel2.SuspendLayout();
      this.splitContainerV.SuspendLayout();
      this.splitContainerH.Panel1.SuspendLayout();
      this.splitContainerH.Panel2.SuspendLayout();
      this.splitContainerH.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeft)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRight)).BeginInit();
      this.SuspendLayout();
      // 
      // splitContainerV
      // 
      this.splitContainerV.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.splitContainerV.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      this.splitContainerV.Location = new System.Drawing.Point(1, 82);
      this.splitContainerV.Name = "splitContainerV";
      this.splitContainerV.Orientation = System.Windows.Forms.Orientation.Horizontal;
      // 
      // splitContainerV.Panel1
      // 
      this.splitContainerV.Panel1.Controls.Add(this.splitContainerH);
      // 
      // splitContainerV.Panel2
      // 
      this.splitContainerV.Panel2.Controls.Add(this.DiffBrowser);
      this.splitContainerV.Size = new System.Drawing.Size(858, 606);
      this.splitContainerV.SplitterDistance = 477;
      this.splitContainerV.TabIndex = 1;
      this.splitContainerV.TabStop = false;
      // 
      // splitContainerH
      // 
      this.splitContainerH.Dock = System.Windows.Forms.DockStyle.Fill;
      this.splitContainerH.Location = new System.Drawing.Point(0, 0);
      this.splitContainerH.Name = "splitContainerH";
      // 
      // splitContainerH.Panel1
      // 
      this.splitContainerH.Panel1.Controls.Add(this.pictureBoxLeft);
      this.splitContainerH.Panel1.Controls.Add(this.listLeft);
      // 
      // splitContainerH.Panel2
      // 
      this.splitContainerH.Panel2.Controls.Add(this.pictureBoxRight);
      this.splitContainerH.Panel2.Controls.Add(this.listRight);
      this.splitContainerH.Size = new System.Drawing.Size(856, 475);
      this.splitContainerH.SplitterDistance = 425;
      this.splitContainerH.TabIndex = 0;
      this.splitContainerH.TabStop = false;
      // 
      // pictureBoxLeft
      // 
      this.pictureBoxLeft.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBoxLeft.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pictureBoxLeft.Location = new System.Drawing.Point(3, 1);
      this.pictureBoxLeft.Name = "pictureBoxLeft";
      this.pictureBoxLeft.Size = new System.Drawing.Size(419, 473);
      this.pictureBoxLeft.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      this.pictureBoxLeft.TabIndex = 49;
      this.pictureBoxLeft.TabStop = false;
      this.pictureBoxLeft.Visible = false;
      this.pictureBoxLeft.Click += new System.EventHandler(this.pictureBoxLeft_Click);
      this.pictureBoxLeft.Resize += new System.EventHandler(this.pictureBoxLeft_Resize);
      // 
      // listLeft
      // 
      this.listLeft.BackColor = System.Drawing.Color.Gainsboro;
      this.listLeft.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
      this.listLeft.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listLeft.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.listLeft.LabelEdit = true;
      this.listLeft.Location = new System.Drawing.Point(0, 0);
      this.listLeft.Name = "listLeft";
      this.listLeft.ShowGroups = false;
      this.listLeft.Size = new System.Drawing.Size(425, 475);
      this.listLeft.TabIndex = 11;
      this.listLeft.UseCompatibleStateImageBehavior = false;
      this.listLeft.View = System.Windows.Forms.View.Details;
      this.listLeft.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listLeft_MouseDoubleClick);
      this.listLeft.SelectedIndexChanged += new System.EventHandler(this.listLeft_SelectedIndexChanged);
      // 
      // columnHeader1
      // 
      this.columnHeader1.Width = 600;
      // 
      // pictureBoxRight
      // 
      this.pictureBoxRight.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                  | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.pictureBoxRight.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
      this.pictureBoxRight.Location = new System.Drawing.Point(3, 1);
      this.pictureBoxRight.Name = "pictureBoxRight";
      this.pictureBoxRight.Size = new System.Drawing.Size(421, 473);
      this.pictureBoxRight.SizeMode = System.Windows.Forms.PictureBoxSizeMode.Zoom;
      this.pictureBoxRight.TabIndex = 50;
      this.pictureBoxRight.TabStop = false;
      this.pictureBoxRight.Visible = false;
      this.pictureBoxRight.Click += new System.EventHandler(this.pictureBoxRight_Click);
      this.pictureBoxRight.Resize += new System.EventHandler(this.pictureBoxRight_Resize);
      // 
      // listRight
      // 
      this.listRight.BackColor = System.Drawing.Color.Gainsboro;
      this.listRight.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader2});
      this.listRight.Dock = System.Windows.Forms.DockStyle.Fill;
      this.listRight.HeaderStyle = System.Windows.Forms.ColumnHeaderStyle.None;
      this.listRight.LabelEdit = true;
      this.listRight.Location = new System.Drawing.Point(0, 0);
      this.listRight.Name = "listRight";
      this.listRight.ShowGroups = false;
      this.listRight.Size = new System.Drawing.Size(427, 475);
      this.listRight.TabIndex = 11;
      this.listRight.UseCompatibleStateImageBehavior = false;
      this.listRight.View = System.Windows.Forms.View.Details;
      this.listRight.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.listRight_MouseDoubleClick);
      this.listRight.SelectedIndexChanged += new System.EventHandler(this.listRight_SelectedIndexChanged);
      // 
      // columnHeader2
      // 
      this.columnHeader2.Width = 600;
      // 
      // DiffBrowser
      // 
      this.DiffBrowser.AllowNavigation = false;
      this.DiffBrowser.AllowWebBrowserDrop = false;
      this.DiffBrowser.Dock = System.Windows.Forms.DockStyle.Fill;
      this.DiffBrowser.IsWebBrowserContextMenuEnabled = false;
      this.DiffBrowser.Location = new System.Drawing.Point(0, 0);
      this.DiffBrowser.MinimumSize = new System.Drawing.Size(20, 20);
      this.DiffBrowser.Name = "DiffBrowser";
      this.DiffBrowser.ScriptErrorsSuppressed = true;
      this.DiffBrowser.Size = new System.Drawing.Size(856, 123);
      this.DiffBrowser.TabIndex = 1;
      this.DiffBrowser.TabStop = false;
      this.DiffBrowser.DocumentCompleted += new WebBrowserDocumentCompletedEventHandler(this.DiffBrowser_DocumentCompleted);
      this.DiffBrowser.DocumentText = "<HTML><BODY></BODY></HTML>";
      // 
      // buttonOpenL
      // 
      this.buttonOpenL.Location = new System.Drawing.Point(1, 29);
      this.buttonOpenL.Name = "buttonOpenL";
      this.buttonOpenL.Size = new System.Drawing.Size(80, 27);
      this.buttonOpenL.TabIndex = 2;
      this.buttonOpenL.Text = "Open";
      this.buttonOpenL.UseVisualStyleBackColor = true;
      this.buttonOpenL.Click += new System.EventHandler(this.buttonOpenL_Click);
      // 
      // buttonOpenR
      // 
      this.buttonOpenR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonOpenR.Location = new System.Drawing.Point(779, 29);
      this.buttonOpenR.Name = "buttonOpenR";
      this.buttonOpenR.Size = new System.Drawing.Size(80, 27);
      this.buttonOpenR.TabIndex = 3;
      this.buttonOpenR.Text = "Open";
      this.buttonOpenR.UseVisualStyleBackColor = true;
      this.buttonOpenR.Click += new System.EventHandler(this.buttonOpenR_Click);
      // 
      // labelInfoL1
      // 
      this.labelInfoL1.Location = new System.Drawing.Point(-1, 5);
      this.labelInfoL1.Name = "labelInfoL1";
      this.labelInfoL1.Size = new System.Drawing.Size(425, 20);
      this.labelInfoL1.TabIndex = 4;
      this.labelInfoL1.Text = "label1";
      this.labelInfoL1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // labelInfoL2
      // 
      this.labelInfoL2.Location = new System.Drawing.Point(-1, 59);
      this.labelInfoL2.Name = "labelInfoL2";
      this.labelInfoL2.Size = new System.Drawing.Size(425, 20);
      this.labelInfoL2.TabIndex = 5;
      this.labelInfoL2.Text = "label1";
      this.labelInfoL2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // labelInfoR2
      // 
      this.labelInfoR2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.labelInfoR2.Location = new System.Drawing.Point(438, 59);
      this.labelInfoR2.Name = "labelInfoR2";
      this.labelInfoR2.Size = new System.Drawing.Size(421, 20);
      this.labelInfoR2.TabIndex = 7;
      this.labelInfoR2.Text = "label1";
      this.labelInfoR2.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // labelInfoR1
      // 
      this.labelInfoR1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.labelInfoR1.Location = new System.Drawing.Point(435, 5);
      this.labelInfoR1.Name = "labelInfoR1";
      this.labelInfoR1.Size = new System.Drawing.Size(424, 20);
      this.labelInfoR1.TabIndex = 6;
      this.labelInfoR1.Text = "label1";
      this.labelInfoR1.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
      // 
      // buttonDiff
      // 
      this.buttonDiff.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonDiff.Location = new System.Drawing.Point(323, 29);
      this.buttonDiff.Name = "buttonDiff";
      this.buttonDiff.Size = new System.Drawing.Size(215, 27);
      this.buttonDiff.TabIndex = 8;
      this.buttonDiff.Text = "Diff";
      this.buttonDiff.UseVisualStyleBackColor = true;
      this.buttonDiff.Click += new System.EventHandler(this.buttonDiff_Click);
      // 
      // buttonShowL
      // 
      this.buttonShowL.Location = new System.Drawing.Point(87, 29);
      this.buttonShowL.Name = "buttonShowL";
      this.buttonShowL.Size = new System.Drawing.Size(80, 27);
      this.buttonShowL.TabIndex = 9;
      this.buttonShowL.Text = "Show";
      this.buttonShowL.UseVisualStyleBackColor = true;
      this.buttonShowL.Click += new System.EventHandler(this.buttonShowL_Click);
      // 
      // buttonShowR
      // 
      this.buttonShowR.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
      this.buttonShowR.Location = new System.Drawing.Point(693, 29);
      this.buttonShowR.Name = "buttonShowR";
      this.buttonShowR.Size = new System.Drawing.Size(80, 27);
      this.buttonShowR.TabIndex = 10;
      this.buttonShowR.Text = "Show";
      this.buttonShowR.UseVisualStyleBackColor = true;
      this.buttonShowR.Click += new System.EventHandler(this.buttonShowR_Click);
      // 
      // FormDiffEpub
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.ClientSize = new System.Drawing.Size(861, 693);
      this.Controls.Add(this.buttonShowR);
      this.Controls.Add(this.buttonShowL);
      this.Controls.Add(this.buttonDiff);
      this.Controls.Add(this.labelInfoR2);
      this.Controls.Add(this.labelInfoR1);
      this.Controls.Add(this.labelInfoL2);
      this.Controls.Add(this.labelInfoL1);
      this.Controls.Add(this.buttonOpenR);
      this.Controls.Add(this.buttonOpenL);
      this.Controls.Add(this.splitContainerV);
      this.Name = "FormDiffEpub";
      this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
      this.Text = "EPUB Diff";
      this.Load += new System.EventHandler(this.FormDiffEpub_Load);
      this.splitContainerV.Panel1.ResumeLayout(false);
      this.splitContainerV.Panel2.ResumeLayout(false);
      this.splitContainerV.ResumeLayout(false);
      this.splitContainerH.Panel1.ResumeLayout(false);
      this.splitContainerH.Panel2.ResumeLayout(false);
      this.splitContainerH.ResumeLayout(false);
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxLeft)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.pictureBoxRight)).EndInit();
      this.ResumeLayout(false);

    }

    #region Nested type: ZipFileData

    /// <summary>
    /// A value type, so any change to an element of a List&lt;ZipFileData&gt; only takes effect
    /// when the changed copy is stored back at its index.
    /// </summary>
    private struct ZipFileData
    {
      public string Filename;
      public bool IsDir;
      public bool IsDeleted;
      /// <summary>
      /// The whole uncompressed content of the entry, or of the raw file in the single-entry
      /// fallback.
      /// </summary>
      public MemoryStream Data; //full data
      /// <summary>
      /// Uncompressed member size, or the raw file length in the single-entry fallback.
      /// </summary>
      public long FileSize;
      public bool IsIdentic;
      /// <summary>
      /// True until MarkIdenticFiles finds an entry with the same name, ignoring case, on the other
      /// side.
      /// </summary>
      public bool IsUnique;
    }

    #endregion
  }
}
