/*
 * Describes one positioned text run or image on a numbered page, with font and layout flags.
 * CompareTo sorts items in reading order, and IsAnotherLine and TextEndsWithHyphen decide how
 * neighbouring items join.
 */
using System;

namespace EPUBOptimizer
{
 internal class PDFTextItem : IComparable
 {
  #region Variables
  public int PageNr = 0;
  public String Text = "";
  public String TextAdd = "";
  public int PosX = 0;
  public int PosXEnd = 0;
  public int PosY = 0;
  public int PosYEnd = 0;
  public int Width = 0;
  public int Height = 0;
  public bool IsValid = false;
  public String FontName = "";
  public bool FontItalic = false;
  public bool FontBold = false;
  public bool KeepLineStructure = false;
  public bool IsImage = false;
  public String ImageName = "";
  public String ImagePath = "";
  public bool IsLineStart = true;
  public bool IsCentered = false;
  public bool ForceNewLine = false;
  #endregion

  /// <summary>
  /// Orders by page, then Y, then X, so (page 1, y 100, x 50) sorts before (1, 100, 80), which
  /// sorts before (2, 0, 0); null or non-item arguments always rank below this item.
  /// </summary>
  public int CompareTo(object obj)
  {
   // A null value means that this object is greater.
   if (obj == null)
    return 1;
   if (!(obj is PDFTextItem))
    return 1;

   PDFTextItem item = (PDFTextItem)obj;

   int cres = PageNr.CompareTo(item.PageNr);
   if (cres != 0)
    return cres;

   cres = PosY.CompareTo(item.PosY);
   if (cres != 0)
    return cres;

   return PosX.CompareTo(item.PosX);
  }

  public bool IsAnotherLine(PDFTextItem item)
  {
   if (item == null)
    return true;
   if (item.PageNr != PageNr)
    return true;
   if (item.ForceNewLine)
    return true;
   if (PosY == item.PosY)
    return false;
   // A raised line such as a large first letter can share its line with smaller text: with PosY
   // 100, PosYEnd 160 and Height 60, an item to the right starting above Y 130 stays on the same
   // line unless it ends left of this item's end.
   if (PosY <= item.PosY && (PosYEnd - Height / 2) > item.PosY && PosX < item.PosX)
   {
    // 2nd and 3rd line are allowed to move partly into the first big character
    // but have to be at least half way below
    if (item.PosXEnd < PosXEnd && PosY != item.PosY)
     return true;
    return false;
   }
   return true;
  }

  /// <summary>
  /// True for a trailing hyphen not preceded by a space, e.g. Wort- is true, a - is false, and a
  /// lone hyphen is false because it is shorter than two characters.
  /// </summary>
  public bool TextEndsWithHyphen()
  {
   if (!IsValid)
    return false;
   String text = Text.Trim();
   if (text.Length < 2)
    return false;
   if (text.Substring(text.Length - 1) == "-" && !(text.Substring(text.Length - 2, 1) == " "))
    return true;
   return false;
  }
 }
}
