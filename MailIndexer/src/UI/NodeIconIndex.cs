/*
 * The positions of the projects tree's node icons in its imageList1 (the order of the key names in
 * IndexingProjectsTree.Designer.cs).
 */
namespace MailIndexer.UI
{
    public enum NodeIconIndex
    {
        ProjectIcon = 0,
        DocumentOpenFolder = 1,
        DocumentNew = 2,
        UserOnline = 3,
        FolderNew = 4,
        ProjectIconWithAttachments = 5
    }
}
