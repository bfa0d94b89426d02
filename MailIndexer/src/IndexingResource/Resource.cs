/*
 * Base node of the resource tree for folders and files. Its identity is the Path alone, which lets
 * the watcher match a rebuilt resource against a stored one.
 */
using System;
using System.Runtime.Serialization;

namespace MailIndexer.IndexingResource
{
    /// <summary>
    /// IsReference keeps shared objects as references, so the Parent/child cycle survives
    /// serialization. KnownType lets subclasses stand behind Resource-typed members.
    /// </summary>
    [DataContract(IsReference = true)]
    [Serializable]
	[KnownType(typeof(DirectoryResource))]
	[KnownType(typeof(FileResource))]
    public class Resource
    {
		public Resource()
        {
        }

		[DataMember]
        public ProjectManagement.Project Project { get; set; }
        
		[DataMember]
        public Resource Parent { get; set; }

        [DataMember]
        public string ProjectUID { get; set; }
        
		[DataMember]
        public string Name { get; set; }

		[DataMember]
        public virtual string StatusStr { get; set; }

		[DataMember]
        public string Path { get; set; }

		[DataMember]
        public bool IsDirectory { get; set; }
		
		public override bool Equals(object obj)
		{
            return (obj as Resource)?.Path == Path;
		}

        /// <summary>
        /// A file and a directory with the same Path are equal. Path must be set before the
        /// resource goes into a hash set.
        /// </summary>
        public override int GetHashCode()
        {
            return Path.GetHashCode();
        }
    }

    public class ResourceUtility
    {
    }
}
