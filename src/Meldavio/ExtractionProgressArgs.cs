/*
 * Delegate and event arguments for extraction progress, carrying running totals of bytes read and
 * of uncompressed bytes read.
 */
using System;

namespace Meldavio
{
    public delegate void ExtractionProgressHandler(object sender, ExtractionProgressEventArgs e);
    public class ExtractionProgressEventArgs : EventArgs
    {
        public long TotalBytesRead;
        public long TotalUncomprBytesRead;
    }
}
