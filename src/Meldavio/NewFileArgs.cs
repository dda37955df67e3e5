/*
 * Delegate and event arguments carrying a file name and its index.
 */
using System;

namespace Meldavio
{
    public delegate void NewFileHandler(object sender, NewFileEventArgs e);
    public class NewFileEventArgs : EventArgs
    {
        public string FileName;
        public int Index;
    }
}
