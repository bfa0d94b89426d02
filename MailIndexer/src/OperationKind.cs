/*
 * Names for the kinds of an Operation, joined to Operation's constants.
 */
namespace MailIndexer
{
    public static class OperationKind
    {
        public const int Add = Operation.ADD_TO_INDEX;
        public const int Remove = Operation.REMOVE_FROM_INDEX;
        public const int Reindex = Operation.REINDEX;
    }
}
