/*
 * Runs the main window's EPUB optimizer on small generated books and checks the rewritten chapter,
 * the untouched entries and the list of changes. One shown Form1 per test serves every run in it;
 * Optimize sets exactly the named switches, calls OptimizeEPUB and reads OEBPS/chapter.xhtml from
 * the ".optimized.epub" beside the input. Changes reads the form's checked list, whose unchecked
 * items are left alone on a later run of the same book.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Ionic.Zip;
using Xunit;

namespace EPUBOptimizer.Tests
{
    public class OptimizeTests : IDisposable
    {
        /// <summary>
        /// All switches are listed so Optimize can clear those a run leaves unnamed; otherwise a
        /// switch set earlier on the shared form would stay on.
        /// </summary>
        private static readonly string[] m_Switches = { "m_CheckBoxTags", "m_CheckBoxQuotes", "m_CheckBoxDividers", "m_CheckBoxFontfaces",
            "m_CheckBoxPages", "m_CheckBoxSpaces", "m_CheckBoxLongWords", "m_CheckBoxNestedTags", "m_CheckBoxReplace", "m_CheckBoxReplaceEverywhere" };
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "epubopt-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The form outlives each Optimize call, so its change list and rejections carry over
        /// within one test.
        /// </summary>
        private readonly Form1 m_Form = new Form1();

        public OptimizeTests()
        {
            Directory.CreateDirectory(m_Dir);
            m_Form.Show();
        }

        public void Dispose()
        {
            m_Form.Dispose();
            Directory.Delete(m_Dir, true);
        }

        private string WriteEpub(string name, string body)
        {
            string file = Path.Combine(m_Dir, name);
            using (ZipFile zip = new ZipFile())
            {
                // mimetype is stored first and uncompressed, and the optimized book has to keep
                // both.
                zip.AddEntry("mimetype", Encoding.UTF8.GetBytes("application/epub+zip")).CompressionMethod = CompressionMethod.None;
                zip.AddEntry("OEBPS/chapter.xhtml", Encoding.UTF8.GetBytes("<html><head><title>Kapitel</title></head><body>" + body + "</body></html>"));
                zip.AddEntry("OEBPS/style.css", Encoding.UTF8.GetBytes("p { margin: 0; }"));
                // The doubled spaces here show that only the markup entry is changed: the ncx must
                // come back as it was.
                zip.AddEntry("OEBPS/toc.ncx", Encoding.UTF8.GetBytes("<ncx>  Kapitel  1  </ncx>"));
                zip.AddEntry("OEBPS/pic.png", new byte[] { 137, 80, 78, 71 });
                zip.Save(file);
            }
            return file;
        }

        private static string Read(ZipFile zip, string name)
        {
            MemoryStream data = new MemoryStream();
            zip[name].Extract(data);
            // Entries are decoded as UTF-8, matching how WriteEpub encoded them.
            return Encoding.UTF8.GetString(data.ToArray());
        }

        /// <summary>
        /// Sets the named switches, clears the others, runs the job and returns the optimized chapter.
        /// </summary>
        private string Optimize(string file, params string[] switches)
        {
            foreach (string name in m_Switches)
                ((CheckBox)DialogAnswerer.Find(m_Form, name)).Checked = switches.Contains(name);
            m_Form.OptimizeEPUB(file);
            // The result is written beside the input, with ".optimized.epub" appended to its full
            // name.
            using (ZipFile zip = ZipFile.Read(file + ".optimized.epub"))
                return Read(zip, "OEBPS/chapter.xhtml");
        }

        private CheckedListBox Changes
        {
            get { return (CheckedListBox)DialogAnswerer.Find(m_Form, "m_ListChanges"); }
        }

        [Fact]
        public void OptimizeJobChangesTheMarkupEntriesOnlyAndListsTheChanges()
        {
            string book = WriteEpub("book.epub", "<p>»Komm her!« »Nein!«</p><p>Das Mäd- chen lief nach  Hause.  </p>");
            string chapter = Optimize(book, "m_CheckBoxSpaces", "m_CheckBoxQuotes", "m_CheckBoxDividers");

            // The quotes switch splits two quotations in one paragraph with a line break and an
            // indent span.
            Assert.Contains("<p>»Komm her!«<br/><span style=\"margin-left:1em;\"></span>»Nein!«</p>", chapter);
            // "Mäd- chen" is joined, and the runs of two spaces become one, the trailing one
            // included.
            Assert.Contains("<p>Das Mädchen lief nach Hause. </p>", chapter);
            using (ZipFile zip = ZipFile.Read(book + ".optimized.epub"))
            {
                Assert.Equal("mimetype", zip.Entries.First().FileName);
                Assert.Equal(CompressionMethod.None, zip["mimetype"].CompressionMethod);
                Assert.Equal("<ncx>  Kapitel  1  </ncx>", Read(zip, "OEBPS/toc.ncx"));
                Assert.Equal("p { margin: 0; }", Read(zip, "OEBPS/style.css"));
                // Still five entries: nothing is added or dropped.
                Assert.Equal(5, zip.Count);
            }
            string[] changes = Changes.Items.Cast<string>().ToArray();
            Assert.Equal("Processing: OEBPS/chapter.xhtml", changes[0]);
            Assert.Contains("Removed Divider: 'Das Mäd- chen lief nach Hause' -> 'Das Mädchen lief nach Hause'", changes);
            // The spaces change is listed with the whole text before and after, the divider not
            // yet joined.
            Assert.Contains("Removed Spaces: 'Das Mäd- chen lief nach  Hause.  '->'Das Mäd- chen lief nach Hause. '", changes);
            // Every change starts checked.
            Assert.Equal(changes.Length, Changes.CheckedItems.Count);
            // The count leaves out the "Processing" line, hence Length - 1.
            Assert.Contains("Optimized EPUB written: " + book + ".optimized.epub, " + (changes.Length - 1) + " changes",
                DialogAnswerer.Find(m_Form, "m_TextBoxLog").Text);
        }

        [Fact]
        public void RejectedChangeIsLeftAloneOnTheNextRunOfTheSameBookOnly()
        {
            string body = "<p>Das Mäd- chen lief.</p>";
            string book = WriteEpub("book.epub", body);
            Assert.Contains("Das Mädchen lief.", Optimize(book, "m_CheckBoxDividers"));
            int rejected = Changes.Items.Cast<string>().ToList().FindIndex(c => c.StartsWith("Removed Divider"));
            // Unchecking a change rejects it for the next run.
            Changes.SetItemChecked(rejected, false);

            Assert.Contains("Das Mäd- chen lief.", Optimize(book, "m_CheckBoxDividers"));
            // The rejected join is neither made nor listed again.
            Assert.DoesNotContain(Changes.Items.Cast<string>(), c => c.StartsWith("Removed Divider"));

            // A book with the same body under another name gets the join again.
            Assert.Contains("Das Mädchen lief.", Optimize(WriteEpub("other.epub", body), "m_CheckBoxDividers"));
        }

        [Fact]
        public void SpacesAreReducedToOneOutOfEachRun()
        {
            // Runs of two and four spaces and the trailing run become one space; single spaces are
            // left as they are.
            string chapter = Optimize(WriteEpub("book.epub", "<p>a  bc</p><p>a  b c</p><p>a    b</p><p>Hause.  </p><p>a b</p>"), "m_CheckBoxSpaces");

            Assert.Contains("<p>a bc</p><p>a b c</p><p>a b</p><p>Hause. </p><p>a b</p>", chapter);
            Assert.Contains("Removed Spaces: 'a    b'->'a b'", Changes.Items.Cast<string>());
            // An unchanged text yields no list entry.
            Assert.DoesNotContain(Changes.Items.Cast<string>(), c => c.StartsWith("Removed Spaces: 'a b'"));
        }

        [Fact]
        public void DividersJoinSplitWordsButKeepRealHyphens()
        {
            string chapter = Optimize(WriteEpub("book.epub", "<p>Sie war glücklich und froh. Er war glück-lich. Ein Zwerg-lein. Das Make-up. Haus- und Gartenarbeit.</p>"),
                "m_CheckBoxDividers");

            // Both split words are joined; "Make-up" and "Haus- und" keep their hyphens.
            Assert.Contains("Er war glücklich. Ein Zwerglein. Das Make-up. Haus- und Gartenarbeit.", chapter);
            // A join into a word found elsewhere in the file is not listed.
            Assert.Equal(new[] { "Processing: OEBPS/chapter.xhtml", "Removed Divider: 'glücklich. Ein Zwerg-lein. Das Make-up. H' -> 'glücklich. Ein Zwerglein. Das Make-up. H'" },
                Changes.Items.Cast<string>());
        }

        [Fact]
        public void PageNumberAtTheEndOfAParagraphGetsItsOwnParagraph()
        {
            string chapter = Optimize(WriteEpub("book.epub", "<p>Er ging nach Hause und schlief 45</p><p>Er kam im Jahr 1999</p><p>Seiten 10-12</p>"),
                "m_CheckBoxPages");

            // Only the closing 45 is split off behind an inserted "<p/>"; 1999 and 10-12 stay.
            Assert.Contains("<p>Er ging nach Hause und schlief<p/>45</p><p>Er kam im Jahr 1999</p><p>Seiten 10-12</p>", chapter);
        }

        [Fact]
        public void EqualNeighbouringTagsAreMerged()
        {
            string chapter = Optimize(WriteEpub("book.epub", "<p><b>eins </b><b>zwei</b> drei <i>vier</i> <i>fünf</i> und <i>sechs</i></p>"), "m_CheckBoxTags");

            // Neighbouring equal tags merge whether they touch or are parted by a space; "sechs"
            // stays apart, with the word "und" in between.
            Assert.Contains("<p><b>eins zwei</b> drei <i>vier fünf</i> und <i>sechs</i></p>", chapter);
            // The merge is listed as the removal of the first closing tag, with that tag's text as
            // value.
            Assert.Contains("Removed Tag: </b> with value: 'eins '", Changes.Items.Cast<string>());
        }

        [Fact]
        public void NestedSpanGoesAndKeepsAllItsChildrenAndTexts()
        {
            string chapter;
            // The answerer handles any dialog the nested-tag run opens with its defaults.
            using (new DialogAnswerer())
                chapter = Optimize(WriteEpub("book.epub", "<p><span class=\"a\"><b>eins</b> zwei <i>drei</i></span></p>"), "m_CheckBoxTags", "m_CheckBoxNestedTags");

            // The span goes while its children and texts stay in order.
            Assert.Contains("<p><b>eins</b> zwei <i>drei</i></p>", chapter);
        }

        [Fact]
        public void ReplaceSwitchesChangeTextsOrEverything()
        {
            // The class value "cat" tells the two switches apart, and each run gets a fresh book
            // so both start from the same body.
            string body = "<p class=\"cat\">The cat sat.</p>";
            ((TextBox)DialogAnswerer.Find(m_Form, "m_TextBoxReplaceFrom")).Text = "cat";
            ((TextBox)DialogAnswerer.Find(m_Form, "m_TextBoxReplaceTo")).Text = "dog";
            ((TextBox)DialogAnswerer.Find(m_Form, "m_TextBoxReplaceFromEverywhere")).Text = "cat";
            ((TextBox)DialogAnswerer.Find(m_Form, "m_TextBoxReplaceToEverywhere")).Text = "cow";

            // The text-only replace leaves the attribute alone.
            Assert.Contains("<p class=\"cat\">The dog sat.</p>", Optimize(WriteEpub("text.epub", body), "m_CheckBoxReplace"));
            // The everywhere replace also changes the class attribute.
            Assert.Contains("<p class=\"cow\">The cow sat.</p>", Optimize(WriteEpub("all.epub", body), "m_CheckBoxReplaceEverywhere"));
        }
    }
}
