/*
 * Defines the requests that stop indexing: one for a single project, one for a single resource,
 * and one for everything. Each request carries a CancelOperationReason. The abstract base stores
 * that reason, and each subclass adds only the target it applies to, so a receiver tells the scope
 * of a request by its runtime type. None of the constructors validate their arguments, so null
 * targets are stored as given.
 */
using MailIndexer.ProjectManagement;
using MailIndexer.IndexingResource;

namespace MailIndexer
{
    /// <summary>
    /// A base class for all operations that can initiate
    /// the cancelation of the indexing on a resource or project.
    /// </summary>
    public abstract class CancelOperation
    {
        /// <summary>
        /// Tells us what we should be canceling.
        /// </summary>
        public CancelOperationReason CancelOperationReason
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor of the CancelOperation class.
        /// </summary>
        protected CancelOperation(CancelOperationReason cancelOperationReason)
        {
            // The reason is stored unchanged, and subclasses pass it up through base(...).
            this.CancelOperationReason = cancelOperationReason;
        }
    }

    /// <summary>
    /// A cancel operation that specifies that we want a project stop
    /// being indexed.
    /// </summary>
    public class CancelProjectOperation : CancelOperation
    {
        /// <summary>
        /// The project that should stop being indexed.
        /// </summary>
        public Project Project
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor of the CancelProjectOperation class.
        /// </summary>
        public CancelProjectOperation(Project project, CancelOperationReason cancelOperationReason)
            : base(cancelOperationReason)
        {
            // The project is stored by reference, so the receiver can compare it with the project
            // of a running operation.
            this.Project = project;
        }
    }

    /// <summary>
    /// A cancel operation that specifies that we want a resource
    /// stop being indexed.
    /// </summary>
    public class CancelResourceOperation : CancelOperation
    {
        /// <summary>
        /// The resource that should stop being indexed.
        /// </summary>
        public Resource Resource
        {
            get;
            set;
        }

        /// <summary>
        /// Constructor of the CancelResourceOperation class.
        /// </summary>
        public CancelResourceOperation(Resource resource, CancelOperationReason cancelOperationReason)
            : base(cancelOperationReason)
        {
            // The type here is Resource, while Operation holds a FileResource, so any matching
            // against running operations has to compare values of these two types.
            this.Resource = resource;
        }
    }

    /// <summary>
    /// A cancel operation that specifies that we want all the projects
    /// stop being indexed.
    /// </summary>
    public class CancelAllOperations : CancelOperation
    {
        /// <summary>
        /// Constructor of the CancelAllOperations class.
        /// </summary>
        public CancelAllOperations(CancelOperationReason cancelOperationReason)
            : base(cancelOperationReason)
        {
        }
    }
}
