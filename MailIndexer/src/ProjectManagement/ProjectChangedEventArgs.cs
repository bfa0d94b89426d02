/*
 * Describes a project change for ProjectChanged handlers: the kind of change, the project and the
 * resource involved. It is a plain holder with no checks, so any of these may be null.
 */
using MailIndexer.IndexingResource;

namespace MailIndexer.ProjectManagement
{
    public class ProjectChangedEventArgs
    {
        private ProjectChange projectChange;
        private Project project;
        private Resource resource;

        public ProjectChange ProjectChange
        {
            get { return projectChange; }
            set { projectChange = value; }
        }

        public Project Project
        {
            get { return project; }
            set { project = value; }
        }

        public Resource Resource
        {
            get { return resource; }
            set { resource = value; }
        }
    }
}
