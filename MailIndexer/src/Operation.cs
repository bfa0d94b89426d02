/*
 * Describes one queued index action on a file resource within a project, along with flags that the
 * worker carrying it out can read. The attachment setting is copied from the project when the
 * object is created. The Cancel and DeletingProject flags can be set afterwards to change how the
 * operation is processed.
 */
using MailIndexer.ProjectManagement;
using MailIndexer.IndexingResource;

namespace MailIndexer
{
    /// <summary>
    /// Class that represents an index operation
    /// that may be performed on the indexes.
    /// </summary>
    public class Operation
    {
        /// <summary>
        /// Kind is a plain int, so these three constants are the intended values. Nothing here
        /// stops any other integer from being assigned.
        /// </summary>
        public const int ADD_TO_INDEX = 0;
        public const int REMOVE_FROM_INDEX = 1;
        public const int REINDEX = 2;

        public bool IndexAttachments
        {
            get;
            set;
        }

        /// <summary>
        /// Variable that specifies whether the operation should be canceled
        /// or not.
        /// </summary>
        public bool Cancel
        {
            get;
            set;
        }

        /// <summary>
        /// Variable that represents the kind of the operation.
        /// It can be one of the three predefined types.
        /// </summary>
        public int Kind
        {
            get;
            set;
        }

        /// <summary>
        /// Variable that specifies whether the project is being deleted or not.
        /// </summary>
        public bool DeletingProject
        {
            get;
            set;
        }

        /// <summary>
        /// Variable that represents the resource on which the operation will be performed.
        /// </summary>
        public FileResource Resource
        {
            get;
            set;
        }

        /// <summary>
        /// Variable that represents the project for which the operation will be performed.
        /// </summary>
        public Project Project
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor for the operation class.
        /// </summary>
        public Operation(FileResource resource, Project project, int kind)
        {
            this.Resource = resource;
            this.Project = project;
            this.Kind = kind;
            // The project must not be null, because it is read here. The bool is copied, so later
            // changes to project.IndexAttachments have no effect on this operation.
            this.IndexAttachments = project.IndexAttachments;
        }
    }
}
