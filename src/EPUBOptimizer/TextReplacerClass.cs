/*
 * Keeps a list of word replacements. Lookups are answered from the list, and unknown words are put
 * to the user through a FormRequestChange dialog. ReadData loads "I:"/"O:" line pairs from a text
 * file beside the executable through AddReplaceText, and ReplaceText adds dialog answers to the
 * same list. WriteData writes back only entries marked for saving. After an Abort answer, unknown
 * words return false without a dialog.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Windows.Forms;

namespace EPUBOptimizer
{
    public class TextReplacerClass
    {


        public TextReplacerClass()
        {
            
        }

        /// <summary>
        /// Once true, ReplaceText stops opening the dialog and returns false for words not in the
        /// list.
        /// </summary>
        public bool m_DontAsk = false;
        private struct TextReplaceEntry
        {
            public string ReplaceFrom;
            public string ReplaceTo;
            /// <summary>
            /// Only entries with Save set are written by WriteData; answers given with Retry keep
            /// it false.
            /// </summary>
            public bool Save;
        }
        private List<TextReplaceEntry> m_ReplaceList = new List<TextReplaceEntry>();

        /// <summary>
        /// The first entry whose source equals Word exactly wins. Otherwise the dialog decides: OK
        /// stores the answer for saving, and Retry stores it for this session only. Abort sets
        /// m_DontAsk, and Abort or any other result returns false, leaving outtext unchanged.
        /// </summary>
        public Boolean ReplaceText( String FullLine, String Word , ref String outtext, int page)
        {
            foreach (TextReplaceEntry rpl in m_ReplaceList)
            {
                if (rpl.ReplaceFrom == Word)
                {
                    outtext = rpl.ReplaceTo;
                    return true;
                }
            }
            if( m_DontAsk ){
                return false;
            }
            FormRequestChange change = new FormRequestChange();
            change.m_textFull = FullLine;
            change.m_textWord = Word;
            change.m_Items = m_ReplaceList.Count;
            change.m_Page = page;
            System.Windows.Forms.DialogResult result = change.ShowDialog();
            if (result == DialogResult.OK || result == DialogResult.Retry)
            {
                TextReplaceEntry rpl = new TextReplaceEntry();
                rpl.ReplaceFrom = Word;
                rpl.ReplaceTo = change.m_Result;
                rpl.Save = (result == DialogResult.OK); 
                outtext = rpl.ReplaceTo;
                m_ReplaceList.Add(rpl);
                return true;
            }
            else if (result == DialogResult.Abort)
            { 
                m_DontAsk = true;
            }
            return false;
        }

        /// <summary>
        /// An existing entry with the same source is kept and the new pair ignored, so the first
        /// mapping loaded wins.
        /// </summary>
        public void AddReplaceText(String sin, String sout)
        {

            foreach (TextReplaceEntry rpl in m_ReplaceList)
            {
                if (rpl.ReplaceFrom == sin)
                {
                    return;
                }
            }
            TextReplaceEntry rpl2 = new TextReplaceEntry();
            rpl2.ReplaceFrom = sin;
            rpl2.ReplaceTo = sout;
            rpl2.Save = true;
            m_ReplaceList.Add(rpl2);

        }

        /// <summary>
        /// Reads "I:" and "O:" lines, ignoring the prefix's case. Each "O:" line pairs with the
        /// most recent "I:" line, and lines with other prefixes are skipped.
        /// </summary>
        public void ReadData()
        {
            String sfile = Application.StartupPath + "\\EPUBOptimizerTextReplace.txt";
            if (System.IO.File.Exists(sfile))
            {
                System.Text.Encoding enc = System.Text.Encoding.UTF8;
                using (System.IO.StreamReader sr = new System.IO.StreamReader(sfile,enc))
                {
                    String input = "";
                    while (sr.EndOfStream == false)
                    {
                        String linestr = sr.ReadLine();
                        String tok = Form1.FetchToken(ref linestr, ":");
                        if (tok.ToLower() == "i")
                        {
                            input = linestr;
                        }
                        if (tok.ToLower() == "o")
                        {
                            AddReplaceText(input, linestr);
                        }

                    }
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// Overwrites the file, writing each saved entry as an "I:" line followed by an "O:" line,
        /// the format ReadData reads.
        /// </summary>
        public void WriteData()
        {
            String sfile = Application.StartupPath + "\\EPUBOptimizerTextReplace.txt";
            
            System.Text.Encoding enc = System.Text.Encoding.UTF8;
            // write
            using (StreamWriter sw = new StreamWriter(sfile, false, enc))

            {
                foreach (TextReplaceEntry rpl in m_ReplaceList)
                {
                    if (rpl.Save)
                    {
                        sw.WriteLine("I:"+rpl.ReplaceFrom);
                        sw.WriteLine("O:"+rpl.ReplaceTo);
                    }
                }
            }
        }

    }
}
