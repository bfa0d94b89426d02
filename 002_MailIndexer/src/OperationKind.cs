/*
 * Names for the kinds of an Operation, joined to Operation's constants. Index names indexing (an
 * add), as opposed to removing.
 */
namespace MailIndexer
{
    public static class OperationKind
    {
        public const int Add = Operation.ADD_TO_INDEX;
        public const int Remove = Operation.REMOVE_FROM_INDEX;
        public const int Reindex = Operation.REINDEX;
        public const int Index = Operation.ADD_TO_INDEX;
    }
}
