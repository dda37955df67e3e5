/*
 * Drives the EPUB comparison window: each test writes two files into its own temporary folder,
 * shows the main window, starts the compare job and lets DialogAnswerer timers act on the windows
 * that open. Compare runs the job with one answerer that inspects FormDiffEpub once and closes it,
 * plus an optional second one for windows opened during that inspection, such as Form2. The
 * helpers pick list entries, read the diff pane's text and press the right mouse button on it. The
 * callbacks only capture values, and the asserts run on them once the main window is disposed.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Ionic.Zip;
using Xunit;

namespace EPUBOptimizer.Tests
{
    public class CompareTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own folder; the "N"
        /// format gives 32 hex digits without dashes.
        /// </summary>
        private readonly string m_Dir = Path.Combine(Path.GetTempPath(), "epubopt-" + Guid.NewGuid().ToString("N"));

        public CompareTests()
        {
            Directory.CreateDirectory(m_Dir);
        }

        public void Dispose()
        {
            // Recursive, so the written epubs and pic.png go with the folder.
            Directory.Delete(m_Dir, true);
        }

        /// <summary>
        /// Both books share mimetype, same.css and pic.png, differ in chapter.htm's sentence and
        /// carry one entry named by unique whose content is its own name, e.g.
        /// "&lt;p&gt;only_left.htm&lt;/p&gt;\n".
        /// </summary>
        private string WriteEpub(string name, string chapter, string unique)
        {
            string file = Path.Combine(m_Dir, name);
            using (ZipFile zip = new ZipFile())
            {
                zip.AddEntry("mimetype", "application/epub+zip");
                zip.AddEntry("chapter.htm", "<p>" + chapter + "</p>\n");
                zip.AddEntry(unique, "<p>" + unique + "</p>\n");
                zip.AddEntry("same.css", "p { margin: 0; }\n");
                // pic.png must already be in m_Dir, so the picture is saved before the first
                // WriteEpub.
                zip.AddEntry("pic.png", File.ReadAllBytes(Path.Combine(m_Dir, "pic.png")));
                zip.Save(file);
            }
            return file;
        }

        /// <summary>
        /// Opens FormDiffEpub through the main window; inspect looks at it once, then it is closed.
        /// A second answerer closes Form2, which opens while the first one's tick is still running.
        /// </summary>
        private static void Compare(string left, string right, Action<FormDiffEpub> inspect, Func<Form, bool> nested = null)
        {
            // Guards the inspection: the timer keeps ticking while inspect opens nested windows,
            // and without the flag a later tick would inspect the still-open diff window again.
            bool inspected = false;
            using (Form1 form = new Form1())
            using (new DialogAnswerer(nested))
            using (new DialogAnswerer(f =>
            {
                FormDiffEpub diff = f as FormDiffEpub;
                if (diff != null && !inspected)
                {
                    inspected = true;
                    inspect(diff);
                    diff.Close();
                }
                // True tells DialogAnswerer the window was handled, so its default actions skip
                // it.
                return diff != null;
            }))
            {
                form.Show();
                form.CompareFiles(left, right);
            }
            Assert.True(inspected);
        }

        private static void Select(Form form, string list, string entry)
        {
            ListView view = (ListView)DialogAnswerer.Find(form, list);
            // Clearing first leaves only the wanted entry selected; First throws if no item has
            // that text.
            view.SelectedItems.Clear();
            view.Items.Cast<ListViewItem>().First(i => i.Text == entry).Selected = true;
        }

        private static string DiffText(Form form)
        {
            // The diff pane's first child holds the shown markup as text.
            return DialogAnswerer.Find(form, "DiffBrowser").Controls[0].Text;
        }

        private static int RightClickDiff(Form form, SplitContainer split)
        {
            Control document = DialogAnswerer.Find(form, "DiffBrowser").Controls[0];
            // OnMouseDown is protected, so reflection calls it with a right-button press at (5,5),
            // which raises the document's MouseDown.
            typeof(Control).GetMethod("OnMouseDown", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                .Invoke(document, new object[] { new MouseEventArgs(MouseButtons.Right, 1, 5, 5, 0) });
            return split.SplitterDistance;
        }

        [Fact]
        public void CompareJobListsEntriesDiffsAndShowsThem()
        {
            // A 40 by 20 picture; its width is checked after it is shown.
            using (System.Drawing.Bitmap pic = new System.Drawing.Bitmap(40, 20))
                pic.Save(Path.Combine(m_Dir, "pic.png"), System.Drawing.Imaging.ImageFormat.Png);
            // The chapters differ in one word only, "old" against "new".
            string left = WriteEpub("left.epub", "The old house stood at the end of the road.", "only_left.htm");
            string right = WriteEpub("right.epub", "The new house stood at the end of the road.", "only_right.htm");
            string[] listed = null;
            string diff = null;
            bool picture = false;
            int[] splitter = null;
            string shown = null;
            Compare(left, right, form =>
            {
                listed = ((ListView)DialogAnswerer.Find(form, "listLeft")).Items.Cast<ListViewItem>().Select(i => i.Text).ToArray();
                Select(form, "listLeft", "chapter.htm");
                Select(form, "listRight", "chapter.htm");
                DialogAnswerer.Click(form, "buttonDiff");
                diff = DiffText(form);
                // A right click into the diff gives the lists their height back, and another one takes it again.
                SplitContainer split = (SplitContainer)DialogAnswerer.Find(form, "splitContainerV");
                // Distances before, after the first and after the second right click.
                splitter = new[] { split.SplitterDistance, RightClickDiff(form, split), RightClickDiff(form, split) };
                Select(form, "listLeft", "pic.png");
                DialogAnswerer.Click(form, "buttonShowL");
                PictureBox box = (PictureBox)DialogAnswerer.Find(form, "pictureBoxLeft");
                picture = box.Visible && box.Image.Width == 40;
                Select(form, "listRight", "only_right.htm");
                DialogAnswerer.Click(form, "buttonShowR");
            }, f =>
            {
                Form2 text = f as Form2;
                if (text == null)
                    return false;
                shown = text.Text + ": " + DialogAnswerer.Find(text, "m_TextBoxText").Text;
                text.Close();
                return true;
            });

            // The expected order is neither the zip's, which starts with mimetype, nor
            // alphabetical.
            Assert.Equal(new[] { "chapter.htm", "pic.png", "only_left.htm", "mimetype", "same.css" }, listed);
            // The word-level diff marks only the changed word, not the whole sentence.
            Assert.Contains("<del style=\"background:#ffe6e6;\">old</del><ins style=\"background:#e6ffe6;\">new</ins>", diff);
            // The lists start at 75, grow after the first click and are back at 75 after the
            // second.
            Assert.True(splitter[0] == 75 && splitter[1] > 75 && splitter[2] == 75);
            Assert.True(picture);
            // Form2's title is the entry name and its box shows the entry's raw content.
            Assert.Equal("only_right.htm: <p>only_right.htm</p>\n", shown);
        }

        /// <summary>
        /// Two files that are no zips are one entry each, diffed as soon as the window opens.
        /// </summary>
        [Theory]
        [InlineData("a.txt", "same text", "b.txt", "same text", "Files are identical!")]
        [InlineData("a.txt", "same text", "b.txt", "same  text\n", "Difference in Whitespaces only")]
        [InlineData("a.png", "x", "b.png", "y", "Can not diff pictures...")]
        [InlineData("a.txt", "old text", "b.txt", "new text", "<del style=\"background:#ffe6e6;\">old</del>")]
        public void PlainFilesAreDiffedAtOnce(string leftName, string leftText, string rightName, string rightText, string expected)
        {
            string left = Path.Combine(m_Dir, leftName);
            string right = Path.Combine(m_Dir, rightName);
            File.WriteAllText(left, leftText);
            File.WriteAllText(right, rightText);
            string diff = null;
            // The diff is already there when the window opens, so inspect only reads it. In the
            // whitespace case only the doubled space and the newline differ; in the png case the
            // contents are not compared at all.
            Compare(left, right, form => diff = DiffText(form));

            Assert.Contains(expected, diff);
        }
    }
}
