/*
 * Runs the main window's PDF-to-HTML and HTML-to-EPUB jobs on generated input and checks the
 * written .htm and .epub files and the log. WriteBook builds a pdf2xml document of three pages
 * with positioned text elements and a picture. ConvertPDF2XML and ConvertHTML show a fresh Form1,
 * run one job with a DialogAnswerer and return the log. AssertEpub opens a result zip, checks its
 * layout and returns one entry. The word replacement file beside the application is deleted before
 * and after each test, so answers saved in one test never reach the next.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;
using Xunit;

namespace EPUBOptimizer.Tests
{
    public class ConversionTests : IDisposable
    {
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "epubopt-" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This file lies in the application folder, not in m_Dir, so all tests share it; that is
        /// why the constructor and Dispose delete it.
        /// </summary>
        private readonly string m_WordFile = Path.Combine(Application.StartupPath, "EPUBOptimizerTextReplace.txt");

        public ConversionTests()
        {
            Directory.CreateDirectory(m_Dir);
            File.Delete(m_WordFile);
            // Every book refers to this 40 by 20 picture by its name, and the long HTML book
            // copies it into a subfolder.
            using (Bitmap pic = new Bitmap(40, 20))
                pic.Save(Path.Combine(m_Dir, "pic.png"), ImageFormat.Png);
        }

        public void Dispose()
        {
            Directory.Delete(m_Dir, true);
            File.Delete(m_WordFile);
        }

        /// <summary>
        /// Three pages of two paragraphs each (the first line indented, the last one short) with a
        /// page number 117, 118, 119 on a line of its own between them, and the picture; extra[n]
        /// is one more line on page n, or its own text elements when it starts with "<".
        /// </summary>
        private string WriteBook(params string[] extra)
        {
            string xml = "<?xml version=\"1.0\" encoding=\"UTF-8\"?>\n<pdf2xml>\n";
            for (int page = 0; page < 3; page++)
            {
                // Index 3 is the page number; indices 0 and 4 start the two paragraphs; an extra
                // line, if any, becomes index 6.
                List<string> texts = new List<string> {
                    "The old house stood at the end of the road where the",
                    "river turned towards the hills and the fields were",
                    "quiet in the evening light.",
                    (117 + page).ToString(),
                    "Nobody had lived there for many years, and the windows",
                    "were covered with dust and leaves from the autumn." };
                // Pages past the end of extra get nothing added, so WriteBook() gives three
                // identical pages apart from their numbers.
                if (page < extra.Length)
                    texts.Add(extra[page]);
                xml += "<page width=\"600\" height=\"800\">\n<font face=\"Times New Roman\" size=\"29\" color=\"#000000\">\n";
                for (int i = 0; i < texts.Count; i++)
                {
                    // Raw elements are written as given, with their own coordinates.
                    if (texts[i].StartsWith("<"))
                    {
                        xml += texts[i] + "\n";
                        continue;
                    }
                    // Page numbers sit at x=295 with width 20, so their middle, 305, is about the
                    // middle of the 600-wide page; paragraph starts are indented to x=50 against
                    // 30 for the other lines.
                    int x = i == 3 ? 295 : (i == 0 || i == 4 ? 50 : 30);
                    // Lines ending in "." are 250 wide, ending their paragraph short; the others
                    // fill 520. An extra line such as "the gaRden was wild" has no period, so it
                    // lands at x=30, y=208, width 520.
                    int width = i == 3 ? 20 : (texts[i].EndsWith(".") ? 250 : 520);
                    xml += "<text x=\"" + x + "\" y=\"" + (100 + 18 * i) + "\" width=\"" + width + "\" height=\"14\">" + texts[i] + "</text>\n";
                }
                // Each page carries the same picture at y=400, below all text lines.
                xml += "</font>\n<img src=\"pic.png\" x=\"100\" y=\"400\" width=\"200\" height=\"100\"/>\n</page>\n";
            }
            string book = Path.Combine(m_Dir, "book.xml");
            // The job writes beside this file: book.xml.htm and book.xml.htm.epub.
            File.WriteAllText(book, xml + "</pdf2xml>\n");
            return book;
        }

        /// <summary>
        /// Runs the PDF job from a shown main window; answer handles the forms the test cares for.
        /// Returns the main window's log.
        /// </summary>
        private static string ConvertPDF2XML(string book, Func<Form, bool> answer = null)
        {
            // answer goes first; what it leaves gets the defaults: Go on the options, OK once the
            // progress window allows it, closing any message box.
            using (Form1 form = new Form1())
            using (new DialogAnswerer(answer))
            {
                form.Show();
                form.ConvertPDF2XML(book);
                // Read while the window still exists, before the using blocks dispose it and the
                // answerer.
                return DialogAnswerer.Find(form, "m_TextBoxLog").Text;
            }
        }

        /// <summary>
        /// Runs the HTML job from a shown main window and returns its log.
        /// </summary>
        private static string ConvertHTML(string file)
        {
            using (Form1 form = new Form1())
            using (new DialogAnswerer())
            {
                form.Show();
                form.ConvertHTML(file);
                return DialogAnswerer.Find(form, "m_TextBoxLog").Text;
            }
        }

        private static string AssertEpub(string epub, string text, string entry = "book_1.htm", string picture = "pic.png")
        {
            using (ZipFile zip = ZipFile.Read(epub))
            {
                string[] names = zip.Entries.Select(e => e.FileName).ToArray();
                // mimetype must be the zip's first entry.
                Assert.Equal("mimetype", names[0]);
                foreach (string name in new[] { "META-INF/container.xml", "content.opf", "toc.ncx", "stylesheet.css", "book_1.htm", picture })
                    Assert.Contains(name, names);
                MemoryStream ms = new MemoryStream();
                zip[entry].Extract(ms);
                // Extract leaves the stream at its end, so the bytes are read again from a fresh
                // stream starting at 0.
                string book1 = new StreamReader(new MemoryStream(ms.ToArray())).ReadToEnd();
                Assert.Contains(text, book1);
                return book1;
            }
        }

        [Fact]
        public void PdfJobWritesReflowedHtmlAndEpubWithPicture()
        {
            string book = WriteBook();
            string log = ConvertPDF2XML(book);

            Assert.Contains("EPUB written: " + book + ".htm.epub", log);
            string html = File.ReadAllText(book + ".htm");
            Assert.Contains("The old house stood at the end of the road where the river turned towards the hills", html);
            // Without the option the page number stays in the text.
            Assert.Contains("117", html);
            Assert.Contains("<IMG src=\"pic.png\"", html);
            AssertEpub(book + ".htm.epub", "quiet in the evening light.");
        }

        [Fact]
        public void RepeatInTheProgressWindowConvertsTheBookAgain()
        {
            string book = WriteBook();
            int runs = 0;
            // Before OK is enabled the answer returns false and the default handler also waits.
            // Once enabled, the first finished run is answered with Repeat and the second with OK;
            // returning true keeps the default from clicking OK as well.
            string log = ConvertPDF2XML(book, form =>
            {
                FormProgress progress = form as FormProgress;
                if (progress == null || !DialogAnswerer.Find(progress, "m_ButtonOK").Enabled)
                    return false;
                // m_Done keeps a window that is still visible after OK from being counted as a
                // third run.
                if (!progress.m_Done)
                    DialogAnswerer.Click(progress, ++runs == 1 ? "m_ButtonRepeat" : "m_ButtonOK");
                return true;
            });

            Assert.Equal(2, runs);
            // Two runs, but only one "EPUB written" line in the log.
            Assert.Single(log.Split('\n'), line => line.StartsWith("EPUB written: "));
        }

        [Fact]
        public void HtmlJobWritesEpubWithPicture()
        {
            string file = Path.Combine(m_Dir, "book.htm");
            // The input mixes a style block, a picture between line breaks, text outside any
            // paragraph with an open bold tag and a stray closing paragraph tag.
            File.WriteAllText(file, "<HTML>\n<HEAD>\n<style type=\"text/css\">\n.ft0 { font-size: 12px; color: #000000; }\n</style>\n</HEAD>\n<BODY>\n"
                + "<p class=\"ft0\">The first page.</p>\n<br/><IMG src=\"pic.png\" class=\"centered\" /><br/>\n<p class=\"ft0\">The second page.</p>\nText without paragraph <b>bold\n</p>\n");
            string log = ConvertHTML(file);

            // For HTML input the EPUB name is the file name plus ".epub".
            Assert.Contains("EPUB written: " + file + ".epub", log);
            string book1 = AssertEpub(file + ".epub", "The second page.");
            // HTMLCorrectorClass: the picture gets an alt text and a paragraph, text outside a
            // paragraph gets one, the open bold is closed with it and the missing ends are added.
            Assert.Contains("<p><img src=\"pic.png\" class=\"centered\"  alt=\"image\"/>", book1);
            // The corrected output uses CRLF line ends.
            Assert.Contains("<p>\r\nText without paragraph <b>bold\r\n</b></p>\r\n</body>\r\n</html>", book1);
        }

        [Fact]
        public void CentringTakesEachItemOfACentredLineOnceAndNoShortIndentedLine()
        {
            // A title whose hyphen is a text element of its own, and a short verse line indented a
            // fifth of the page.
            string book = WriteBook("<text x=\"250\" y=\"300\" width=\"60\" height=\"14\">TWENTY</text><text x=\"310\" y=\"300\" width=\"6\" height=\"14\">-</text>"
                + "<text x=\"316\" y=\"300\" width=\"36\" height=\"14\">ONE</text>", "<text x=\"120\" y=\"300\" width=\"100\" height=\"14\">A short verse</text>");
            string log = ConvertPDF2XML(book);

            // The three page numbers and the title's two items, once the hyphen has joined the first.
            Assert.Contains("5 elements centered", log);
            string html = File.ReadAllText(book + ".htm");
            // The title's elements run from x=250 to 352, so their middle, 301, is at the page's
            // middle and the joined line gets the centred class ft0c.
            Assert.Matches("ft0c\" /><span style=\"margin-left:1em;\"></span>\\s*TWENTY-ONE", html);
            // The verse keeps ft0: short and indented, it still is not centred.
            Assert.Matches("ft0\" /><span style=\"margin-left:1em;\"></span>\\s*A short verse", html);
        }

        /// <summary>
        /// A book long enough for two files, indented, with a picture in a folder and a quote.
        /// </summary>
        [Fact]
        public void HtmlJobSplitsALongBookIntoWellFormedFiles()
        {
            string file = Path.Combine(m_Dir, "long.htm");
            // The picture lies in a subfolder, and that relative path must survive into the EPUB.
            Directory.CreateDirectory(Path.Combine(m_Dir, "img"));
            File.Copy(Path.Combine(m_Dir, "pic.png"), Path.Combine(m_Dir, "img", "pic.png"));
            string html = "<HTML>\r\n<BODY>\r\n  <p>Indented.</p>\r\n<p><img src=\"img/pic.png\" /> A picture.</p>\r\n<blockquote>A <b>bold</b> quote.</blockquote>\r\n";
            // A thousand paragraphs make the book long enough to be split into book_1.htm and
            // book_2.htm.
            for (int i = 0; i < 1000; i++)
                html += "<p class=\"ft0\">Paragraph " + i + " of a book long enough to be split into two files.</p>\r\n";
            File.WriteAllText(file, html + "<br/><img src=\"img/pic.png\"><b>Caption</b>\r\n</BODY>\r\n</HTML>\r\n");
            ConvertHTML(file);

            // The two-space indent before the first paragraph is kept.
            string book1 = AssertEpub(file + ".epub", "<body>\r\n  <p>Indented.</p>", "book_1.htm", "img/pic.png");
            // The quote's text gets an opening paragraph tag inside the blockquote.
            Assert.Contains("<blockquote><p>A <b>bold</b> quote.</blockquote>", book1);
            // The second file gets its own head and body.
            string book2 = AssertEpub(file + ".epub", "</head>\r\n<body>", "book_2.htm", "img/pic.png");
            // The early picture and its text stay in the first file.
            Assert.DoesNotContain("A picture.", book2);
            // The last picture is self-closed with an alt text and the caption follows it
            // directly.
            Assert.Contains("<img src=\"img/pic.png\" alt=\"image\"/><b>Caption</b>", book2);
            // content.opf lists the picture under its folder path, next to the ncx item.
            string opf = AssertEpub(file + ".epub", "<item href=\"img/pic.png\"", "content.opf", "img/pic.png");
            Assert.Contains("<item id=\"ncx\" href=\"toc.ncx\" media-type=\"application/x-dtbncx+xml\" />", opf);
        }

        [Fact]
        public void PageNumbersAreRemovedOnlyWhenAsked()
        {
            string book = WriteBook();
            ConvertPDF2XML(book, form =>
            {
                // The answer ticks the option before pressing Go itself; returning true keeps the
                // default handler from pressing Go before the box is ticked.
                if (!(form is FormPDFConverterOptions))
                    return false;
                ((CheckBox)DialogAnswerer.Find(form, "checkBoxRemoveNumbers")).Checked = true;
                DialogAnswerer.Click(form, "buttonGo");
                return true;
            });

            string html = File.ReadAllText(book + ".htm");
            // 117 and 119 are the first and last page numbers; the body text stays.
            Assert.DoesNotContain("117", html);
            Assert.DoesNotContain("119", html);
            Assert.Contains("quiet in the evening light.", html);
        }

        [Fact]
        public void ReplacementFilesChangeTheBookAndThePreReplaceRunsOnce()
        {
            string book = WriteBook();
            // The ".repl" file is named after the XML file and its rule carries a "global;"
            // prefix; "book.rep" carries a plain rule.
            File.WriteAllText(book + ".repl", "global;Nobody=Somebody\n");
            File.WriteAllText(Path.Combine(m_Dir, "book.rep"), "evening=morning\n");
            ConvertPDF2XML(book);

            string html = File.ReadAllText(book + ".htm");
            Assert.Contains("Somebody had lived there", html);
            Assert.Contains("quiet in the morning light.", html);
            Assert.DoesNotContain("Nobody", html);
            // After the run the ".repl" file is renamed to ".repl.done", so it is applied once
            // only.
            Assert.False(File.Exists(book + ".repl"));
            Assert.True(File.Exists(book + ".repl.done"));
        }

        [Fact]
        public void WordDialogAnswersAreRememberedSavedOrStopped()
        {
            // One mixed-case line per page, the third with two such words.
            string book = WriteBook("the hoUse was empty", "the gaRden was wild", "the paTh was long and the roOm was dark");
            Dictionary<string, string> buttons = new Dictionary<string, string> {
                { "hoUse", "m_ButtonReplace" }, { "gaRden", "m_ButtonOnce" }, { "paTh", "m_ButtonStop" } };
            List<string> asked = new List<string>();
            Func<Form, bool> answer = form =>
            {
                FormRequestChange ask = form as FormRequestChange;
                if (ask == null)
                    return false;
                asked.Add(ask.m_textWord);
                // The answer offers the lower-case form of the asked word.
                DialogAnswerer.Find(ask, "m_TextBoxWord").Text = ask.m_textWord.ToLower();
                DialogAnswerer.Click(ask, buttons.ContainsKey(ask.m_textWord) ? buttons[ask.m_textWord] : "m_ButtonKeep");
                return true;
            };

            ConvertPDF2XML(book, answer);
            // roOm is never asked, because Stop came before it on the same page.
            Assert.Equal(new[] { "hoUse", "gaRden", "paTh" }, asked);
            string html = File.ReadAllText(book + ".htm");
            Assert.Contains("the house was empty", html);
            Assert.Contains("the garden was wild", html);
            Assert.Contains("the paTh was long and the roOm was dark", html);
            // Only the Replace answer is saved, as the asked word and its replacement.
            Assert.Equal(new[] { "I:hoUse", "O:house" }, File.ReadAllLines(m_WordFile));

            // A new main window reads the saved word and asks again for the others.
            asked.Clear();
            buttons.Clear();
            ConvertPDF2XML(book, answer);
            Assert.Equal(new[] { "gaRden", "paTh", "roOm" }, asked);
            html = File.ReadAllText(book + ".htm");
            Assert.Contains("the house was empty", html);
            Assert.Contains("the gaRden was wild", html);
        }
    }
}
