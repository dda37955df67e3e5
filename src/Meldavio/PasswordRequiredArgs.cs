/*
 * Delegate and event arguments with a settable Password field for a password request.
 */
using System;

namespace Meldavio
{
    public delegate void PasswordRequiredHandler(object sender, PasswordRequiredEventArgs e);
    public class PasswordRequiredEventArgs : EventArgs
    {
        public string Password;
    }
}
