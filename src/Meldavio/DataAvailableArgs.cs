/*
 * Delegate and event arguments carrying a start position and length for available data.
 */
using System;

namespace Meldavio
{
    public delegate void DataAvailableHandler(object sender, DataAvailableEventArgs e);
    public class DataAvailableEventArgs : EventArgs
    {
        public long StartPos;
        public long Length;
    }
}
