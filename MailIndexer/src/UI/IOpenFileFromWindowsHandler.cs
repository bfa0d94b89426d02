/*
 * Contract for receiving the file paths that the shell asks the application to open.
 */
using System.Collections.Generic;

namespace MailIndexer.UI
{
    public interface IOpenFileFromWindowsHandler
    {
        void HadleOpeningFilesFromWindows(ICollection<string> paths);
    }
}
