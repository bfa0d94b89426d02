/*
 * Kinds of project change, where a resource was added or removed.
 */
namespace MailIndexer.ProjectManagement
{
    public enum ProjectChange
    {
        ResourceAdded,
        ResourceRemoved,
    }
}
