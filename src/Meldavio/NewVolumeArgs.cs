/*
 * Delegate and event arguments carrying the file being read, a new file name and a volume number.
 */
using System;

namespace Meldavio
{
    public delegate void NewVolumeHandler(object sender, NewVolumeEventArgs e);
    public class NewVolumeEventArgs : EventArgs
    {
        public string ReadingFile;
        public string NewFile;
        public int VolNumber;
    }
}
