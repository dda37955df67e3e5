// Stand-in for the WebBrowser control off Windows: Mono's WebBrowser has no HTML engine on Debian
// and its Document stays null. This one shows the document's markup as text in a read-only box,
// with just the members FormDiffEpub uses. As with the real control, there is no Document until
// one has loaded, and DocumentCompleted tells when it has. The project compiles it only where the
// OS is not Windows; there the real control stays.
namespace System.Windows.Forms
{
    public class WebBrowser : Control
    {
        private TextBox m_TextBox = new TextBox();
        private HtmlDocument m_Document;

        public WebBrowser()
        {
            m_TextBox.Multiline = true;
            m_TextBox.ReadOnly = true;
            m_TextBox.ScrollBars = ScrollBars.Both;
            m_TextBox.Dock = DockStyle.Fill;
            m_TextBox.ContextMenu = new ContextMenu();
            Controls.Add(m_TextBox);
            m_Document = new HtmlDocument(m_TextBox);
        }

        public bool AllowNavigation { get; set; }
        public bool AllowWebBrowserDrop { get; set; }
        public bool IsWebBrowserContextMenuEnabled { get; set; }
        public bool ScriptErrorsSuppressed { get; set; }

        public event WebBrowserDocumentCompletedEventHandler DocumentCompleted;

        public HtmlDocument Document
        {
            get { return IsHandleCreated ? m_Document : null; }
        }

        public string DocumentText
        {
            get { return m_TextBox.Text; }
            set
            {
                m_TextBox.Text = value;
                Load();
            }
        }

        /// <summary>
        /// There is nothing to navigate to: the document is emptied, as for "about:blank".
        /// </summary>
        public void Navigate(string urlString)
        {
            m_TextBox.Text = "";
            Load();
        }

        /// <summary>
        /// A document is there once the control has a window.
        /// </summary>
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            Load();
        }

        private void Load()
        {
            if (IsHandleCreated && DocumentCompleted != null)
                DocumentCompleted(this, new WebBrowserDocumentCompletedEventArgs(new Uri("about:blank")));
        }
    }

    public class HtmlDocument
    {
        private TextBox m_TextBox;

        internal HtmlDocument(TextBox textBox)
        {
            m_TextBox = textBox;
            m_TextBox.MouseDown += delegate(object sender, MouseEventArgs e)
            {
                if (MouseDown != null)
                    MouseDown(this, new HtmlElementEventArgs(e.Button));
            };
        }

        public event HtmlElementEventHandler MouseDown;

        public HtmlDocument OpenNew(bool replaceInHistory)
        {
            m_TextBox.Text = "";
            return this;
        }

        public void Write(string text)
        {
            m_TextBox.AppendText(text);
        }
    }

    public delegate void HtmlElementEventHandler(object sender, HtmlElementEventArgs e);

    public sealed class HtmlElementEventArgs : EventArgs
    {
        internal HtmlElementEventArgs(MouseButtons buttons)
        {
            MouseButtonsPressed = buttons;
        }

        public MouseButtons MouseButtonsPressed { get; private set; }
    }
}
