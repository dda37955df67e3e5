/*
 * Delegate and event arguments naming a volume file reported as missing.
 */
using System;

namespace Meldavio
{
    public delegate void MissingVolumeHandler(object sender, MissingVolumeEventArgs e);
    public class MissingVolumeEventArgs : EventArgs
    {
        public string VolumeFile;
    }
}
