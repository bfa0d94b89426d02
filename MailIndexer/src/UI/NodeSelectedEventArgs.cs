/*
 * The argument of the projects tree's NodeSelected and DisplaySearchSubFoldersChanged events: the
 * model object held by the node (a Project, a Resource or a MailFolder; null for the root node).
 */
using System;

namespace MailIndexer.UI
{
    public class NodeSelectedEventArgs : EventArgs
    {
        public object Subject { get; set; }
    }
}
