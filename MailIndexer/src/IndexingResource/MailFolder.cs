/*
 * Serializable tree of the folders inside a mail file; each folder knows its parent, its own item
 * count, and the file resource and project it belongs to. FromEnMailFolders builds the tree
 * depth-first from Folder objects, and TotalEmailCount sums item counts over a folder and all its
 * descendants.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using Zaltenor.Mail.Details;

namespace MailIndexer.IndexingResource
{
    [Serializable]
    [DataContract(IsReference = true)]
    public class MailFolder
    {
        [DataMember]
        public int ItemCount { get; set; }

        [DataMember]
        public String Name { get; set; }

        [DataMember]
        public String Path { get; set; }

        [DataMember]
        public List<MailFolder> SubFolders { get; set; }

        [DataMember]
        public MailFolder Parent { get; set; }

        [DataMember]
        public FileResource FileResource { get; set; }

        [DataMember]
        public ProjectManagement.Project Project { get; set; }

        public long TotalEmailCount
        {
            get
            {
                return getTotalEmailCount(this);
            }
        }

        /// <summary>
        /// Recursive: a folder with 5 items and two subfolders holding 3 and 2 items gives 10.
        /// SubFolders must not be null; FromEnMailFolders always sets it to a list, which may be
        /// empty.
        /// </summary>
        private long getTotalEmailCount(MailFolder folder)
        {
            long result = folder.ItemCount;
            foreach (MailFolder subFolder in folder.SubFolders)
            {
                result += getTotalEmailCount(subFolder);
            }
            return result;
        }

        /// <summary>
        /// Appends one MailFolder per input folder to mailFolders. Each folder's children are built
        /// first, through a recursive call that passes the new folder as parent. The ref list is
        /// only added to, never replaced.
        /// </summary>
        public static void FromEnMailFolders(List<Folder> folders, ref List<MailFolder> mailFolders,
            MailFolder parent, ProjectManagement.Project proj, FileResource fResource)
        {
            foreach (Folder folder in folders)
            {
                var subFolders = new List<MailFolder>();
                var mailFolder = new MailFolder() { Name = folder.Name };
                MailFolder.FromEnMailFolders(folder.SubFolders, ref subFolders, mailFolder, proj, fResource);
                mailFolder.SubFolders = subFolders;
                mailFolder.Parent = parent;
                mailFolder.Project = proj;
                mailFolder.FileResource = fResource;
                mailFolder.Path = folder.Path;
                mailFolder.ItemCount = folder.ItemCount;
                mailFolders.Add(mailFolder);
            }
        }
    }
}
