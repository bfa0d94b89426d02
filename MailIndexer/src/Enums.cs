/*
 * Indexing states and cancellation reasons, where Queued's value of 10 breaks the 0 to 3 numbering
 * of the other states.
 */
namespace MailIndexer
{
    public enum IndexingStatus
    {
        NotIndexed = 0,
        Queued = 10,
        Indexed = 1,
        IndexingInProgress = 2,
        IndexingError = 3
    }

    public enum CancelOperationReason
    {
        Deleting,
        HostApplicationClosing,
    }
}
