using System;
using System.Linq;
using System.Windows.Forms;
using Xunit;

// The tests share the main window that Form1.WriteLog writes to, and Mono's forms: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EPUBOptimizer.Tests
{
    /// <summary>
    /// Answers the program's dialogs from a timer, as a user would: the test's own answer first,
    /// else the converter options with Go, the progress window with OK once it is enabled and a
    /// message box by closing it.
    /// </summary>
    internal sealed class DialogAnswerer : IDisposable
    {
        private readonly Timer m_Timer = new Timer();
        private readonly Func<Form, bool> m_Answer;
        public int m_MessageBoxes = 0;

        public DialogAnswerer(Func<Form, bool> answer = null)
        {
            m_Answer = answer;
            m_Timer.Interval = 50;
            m_Timer.Tick += Tick;
            m_Timer.Start();
        }

        private void Tick(object sender, EventArgs e)
        {
            foreach (Form form in Application.OpenForms.Cast<Form>().ToArray())
            {
                if (!form.Visible || form is Form1 || (m_Answer != null && m_Answer(form)))
                    continue;
                if (form is FormPDFConverterOptions)
                    Click(form, "buttonGo");
                else if (form is FormProgress && Find(form, "m_ButtonOK").Enabled)
                    Click(form, "m_ButtonOK");
                else if (form.GetType().Name == "MessageBoxForm")
                {
                    m_MessageBoxes++;
                    form.Close();
                }
            }
        }

        public static Control Find(Control parent, string name)
        {
            return parent.Controls.Find(name, true)[0];
        }

        public static void Click(Form form, string name)
        {
            ((Button)Find(form, name)).PerformClick();
        }

        public void Dispose()
        {
            m_Timer.Dispose();
        }
    }
}
