/*
 * Settings contract with one folder path that can be read and written.
 */
namespace MailIndexer.UI
{
    public interface ISettings
    {
        string Folder_Path { get; set; }
    }
}
