/*
 * Names the project that Projects.Remove is about to take out of its list.
 */
namespace MailIndexer.ProjectManagement
{
    public class ProjectRemovingEventArgs
    {
        private Project project;

        public Project Project
        {
            get { return project; }
            set { project = value; }
        }
    }
}
