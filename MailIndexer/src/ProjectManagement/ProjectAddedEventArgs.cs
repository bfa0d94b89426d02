/*
 * Holds the project passed to ProjectAdded handlers.
 */
using System;

namespace MailIndexer.ProjectManagement
{
    public class ProjectAddedEventArgs : EventArgs
    {
        private Project project;
        public Project Project
        {
            get { return project; }
            set { project = value; }
        }
    }
}
