/*
 * Builds an EPUB 2 package from one HTML file and keeps every entry in memory in m_ZipFileData, in
 * the order it was added. HTML2EPUBConvert records the source folder and a time-based ID, then
 * queues mimetype and container.xml. ReadHTM then splits the body into book_N.htm parts and packs
 * the local images they reference. The manifest, spine, TOC and stylesheet are generated from that
 * list afterwards, so they must come after ReadHTM. CheckCorrectEPUB rewrites each .htm entry
 * through HTMLCorrectorClass, and SaveZip writes the list as an uncompressed zip.
 */
using Ionic.Zip;
using Ionic.Zlib;
using System;
using System.Collections.Generic;
using System.IO;

namespace EPUBOptimizer
{
 public class HTML2EPUBConverter
 {
  /// <summary>
  /// Being a struct, an entry read from the list is a copy, so changes take effect only when
  /// written back by index, which is why the add and check methods assign m_ZipFileData[i] again.
  /// </summary>
  private struct ZipFileData
  {

   public string Filename;
   public bool IsDir;
   /// <summary>
   /// Data files are listed in the manifest; those that are also not binary go into the spine and
   /// navMap as well.
   /// </summary>
   public bool IsDataFile;
   public bool IsBinaryFile;
   public MemoryStream Data;
   public long FileSize;
   /// <summary>
   /// Used as the manifest item id, the spine idref and the navPoint id, so it must be unique
   /// across entries.
   /// </summary>
   public string AssignedID;
  }

  /// <summary>
  /// Entries in the order they are zipped and listed; mimetype is always added first.
  /// </summary>
  private List<ZipFileData> m_ZipFileData = new List<ZipFileData>();
  /// <summary>
  /// Raw lines found between a style opening line and its closing line, each later rebuilt as a CSS
  /// rule.
  /// </summary>
  private List<string> m_Styles = new List<string>();
  private string m_UniqueID = "";
  /// <summary>
  /// Never reset, so even a replaced entry receives a new number.
  /// </summary>
  private int m_IDCounter = 0;
  /// <summary>
  /// Folder part of the input file, including its trailing separator, prefixed to image paths.
  /// </summary>
  private string m_Path = "";

  /// <summary>
  /// Adds a text entry, or replaces the first entry with the same case-sensitive filename while
  /// keeping its position. The writer is only flushed, not disposed, because disposing it would
  /// close the MemoryStream the entry keeps.
  /// </summary>
  private void AddTextFileToEPUB(String filename, string text, bool IsDataFile)
  {
   ZipFileData entry = new ZipFileData();
   int found = -1;
   for (int i=0; found < 0 && i< m_ZipFileData.Count; i++)
   {
    if (m_ZipFileData[i].Filename == filename)
    {
     entry = m_ZipFileData[i];
     found = i;
    }
   }
   entry.Filename = filename;
   entry.IsDir = false;
   entry.IsDataFile = IsDataFile;
   entry.IsBinaryFile = false;
   // A second write of the same name takes the next number, e.g. ID_7 becomes ID_9 if another
   // entry was added in between.
   m_IDCounter++;
   entry.AssignedID = "ID_" + m_IDCounter.ToString();

   entry.Data = new MemoryStream();
   StreamWriter sw = new StreamWriter(entry.Data);
   sw.Write(text);
   sw.Flush();
   entry.FileSize = entry.Data.Length;
   if (found >= 0)
    m_ZipFileData[found] = entry;
   else
    m_ZipFileData.Add(entry);
  }

  /// <summary>
  /// Same add-or-replace logic for a file read from disk, marked binary so it enters the manifest
  /// but not the spine or TOC.
  /// </summary>
  private void AddExternalFileToEPUB(String filename, string externalfile)
  {
   ZipFileData entry = new ZipFileData();
   int found = -1;
   for (int i = 0; found < 0 && i < m_ZipFileData.Count; i++)
   {
    if (m_ZipFileData[i].Filename == filename)
    {
     entry = m_ZipFileData[i];
     found = i;
    }
   }
   entry.Filename = filename;
   entry.IsDir = false;
   entry.IsDataFile = true;
   entry.IsBinaryFile = true;
   m_IDCounter++;
   entry.AssignedID = "ID_" + m_IDCounter.ToString();

   try
   {
    entry.Data = new MemoryStream(File.ReadAllBytes(externalfile));
   }
   catch (Exception ex)
   {
    Console.WriteLine(ex.Message);
    entry.Data = new MemoryStream();
    StreamWriter sw = new StreamWriter(entry.Data);
    sw.Write("Could not load file: " + ex.Message);
    sw.Flush();
   }
   entry.FileSize = entry.Data.Length;
   if (found >= 0)
    m_ZipFileData[found] = entry;
   else
    m_ZipFileData.Add(entry);
  }

  /// <summary>
  /// Writes all entries in list order with compression level None for every entry; mimetype ends up
  /// first because it was added first. Errors are shown in a message box, and the zip object is
  /// disposed in every case.
  /// </summary>
  private void SaveZip(string csZipFile)
  {
   ZipFile zip = new ZipFile();
   zip.CompressionLevel = Ionic.Zlib.CompressionLevel.None;
   if (csZipFile.ToLower().EndsWith(".epub"))
   {
    // For .epub targets, Windows-format timestamps are not written into the entries.
    zip.EmitTimesInWindowsFormatWhenSaving = false;
   }
   try
   {
    foreach (var item in m_ZipFileData)
    {
     // Writing left each stream at its end, so it is rewound before being handed to AddEntry.
     item.Data.Position = 0;
     if (item.Filename.ToLower() == "mimetype")
      zip.CompressionLevel = CompressionLevel.None;
     zip.AddEntry(item.Filename, item.Data);
    }
    zip.Save(csZipFile);
   }
   catch (Exception ex)
   {
    System.Windows.Forms.MessageBox.Show(ex.Message);
   }
   finally
   {
    zip.Dispose();
   }
  }

  /// <summary>
  /// Wraps text in double quotes without escaping, e.g. 1.0 becomes "1.0".
  /// </summary>
  private String Q(String intext)
  {
   return "\"" + intext + "\"";
  }

  /// <summary>
  /// Points readers to content.opf at the archive root.
  /// </summary>
  private String GetContainerXML()
  {
   String res = "<?xml version=";
   res += this.Q("1.0");
   res += "?>\r\n";
   res += "<container version=";
   res += this.Q("1.0");
   res += " xmlns=";
   res += this.Q("urn:oasis:names:tc:opendocument:xmlns:container");
   res += ">\r\n";
   res += "  <rootfiles>\r\n";
   res += "    <rootfile full-path=";
   res += this.Q("content.opf");
   res += " media-type=";
   res += this.Q("application/oebps-package+xml");
   res += "/>\r\n";
   res += "  </rootfiles>\r\n";
   res += "</container>\r\n";
   return res;
  }

  /// <summary>
  /// Returns a complete media-type attribute chosen by extension, or an empty string for any other
  /// extension, in which case the manifest item carries no media-type.
  /// </summary>
  private string GetMediaType(string filename)
  {
   // The loop ends only once no dot remains; the remainder is then matched case-insensitively.
   while (filename.Contains("."))
   {
    Form1.FetchToken(ref filename,".");
   }
   string res = "";
   string fname = filename.ToLower();
   if (fname == "jpeg")
    res = "media-type=\"image/jpeg\"";
   if (fname == "jpg")
    res = "media-type=\"image/jpeg\"";
   if (fname == "png")
    res = "media-type=\"image/png\"";
   if (fname == "gif")
    res = "media-type=\"image/gif\"";
   if (fname == "htm")
    res = "media-type=\"application/xhtml+xml\"";
   if (fname == "html")
    res = "media-type=\"application/xhtml+xml\"";

   return res;
  }

  /// <summary>
  /// Uses Form1.FetchToken with the delimiters {, }, ; and : to rebuild one stored style line as a
  /// selector line, one indented name: value; line per declaration, and a closing brace.
  /// </summary>
  private string GetStylesheetEntry_Font(string instring)
  {
   string res = "";
   instring = instring.Trim();
   string tok = Form1.FetchToken(ref instring, "{");
   tok = tok.Trim();
   res += tok + " {\r\n";
   tok = Form1.FetchToken(ref instring, "}");
   instring = tok;
   while (instring.Length > 0)
   {
    String att = Form1.FetchToken(ref instring, ";");
    tok = Form1.FetchToken(ref att, ":");
    res += "    " + tok + ": " + att + ";\r\n";
   }
   res += "  }\r\n";
   return res;
  }

  /// <summary>
  /// The title and the identifier both carry m_UniqueID and the language is fixed to de. The spine
  /// lists non-binary data entries in list order, which is the reading order of the book parts.
  /// </summary>
  private String GetContentOPF()
  {
   String res = "<?xml version=";
   res += this.Q("1.0");
   res += " encoding=";
   res += this.Q("UTF-8");
   res += "?>\r\n";

   res += "<package xmlns:xsi=";
   res += this.Q("http://www.w3.org/2001/XMLSchema-instance");
   res += " xmlns:dc=";
   res += this.Q("http://purl.org/dc/elements/1.1/");
   res += " xmlns:opf=";
   res += this.Q("http://www.idpf.org/2007/opf");
   res += " xmlns=";
   res += this.Q("http://www.idpf.org/2007/opf");
   res += " version=";
   res += this.Q("2.0");
   res += " unique-identifier=";
   res += this.Q("BookID");
   res += ">\r\n";
   res += "  <metadata>\r\n";
   res += "    <dc:language>de</dc:language>\r\n";
   res += "    <dc:title>" + this.m_UniqueID +  "</dc:title>\r\n";
   res += "    <dc:identifier id=";
   res += this.Q("BookID");
   res += ">" + this.m_UniqueID + "</dc:identifier>\r\n";
   res += "  </metadata>\r\n";
   res += "  <manifest>\r\n    <item id=";
   res += this.Q("ncx");
   res += " href=";
   res += this.Q("toc.ncx");
   res += " media-type=";
   res += this.Q("application/x-dtbncx+xml");
   res += " />\r\n";
   res += "    <item href=";
   res += this.Q("stylesheet.css");
   res += " id=";
   res += this.Q("css");
   res += " media-type=";
   res += this.Q("text/css");
   res += " />\r\n";

   foreach (var item in this.m_ZipFileData)
   {
    if (item.IsDataFile)
    {
     res += "    <item href=";
     // Each name is percent-encoded and encoded slashes are restored so subfolder paths remain
     // paths, e.g. img/a b.png becomes img/a%20b.png.
     res += this.Q(Uri.EscapeDataString(item.Filename).Replace("%2F", "/"));
     res += " id=";
     res += this.Q(item.AssignedID);
     res += " " + this.GetMediaType(item.Filename) + " />\r\n";
    }
   }
   res += "  </manifest>\r\n";

   res += "  <spine toc=";
   res += this.Q("ncx");
   res += ">\r\n";
   foreach (var item in this.m_ZipFileData)
   {
    if (item.IsDataFile && !item.IsBinaryFile)
    {
     res += "    <itemref idref=";
     res += this.Q(item.AssignedID);
     res += " />\r\n";
    }
   }
   res += "  </spine>\r\n";

   res += "</package>\r\n";
   return res;
  }

  /// <summary>
  /// Builds one navPoint for each spine document, and uses a 1-based counter for both playOrder and
  /// label, e.g. book_1.htm gets playOrder "1" and label 1.
  /// </summary>
  private string GetTOC()
  {
   String res = "<?xml version=";
   res += this.Q("1.0");
   res += " encoding=";
   res += this.Q("UTF-8");
   res += "?>\r\n";
   res += "<ncx xmlns=";
   res += this.Q("http://www.daisy.org/z3986/2005/ncx/");
   res += " version=";
   res += this.Q("2005-1");
   res += " xml:lang=";
   res += this.Q("de");
   res += ">\r\n";
   res += "  <head>\r\n";
   res += "    <meta name=";
   res += this.Q("dc:Title");
   res += " content=";
   res += this.Q("Buch");
   res += " />\r\n";
   res += "    <meta name=";
   res += this.Q("dtb:uid");
   res += " content=";
   res += this.Q(this.m_UniqueID);
   res += " />\r\n";
   res += "  </head>\r\n";
   res += "  <docTitle>\r\n";
   res += "    <text>Buch</text>\r\n";
   res += "  </docTitle>\r\n";
   res += "  <navMap>\r\n";

   int NrEntries = 0;
   foreach (var item in this.m_ZipFileData)
   {
    if (item.IsDataFile && !item.IsBinaryFile)
    {
     NrEntries++;
     res += "    <navPoint playOrder=";
     res += this.Q(NrEntries.ToString());
     res += " id=";
     res += this.Q(item.AssignedID);
     res += ">\r\n";
     res += "      <navLabel>\r\n";
     res += "        <text>" + NrEntries.ToString() + "</text>\r\n";
     res += "      </navLabel>\r\n";
     res += "      <content src=";
     res += this.Q(Uri.EscapeDataString(item.Filename));
     res += " />\r\n";
     res += "    </navPoint>\r\n";
    }
   }
   res += "  </navMap>\r\n";
   res += "</ncx>\r\n";
   return res;
  }

  /// <summary>
  /// XHTML prologue up to the closing head tag; callers append the body tag and the content.
  /// </summary>
  private String GetDataFileHeader()
  {
   String res = "<?xml version=";
   res += this.Q("1.0");
   res += " encoding=";
   res += this.Q("UTF-8");
   res += "?>\r\n";
   res += "<!DOCTYPE html PUBLIC ";
   res += this.Q("-//W3C//DTD HTML 4.01 Transitional//EN");
   res += "\r\n";
   res += this.Q("http://www.w3.org/TR/xhtml11/DTD/xhtml11.dtd");
   res += ">\r\n";
   res += "<html xmlns=";
   res += this.Q("http://www.w3.org/1999/xhtml");
   res += ">\r\n";
   res += "<head>\r\n";
   res += "  <title>.</title>\r\n";
   res += "  <meta name=";
   res += this.Q("generator");
   res += " content=";
   res += this.Q("EPUBOptimizer");
   res += " />\r\n";
   res += "  <meta content=";
   res += this.Q("application/xhtml+xml; charset=utf-8");
   res += " http-equiv=";
   res += this.Q("Content-Type");
   res += " />\r\n";
   res += "  <link href=";
   res += this.Q("stylesheet.css");
   res += " type=";
   res += this.Q("text/css");
   res += " rel=";
   res += this.Q("stylesheet");
   res += " />\r\n";
   res += "  <style type=";
   res += this.Q("text/css");
   res += ">\r\n";
   res += "    @page { margin-bottom: 5.000000pt; margin-top: 5.000000pt; margin-left: 2.000000pt; margin-right: 2.000000pt;}\r\n";
   res += "  </style>\r\n";
   res += "</head>\r\n";
   return res;
  }

  /// <summary>
  /// Used only when no stylesheet text is passed in; starts with a namespace rule and appends one
  /// rebuilt rule per collected style line.
  /// </summary>
  private string GetStylesheetCSS()
  {
   String res = "@namespace h ";
   res += this.Q("http://www.w3.org/1999/xhtml");
   res += ";\r\n";

   foreach (var item in this.m_Styles)
   {
    res += this.GetStylesheetEntry_Font(item);
   }
   return res;
  }

  /// <summary>
  /// Local time formatted by the current culture, so the ID changes from run to run and its format
  /// depends on machine settings.
  /// </summary>
  private string GetUniqueID()
  {
   return DateTime.Now.ToString();
  }

  /// <summary>
  /// Reads the HTML line by line and trims lines outside the body. From the body line onward,
  /// content accumulates in datafileseed behind GetDataFileHeader and is cut into book_N.htm parts
  /// at size thresholds. Each new part repeats the original body tag. Style lines and image
  /// references are checked on every line, inside the body or not.
  /// </summary>
  private void ReadHTM(string filename)
  {
   String datafileseed = "";
   bool InBody = false; // are we inside the body area?
   bool InStyle = false;
   String tmp = "";
   String tmp2 = "";
   String bodytag = "";
   int BookFileNr = 0;
   String lastline = "";
   String prevline = "";
   string NewFileEndtag = "\r\n</body>\r\n</html>";
   using (StreamReader sr = new StreamReader(filename))
   {
    while (!sr.EndOfStream)
    {
     String line = sr.ReadLine();
     if (!InBody)
      line = line.Trim();
     tmp = "<BODY";
     // When the body tag appears mid-line, everything before it is dropped so the checks below see
     // the tag at position 0.
     if (line.ToUpper().Contains(tmp) && !line.ToUpper().StartsWith(tmp))
     {
      int bodypos = line.ToUpper().IndexOf(tmp);
      if (bodypos >= 0)
       line = line.Substring(bodypos);
     }
     // The length test is strict, so a line that is exactly <body does not match; a match discards
     // anything accumulated so far and starts a fresh header.
     if (line.Length > tmp.Length && (line.Substring(0, tmp.Length).ToUpper() == tmp))
     {
      // Replace is case-sensitive, so only the exact uppercase form is lowered; <Body stays as
      // written.
      line = line.Replace("<BODY", "<body");
      bodytag = line; // try to reuse the bodyblock for later generated multiple files
      datafileseed = GetDataFileHeader();
      InBody = true;
     }
     tmp = "</BODY>";
     // The lowered closing tags are appended here, and InBody is cleared before the body block
     // below runs, so this line is not added twice and later lines are ignored.
     if (line.Length >= tmp.Length && (line.Substring(0, tmp.Length).ToUpper() == tmp))
     {
      datafileseed += "\r\n" + line.ToLower() + "\r\n</html>";
      InBody = false;
     }

     tmp = "</STYLE>";
     // The closing test runs before the add and the opening test after it, so only the lines
     // between the two tags are stored, not the tag lines themselves.
     if (line.Length >= tmp.Length && (line.Substring(0, tmp.Length).ToUpper() == tmp))
     {
      InStyle = false;
     }
     if (InStyle)
     {
      this.m_Styles.Add(line);
     }
     tmp = "<STYLE";
     if (line.Length > tmp.Length && (line.Substring(0, tmp.Length).ToUpper() == tmp))
     {
      InStyle = true;
     }
     tmp = "<HR>"; // Ignore hard separators - not neccessary in an eBook
     if (line.Length >= tmp.Length)
     {
      if (line.Substring(0, tmp.Length).ToUpper() == tmp)
      {
      }
     }

     tmp = "<IMG";  // Add images to the Zip Archive
     if (line.ToUpper().Contains(tmp))
     {
      line = line.Replace("<IMG ", "<img ");
      tmp2 = line; // no indexer or substring ... as the html can contain <br> before <img
      while (tmp2.ToUpper().Contains(tmp))
      {
       Form1.FetchToken(ref tmp2, " src=");
       if (tmp2.Length > 4)
       {
        tmp2 = tmp2.Substring(4);
        if (tmp2.Length > 1)
        {
         // The character right before the name is used as the closing delimiter, so single and
         // double quotes both work.
         string tmpfilenameq = tmp2.Substring(0, 1);
         tmp2 = tmp2.Substring(1);
         // now I reached the filename
         string tmpfilename = Form1.FetchToken(ref tmp2, tmpfilenameq);
         if (tmpfilename.Length > 0)
         {
          // The decoded src, e.g. a%20b.png as a b.png, becomes the entry name relative to the
          // HTML file's folder.
          tmpfilename = Uri.UnescapeDataString(tmpfilename);
          try
          {
           // Only existing files that resolve inside the source folder are packed; path exceptions
           // are caught so one bad reference does not stop the conversion.
           if (this.IsInsideBasePath(tmpfilename) && System.IO.File.Exists(this.m_Path + tmpfilename))
           {
            this.AddExternalFileToEPUB(tmpfilename, this.m_Path + tmpfilename);
           }
          }
          catch (Exception)
          {
          }
         }
        }
       }
      }
     }

     if (InBody)
     {
      bool NeedNewFile = false;
      // Splits before this line: the finished part gets the end tags, and the new part starts with
      // header, body tag, a line break and this line.
      if (StringStartsWith(line, "<span ") && (datafileseed.Length > 60000))
       NeedNewFile = true;
      else
       if (StringStartsWith(line, "<p ") && (datafileseed.Length > 80000))
        NeedNewFile = true;

      if (NeedNewFile)
      {
       BookFileNr += 1;
       String newfilename = "book_" + BookFileNr.ToString() + ".htm";
       datafileseed += NewFileEndtag;
       AddTextFileToEPUB(newfilename, datafileseed, true);
       datafileseed = GetDataFileHeader();
       datafileseed += "\r\n" + bodytag + "\r\n<br/>" + line + "\r\n";
      }
      else
      {
       bool NeedNewFile2 = false;
       // A closing span line past 60000 characters closes the span in the current part and moves
       // the rest of the line to the next part.
       if ((StringStartsWith(line, "</span>")) && (datafileseed.Length > 60000))
        NeedNewFile2 = true;
       if (!NeedNewFile2)
       {
        // A line equal to both previously kept lines is dropped, so a run of repeats keeps two
        // copies; empty lines are never added and leave lastline unchanged.
        if ((line == lastline) && (line == prevline))
         line = "";
        if (line.Length > 0)
        {
         // assign data to the current output text - most data should be here and not in the if above
         // to reduce nested loops
         datafileseed += line + "\r\n";
         prevline = lastline;
         lastline = line;
         // Past 100000 characters, the part is closed only after a line that ends a paragraph, so
         // no paragraph is cut in half.
         if (datafileseed.Length > 100000)
         {
          NeedNewFile2 = false;
          if (StringEndsWith(line, "<p/>"))
           NeedNewFile2 = true;
          if (StringEndsWith(line, "</p>"))
           NeedNewFile2 = true;
          if (StringEndsWith(line, "<p/>" + Constants.NBSPString))
           NeedNewFile2 = true;
          if (StringEndsWith(line, "<p/>&nbsp;")) // This last one is likely to appear
           NeedNewFile2 = true;
          if (!NeedNewFile2 && (line.Contains("<") && (line.Contains(">"))))
          {
           // maybe the special rule - check descent
           String tokenline = line;
           // Reduces tokenline at each < until none remains, then tests whether the rest is a
           // self-closed p tag with attributes, optionally followed by a non-breaking space.
           while (tokenline.Contains("<"))
           {
            Form1.FetchToken(ref tokenline, "<");
           }
           if (tokenline.StartsWith("p "))
           {
            if (tokenline.EndsWith("/>"))
             NeedNewFile2 = true;
            if (tokenline.EndsWith("/>" + Constants.NBSPString))
             NeedNewFile2 = true;
            if (tokenline.EndsWith("/>&nbsp;")) // This last one is likely to appear
             NeedNewFile2 = true;
           }
          }
          if (NeedNewFile2)
          {
           BookFileNr += 1;
           String newfilename = "book_" + BookFileNr.ToString() + ".htm";
           datafileseed += NewFileEndtag;
           AddTextFileToEPUB(newfilename, datafileseed, true);
           datafileseed = GetDataFileHeader();
           datafileseed = datafileseed + "\r\n" + bodytag + "\r\n<p/>\r\n";
          }
         }
        }
       }
       else
       {
        datafileseed += "</span>";
        // Removes exactly the seven characters of the closing span tag, which StringStartsWith
        // matched case-insensitively.
        line = line.Substring(7); // remove "</span>"
        BookFileNr += 1;
        String newfilename = "book_" + BookFileNr.ToString() + ".htm";
        datafileseed += NewFileEndtag;
        AddTextFileToEPUB(newfilename, datafileseed, true);
        datafileseed = GetDataFileHeader();
        datafileseed += "\r\n" + bodytag + "\r\n" + line + "\r\n";
       }
      }
     }
    }
    // The last part is added as is: it ends with the lowered closing tags if the source had them,
    // and with no end tags if the file ended inside the body.
    if (datafileseed.Length > 0)
    {
     BookFileNr += 1;
     String newfilename = "book_" + BookFileNr.ToString() + ".htm";
     AddTextFileToEPUB(newfilename, datafileseed, true);
    }
   }
  }

  /// <summary>
  /// Resolves both paths to absolute form, using the current directory when m_Path is empty. The
  /// trailing separator keeps a sibling such as book2 from matching the base book, and ../x.png
  /// resolves outside and returns false.
  /// </summary>
  private bool IsInsideBasePath(string relativefile)
  {
   string basepath = Path.GetFullPath(this.m_Path.Length > 0 ? this.m_Path : ".");
   if (!basepath.EndsWith(Path.DirectorySeparatorChar.ToString()))
    basepath += Path.DirectorySeparatorChar;
   string fullpath = Path.GetFullPath(this.m_Path + relativefile);
   return fullpath.StartsWith(basepath, StringComparison.OrdinalIgnoreCase);
  }

  /// <summary>
  /// Case-insensitive suffix test done by lowering both strings.
  /// </summary>
  public bool StringEndsWith(string check, string end)
  {
   check = check.ToLower();
   end = end.ToLower();
   if (check.Length >= end.Length && (check.Substring(check.Length - end.Length) == end))
    return true;
   return false;
  }

  /// <summary>
  /// Case-insensitive prefix test done by lowering both strings.
  /// </summary>
  public bool StringStartsWith(string check, string start)
  {
   check = check.ToLower();
   start = start.ToLower();
   if (check.Length >= start.Length && (check.Substring(0, start.Length) == start))
    return true;
   return false;
  }

  /// <summary>
  /// Slashes are turned into backslashes only for the search, and the loop runs until no separator
  /// remains. The remainder is returned as the name, or the original string minus that many
  /// trailing characters as the path.
  /// </summary>
  public String GetPathOrNameFromFile(String filename, bool path)
  {
   string filenameo = filename.Replace('/', '\\');
   while (filenameo.Contains("\\"))
   {
    Form1.FetchToken(ref filenameo, "\\");
   }
   if (!path)
    return filenameo;
   return filename.Substring(0, filename.Length - filenameo.Length);
  }
  /// <summary>
  /// The fields are not reset, so a second call on the same instance keeps the earlier entries and
  /// styles. A non-empty stylesheet argument is stored verbatim as the CSS. The output is the input
  /// path plus .epub, e.g. book.htm becomes book.htm.epub.
  /// </summary>
  public void HTML2EPUBConvert(string htmlfile, string stylesheet)
  {
   this.m_Path = this.GetPathOrNameFromFile(htmlfile, true);
   String tmpname = this.GetPathOrNameFromFile(htmlfile, false);
   m_UniqueID = GetUniqueID();

   AddTextFileToEPUB("mimetype", "application/epub+zip", false);
   AddTextFileToEPUB(@"META-INF\container.xml", GetContainerXML(), false);
   ReadHTM(htmlfile);
   AddTextFileToEPUB("content.opf", GetContentOPF(), false);
   AddTextFileToEPUB("toc.ncx",GetTOC(), false);
   if (stylesheet != "")
    AddTextFileToEPUB("stylesheet.css", stylesheet, false);
   else
    AddTextFileToEPUB("stylesheet.css", GetStylesheetCSS(), false);

   this.CheckCorrectEPUB();

   SaveZip(htmlfile + ".epub");
  }

  /// <summary>
  /// Only entries whose names end in .htm (case-sensitive) are processed, which are the book parts.
  /// The first round's output feeds the second, and only the second round's CorrectCount and
  /// Perfect values reach the totals. A message box appears when any counted call reports an
  /// imperfect result or corrections were made.
  /// </summary>
  public void CheckCorrectEPUB()
  {
   int TotalCorrectedCount = 0;
   bool IsPerfectBook = true;
   for (int i = 0; i < this.m_ZipFileData.Count; i++)
   {
    if (this.m_ZipFileData[i].Filename.EndsWith(".htm"))
    {
     this.m_ZipFileData[i].Data.Position = 0;
     StreamReader sr = new StreamReader(m_ZipFileData[i].Data);
     String intext = sr.ReadToEnd();
     HTMLCorrectorClass hC = new HTMLCorrectorClass();
     int CorrectCount = 0;
     bool Perfect = false;
     // Step 1 - remove wrong paragrag endings
     String repairtext = hC.Korrektur(intext, ref CorrectCount, ref Perfect);
     repairtext = hC.PReplacer(repairtext, ref CorrectCount, ref Perfect);
     intext = hC.CloseTags(repairtext, ref CorrectCount, ref Perfect);
     // second run
     repairtext = hC.Korrektur(intext, ref CorrectCount, ref Perfect);
     TotalCorrectedCount += CorrectCount;
     if (!Perfect)
      IsPerfectBook = false;
     repairtext = hC.PReplacer(repairtext, ref CorrectCount, ref Perfect);
     TotalCorrectedCount += CorrectCount;
     if (!Perfect)
      IsPerfectBook = false;
     // just to be sure, do the run for nested tags once more
     intext = hC.CloseTags(repairtext, ref CorrectCount, ref Perfect);
     TotalCorrectedCount += CorrectCount;
     if (!Perfect)
      IsPerfectBook = false;

     m_ZipFileData[i].Data.Position = 0;
     // The corrected text replaces the stream in a struct copy, which must be written back by
     // index to take effect.
     ZipFileData TempData = m_ZipFileData[i];
     TempData.Data = new MemoryStream();
     StreamWriter sw = new StreamWriter(TempData.Data);
     sw.Write(intext);
     sw.Flush();
     TempData.FileSize = TempData.Data.Length;
     TempData.Data.Position = 0; // Make sure there that we point back to the start of the data to save
     this.m_ZipFileData[i] = TempData;
    }
   }
   // If no perfect book is generated - show an alert - it likely means there are broken files
   if ((!IsPerfectBook) || (TotalCorrectedCount > 0))
   {
    String msgt = String.Format("The EPUB does not look standard compliant!\n" +
     "Correction ended up with {0} changes!", TotalCorrectedCount);
    System.Windows.Forms.MessageBox.Show(msgt);
   }
  }

 }
}
