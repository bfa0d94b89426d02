/*
 * Delegate type for handlers of the resource-removed event.
 */
namespace MailIndexer.ProjectManagement
{
    public delegate void ResourceRemovedEventHandler(object sender, ResourceRemovedEventEventArgs e);
}
