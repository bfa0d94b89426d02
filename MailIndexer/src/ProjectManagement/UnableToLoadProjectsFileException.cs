/*
 * Thrown by ProjectManager.LoadProjects to wrap any failure reading the projects file.
 */
using System;

namespace MailIndexer.ProjectManagement
{
    public class UnableToLoadProjectsFileException : Exception
    {
        public UnableToLoadProjectsFileException(string message, Exception inner)
            :base(message, inner)
        {
        }
    }
}
