/*
 * Delegate types for the mail-file-read-finished event and the per-mail read event.
 */
using System;

namespace MailIndexer
{
    public delegate void MailFileReadFinishedEventHandler(object sender, EventArgs args);

    public delegate void MailReadEventHandler(object sender, MailReadEventArgs margs);

}
