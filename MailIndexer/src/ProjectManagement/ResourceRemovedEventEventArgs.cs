/*
 * Carries the removed resource and its project to OnResourceRemoved handlers.
 */
using System;
using MailIndexer.IndexingResource;

namespace MailIndexer.ProjectManagement
{
    public class ResourceRemovedEventEventArgs : EventArgs
    {
        public Resource Resource { get; set; }
        public Project Project { get; set; }
    }
}
