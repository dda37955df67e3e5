/*
 * Parses a markup string into a flat list of tag items, rewrites the text held in those items, and
 * writes the list back out as a string. Optimize passes the input through m_StringBuffer in
 * 5000-character chunks to BuildTagListRecursive, which records for each element its lead-in text,
 * opening tag, closing tag, trailing text and parent index. When tag optimizing is on, a first
 * loop merges adjacent identical sibling tags and can drop nested spans, reparsing until no merge
 * happens. A second pass then runs the enabled text fixes item by item before the string is
 * rebuilt. Each change is logged to m_Changes, and matching entries in m_NoChange suppress a
 * change.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace EPUBOptimizer
{
    /// <summary>
    /// Each public entry point resets m_StringBuffer and the tag list, so only the option flags,
    /// the replace strings and the three public lists carry over from one call to the next.
    /// </summary>
    public class TagOptimizer
    {
        /// <summary>
        /// Flat parse result in document order of opening tags; an item's ID equals its index,
        /// index 0 is the empty root with ParentID -1, and children point to their parent's index.
        /// </summary>
        private List<TagListItem> m_TagList = new List<TagListItem>();
        public List<String>       m_Changes = new List<String>();
        /// <summary>
        /// Change lines in the same format as m_Changes; a pending change that matches one of them
        /// is not applied.
        /// </summary>
        public List<String>       m_NoChange = new List<String>();
        /// <summary>
        /// Lower-case words gathered from all item text when dividers are optimized; it is only
        /// emptied by ClearChanges, so words from earlier files stay in it.
        /// </summary>
        public List<String> m_Dictionary = new List<String>();
        /// <summary>
        /// Start and end markers used by the parser to find tags and to build "&lt;/name&gt;" end
        /// tags.
        /// </summary>
        private String            m_TagindicatorStart = "<";
        private String            m_TagindicatorEnd = ">";

        private bool m_OptimizeTags;
        private bool m_OptimizeQuotes;
        private bool m_OptimizeDividers;
        private bool m_OptimizeFontfaces;
        private bool m_OptimizePages;
        private bool m_OptimizeSpaces;
        private bool m_GlobalReplace;
        private bool m_CheckLongWords;
        private bool m_GlobalReplaceEverywhere;
        private bool m_RemoveNestedTags; 

        /// <summary>
        /// Applied only to the lead-in and trailing text of items, never to tag text, and only when
        /// DoGlobalReplace is set.
        /// </summary>
        public String m_ReplaceFrom = "";
        public String m_ReplaceTo = "";
        /// <summary>
        /// Header line for the next change; AddToChanges writes it once and then empties it, so
        /// files without changes leave no header.
        /// </summary>
        private String m_InitText = "";

        /// <summary>
        /// Applied by Optimize to the raw input before parsing, so tags and attributes are replaced
        /// too.
        /// </summary>
        public String m_ReplaceFromEverywhere = "";
        public String m_ReplaceToEverywhere = "";
        
        /// <summary>
        /// Unparsed rest of the input; AddNextChunkFromBuffer takes chunks from its front while the
        /// parser needs more text.
        /// </summary>
        private String m_StringBuffer = "";
        /// <summary>
        /// First and last m_TagList index at which each ParentID occurs, filled by
        /// FillParentIDDictionaries so BuildStringFromTagList scans only that range.
        /// </summary>
        private Dictionary<int, int> m_DictParentStartIndex = new Dictionary<int,int>();
        private Dictionary<int, int> m_DictParentEndIndex = new Dictionary<int, int>();

        public bool DoOptimizeTags
        {
            get
            {
                return m_OptimizeTags;
            }
            set
            {
                m_OptimizeTags = value;
            }
        }
        public bool DoOptimizeQuotes
        {
            get
            {
                return m_OptimizeQuotes;
            }
            set
            {
                m_OptimizeQuotes = value;
            }
        }
        public bool DoOptimizeDividers
        {
            get
            {
                return m_OptimizeDividers;
            }
            set
            {
                m_OptimizeDividers = value;
            }
        }
        public bool DoOptimizeFontfaces
        {
            get
            {
                return m_OptimizeFontfaces;
            }
            set
            {
                m_OptimizeFontfaces = value;
            }
        }
        public bool DoOptimizePages
        {
            get
            {
                return m_OptimizePages;
            }
            set
            {
                m_OptimizePages = value;
            }
        }
        public bool DoOptimizeSpaces
        {
            get
            {
                return m_OptimizeSpaces;
            }
            set
            {
                m_OptimizeSpaces = value;
            }
        }
        public bool DoGlobalReplace
        {
            get
            {
                return m_GlobalReplace;
            }
            set
            {
                m_GlobalReplace = value;
            }
        }

        public bool DoCheckLongWords
        {
            get
            {
                return m_CheckLongWords;
            }
            set
            {
                m_CheckLongWords = value;
            }
        }

        public bool DoGlobalReplaceEverywhere
        {
            get
            {
                return m_GlobalReplaceEverywhere;
            }
            set
            {
                m_GlobalReplaceEverywhere = value;
            }
        }
        public bool RemoveNestedTags
        {
            get
            {
                return m_RemoveNestedTags;
            }
            set
            {
                m_RemoveNestedTags = value;
            }
        }


        /// <summary>
        /// Resets the change log, the exception list and the word dictionary.
        /// </summary>
        public void ClearChanges()
        {
            m_Changes.Clear();
            m_NoChange.Clear();
            m_Dictionary.Clear();
        }

        /// <summary>
        /// Removes every occurrence of each character in removechars and returns how many
        /// characters went, e.g. "a- b" with " -" becomes "ab" and returns 2.
        /// </summary>
        private int RemoveCharsFromString(ref String val, String removechars)
        {
            int OrigLength = val.Length;
            while (removechars.Length > 0)
            {
                String remchars = removechars.Substring(0, 1);
                removechars = removechars.Substring(1);
                val = val.Replace(remchars, "");
            }
            return OrigLength - val.Length;
        }


        /// <summary>
        /// Tests whether s1 contains s2, and on failure shortens s2 by one character at each end
        /// and retries, up to maxreduction tries: "abcdef" with 3 tries "abcdef", "bcde", then
        /// "cd". An s2 that becomes empty gives false.
        /// </summary>
        private bool VariableContains(String s1, String s2, int maxreduction)
        {
            while (maxreduction-- > 0)
            {
                if (s2.Length <= 0) return false;
                if (s1.Contains(s2))
                {
                    return true;
                }
                if (s2.Length > 2)
                    s2 = s2.Substring(1, s2.Length - 2);
                else
                    s2 = "";
            }
            return false;
        }

        /* Very simple test, only checks that there is a run of more than 25 characters before a space.
           This indicates one of
               - An unexpected structural problem of the source*
               - An extra broken answer
               - German or other languages
        */
        private bool HasLongWord(String text)
        {
            bool ret = false;

            int count = 0;
            for (int iii = 0; !ret && iii < text.Length; iii++)
            {
                // Only a space resets the run; tabs, line breaks and other characters all count
                // toward the 25.
                if (text.Substring(iii, 1) == " ")
                {
                    count = 0;
                }
                else
                {
                    count++;
                    if (count > 25)
                        ret = true;
                }
            }
            return ret;
        }

        /// <summary>
        /// Compares two change lines that SkipThisChange has already stripped of spaces and
        /// hyphens, where "'-&gt;'" has become "'&gt;'", hence the ":'" and "'&gt;'" delimiters.
        /// The change kinds before the colon must match exactly, while the old and the new text
        /// each need only a VariableContains match in either direction. Any exception while
        /// splitting gives false.
        /// </summary>
        private bool CompareFuzzy(String s1, String s2)
        {
            // Equal strings match without splitting.
            if (s1 == s2) return true;
            try
            {
                String tag1;
                String tag2;

                tag1 = Form1.FetchToken(ref s1, ":'");
                s1 = s1.Substring(1);
                String text1 = Form1.FetchToken(ref s1, "'>'");
                s1 = s1.Substring(2);
                if (s1.Length > 1 && s1.Substring(s1.Length - 1, 1) == "'")
                    s1 = s1.Substring(0, s1.Length - 1);

                tag2 = Form1.FetchToken(ref s2, ":'");
                s2 = s2.Substring(1);
                String text2 = Form1.FetchToken(ref s2, "'>'");
                s2 = s2.Substring(2);
                if (s2.Length > 1 && s2.Substring(s2.Length - 1, 1) == "'")
                    s2 = s2.Substring(0, s2.Length - 1);

                if (tag1 == tag2)
                {
                    if (VariableContains(s1, s2, 3) || VariableContains(s2, s1, 3))
                    {
                        if (VariableContains(text1, text2, 3) || VariableContains(text2, text1, 3))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }

        /// <summary>
        /// Decides whether a pending change line matches an entry in m_NoChange. Both sides lose
        /// the characters in removechars; with removechars empty the entries must match exactly,
        /// otherwise CompareFuzzy is used. Called with "" for page breaks and " -" for dividers.
        /// </summary>
        private bool SkipThisChange(String val, String removechars)
        {
            RemoveCharsFromString(ref val, removechars);
            bool fuzzy = false;
            // fuzzy is true for an empty removechars and then selects the exact comparison.
            if (removechars.Length == 0)
            {
                fuzzy = true;
            }
            foreach (String _noc in m_NoChange)
            {
                String noc = _noc;
                RemoveCharsFromString(ref noc, removechars);
                if (fuzzy == true)
                {
                    if (val == noc)
                        return true;
                    continue;
                }
                if (fuzzy == false)
                {
                    if (CompareFuzzy(val, noc))
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Writes the pending file header first, so a file's header appears only once and only if
        /// it has at least one change.
        /// </summary>
        private void AddToChanges(String add)
        {
            if (m_InitText.Length > 0)
            {
                m_Changes.Add(m_InitText);
                m_InitText = "";
            }
            m_Changes.Add(add);
        }


        /// <summary>
        /// Takes the last word of LeadIn (after its last space) and the first word of LeadOut (up
        /// to a space or period). If the two joined are in m_Dictionary, InDictionary is set and
        /// false is returned so the hyphen may go. Otherwise true, meaning keep the hyphen, is
        /// returned only for the four listed hyphenated words, e.g. "Make" and "up." give
        /// "Make-up".
        /// </summary>
        private bool CheckSpecialWords(String LeadIn, String LeadOut, ref bool InDictionary)
        {
            String wordIn = "";
            // Collects characters from the end backward until a space, giving the last word.
            while (LeadIn.Length > 0 && LeadIn.Substring(LeadIn.Length - 1, 1) != " ")
            {
                wordIn = LeadIn.Substring(LeadIn.Length - 1, 1) + wordIn;
                LeadIn = LeadIn.Substring(0, LeadIn.Length - 1);
            }
            LeadIn = wordIn;
            wordIn = "";
            while (LeadOut.Length > 0 && LeadOut.Substring(0, 1) != " " && LeadOut.Substring(0, 1) != ".")
            {
                wordIn += LeadOut.Substring(0, 1);
                LeadOut = LeadOut.Substring(1);
            }
            LeadOut = wordIn;
            // A joined word already seen in the text counts as proof that the hyphen only split
            // it.
            if (DictionaryContains(LeadIn + LeadOut))
            {
                InDictionary = true;
                return false;
            }
            wordIn = LeadIn + "-" + LeadOut;
            if (wordIn == "Make-up")
                return true;
            if (wordIn == "Know-how")
                return true;
            if (wordIn == "Bye-bye")
                return true;
            if (wordIn == "Pick-up")
                return true;
            return false;
        }


        /// <summary>
        /// Adds AddVal to the value under Key, or inserts Key with AddVal when it is not present
        /// yet.
        /// </summary>
        private void AddValToDictKey(ref Dictionary<String, int> dict, String Key, int AddVal)
        {
            int current = 0;
            if (dict.TryGetValue(Key, out current))
            {
                dict[Key] = current + AddVal;
                return;
            }
            dict.Add(Key, AddVal);
        }


        /// <summary>
        /// Parses instring and sums text lengths per "ft" class into fontdict. The current font is
        /// the last one met in list order, not scoped to the element, so it stays in force until
        /// another tag with class="ft…" appears. fontdict keeps its earlier counts, so repeated
        /// calls add up over several files.
        /// </summary>
        public void GetMainFont(ref Dictionary<String, int> fontdict, String instring)
        {
            m_StringBuffer = instring;
            instring = AddNextChunkFromBuffer();

            InitTagList();
            String CurrentFont = "";
            BuildTagListRecursive(ref instring, 0, "");

            // Walks items in list order without rebuilding, so ParentIDs are left untouched here.
            for (int iii=0; iii<m_TagList.Count; iii++)
            {
                // An item's lead-in text lies before its own tag and is therefore counted under
                // the font in force before that tag.
                if (CurrentFont.Length > 0)
                {
                    AddValToDictKey(ref fontdict, CurrentFont, m_TagList[iii].LeadIn.Length);
                }

                // The font name is "ft" plus the class text up to the closing quote.
                if (m_TagList[iii].TagIn.Contains("class=\"ft"))
                {
                    String tok1 = m_TagList[iii].TagIn;
                    String tok2 = Form1.FetchToken(ref tok1, "class=\"ft");
                    tok2 = tok1.Substring(8);
                    CurrentFont = "ft" + Form1.FetchToken(ref tok2, "\"");
                }

                if (CurrentFont.Length > 0)
                {
                    AddValToDictKey(ref fontdict, CurrentFont, m_TagList[iii].TagVal.Length);
                }
                   
            }
        }


        /// <summary>
        /// Runs the whole pipeline for one file and returns the rewritten text; the file name is
        /// used for the log header and for the "pdfconverter" early return.
        /// </summary>
        public String Optimize(String instring, String filename)
        { 
            m_InitText = "Processing: " + filename; 
            // Done on the raw string before any parsing, so it reaches markup as well as text.
            if (m_GlobalReplaceEverywhere)
            {
                instring = instring.Replace(m_ReplaceFromEverywhere, m_ReplaceToEverywhere);
            }

            if (m_OptimizeTags)
            {
                // Each pass parses from scratch because BuildStringFromTagList consumes the list
                // by setting ParentIDs to -1. The loop repeats while RemoveUselessTags reports a
                // merge, so runs of merged tags are settled before text fixes.
                bool rerun = true;
                while (rerun)
                {
                    m_StringBuffer = instring;
                    instring = AddNextChunkFromBuffer();
                    InitTagList();


                    BuildTagListRecursive(ref instring, 0, "");

                    // Must run before FillParentIDDictionaries, since nested-span removal changes
                    // ParentIDs that the dictionaries index.
                    rerun = RemoveUselessTags();

                    FillParentIDDictionaries();

                    instring = BuildStringFromTagList(0);
                }
                // The "pdfconverter" caller gets the tag cleanup only, without the text fixes.
                if (filename == "pdfconverter")
                    return instring;
            }


            // Second parse of the already cleaned string, this time for the per-item text fixes.
            m_StringBuffer = instring;
            instring = AddNextChunkFromBuffer();

            InitTagList();


            BuildTagListRecursive(ref instring, 0, "");
            OptimizeTags();

            FillParentIDDictionaries();
            instring = BuildStringFromTagList(0);

            return instring;
        }


        /// <summary>
        /// Records for each ParentID its first and last list index. With
        /// "&lt;b&gt;&lt;i&gt;&lt;s&gt;x&lt;/s&gt;&lt;/i&gt;&lt;u&gt;z&lt;/u&gt;&lt;/b&gt;" the
        /// items are b(1,P0), i(2,P1), s(3,P2), u(4,P1), so ParentID 1 maps to start 2 and end 4
        /// even though item 3 lies between.
        /// </summary>
        private void FillParentIDDictionaries()
        {
            m_DictParentStartIndex.Clear();
            m_DictParentEndIndex.Clear();

            int lastparent = -1;
            for (int iii = 0; iii < m_TagList.Count; iii++)
            {
                // A start is stored only on the first sight of a ParentID; later returns to it
                // only move the end.
                if (m_TagList[iii].ParentID != lastparent)
                {
                    int val;
                    if (!m_DictParentStartIndex.TryGetValue(m_TagList[iii].ParentID, out val))
                    {
                        m_DictParentStartIndex.Add(m_TagList[iii].ParentID, iii);
                    }
                    if (!m_DictParentEndIndex.TryGetValue(m_TagList[iii].ParentID, out val))
                    {
                        m_DictParentEndIndex.Add(m_TagList[iii].ParentID, iii);
                    }
                    else
                    {
                        m_DictParentEndIndex[m_TagList[iii].ParentID] = iii;
                    }
                    lastparent = m_TagList[iii].ParentID;
                }
                else
                {
                    // Same parent as the item before, so only the end index moves on.
                    m_DictParentEndIndex[m_TagList[iii].ParentID] = iii;
                }
            }
        }

        /// <summary>
        /// Empties the list and puts back the root item at index 0, which every top-level item uses
        /// as parent and BuildStringFromTagList(0) starts from.
        /// </summary>
        private void InitTagList()
        {
            m_TagList.Clear();
            TagListItem item = new TagListItem();
            item.LeadIn = "";
            item.TagIn = "";
            item.TagOut = "";
            item.TagVal = "";
            item.ParentID = -1;
            item.ID = 0;
            item.Modified = false;
            m_TagList.Add(item);
        }

        /// <summary>
        /// Applies the enabled text fixes to each item's LeadIn and TagVal in a fixed order:
        /// replace, spaces, font faces, dividers, quotes, pages, then the long-word check. Later
        /// passes see the output of earlier ones, so markup inserted by quotes and pages is plain
        /// text inside the item and is written out as it stands.
        /// </summary>
        private void OptimizeTags()
        {
            bool NotifyLongTags = false;
            // The dictionary is filled from all items before any divider is removed, so a hyphen
            // early in the file can be checked against words that appear later.
            if (m_OptimizeDividers)
            {
                for (int iii = 0; iii < m_TagList.Count; iii++)
                {
                    TagListItem item = m_TagList[iii];
                    AddToDictionary(item.TagVal);
                    AddToDictionary(item.LeadIn);
                }
            }
            for (int iii = 0; iii < m_TagList.Count; iii++)
            {
                TagListItem item = m_TagList[iii];
                // Tags over 200 characters other than CDATA sections trigger one log warning per
                // call; the length test also keeps the 8-character Substring in range.
                if (item.TagIn.Length > 200)
                {
                    if (item.TagIn.Substring(0, 8) != "<![CDATA" && !NotifyLongTags)
                    {
                        Form1.WriteLog("Possible structural error detected (long tag)");
                        NotifyLongTags = true;
                    }
                }
                // Only the item's own opening tag is checked against the list, so text inside
                // child elements of head or body is still changed.
                if (m_GlobalReplace && !item.TagIn.Contains("<?xml") && !item.TagIn.Contains("<head") && !item.TagIn.Contains("<body") && !item.TagIn.Contains("<meta") && !item.TagIn.Contains("<style") && !item.TagIn.Contains("<link") && !item.TagIn.Contains("<html"))
                {
                    item.TagVal = item.TagVal.Replace(m_ReplaceFrom, m_ReplaceTo);
                    item.LeadIn = item.LeadIn.Replace(m_ReplaceFrom, m_ReplaceTo);
                }
                if (m_OptimizeSpaces && !item.TagIn.Contains("<?xml") && !item.TagIn.Contains("<head") && !item.TagIn.Contains("<body") && !item.TagIn.Contains("<meta") && !item.TagIn.Contains("<style") && !item.TagIn.Contains("<link") && !item.TagIn.Contains("<html"))
                {
                    item.TagVal = OptimizeSpaces(item.TagVal);
                    item.LeadIn = OptimizeSpaces(item.LeadIn);
                }
                // Font-face blocks are removed from text, and from a tag only when its text
                // contains the block.
                if (m_OptimizeFontfaces)
                {
                    item.TagVal = OptimizeFontfaces(item.TagVal);
                    item.LeadIn = OptimizeFontfaces(item.LeadIn);
                    if (item.TagIn.Contains("@font-face {"))
                    {
                        item.TagIn = OptimizeFontfaces(item.TagIn);
                    }
                }
                if (m_OptimizeDividers)
                {
                    // Hyphens inside CSS are not treated as dividers. The pass runs before the quotes,
                    // so the hyphen of the indent span that they put in is kept.
                    if (item.TagOut != "</style>")
                    {
                        item.TagVal = OptimizeDivisions(item.TagVal);
                        item.LeadIn = OptimizeDivisions(item.LeadIn);
                    }
                }
                if (m_OptimizeQuotes)
                {
                    item.TagVal = OptimizeQuotes(item.TagVal);
                    item.LeadIn = OptimizeQuotes(item.LeadIn);
                }
                if (m_OptimizePages)
                {
                    item.TagVal = OptimizePages(item.TagVal);
                    item.LeadIn = OptimizePages(item.LeadIn);
                }
                // Long words are only printed to the console; the text is not changed.
                if (m_CheckLongWords)
                {
                    if (HasLongWord(item.TagVal))
                    {
                        Console.WriteLine(item.TagVal);
                    }
                    if (HasLongWord(item.LeadIn))
                    {
                        Console.WriteLine(item.LeadIn);
                    }
                }
                // Each item is read, changed and stored back at the same index.
                m_TagList[iii] = item;
            }
        }



        /* m_Dictionary section*/
        private bool DictionaryContains(String value)
        {
            // Compares lower-case, so the dictionary test ignores case; the search is a linear
            // scan over all words.
            value = value.ToLower();
            foreach (String dicval in m_Dictionary)
            {
                if (dicval == value)
                    return true;
            }
            return false;
        }

        

        /// <summary>
        /// Splits on spaces and adds each non-empty word in lower case unless it is already
        /// present.
        /// </summary>
        private void AddToDictionary(String instring)
        {
            while (instring.Length > 0)
            {
                String addtok = Form1.FetchToken(ref instring, " ");
                if (addtok.Length > 0 && (!DictionaryContains(addtok)))
                    m_Dictionary.Add(addtok.ToLower());
            }
        }







        /* PRIVATE OPTIMIZATION FUNCTIONS */





        /*  Reduces multiple spaces to one.
        */
        private String OptimizeSpaces(String instring)
        {
            // A string that has an m_NoChange entry starting with its own "Removed Spaces" text is
            // left as it is.
            String dontchange = "Removed Spaces: '" + instring + "'->'";
            foreach (String excepted in m_NoChange)
            {
                if (excepted.Contains(dontchange))
                    return instring;
            }

            // Strings that are empty or only spaces are returned unchanged, so whitespace between
            // tags is kept.
            dontchange = instring.Trim();
            if (dontchange.Length <= 0)
                return instring;

            String orig = instring;
            String newstring = "";
            // Keeps one space out of each run of two or more, so that "a   b" becomes "a b".
            // Single spaces and a single space at the very end are kept.
            while (instring.Length > 0)
            {
                String curchar = instring.Substring(0, 1);
                instring = instring.Substring(1);
                if (curchar == " ")
                {
                    instring = instring.TrimStart(' ');
                }
                newstring += curchar;
            }

            // Only an actual change is logged, with the whole old and new string.
            if (newstring != orig)
            {
                AddToChanges("Removed Spaces: '" + orig + "'->'" + newstring + "'");
            }
            return newstring;
        }




        /*  Simple font face removal, to be enhanced with extended requirements.
        */
        private String OptimizeFontfaces(String instring)
        {
            // Cuts every "@font-face {" block up to its next "}" out of the string and logs the
            // removal.
            bool modified = false;
            String newstring = "";
            String fftoken = "@font-face {";
            while (instring.Length > 0)
            {
                if (instring.Contains(fftoken))
                {
                    modified = true;

                    newstring = newstring + Form1.FetchToken(ref instring, fftoken);
                    
                    Form1.FetchToken(ref instring, "}");
                    // The log line is written only when the log's last line is not the same one, so
                    // removals in a row are logged once.
                    if (m_Changes.Count == 0 || m_Changes[m_Changes.Count - 1] != "Removed Fontface(s)")
                        AddToChanges("Removed Fontface(s)");
                }
                else
                {
                    newstring = newstring + instring;
                    instring = "";
                }
            }
            // Once a block has been removed, all line feeds and tabs are stripped from the whole
            // string, not only around the block.
            if (modified)
            {
                //1. Remove all line feeds
                newstring = newstring.Replace("\n", "");
                //2. Remove all tabs
                newstring = newstring.Replace("\t", "");
            }
            return newstring;
        }




        /*   Merge words that are split by division lines      
        */
        private String OptimizeDivisions(String instring)
        {
            // Joins words split by a hyphen at a line break. A hyphen after a lower-case ASCII
            // letter is dropped together with the spaces after it, unless a rule below keeps it.
            // For "Das Fahr- rad ist" the result is "Das Fahrrad ist" and the log reads "Removed
            // Divider: 'Das Fahr- rad ist' -> 'Das Fahrrad ist'".
            String newstring = "";
            String splittoken = "-";
            while (instring.Length > 0)
            {
                if (instring.Contains(splittoken))
                {
                    newstring += Form1.FetchToken(ref instring, splittoken);
                    bool iscandidate = false;
                    // Only a lower-case ASCII letter before the hyphen makes a candidate, so
                    // "MP3-16" or "A-B" keep their hyphen.
                    if (newstring.Length > 0)
                    {
                        String checklast = newstring.Substring(newstring.Length-1, 1);
                        if (checklast[0] >= 'a' && checklast[0] <= 'z')
                            iscandidate = true;
                    }
                    if (iscandidate)
                    {
                        bool indict = false;
                        String spaces = "";
                        // The spaces after the hyphen are held back and restored if the hyphen
                        // stays.
                        while(instring.Length > 0 && instring.Substring(0, 1) == " ")
                        {
                            instring = instring.Substring(1);
                            spaces += " ";
                        }
                        bool leaveorig = false;
                        if (instring.Length > 0)
                        {
                            // A following tag, or a first character that is neither a lower-case
                            // ASCII letter nor character code 223, keeps the hyphen.
                            if (instring.Substring(0, 1) == "<")
                                leaveorig = true;
                            else
                            {
                                
                                if ((instring[0] < 'a' || instring[0] > 'z') && instring[0] != (char)223)
                                {
                                    leaveorig = true; 
                                }
                                else
                                {
                                    // A following "und" or "oder" keeps the hyphen, as in "ein-
                                    // und aus".
                                    if (instring.Length > 4 && instring.Substring(0, 5) == "oder ")
                                        leaveorig = true; 
                                    else if (instring.Length == 4 && instring.Substring(0, 4) == "oder")
                                        leaveorig = true; 
                                    else
                                    if (instring.Length > 3 && instring.Substring(0, 4) == "und ")
                                        leaveorig = true;
                                    else if (instring.Length == 3 && instring.Substring(0, 3) == "und")
                                        leaveorig = true;
                                    else
                                    {
                                        // The special-word rule only applies when the hyphen is
                                        // directly followed by the next word.
                                        if (spaces.Length == 0 && CheckSpecialWords(newstring, instring, ref indict))
                                            leaveorig = true; 

                                    }
                                }
                            }
                        }

                        // The hyphen and the spaces that followed it are written back.
                        if (leaveorig)
                        {
                            newstring += "-";
                            newstring += spaces;
                        }

                        // A hyphen at the end of the text is always kept, since there is nothing
                        // to join it to.
                        if (instring.Length == 0)
                        {
                            newstring += "-";
                            newstring += spaces;
                            leaveorig = true;
                        }
                        else if (newstring.Length > 0 && instring.Length > 0 && newstring.Substring(newstring.Length-1, 1) == "k" && instring.Substring(0, 1) == "k")
                        {
                            // Turns "k-k" into "ck" when joining, e.g. "Zuk-ker" becomes "Zucker".
                            // It only takes effect when the hyphen is dropped, because a kept
                            // hyphen leaves "-" or a space as the last character.
                            newstring = newstring.Substring(0, newstring.Length - 1) + "c";
                        }  

                        if (!leaveorig)
                        {
                            String addinst = "";
                            String addnews = "";
                            // The log shows at most 20 characters on each side of the hyphen.
                            if (newstring.Length > 20)
                            {
                                addnews = newstring.Substring(newstring.Length - 20);
                            }
                            else
                            {
                                addnews = newstring;
                            }
                            if (instring.Length > 20)
                            {
                                addinst = instring.Substring(0, 20);
                            }
                            else
                            {
                                addinst = instring;
                            }
                            String retstring = "Removed Divider: '" + addnews + "-" + spaces + addinst + "' -> '" + addnews + addinst + "'";
                            // A match in m_NoChange puts the hyphen and the spaces back.
                            if (SkipThisChange(retstring, " -"))
                            {
                                newstring += "-";
                                newstring += spaces;
                            }
                            else
                            {
                                // Joins confirmed by the dictionary are made silently; others are
                                // logged for review.
                                if (!indict)
                                    AddToChanges(retstring);
                            }
                        }
                    }
                    else
                    {
                        // A non-candidate hyphen is copied unchanged.
                        newstring = newstring + splittoken;
                    }
                }
                else
                {
                    newstring = newstring + instring;
                    instring = "";
                }
            }
            return newstring;
        }


        /*    Insert a paragraph break where a closing quote is directly followed by an opening quote:
                   «text»„Zweiter Text“ -> «text»<br/><span style="margin-left:1em;"></span>„Zweiter Text“ 
        */
        private String OptimizeQuotes(String instring)
        {
            // Tries the quote pairs in fixed order and returns the first result that differs from
            // the input, so at most one pair is applied per string.
            String newstring = "";
            //try german quotes as opening quote first
            String quotein = "»";
            String quoteout = "«";
            newstring = OptimizeQuotesSub(instring, quotein, quoteout);
            if (newstring != instring)
            {
                return newstring;
            }
            quotein = "«";
            quoteout = "»";
            newstring = OptimizeQuotesSub(instring, quotein, quoteout);
            if (newstring != instring)
            {
                return newstring;
            }
            quotein = (char)0x201e + "";
            quoteout = (char)0x201c + "";
            newstring = OptimizeQuotesSub(instring, quotein, quoteout);
            if (newstring != instring)
            {
                return newstring;
            }
            quotein = (char)0x201c + "";
            quoteout = (char)0x201d + "";
            newstring = OptimizeQuotesSub(instring, quotein, quoteout);
            if (newstring != instring)
            {
                return newstring;
            }
            quotein = (char)0x201d + "";
            quoteout = (char)0x201c + "";
            newstring = OptimizeQuotesSub(instring, quotein, quoteout);
            if (newstring != instring)
            {
                return newstring;
            }
            quotein = (char)0x22 + "";
            quoteout = (char)0x22 + "";
            newstring = OptimizeQuotesSub(instring, quotein, quoteout);
            if (newstring != instring)
            {
                return newstring;
            }
            quotein = (char)0x201c + "";
            quoteout = (char)0x201d + "";
            newstring = OptimizeQuotesSub(instring, quotein, quoteout);
            if (newstring != instring)
            {
                return newstring;
            }
            return instring;
        }

        private String OptimizeQuotesSub(String instring, String quotein, String quoteout)
        {
            // The string is copied unchanged when it has neither quote.
            if (!instring.Contains(quotein) && !instring.Contains(quoteout))
                return instring;
            
            String newstring = "";
            while (instring.Length > 0)
            {
                if (instring.Contains(quoteout))
                {
                    // The text is copied up to and including each closing quote.
                    newstring += Form1.FetchToken(ref instring, quoteout);
                    newstring += quoteout;
                    
                    String ins = "";
                    // Spaces after the closing quote are taken off so the next character can be
                    // checked.
                    while (instring.Length > 0 && instring.Substring(0, 1) == " ")
                    {
                        instring = instring.Substring(1);
                        ins += " ";
                    }
                    // When an opening quote follows, the spaces are replaced by a line break plus
                    // the indent string, e.g. "»Eins« »Zwei«" becomes "»Eins«<br/>…»Zwei«".
                    // Otherwise the spaces are put back.
                    if (instring.Length > 0 && instring.Substring(0, 1) == quotein)
                    {
                        newstring += "<br/>" + Constants.NBSPString;
                    }
                    else
                    {
                        newstring += ins;
                    }
                }
                else
                {
                    newstring = newstring + instring;
                    instring = "";
                }
            }
            return newstring;
        }



        /*  Always search for a number directly before the <p/> element to determine (only) clear page splits
            i.e. A real problem would be: So they are tryin to <p/> 60 people
            Still false positives:  See Photo on page 129 <p/> 26; 
        */
        private String OptimizePages(String instring)
        {
            // Reads backward from the end, gathering the trailing digits into newstring while
            // skipping spaces, so "text 1 26" yields "126". At the first other character it
            // inserts "<p/>" before the number, e.g. "see text 26" becomes "see text<p/>26". The
            // spaces before the number are dropped. If a check fails, the original string is
            // returned.
            String newstring = "";
            String orig = instring;
            while (instring.Length > 0)
            {
                String curchar = instring.Substring(instring.Length - 1, 1);
                instring = instring.Substring(0, instring.Length - 1);
                // Spaces between and after the trailing digits are skipped and do not end the
                // scan.
                if (curchar != " ")
                {
                    if (curchar[0] >= '0' && curchar[0] <= '9')
                        newstring = curchar + newstring;
                    else
                    {
                        //MP3-16/2b
                        if (curchar == "-" || curchar == "+" || curchar == "/")
                        {
                            // For "-", "+" or "/" a digit before the sign (spaces skipped) marks a
                            // range or a code, and the string stays unchanged.
                            String space = "";
                            while (instring.Length > 0 && instring.Substring(instring.Length - 1, 1) == " ")
                            {
                                instring = instring.Substring(0, instring.Length - 1);
                                space += " ";
                            }
                            // The spaces taken off are put back when no digit precedes the sign.
                            if (instring.Length > 0 && instring[instring.Length - 1] >= '0' && instring[instring.Length - 1] <= '9')
                                return orig;
                            instring += space;
                        }
                        // The trailing digits must give a value above zero, so text that ends in a
                        // letter or in a zero value is left alone.
                        if (Form1.atol(newstring) > 0)
                        {
                            instring = instring + curchar;
                            // Values over 1000 are not taken as page numbers.
                            if (Form1.atol(newstring) > 1000)
                                return orig;
                            String addendum = "";
                            if (instring.Length > 20)
                            {
                                addendum = instring.Substring(instring.Length - 20);
                            }
                            else
                            {
                                addendum = instring;
                            }
                            String retstring = "Added Page-Paragraph: '" + addendum + newstring + "' -> '" + addendum + "<p/> " + newstring + "'";
                            // Page changes must match an m_NoChange entry exactly to be skipped.
                            if (SkipThisChange(retstring, ""))
                                return orig;

                            AddToChanges(retstring);
                            // Only the first non-digit before the number is examined, so at most
                            // one "<p/>" is added per string.
                            instring = instring + "<p/>"; 
                            instring = instring + newstring;
                            return instring;
                        }
                        else
                        {
                            return orig;
                        }
                    }
                }
            }
            return orig;
        }



        /*  RemoveUselessTags: Remove tags that do not carry format, such as:
            <span > </span>
        */



        private bool RemoveUselessTags()
        {
            // Runs over every item once, merging identical sibling tags and, when enabled,
            // removing nested empty spans. It returns true only when a merge took place, which
            // makes Optimize reparse and try again. Nested-span removals alone do not cause a
            // rerun.
            bool ret = false;
            int nestedRemoved = 0;
            for (int iii = 0; iii < m_TagList.Count; iii++)
            {
                bool keephtml = false;
                // The padding keeps the fixed-length Substring calls in range for short tags such
                // as "<b>".
                String check = m_TagList[iii].TagIn.ToLower() + "-------";
                if (check.Substring(0, 2) == "<p")
                {
                    keephtml = true;
                }
                if (check.Substring(0, 4) == "<div")
                {
                    keephtml = true;
                } 
                if (check.Substring(0, 3) == "<li")
                {
                    keephtml = true;
                }
                if (check.StartsWith("<img"))
                {
                    keephtml = true;
                }
                if (check.StartsWith("<image"))
                {
                    keephtml = true;
                }
                // The root item, text-only items and self-closing tags have no pair to merge.
                if (m_TagList[iii].TagIn.Length <= 0)
                {
                    keephtml = true;
                }
                if (m_TagList[iii].TagOut.Length <= 0)
                {
                    keephtml = true;
                }
                // Paragraphs, divs, list items (and any tag starting "<li") and images are never
                // merged.
                if (!keephtml)
                {
                    int removedtag = RemoveIdenticTags(iii);
                    if (removedtag >= 0)
                    {
                        ret = true;
                    }
                }
                // Runs on every item, including those kept above.
                if (m_RemoveNestedTags)
                {
                    nestedRemoved += RemoveNestedSpanTags(iii);
                }
            }

            // A message box is shown once per pass in which spans were removed.
            if (nestedRemoved > 0)
            {
                AddToChanges(nestedRemoved.ToString() + " nested tags removed");
                MessageBox.Show("Nested tags removed!");
            }

            return ret;
        }

        /*Robust OpenOffice way to create identical tags that are not related to styles*/
        private int RemoveNestedSpanTags(int index)
        {
            // Handles a span that has neither lead-in nor trailing text. If any of its children
            // has an empty lead-in, every child is moved to the span's parent and the span's
            // ParentID becomes -1. BuildStringFromTagList then skips the span, so its tags
            // disappear while the children stay in place. Returns the number of children moved.
            int ret = 0;
            if (m_TagList[index].LeadIn == "" && m_TagList[index].TagVal == "" && (m_TagList[index].TagIn.ToLower().StartsWith("<span")))
            {
                int rootnode = m_TagList[index].ParentID;
                // Once a child follows the span's start directly, the span goes and all its
                // children, also those after text, move up to its parent.
                bool nested = m_TagList.Exists(t => t.ParentID == index && t.LeadIn == "");
                // Children always come after their parent in the list, so the scan starts at index
                // + 1.
                for (int iii = index + 1; iii < m_TagList.Count; iii++)
                {
                    if (m_TagList[iii].ParentID == index && nested)
                    {
                        ret++;
                        TagListItem target = m_TagList[iii];
                        target.Modified = true;
                        target.ParentID = rootnode;
                        m_TagList[iii] = target;
                        // The span is marked as removed once at least one child has been moved.
                        TagListItem del = m_TagList[index];
                        del.ParentID = -1;
                        del.Modified = true;
                        m_TagList[index] = del;
                    }
                }
            }
            return ret;
        }
        private int RemoveIdenticTags(int index)
        {
            // Finds the next sibling of the item at index. If it has the same opening tag and only
            // whitespace before it, the earlier item loses its closing tag and the later one its
            // opening tag, e.g. "<b>x</b> <b>y</b>" becomes "<b>x y</b>". The merge then goes on
            // to the sibling after that. Returns the last merged index, or -1 when nothing merged.
            int ret = -1;
            for (int iii = index + 1; iii < m_TagList.Count; iii++)
            {
                // Only the first item with the same parent is compared; descendants in between are
                // skipped.
                if (m_TagList[iii].ParentID == m_TagList[index].ParentID)
                {
                    String trimmedLeadIn = m_TagList[iii].LeadIn.Trim();
                    if (m_TagList[iii].TagIn == m_TagList[index].TagIn)
                    {
                        // A plain "<span>" without attributes merges even across text, e.g.
                        // "<span>a</span>x<span>b</span>" gives "<span>axb</span>".
                        if (trimmedLeadIn.Length == 0 || m_TagList[index].TagIn.StartsWith("<span>"))
                        {
                            if (ret < 0)
                                ret = index;
                            // On later rounds ret is the item merged last, so a chain of three
                            // identical siblings ends with a single closing tag.
                            TagListItem prev = m_TagList[ret];
                            AddToChanges("Removed Tag: " + prev.TagOut + " with value: '" + prev.TagVal + "'");
                            prev.TagOut = "";
                            prev.Modified = true;
                            m_TagList[ret] = prev;
                            // The scan carries on from the merged item to merge further identical
                            // siblings.
                            ret = iii; 
                            TagListItem del = m_TagList[iii];
                            AddToChanges("Removed Tag: " + del.TagIn + " with value: '" + del.TagVal + "'");
                            del.TagIn = "";
                            del.Modified = true;
                            m_TagList[iii] = del;
                            continue;
                        }

                    }
                    // The first sibling that does not match ends the search.
                    return ret;
                }
            }
            return ret;
        }




        private String BuildStringFromTagList(int ID)
        {
            // Writes out the children of item ID in order, each as LeadIn, TagIn, its own
            // children, TagVal and TagOut. ID 0 scans the whole list; any other ID uses the index
            // range from FillParentIDDictionaries and gives "" when the item has no children. For
            // "a<b>x<i>y</i>z</b>" this returns the same string again.
            int start = 0;
            int end = 0;
            if (ID == 0)
            {
                start = 0;
                end = m_TagList.Count;
            }
            else
            {

                if (( m_DictParentStartIndex.TryGetValue(ID, out start)) == false)
                    return "";
                if (( m_DictParentEndIndex.TryGetValue(ID, out end)) == false)
                    return "";
            }
            List<String> ret = new List<string>();
            String retstring = "";
            // The range may contain grandchildren, so the ParentID test below picks out the direct
            // children.
            for (int iii = start; iii <= end && iii < m_TagList.Count; iii++)
            {
                if (m_TagList[iii].ParentID >= 0 && m_TagList[iii].ParentID == ID)
                {
                    // Setting ParentID to -1 marks the item as written, which is why the list must
                    // be parsed again before the next build.
                    TagListItem foo = m_TagList[iii];
                    foo.ParentID = (-1);
                    m_TagList[iii] = foo;
                    retstring = retstring + foo.LeadIn;
                    String back;
                    back = BuildStringFromTagList(iii);
                    // The lead-in is always kept, but an element without content is dropped unless
                    // it is self-closing, a spaced div, img or image tag, a link with attributes,
                    // or carries a margin style. "<b></b>" therefore disappears, while "<img
                    // src=…/>" and the merged halves from RemoveIdenticTags stay.
                    if (back.Length > 0 || foo.TagVal.Length > 0 ||
                        foo.TagOut.Length <= 0 ||
                        foo.TagIn.ToLower().StartsWith("<div ") || foo.TagIn.ToLower().StartsWith("<img ") || foo.TagIn.ToLower().StartsWith("<image ")
                        || foo.TagIn.ToLower().Contains("style=\"margin-") || foo.TagIn.ToLower().StartsWith("<a "))
                    {
                        retstring = retstring + foo.TagIn;
                        retstring = retstring + back;
                        retstring = retstring + foo.TagVal;
                        retstring = retstring + foo.TagOut;
                    }
                    // Output is collected in pieces of about 5000 characters so that the growing
                    // string is not copied again on each append.
                    if (retstring.Length > 5000)
                    {
                        ret.Add(retstring);
                        retstring = "";
                    }

                }
            }

            // The pieces are joined in order, followed by the unfinished last one.
            StringBuilder sb = new StringBuilder();
            foreach (String chunk in ret)
                sb.Append(chunk);
            sb.Append(retstring);
            
            retstring = sb.ToString();
            return retstring;
        }

        private String AddNextChunkFromBuffer()
        {
            // Takes up to 5000 characters from the front of m_StringBuffer and removes them there;
            // a shorter rest is taken whole and leaves the buffer empty.
            String ret = "";
            int _buffersize = 5000;
            if (m_StringBuffer.Length < _buffersize)
            {
                ret = m_StringBuffer;
                m_StringBuffer = "";
            }
            else
            {
                ret = m_StringBuffer.Substring(0, _buffersize);

                //this try is needed to violate the 2 gigabyte implicit limit
                //on the maximum string buffer size (m/net platform)
                //i.e. a 1 gb file consists of 2 x m_Stringbuffer
                if (m_StringBuffer.Length > 5000000) //5 mb
                {
                    bool doagain = false;
                    do
                    {
                        doagain = false;
                        try
                        {
                            String temp = m_StringBuffer.Substring(_buffersize);
                            m_StringBuffer = temp;
                        }
                        catch (Exception)
                        {
                            doagain = true;
                        }
                    }
                    while (doagain == true);
                }
                else
                {
                    m_StringBuffer = m_StringBuffer.Substring(_buffersize);
                }
            }
            return ret;
        }

        private void BuildTagListRecursive(ref String instring, int parentid, String stoptag)
        {
            // Parses instring into m_TagList under parentid, loading more chunks from
            // m_StringBuffer as needed. An opening tag becomes an item and its content is parsed
            // by a recursive call. A closing tag stores the text before it as the parent's TagVal
            // and returns. Text with no tag after it becomes a text-only item. For
            // "a<b>x<i>y</i>z</b>" the list gets b (LeadIn "a", TagVal "z") and i (LeadIn "x",
            // TagVal "y") under b.
            while (instring.Length > 0)
            {
                // Fill the halo ;-)
                bool criteriafound = false;
                // Only the first start marker and the first end marker are compared, and chunks
                // are added until the start comes first or the buffer is empty.
                while (m_StringBuffer.Length > 0 && !criteriafound)
                {
                    if (instring.Contains(m_TagindicatorStart) && instring.Contains(m_TagindicatorEnd) && 
                        instring.IndexOf(m_TagindicatorStart) < instring.IndexOf(m_TagindicatorEnd))
                        criteriafound = true;
                    if (!criteriafound)
                        instring = instring + AddNextChunkFromBuffer();
                }

                if (instring.Contains(m_TagindicatorStart) && instring.Contains(m_TagindicatorEnd) && 
                    instring.IndexOf(m_TagindicatorStart) < instring.IndexOf(m_TagindicatorEnd))
                {
                    String leadin = Form1.FetchToken(ref instring, m_TagindicatorStart);
                    String newtag = Form1.FetchToken(ref instring, m_TagindicatorEnd);
                    String newendofline = newtag;
                    // The end tag uses the tag name up to the first space, so "p class=\"x\"" gets
                    // "</p>".
                    if (newtag.Contains(" "))
                    {
                        String trimmednewtag = newtag;
                        newendofline = Form1.FetchToken(ref trimmednewtag, " ");
                    }
                    String endoftag = m_TagindicatorStart + '/' + newendofline + m_TagindicatorEnd;
                    bool selfclosing = false;
                    bool nextendclose = false;
                    // Tags ending in "/", processing instructions "?…?", "!" declarations,
                    // comments or CDATA, and a bare "br" are treated as having no content or end
                    // tag.
                    if (newtag.Length > 0)
                    {
                        if (newtag.Substring(newtag.Length - 1, 1) == "/")
                        {
                            selfclosing = true;
                        }
                        if (newtag.Substring(0, 1) == "?" && newtag.Substring(newtag.Length - 1, 1) == "?")
                        {
                            selfclosing = true;
                        }
                        if (newtag.Substring(0, 1) == "!")
                        {
                            selfclosing = true;
                        }
                        if (newtag.ToLower() == "br")
                        {
                            selfclosing = true;
                        }
                        if (newtag.Substring(0, 1) == "/")
                        {
                            nextendclose = true;
                        }
                    }
                    // newtag now holds the full tag text with both markers, as it is written back
                    // out.
                    newtag = m_TagindicatorStart + newtag + m_TagindicatorEnd;
                    // A self-closing item gets no end tag and no recursion, so the following text
                    // stays with the current parent.
                    if (selfclosing && !nextendclose)
                    {
                        TagListItem item = new TagListItem();
                        item.LeadIn = leadin;
                        item.TagIn = newtag;
                        item.TagOut = "";
                        item.TagVal = "";
                        item.ParentID = parentid;
                        item.Modified = false;
                        m_TagList.Add(item);
                        item.ID = m_TagList.Count-1;
                        m_TagList[item.ID] = item;
                    }
                    else
                    {
                        // Any closing tag ends the current level, whatever its name; the text
                        // before it becomes the parent's TagVal.
                        if (nextendclose)
                        {
                            if (m_TagList.Count >= parentid)
                            {
                                TagListItem parentitem = m_TagList[parentid];
                                parentitem.TagVal = leadin;
                                m_TagList[parentid] = parentitem;
                            }
                            else
                            {
                                TagListItem textitem = new TagListItem();
                                textitem.LeadIn = leadin;
                                textitem.TagIn = "";
                                textitem.TagOut = "";
                                textitem.TagVal = "";
                                textitem.ParentID = parentid;
                                textitem.Modified = false;

                                m_TagList.Add(textitem);
                                textitem.ID = m_TagList.Count - 1;
                                m_TagList[textitem.ID] = textitem;
                            }
                            return;
                        }
                        // An opening tag becomes a new item whose ID is then passed down as the
                        // parent of its content.
                        TagListItem item = new TagListItem();
                        item.LeadIn = leadin;
                        item.TagIn = newtag;
                        item.TagOut = endoftag;
                        item.TagVal = "";
                        item.ParentID = parentid;
                        item.Modified = false;
                        m_TagList.Add(item);
                        item.ID = m_TagList.Count - 1;
                        m_TagList[item.ID] = item;

                        // Loads the next chunk so the recursive call does not stop at the end of
                        // the current one.
                        if (instring.Length <= 0 && m_StringBuffer.Length > 0)
                        {
                            instring = instring + AddNextChunkFromBuffer();
                        }

                        // Returns when the matching level meets a closing tag, and parsing then
                        // goes on at this level with what is left.
                        BuildTagListRecursive(ref instring, item.ID, endoftag);
                    }

                }
                else
                {
                    // No complete tag remains even after the buffer was emptied, so the rest
                    // becomes a text-only item.
                    TagListItem item = new TagListItem();
                    item.LeadIn = instring;
                    item.TagIn = "";
                    item.TagOut = "";
                    item.TagVal = "";
                    item.ParentID = parentid;
                    item.Modified = false;
                    m_TagList.Add(item);
                    item.ID = m_TagList.Count - 1;
                    m_TagList[item.ID] = item;
                    instring = "";
                }
                // Keeps the loop going while unparsed input remains in the buffer.
                if (instring.Length <= 0 && m_StringBuffer.Length > 0)
                {
                    instring = instring + AddNextChunkFromBuffer();
                }
            }
        }
    }
}
