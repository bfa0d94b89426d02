/*
 * Thrown by Project.AddResource for a duplicate path; it can be caught as ArgumentException.
 */
using System;

namespace MailIndexer.ProjectManagement
{
    public class ResourceAlreadyExistsInProjectException : ArgumentException
    {
        public ResourceAlreadyExistsInProjectException(string msg)
            : base(msg)
        {
            
        }
    }
}
