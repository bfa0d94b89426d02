/*
 * Runs an action on every contained FileResource and reports the total email count.
 */
using System;

namespace MailIndexer.IndexingResource
{
    public interface IMailFilesContainer
    {
        void ForEachInAllFiles(Action<FileResource> callAction);

        long TotalEmailMessagesCount { get; }
    }
}
