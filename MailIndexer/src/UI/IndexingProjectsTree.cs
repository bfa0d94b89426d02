/*
 * A Windows Forms user control that shows indexing projects as a tree. The tree has one untagged
 * root node, then one node per project, then directory and file resources, then the mail folders
 * inside each file, and every node carries its model object in Tag. The constructor connects the
 * control to the shared project manager, indexer and resource watcher. Their events can arrive off
 * the UI thread, so they are marshalled with BeginInvoke into the same append, remove and status
 * helpers that the toolbar actions use. Nodes are found by walking the tree and comparing Tag
 * references, so tree and model must hold the same instances. A two-second timer polls the
 * indexer's current operation, and a half-second timer retries deleting the index files of removed
 * projects.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Design;
using System.Drawing.Drawing2D;
using System.Diagnostics.CodeAnalysis;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList.Nodes;
using Drawing = System.Drawing;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList;
using DevExpress.Utils;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;
using MailIndexer.TreeListLinkHelper;
using Zaltenor.Toys;


namespace MailIndexer.UI
{
	[SuppressMessage("ReSharper", "LocalizableElement")]
    public partial class IndexingProjectsTree : UserControl, IOpenFileFromWindowsHandler
	{
		/// <summary>
		/// Shared by all instances; records failed project file deletions, failed status updates
		/// and failures while adding files or directories.
		/// </summary>
		static readonly log4net.ILog Log = log4net.LogManager.GetLogger(typeof(IndexingProjectsTree));

		/// <summary>
		/// Indexer singleton: files reported changed or removed by the watcher are forwarded to it,
		/// and its remove-operation count feeds the status panel.
		/// </summary>
		Indexer _mailIndexer;
		/// <summary>
		/// Shared watcher; the constructor gives it the project collection and subscribes to its
		/// file and directory events.
		/// </summary>
		readonly ResourceWatcher _resourceWatcher;
		readonly ProjectManager _projectManager;
		readonly NewProjectDialog _newProjectDialog;
		readonly ImportFilesFromMyComputerWizard _importFilesFromMyComputerWizard;
		readonly ImportFilesFromAttachedDrivesDialog _importFilesFromAttachedDrivesDialog;
		readonly ImportSelectedFilesDialog _importSelectedFilesDialog;
		/// <summary>
		/// A second selected-files dialog, separate from the menu one, so that files opened from
		/// Windows can be added to it while it is already showing.
		/// </summary>
		readonly ImportSelectedFilesDialog _importWindowsOpenedFiles;

		/// <summary>
		/// Each tick retries deleting the index files of the first project in
		/// _projectFilesToDelete until it succeeds and then drops it from the queue.
		/// </summary>
		readonly Timer _projectFilesDeleteTimer;
		readonly ConcurrentQueue<Operation> _projectFilesToDelete = new ConcurrentQueue<Operation>();

		/// <summary>
		/// Handles the error links drawn in the status column and raises ErrorLinkClicked with the
		/// file resource.
		/// </summary>
		TreeListLinkHelper.TreeListLinkHelper _treeListLinkHelper;

		/// <summary>
		/// One error report dialog serves every file; ShowErrorReport sets its FileResource before
		/// each showing.
		/// </summary>
		ErrorReport _errorReport;


		/// <summary>
		/// Re-raised when the user clicks an entry in the error report dialog.
		/// </summary>
		public event EventHandler<IndexingErrorDisplayWrapper> ErrorReportItemClicked;

		/// <summary>
		/// Raised after focus moves to a node, with that node's Tag as Subject (null for the root).
		/// </summary>
		public event EventHandler<NodeSelectedEventArgs> NodeSelected;

		/// <summary>
		/// Raised when the subfolder toggle changes, with the selected node's Tag as Subject.
		/// </summary>
		public event EventHandler<NodeSelectedEventArgs> DisplaySearchSubFoldersChanged;

		/// <summary>
		/// Mirrors the subfolder toggle, which is only visible while a mail folder node has focus.
		/// </summary>
		public bool IncludeMailFolderSubfolders
		{
			get { return toolStripButtonDisplaySearchSubFolders.Checked; }
			set { toolStripButtonDisplaySearchSubFolders.Checked = value; }
		}

		/// <summary>
		/// Project, Resource and MailFolder are set by the focus handler: Project for any non-root
		/// node, Resource for resource and mail folder nodes, MailFolder only for mail folder
		/// nodes, and all three null at the root.
		/// </summary>
		public Project Project { get; set; }

		public Resource Resource { get; set; }

		public MailFolder MailFolder { get; set; }

		/// <summary>
		/// The add-directory action reads its Folder_Path to start the folder dialog and writes the
		/// chosen folder back.
		/// </summary>
		public ISettings Settings { get; set; }

		/// <summary>
		/// The dialogs are created and subscribed before InitializeComponent, and the tree is
		/// filled only after it, because InitializeTreeList needs treeList1 and imageList1. All
		/// four import dialogs share one pair of ProjectAdded and FileAdded handlers, so whichever
		/// dialog adds items, the tree grows through AppendProjectNode and AppendResourceNode.
		/// </summary>
		public IndexingProjectsTree()
		{
			_newProjectDialog = new NewProjectDialog();
			_importFilesFromMyComputerWizard = new ImportFilesFromMyComputerWizard();
			_importFilesFromMyComputerWizard.ProjectAdded += _importFilesFromMyComputerWizard_ProjectAdded;
			_importFilesFromMyComputerWizard.FileAdded += _importFilesFromMyComputerWizard_FileAdded;

			_importFilesFromAttachedDrivesDialog = new ImportFilesFromAttachedDrivesDialog();
			_importFilesFromAttachedDrivesDialog.ProjectAdded += _importFilesFromMyComputerWizard_ProjectAdded;
			_importFilesFromAttachedDrivesDialog.FileAdded += _importFilesFromMyComputerWizard_FileAdded;

			_importSelectedFilesDialog = new ImportSelectedFilesDialog();
			_importSelectedFilesDialog.ProjectAdded += _importFilesFromMyComputerWizard_ProjectAdded;
			_importSelectedFilesDialog.FileAdded += _importFilesFromMyComputerWizard_FileAdded;

			_projectManager = ProjectManager.Instance;
			// Project collection events are only subscribed outside the designer and when the
			// collection has been loaded.
			if (!DesignMode)
				if(_projectManager.Projects != null)
				{
					_projectManager.Projects.ProjectResourceRemoved += Projects_OnProjectResourceRemoved;
					_projectManager.Projects.ProjectStatusChanged += Projects_ProjectStatusChanged;
					_projectManager.Projects.ProjectRemoved += Projects_ProjectRemoved;
				}



			_importWindowsOpenedFiles = new ImportSelectedFilesDialog();
			_importWindowsOpenedFiles.ProjectAdded += _importFilesFromMyComputerWizard_ProjectAdded;
			_importWindowsOpenedFiles.FileAdded += _importFilesFromMyComputerWizard_FileAdded;

			InitializeComponent();
			// Column 1 is the status column; it gets the custom repository item and is made
			// read-only, so a rename can only edit the name column.
			treeList1.Columns[1].ColumnEdit = new MyRepositoryItem();
			treeList1.Columns[1].OptionsColumn.AllowEdit = false;
			_treeListLinkHelper = new TreeListLinkHelper.TreeListLinkHelper(treeList1);
			_treeListLinkHelper.ErrorLinkClicked += (s,e) =>
			{
				ShowErrorReport(e);
			};

			treeList1.OptionsView.ShowIndicator = false;
			// Populating the tree and following language changes happen only at run time.
			if (!DesignMode)
			{
				InitializeTreeList();
				UpdateToolStripLabel();
				LocalizerContext.EventUpdate += LocalizerContextOnEventUpdate;
			}

			// The indexer's removal event drops tree nodes, and its completion event refreshes
			// statuses or schedules project file deletion.
			_mailIndexer = Indexer.Instance;
			_mailIndexer.ResourceRemovedFromIndex += OnResourceRemovedFromIndex;
            _mailIndexer.IndexingComplete += MailIndexerOnIndexingComplete;

			_resourceWatcher = ResourceWatcher.Instance;
			_resourceWatcher.Projects = ProjectManager.Instance.Projects;
			_resourceWatcher.FileAdded += ResourceWatcherOnFileAdded;
			_resourceWatcher.FileRemoved += ResourceWatcherOnFileRemoved;
			_resourceWatcher.FileChanged += ResourceWatcherOnFileChanged;
			_resourceWatcher.DirectoryAdded += ResourceWatcherOnDirectoryAdded;
			_resourceWatcher.DirectoryRemoved += ResourceWatcherOnDirectoryRemoved;

			// The focused and selected rows both use a bold copy of the focused-row font, so the
			// two rows match in family and size.
			treeList1.Appearance.FocusedRow.Font = new Font(treeList1.Appearance.FocusedRow.Font.FontFamily, treeList1.Appearance.FocusedRow.Font.Size , FontStyle.Bold);
			treeList1.Appearance.SelectedRow.Font = new Font(treeList1.Appearance.FocusedRow.Font.FontFamily, treeList1.Appearance.FocusedRow.Font.Size , FontStyle.Bold);

			// Created in components, so it is disposed with the control; it ticks every 500 ms
			// from the start and does nothing while no project deletion waits.
			_projectFilesDeleteTimer = new Timer(components);
			_projectFilesDeleteTimer.Enabled = true;
			_projectFilesDeleteTimer.Interval = 500;
			_projectFilesDeleteTimer.Tick += ProjectFilesDeleteTimerOnTick;

			_errorReport = new ErrorReport();
			_errorReport.ErrorReportItemClicked += ErrorReportOnErrorReportItemClicked;
		}

	    /// <summary>
	    /// When true, the status-changed and indexing-complete handlers and UpdateResourceStatus
	    /// return at once, so no tree updates are queued while the host shuts down.
	    /// </summary>
	    public bool HostAppClosing { get; set; }

	    /// <summary>
	    /// Forwards the event with the dialog as sender.
	    /// </summary>
	    private void ErrorReportOnErrorReportItemClicked(object sender, IndexingErrorDisplayWrapper indexingError)
		{
			if (ErrorReportItemClicked != null)
				ErrorReportItemClicked(sender, indexingError);

		}

		void _treeListLinkHelper_ErrorLinkClicked(object sender, FileResource e)
		{
			ShowErrorReport(e);
		}

		/// <summary>
		/// Modal; returns after the user closes the report.
		/// </summary>
		void ShowErrorReport(FileResource fres)
		{
			_errorReport.FileResource = fres;
			_errorReport.ShowDialog(this);
		}

		void Projects_ProjectRemoved(object sender, EventArgs e)
		{
			UpdateToolStripLabel();
		}

		/// <summary>
		/// Fills the localized format with the project manager's TotalIndexed; for example, 1200
		/// puts 1200 into the format.
		/// </summary>
		void UpdateToolStripLabel()
		{
			toolStripLabelStatus.Text = string.Format(Localizer._0__emails_indexed, ProjectManager.Instance.TotalIndexed);
		}

		/// <summary>
		/// If the dialog is not showing modally, it is opened with the paths and this call blocks
		/// until it closes; if it is already open, the new paths are added to the open dialog
		/// instead.
		/// </summary>
		public void HadleOpeningFilesFromWindows(ICollection<string> paths)
		{
			if (!_importWindowsOpenedFiles.Modal)
			{
				_importWindowsOpenedFiles.ShowDialog(this, paths);
			}
			else
			{
				_importWindowsOpenedFiles.AddFiles(paths);
			}
		}

		/// <summary>
		/// A resource that has a parent resource is placed under that parent's node; otherwise it
		/// goes directly under its project node.
		/// </summary>
		void _importFilesFromMyComputerWizard_FileAdded(object sender, FileAddedEventArgs e)
		{
            AppendResourceNode(e.Resource, e.Resource.Project, e.Resource.Parent);
		}

		void _importFilesFromMyComputerWizard_ProjectAdded(object sender, ProjectAddedEventArgs e)
		{
			AppendProjectNode(e.Project);
		}

		/// <summary>
		/// Runs on a language change and rewrites every caption, menu text and tooltip, the root
		/// node's column 0 text, and the dialogs' texts.
		/// </summary>
		private void LocalizerContextOnEventUpdate(object sender, EventArgs eventArgs)
		{
			treeListColumnName.Caption = Localizer.IndexingProjectsTree_treeListColumnName_Caption;
			treeListColumnStatus.Caption = Localizer.IndexingProjectsTree_treeListColumnStatus_Caption;

			restartToolStripMenuItem.Text = Localizer.IndexingProjectsTree_restartToolStripMenuItem_Text;

			toolStripButtonAddProject.Text = Localizer.IndexingProjectsTree_toolStripButtonAddProject_Text;
			toolStripButtonAddProject.ToolTipText = Localizer.IndexingProjectsTree_toolStripButtonAddProject_ToolTipText;
			toolStripButtonRemoveProject.Text = Localizer.IndexingProjectsTree_toolStripButtonRemoveProject_Text;
			toolStripButtonRemoveProject.ToolTipText = Localizer.IndexingProjectsTree_toolStripButtonRemoveProject_ToolTipText;
			toolStripButtonAddFile.Text = Localizer.IndexingProjectsTree_toolStripButtonAddFile_Text;
			toolStripButtonAddFile.ToolTipText = Localizer.IndexingProjectsTree_toolStripButtonAddFile_ToolTipText;
			toolStripButtonAddFolder.Text = Localizer.IndexingProjectsTree_toolStripButtonAddFolder_Text;
			toolStripButtonAddFolder.ToolTipText = Localizer.IndexingProjectsTree_toolStripButtonAddFolder_ToolTipText;
			toolStripButtonRemoveResource.Text = Localizer.IndexingProjectsTree_toolStripButtonRemoveResource_Text;
			toolStripButtonRemoveResource.ToolTipText = Localizer.IndexingProjectsTree_toolStripButtonRemoveResource_ToolTipText;

			openFileDialog1.Filter = Localizer.IndexingProjectsTree_openFileDialog1_Filter;

			toolStripDropDownButtonImportEmails.Text = Localizer.Import_Emails;
			fromThisComputerToolStripMenuItem.Text = Localizer.From_this_computer;
			attachedDriveToolStripMenuItem.Text = Localizer.Attached_Drive;
			manuallySelectFilesToolStripMenuItem.Text = Localizer.Manually_select_files;

			if(treeList1.Nodes[0] != null)
				treeList1.Nodes[0].SetValue(0, Localizer.Indexing_projects);

			labelIndexingProject.Text = Localizer.Project;
			labelIndexingResource.Text = Localizer.File;

			_newProjectDialog.Localize();
			_importFilesFromMyComputerWizard.Localize();
			_importFilesFromAttachedDrivesDialog.Localize();
			_importSelectedFilesDialog.Localize();

			UpdateToolStripLabel();

		}
		
		/// <summary>
		/// The status is read on the raising thread and handed to UpdateProjectStatus. Off the UI
		/// thread the update is queued with BeginInvoke, because tree nodes may only be touched by
		/// the thread that owns the control.
		/// </summary>
		private void Projects_ProjectStatusChanged(object sender, EventArgs e)
		{
		    if (HostAppClosing) return;

			var proj = sender as Project;
			var projStatus = proj.ProjectStatus;
			if (treeList1.InvokeRequired)
				this.BeginInvoke(new Action<Project, ProjectStatus>(UpdateProjectStatus), proj, projStatus);
			else
				UpdateProjectStatus(proj, projStatus);
		}


		/// <summary>
		/// Encodes the image as PNG into memory and returns the Base64 text of those bytes.
		/// </summary>
		string GetBase64DataFromImage(Image currentImage)
		{
			MemoryStream ms = new MemoryStream();
			currentImage.Save(ms, Drawing.Imaging.ImageFormat.Png);
			return Convert.ToBase64String(ms.ToArray());
		}

		/// <summary>
		/// Appends a fresh root and one subtree per loaded project, so it must run only once, or a
		/// second root would appear.
		/// </summary>
		void InitializeTreeList()
		{

			treeList1.StateImageList = imageList1;
			treeList1.SelectImageList = imageList1;

			// The root has no Tag; the focus handler and tooltips recognise it by that, and
			// findNodeByProject searches only its direct children.
			var rootNode = treeList1.AppendNode(new object[] { Localizer.Indexing_projects }, null);
			if (_projectManager.Projects != null)
			{
				foreach (var proj in _projectManager.Projects)
				{
					// Each project node shows name and status, and its icon depends on
					// IndexAttachments.
					var projectNode = treeList1.AppendNode(new object[] { proj.ProjectName, proj.ProjectStatus }, rootNode, proj);
					if (proj.IndexAttachments)
					{
					    projectNode.ImageIndex = projectNode.SelectImageIndex = (int)NodeIconIndex.ProjectIconWithAttachments;
					}
					else
					{
                        projectNode.ImageIndex = projectNode.SelectImageIndex = (int)NodeIconIndex.ProjectIcon;						
					}
					// Empty projects skip the resource walk.
					if (!proj.IsEmpty)
					{
						proj.ForEachInResources(res => AppendResourceNode(res, projectNode));
					}
					projectNode.Expanded = true;
				}
			}
			rootNode.ImageIndex = rootNode.SelectImageIndex = (int)NodeIconIndex.DocumentOpenFolder;
			rootNode.Expanded = true;
		}


		/// <summary>
		/// Mirrors one pass of the InitializeTreeList loop, always under Nodes[0], and expands the
		/// root so the new project is visible.
		/// </summary>
		TreeListNode AppendProjectNode(Project proj)
		{
			var node = treeList1.AppendNode(new object[] { proj.ProjectName, proj.ProjectStatus }, treeList1.Nodes[0], proj);
		    if (proj.IndexAttachments)
		    {
		        node.ImageIndex = node.SelectImageIndex = (int) NodeIconIndex.ProjectIconWithAttachments;
		    }
		    else
		    {
		        node.ImageIndex = node.SelectImageIndex = (int) NodeIconIndex.ProjectIcon;
		    }
		    treeList1.Nodes[0].Expanded = true;
			return node;
		}

		/// <summary>
		/// Finds the project node first, then the parent resource's node inside that project's
		/// subtree, and expands whichever node received the child.
		/// </summary>
		void AppendResourceNode(Resource res, Project project, Resource parentResource)
		{
			var pNode = findNodeByProject(project);
			if (parentResource != null)
			{
				var resNode = FindResNodeRecursively(pNode.Nodes, parentResource);
				AppendResourceNode(res, resNode);
                resNode.Expanded = true;
			}
			else
			{
                AppendResourceNode(res, pNode);
			    pNode.Expanded = true;
			}
		}

		/// <summary>
		/// Directories are added with their whole subtree. Files flagged SingleMailFile get no node
		/// at all. Other files get a node plus one child per mail folder, nested to any depth.
		/// </summary>
		void AppendResourceNode(Resource res, TreeListNode projectNode)
		{
			if (res.IsDirectory)
			{
				AddDirResourceRecursievlyToTreeList(res as DirectoryResource, projectNode);
			}
			else
			{
				if (!(res as FileResource).SingleMailFile)
				{
					var resNode = treeList1.AppendNode(new object[] { res.Name, res.StatusStr }, projectNode, res);
					resNode.ImageIndex = resNode.SelectImageIndex= (int)NodeIconIndex.DocumentNew;
					var mailFolders = (res as FileResource).MailFolders;
					if (mailFolders != null && mailFolders.Count > 0)
					{
						foreach (var item in mailFolders)
						{
							AppendMailDirectoryNode(item, resNode);
						}
					}
				}
			}
		}

		/// <summary>
		/// The caption pairs folder name and item count, for example "Inbox (42)", and the status
		/// column stays empty.
		/// </summary>
		void AppendMailDirectoryNode(MailFolder mFolder, TreeListNode parentResNode)
		{
			var mDirNode = treeList1.AppendNode(new object[] { string.Format("{0} ({1})", mFolder.Name, mFolder.ItemCount), string.Empty }, parentResNode, mFolder);
			foreach (var item in mFolder.SubFolders)
			{
				AppendMailDirectoryNode(item, mDirNode);
			}
			mDirNode.ImageIndex = mDirNode.SelectImageIndex = (int)NodeIconIndex.FolderNew;
		}


		/// <summary>
		/// Does nothing when the resource has no node, as for single mail files, which never
		/// receive one.
		/// </summary>
		void RemoveResourceNode(Resource res, Project project)
		{
			var projNode = findNodeByProject(project);
			var resNode = FindResNodeRecursively(projNode.Nodes, res);
			if (resNode != null)
				resNode.ParentNode.Nodes.Remove(resNode);
		}

		/// <summary>
		/// Depth-first pre-order search by reference equality on Tag; returns the first match or
		/// null, and may visit the whole subtree.
		/// </summary>
		TreeListNode FindResNodeRecursively(TreeListNodes nodes, Resource res)
		{
			foreach (TreeListNode node in nodes)
			{
				if (node.Tag == res)
					return node;
				var rNode = FindResNodeRecursively(node.Nodes, res);
				if (rNode != null) return rNode;
			}
			return null;
		}

		/// <summary>
		/// When the resource itself has no node, climbs res.Parent until an ancestor that has one
		/// is found. For example, a single .eml file in directory D returns D's node.
		/// </summary>
		TreeListNode FindParentResNodeRecursively(TreeListNodes nodes, Resource res)
		{
			var rNode = FindResNodeRecursively(nodes, res);
			if (rNode == null)
				rNode = FindParentResNodeRecursively(nodes, res.Parent);
			return rNode;
		}

		/// <summary>
		/// Looks only at the root's direct children; returns null when the project is not shown.
		/// </summary>
		TreeListNode findNodeByProject(Project proj)
		{
			foreach (TreeListNode node in treeList1.Nodes[0].Nodes)
			{
				if (node.Tag == proj)
					return node;
			}
			return null;
		}

		/// <summary>
		/// The directory node shows its DirectoryStatus; each sub-item goes through
		/// AddResourceToTreeList, which calls back here for subdirectories.
		/// </summary>
		void AddDirResourceRecursievlyToTreeList(DirectoryResource dirRes, TreeListNode parent)
		{
			var resNode = treeList1.AppendNode(new object[] { dirRes.Name, dirRes.DirectoryStatus }, parent, dirRes);
			resNode.ImageIndex = resNode.SelectImageIndex = (int) NodeIconIndex.UserOnline;

            if (!dirRes.HasSubItems) 
                return;

		    dirRes.ForEachInSubItems(subItem => AddResourceToTreeList(subItem, resNode));
		}

	    /// <summary>
	    /// Applies the same file rules as the two-argument AppendResourceNode: no node for single
	    /// mail files, mail folder children for the rest.
	    /// </summary>
	    void AddResourceToTreeList(Resource subItem, TreeListNode resNode)
	    {
	        if (subItem.IsDirectory)
	        {
	            AddDirResourceRecursievlyToTreeList(subItem as DirectoryResource, resNode);
	        }
	        else
	        {
	            if (!(subItem as FileResource).SingleMailFile)
	            {
	                var fileNode = treeList1.AppendNode(new object[] {subItem.Name, subItem.StatusStr}, resNode, subItem);
	                fileNode.ImageIndex = fileNode.SelectImageIndex = (int) NodeIconIndex.DocumentNew;
	                var mailFolders = (subItem as FileResource).MailFolders;
	                if (mailFolders != null && mailFolders.Count > 0)
	                {
	                    foreach (var item in mailFolders)
	                    {
	                        AppendMailDirectoryNode(item, fileNode);
	                    }
	                }
	            }
	        }
	    }

	    void OnResourceRemovedFromIndex(object sender, ResourceRemovedEventEventArgs resourceRemovedEventEventArgs)
		{
			// Only directories and non-single-mail files have nodes, so only those lead to a
			// removal.
			if (resourceRemovedEventEventArgs.Resource.IsDirectory || !((FileResource)resourceRemovedEventEventArgs.Resource).SingleMailFile)
			{
				if (treeList1.InvokeRequired)
					this.BeginInvoke(new Action<Resource, Project>(RemoveResourceNode), resourceRemovedEventEventArgs.Resource, resourceRemovedEventEventArgs.Project);
				else
					RemoveResourceNode(resourceRemovedEventEventArgs.Resource, resourceRemovedEventEventArgs.Project);
			}
		}

        /// <summary>
        /// When a project deletion finishes, only the operation is stored, and the timer deletes
        /// the files later on the UI thread. Otherwise the finished file's status and mail folders
        /// are refreshed, along with the total label. In every case the restart button is
        /// re-evaluated for the current selection, because the operation may have changed the
        /// selected file's status.
        /// </summary>
        void MailIndexerOnIndexingComplete(object o, Operation oper)
		{
		    if (HostAppClosing) return;

			if (oper.DeletingProject)
			{
				// Queue the operation so that the timer can attempt to delete its project files
				_projectFilesToDelete.Enqueue(oper);
			}
			else
			{
				if (treeList1.InvokeRequired)
				{
					// Passing true rebuilds the file's mail-folder children from the folders found
					// by this run.
					this.BeginInvoke(new Action<FileResource, Project, bool>(UpdateResourceStatus), oper.Resource, oper.Project, true);
					this.BeginInvoke(new Action(UpdateToolStripLabel));
				}
				else
				{
					UpdateResourceStatus(oper.Resource, oper.Project, true);
					UpdateToolStripLabel();
					
				}
			}

			// Have the 're-index this file' toolbar button display or hide
			if (treeList1.InvokeRequired)
				this.BeginInvoke(new Action<TreeListNode>(displayRestartToolbarButton), treeList1.Selection?[0]);
			else
				displayRestartToolbarButton(treeList1.Selection?[0]);
		}

		/// <summary>
		/// Shows the restart button and its separator only for a file resource in IndexingError; a
		/// null node hides them.
		/// </summary>
		private void displayRestartToolbarButton(TreeListNode node)
		{
			if (node?.Tag is FileResource && (node.Tag as FileResource).Status == IndexingStatus.IndexingError)
				this.toolStripButtonRestartIndexing.Visible = this.toolStripSeparatorAfterRestartButton.Visible = true;
			else
				this.toolStripButtonRestartIndexing.Visible = this.toolStripSeparatorAfterRestartButton.Visible = false;
		}

		/// <summary>
		/// The first queued operation is dropped only after DeleteProjectIndexFiles returns. On an
		/// exception the error is logged and it is kept, so the next tick, 500 ms later, tries
		/// again until deletion succeeds; later deletions wait behind it.
		/// </summary>
		void ProjectFilesDeleteTimerOnTick(object sender, EventArgs eventArgs)
		{
			Operation op;
			if(_projectFilesToDelete.TryPeek(out op))
			{
				try
				{
					ProjectManager.Instance.DeleteProjectIndexFiles(op.Project);
					_projectFilesToDelete.TryDequeue(out op);
				}
				catch(Exception ex)
				{
					Log.Error("Deleting project files failed.", ex);
				}
			}
		}

		
		/// <summary>
		/// Sets the file node's status text and, when updateMailFolders is true, replaces its
		/// children with the current mail folders. It then walks up through every ancestor
		/// directory. It returns quietly if the project is not in the tree. Completion passes true,
		/// while the two-second poll and restart pass false, so folder children are rebuilt once
		/// per finished operation.
		/// </summary>
		void UpdateResourceStatus(FileResource fileRes, Project proj, bool updateMailFolders)
		{
		    if (HostAppClosing) return;

			var projNode = findNodeByProject(proj);
		    if (projNode == null) return;

			var resNode = FindResNodeRecursively(projNode.Nodes, fileRes);
			if (resNode != null)
			{
				if (resNode.Tag == fileRes)
					resNode.SetValue(1, fileRes.StatusStr);
				if (updateMailFolders)
				{
					// For a file node the children are only mail folder nodes, so clearing loses
					// no resources.
					resNode.Nodes.Clear();
					var mailFolders = fileRes.MailFolders;
					if (mailFolders != null && mailFolders.Count > 0)
					{
						foreach (var item in mailFolders)
						{
							AppendMailDirectoryNode(item, resNode);
						}
					}
				}

			}
			if(fileRes.Parent!= null)
				updateParentDirStatuses(fileRes.Parent, projNode.Nodes);
		}

		/// <summary>
		/// Sets each ancestor's DirectoryStatus, which the cell shows as it stands whenever it is
		/// drawn, as the project node shows its ProjectStatus, and stops at a resource whose Parent
		/// is null. For a file in A\B, B is updated first, then A.
		/// </summary>
		void updateParentDirStatuses(Resource firstParentRes, TreeListNodes projNodes)
		{
			var parentNode = FindResNodeRecursively(projNodes, firstParentRes);
			parentNode.SetValue(1, (parentNode.Tag as DirectoryResource).DirectoryStatus);
			if(firstParentRes.Parent != null)
				updateParentDirStatuses(firstParentRes.Parent, projNodes);
		}
		
		/// <summary>
		/// Nothing happens when the project node is missing or proj is null; an
		/// InvalidOperationException from SetValue is logged at info level and swallowed.
		/// </summary>
		void UpdateProjectStatus(Project proj, ProjectStatus status)
		{
			var projNode = findNodeByProject(proj);
			if (projNode != null && proj != null)
			    try
			    {
					projNode.SetValue(1, status);
					
			    }
			    catch (System.InvalidOperationException ex)
			    {
				    Log.Info("Unable to update project status.", ex);
			    }
		}

		/// <summary>
		/// The new directory is appended under its parent resource, or under the project when it
		/// has no parent, on the UI thread.
		/// </summary>
		void ResourceWatcherOnDirectoryAdded(object sender, DirectoryAddedEventArgs directoryAddedEventArgs)
		{
			if (treeList1.InvokeRequired)
				this.BeginInvoke(new Action<DirectoryResource, Project, Resource>(AppendResourceNode), directoryAddedEventArgs.Resource, directoryAddedEventArgs.Project, directoryAddedEventArgs.Resource.Parent);
			else
				AppendResourceNode(directoryAddedEventArgs.Resource, directoryAddedEventArgs.Project, directoryAddedEventArgs.Resource.Parent);
		}

		/// <summary>
		/// Only asks the indexer to reindex, passing the new write time and size; the tree changes
		/// later through IndexingComplete and the status poll.
		/// </summary>
		void ResourceWatcherOnFileChanged(object sender, FileChangedEventArgs fileChangedEventArgs)
		{
			_mailIndexer.Reindex(fileChangedEventArgs.Resource, fileChangedEventArgs.Project, fileChangedEventArgs.LastWriteTime, fileChangedEventArgs.Size);
		}

		/// <summary>
		/// Only requests removal; the node goes when the indexer raises ResourceRemovedFromIndex.
		/// </summary>
		void ResourceWatcherOnFileRemoved(object sender, FileRemovedEventArgs fileRemovedEventArgs)
		{
			_mailIndexer.RemoveFromIndex(fileRemovedEventArgs.Resource, fileRemovedEventArgs.Project);
		}

		void ResourceWatcherOnDirectoryRemoved(object sender, DirectoryRemovedEventArgs directoryRemovedEventArgs)
		{
			if (treeList1.InvokeRequired)
				this.BeginInvoke(new Action<DirectoryResource, Project>(RemoveResourceNode), directoryRemovedEventArgs.Resource, directoryRemovedEventArgs.Project);
			else
				RemoveResourceNode(directoryRemovedEventArgs.Resource, directoryRemovedEventArgs.Project);
		}

		/// <summary>
		/// Uses the event's Parent rather than the resource's own Parent to place the node.
		/// </summary>
		void ResourceWatcherOnFileAdded(object sender, FileAddedEventArgs fileAddedEventArgs)
		{
			if (treeList1.InvokeRequired)
				this.BeginInvoke(new Action<FileResource, Project, Resource>(AppendResourceNode), fileAddedEventArgs.Resource, fileAddedEventArgs.Project, fileAddedEventArgs.Parent);
			else
				AppendResourceNode(fileAddedEventArgs.Resource, fileAddedEventArgs.Project, fileAddedEventArgs.Parent);
		}

		/// <summary>
		/// A removed directory removes every file below it from the index one by one. The total
		/// label and the project's status are then refreshed.
		/// </summary>
		void Projects_OnProjectResourceRemoved(object sender, ResourceRemovedEventEventArgs e)
		{
			if (e.Resource.IsDirectory)
			{
				(e.Resource as DirectoryResource).ForEachInAllFiles(fileResource => _mailIndexer.RemoveFromIndex(fileResource, e.Project));
			}
			else
			{
				_mailIndexer.RemoveFromIndex(e.Resource as FileResource, e.Project);
			}
			UpdateToolStripLabel();
			var proj = e.Project;
			var projStatus = proj.ProjectStatus;
			if (treeList1.InvokeRequired)
				this.BeginInvoke(new Action<Project, ProjectStatus>(UpdateProjectStatus), proj, projStatus);
			else
				UpdateProjectStatus(proj, projStatus);
		}

		private void buttonAddProject_Click(object sender, EventArgs e)
		{
			AddProject();
		}

		/// <summary>
		/// On OK the name is checked and the project created. An invalid name, or an
		/// ArgumentException from creation, shows the error and reopens the dialog with
		/// clearProjectNameInDialog false, so the typed name is kept for correction. This repeats
		/// until the user cancels or succeeds.
		/// </summary>
		private void AddProject(bool clearProjectNameInDialog = true)
		{
			if (_newProjectDialog.ShowDialog(this, clearProjectNameInDialog) == DialogResult.OK)
			{
				try
				{
					if (Project.ValidateProjectName(_newProjectDialog.ProjectName))
					{
						Project proj = _projectManager.CreateIndexingProject(_newProjectDialog.ProjectName);
						proj.BackgroundColor = _newProjectDialog.BackgroundColor;
						proj.ForegroundColor = _newProjectDialog.ForegroundColor;
						proj.IndexAttachments = _newProjectDialog.IndexAttachments;
						// Colours and the attachment flag are set before the node is appended, so
						// the icon reflects IndexAttachments.
						AppendProjectNode(proj);
					}
					else
					{
						MessageBox.Show(this, Localizer.Project_name_should_not_be_empty_ + " " +
							Localizer.Project_name_can_contain_letters__digit + " " +
							Localizer.Project_name_length_is_limitted_to_256_chars, Localizer.Error, MessageBoxButtons.OK,
							MessageBoxIcon.Error);
						AddProject(false);
					}
				}
				catch (ArgumentException ex)
				{
					MessageBox.Show(this, ex.Message, Localizer.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
					AddProject(false);
				}
			}
		}

		/// <summary>
		/// Each tagged selected node is treated as a project and confirmed one at a time. Confirmed
		/// nodes are collected and removed after the loop, so the Selection collection is not
		/// changed while it is enumerated.
		/// </summary>
		private void buttonRemoveProject_Click(object sender, EventArgs e)
		{
			List<TreeListNode> forRemove = new List<TreeListNode>();

			foreach (TreeListNode node in treeList1.Selection)
			{
				if (node.Tag != null)
				{
					var proj = node.Tag as Project;
					if (MessageBox.Show(this, string.Format(
						Localizer.Are_you_sure_you_want_to_delete_project__0__, proj.ProjectName), Localizer.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
					{

						_projectManager.RemoveProject(proj.Uid);

						forRemove.Add(node);
					}
				}
			}
			foreach (var item in forRemove)
			{
				treeList1.DeleteNode(item);
			}
		}

		/// <summary>
		/// Works only when the first selected node is a project. A .msg or .eml file is not added
		/// by itself: the user is offered its containing directory instead, and processing stops at
		/// that file whatever the answer. Any exception is logged and shown, and files added before
		/// it stay in the project.
		/// </summary>
		private void buttonAddFile_Click(object sender, EventArgs e)
		{
			if (treeList1.Selection != null && treeList1.Selection.Count > 0)
			{
				TreeListNode selectedNode = treeList1.Selection[0];
				if (selectedNode.Tag == null || !(selectedNode.Tag is Project)) return;
				if (openFileDialog1.ShowDialog(this) == DialogResult.OK)
				{
					try
					{
						foreach (var path in openFileDialog1.FileNames)
						{
							// The extension is lowercased, so ".MSG" matches too.
							string extension = Path.GetExtension(path).ToLower();
							if (extension == ".msg" || extension == ".eml")
							{
								string parentDir = Path.GetDirectoryName(path);

								if (MessageBox.Show(this, string.Format("{0} {1}",
									string.Format(Localizer.To_add_a_message_file_to_the_project, Path.GetDirectoryName(path)),
									string.Format(Localizer.Do_you_want_to_add_the_parent_directory, parentDir))
										,Localizer.Adding_individual_messages, MessageBoxButtons.YesNo,
									MessageBoxIcon.Question) == DialogResult.Yes)
								{
									DirectoryResource res = ProjectManager.Instance.AddDirectoryToProject((selectedNode.Tag as Project).Uid, parentDir);
									AddDirResourceRecursievlyToTreeList(res, selectedNode);
									selectedNode.Expanded = true;
								}
								return;
							}
							FileResource fileRes = ProjectManager.Instance.AddFileToProject((selectedNode.Tag as Project).Uid, path);

							AppendResourceNode(fileRes, selectedNode);
						}
						selectedNode.Expanded = true;
					}
					catch (Exception ex)
					{
						Log.Error(ex.Message, ex);
						MessageBox.Show(this, ex.Message, Localizer.Error);
					}

				}
			}
		}

		/// <summary>
		/// Opens the folder dialog at the remembered folder and stores the chosen folder back in
		/// Settings before adding it; an IOException, or a folder refused by the project, is shown.
		/// </summary>
		private void buttonAddDirectory_Click(object sender, EventArgs e)
		{
			try
			{
				if (treeList1.Selection != null && treeList1.Selection.Count > 0)
				{
					TreeListNode selectedNode = treeList1.Selection[0];
					if (selectedNode.Tag == null) return;
				    folderBrowserDialog1.SelectedPath = Settings?.Folder_Path;
					if (folderBrowserDialog1.ShowDialog(this) == DialogResult.OK)
					{
					    Settings.Folder_Path = folderBrowserDialog1.SelectedPath;
						DirectoryResource res = ProjectManager.Instance.AddDirectoryToProject((selectedNode.Tag as Project).Uid, folderBrowserDialog1.SelectedPath);

						AddDirResourceRecursievlyToTreeList(res, selectedNode);
						selectedNode.Expanded = true;
					}
				}
			}
			catch (Exception ex) when (ex is IOException || ex is ArgumentException)
			{
				Log.Error(ex.Message, ex);
				MessageBox.Show(this, ex.Message, Localizer.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// Only resources with a non-empty ProjectUID are offered for removal. Once the nodes are
		/// gone, the indexer's pending operations for the removed resources are cancelled with the
		/// Deleting reason; the list can be empty.
		/// </summary>
		private void buttonRemoveResource_Click(object sender, EventArgs e)
		{
			List<TreeListNode> forRemove = new List<TreeListNode>();
			List<Resource> resources = new List<Resource>();

			foreach (TreeListNode node in treeList1.Selection)
			{
				if (node.Tag != null)
				{
					var res = node.Tag as Resource;
					if (res != null && !string.IsNullOrEmpty(res.ProjectUID))
					{
						if (MessageBox.Show(this, string.Format(Localizer.Are_you_sure_you_want_to_delete__0__, res.Name),
						                    Localizer.Confirm, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.Yes)
						{
							ProjectManager.Instance.RemoveResourceFromProject(res.ProjectUID, res);
							forRemove.Add(node);
							resources.Add(res);
						}
					}
				}
			}
			foreach (var item in forRemove)
			{
				treeList1.DeleteNode(item);
			}

			Indexer.Instance.CancelResourceOperations(resources, CancelOperationReason.Deleting);
		}

		/// <summary>
		/// Colour items show for a project, Restart for a file in error, Rename for a project.
		/// cancel gathers the visibility of Restart and Rename; if neither shows, the menu does not
		/// open. The colour items need no term of their own because they share the project
		/// condition with Rename.
		/// </summary>
		private void contextMenuStrip1_Opening(object sender, CancelEventArgs e)
		{
			changeBackgroundColorToolStripMenuItem.Visible = changeForegroundColorToolStripMenuItem.Visible = (treeList1.Selection.Count > 0 && treeList1.Selection[0].Tag is Project);
			bool cancel = false;
			if (treeList1.Selection.Count > 0 &&
				treeList1.Selection[0].Tag is FileResource &&
				(treeList1.Selection[0].Tag as FileResource).Status == IndexingStatus.IndexingError)
				cancel |= restartToolStripMenuItem.Visible = true;
			else
				cancel |= restartToolStripMenuItem.Visible = false;
			cancel |= renameProjectToolStripMenuItem.Visible = treeList1.Selection.Count > 0 && treeList1.Selection[0].Tag is Project;
			if (!cancel) 
			{
				e.Cancel = true;
			}
		}


		private void restartToolStripMenuItem_Click(object sender, EventArgs e)
		{
			restartIndexing();
		}

		/// <summary>
		/// Does not start indexing itself. It moves one count from InError to IndexedCount, for
		/// example 3 and 10 become 2 and 11, and adds the file's items to IndexedMailCount, on the
		/// project and on every ancestor folder, as Reindex takes them off again. It sets LMDate back
		/// one second, marks the file Indexed and refreshes its node without rebuilding mail folders.
		/// It needs a non-empty selection.
		/// </summary>
		private void restartIndexing()
		{
			FileResource fileRes = (treeList1.Selection[0].Tag as FileResource);

			if (fileRes != null && fileRes.Status == IndexingStatus.IndexingError)
			{
				fileRes.Project.ProjectStatus.InError--;
				fileRes.Project.ProjectStatus.IndexedCount++;
				fileRes.Project.ProjectStatus.IndexedMailCount += fileRes.TotalItems;
				for (Resource r = fileRes.Parent; r is DirectoryResource; r = r.Parent)
				{
					(r as DirectoryResource).DirectoryStatus.InError--;
					(r as DirectoryResource).DirectoryStatus.IndexedCount++;
					(r as DirectoryResource).DirectoryStatus.IndexedMailCount += fileRes.TotalItems;
				}
				fileRes.LMDate = fileRes.LMDate.AddSeconds(-1);
				fileRes.Status = IndexingStatus.Indexed;
				UpdateResourceStatus(fileRes, fileRes.Project, false);
			}
		}

		/// <summary>
		/// The first selected node's Tag, or null when nothing is selected or the root is selected.
		/// </summary>
		public Object Selection
		{
			get
			{
				if (treeList1.Selection.Count > 0)
					return treeList1.Selection[0].Tag;
				return null;
			}
		}

		/// <summary>
		/// The tree's Tag acts as a one-shot flag: when it is true, the next focus change is
		/// refused and the flag is reset to false, so later changes go through.
		/// </summary>
		private void TreeList1_BeforeFocusNode(object sender, BeforeFocusNodeEventArgs e)
		{
			var tl = sender as TreeList;
			if (tl != null && tl.Tag != null && (bool)tl.Tag == true)
			{
				e.CanFocus = false;
				tl.Tag = false;
				return;
			}
			e.CanFocus = true;

		}

		/// <summary>
		/// Sets toolbar visibility and the Project, Resource and MailFolder properties by node
		/// kind. The root shows only Add Project. A project shows its remove and add buttons. A
		/// resource shows Remove only when it has a ProjectUID. A mail folder shows only the
		/// subfolder toggle, which is hidden first so no other branch leaves it visible.
		/// </summary>
		private void treeList1_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
		{
			toolStripButtonDisplaySearchSubFolders.Visible = false;
			if (e.Node.Tag == null)
			{
				toolStripButtonRemoveProject.Visible = false;
				toolStripButtonAddFolder.Visible = false;
				toolStripButtonAddFile.Visible = false;
				toolStripButtonRemoveResource.Visible = false;
				toolStripButtonAddProject.Visible = true;
				Resource = null;
				Project = null;
				MailFolder = null;
			}

			if (e.Node.Tag is Project)
			{
				toolStripButtonRemoveProject.Visible = true;
				toolStripButtonAddFolder.Visible = true;
				toolStripButtonAddFile.Visible = true;
				toolStripButtonRemoveResource.Visible = false;
				Project = (Project)e.Node.Tag;
				Resource = null;
				MailFolder = null;
			}
			else if (e.Node.Tag is Resource)
			{
				toolStripButtonRemoveProject.Visible = false;
				toolStripButtonAddFolder.Visible = false;
				toolStripButtonAddFile.Visible = false;
				if ((e.Node.Tag as Resource).ProjectUID == null)
				{
					toolStripButtonRemoveResource.Visible = false;
				}
				else
				{
					toolStripButtonRemoveResource.Visible = true;
				}
				Resource = (Resource)e.Node.Tag;
				Project = Resource.Project;
				MailFolder = null;
			}
			else if (e.Node.Tag is MailFolder)
			{
				toolStripButtonRemoveProject.Visible = false;
				toolStripButtonAddFolder.Visible = false;
				toolStripButtonAddFile.Visible = false;
				toolStripButtonRemoveResource.Visible = false;
				toolStripButtonDisplaySearchSubFolders.Visible = true;
				MailFolder = (MailFolder)e.Node.Tag;
				Resource = MailFolder.FileResource;
				Project = Resource.Project;
			}
			if (NodeSelected != null)
				NodeSelected(this, new NodeSelectedEventArgs{Subject = e.Node.Tag});

			displayRestartToolbarButton(e.Node);
		}

		private void fromThisComputerToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_importFilesFromMyComputerWizard.ShowDialog(this);
		}

		/// <summary>
		/// One dialog serves both attached and network drives, so NetworkDrives is set before every
		/// showing.
		/// </summary>
		private void attachedDriveToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_importFilesFromAttachedDrivesDialog.NetworkDrives = false;
			_importFilesFromAttachedDrivesDialog.ShowDialog(this);
		}

		private void manuallySelectFilesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			_importSelectedFilesDialog.ShowDialog(this);
		}

		/// <summary>
		/// Editing is enabled only for this rename. ShowingEditor cancels it on non-project nodes,
		/// and HiddenEditor turns editing off again when the editor closes.
		/// </summary>
		private void renameProjectToolStripMenuItem_Click(object sender, EventArgs e)
		{
			treeList1.OptionsBehavior.Editable = true;
			treeList1.ShowEditor();
		}

		/// <summary>
		/// Only user edits of a project's name column are kept; SaveProjects then persists the
		/// projects. The value has already passed ValidatingEditor.
		/// </summary>
		private void treeList1_CellValueChanged(object sender, CellValueChangedEventArgs e)
		{
			if (e.Node.Tag is Project && e.Column.Name == "treeListColumnName" && e.ChangedByUser)
			{
				(e.Node.Tag as Project).ProjectName = e.Value.ToString();
				_projectManager.SaveProjects();
			}
		}

		private void treeList1_CellValueChanging(object sender, CellValueChangedEventArgs e)
		{

		}

		/// <summary>
		/// Checks the name rules first, then uniqueness ignoring case and surrounding spaces,
		/// skipping the project being renamed by its Uid. For example, " mail " is rejected when
		/// another project is named "MAIL" but accepted when renaming "Mail" itself. It relies on
		/// the first selected node being the edited project.
		/// </summary>
		private void treeList1_ValidatingEditor(object sender, DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventArgs e)
		{
			if (!Project.ValidateProjectName(e.Value.ToString()))
			{
				e.ErrorText = Localizer.Project_name_should_not_be_empty_ + " " +
							Localizer.Project_name_can_contain_letters__digit + " " +
							Localizer.Project_name_length_is_limitted_to_256_chars;
				e.Valid = false;
			}
			else
			{
				if (
					ProjectManager.Instance.Projects.Count(
						x => 
							x.ProjectName.ToLower().Trim() == e.Value.ToString().ToLower().Trim() &&
							x.Uid != (treeList1.Selection[0].Tag as Project).Uid
						) > 0
					)
				{
					e.ErrorText = Localizer.Project_with_the_same_name_already_exists_;
					e.Valid = false;
				}
				else
				{
					e.Valid = true;

				}
			}
		}

		private void treeList1_ShowingEditor(object sender, CancelEventArgs e)
		{
			if (!(treeList1.FocusedNode.Tag is Project))
			{
				e.Cancel = true;
			}
		}

		private void toolStripMenuItem1_Click(object sender, EventArgs e)
		{
			_importFilesFromAttachedDrivesDialog.NetworkDrives = true;
			_importFilesFromAttachedDrivesDialog.ShowDialog(this);
		}

		/// <summary>
		/// Runs every two seconds, and the panel shows only while an operation runs. The operation
		/// label reads Indexing or the removal text with the remaining count. The running file's
		/// status is also pushed into its node without rebuilding mail folders, which gives live
		/// progress in the tree.
		/// </summary>
		private void timerIndexerStatus_Tick(object sender, EventArgs e)
		{
			var op = Indexer.Instance.CurrentOperation;
			panelIndexerStatus.Visible = op != null;

			if (op != null)
			{
				labelProjectStatus.Text = op.Project.ProjectStatus.ToString();
				linkLabelIndexingProject.Text = op.Project.ProjectName;
				linkLabelIndexingProject.Tag = op.Project;
				linkLabelIndexingResource.Text = op.Resource.Name;
				linkLabelIndexingResource.Tag = op.Resource;
				labelResourceStatus.Text = op.Resource.StatusStr;
				labelOperationText.Text = (op.Kind != OperationKind.Remove) ? Localizer.Indexing :
					string.Format(Localizer.Removing_from_index___0__remaining_, _mailIndexer.RemoveOperationsCount);
				UpdateResourceStatus(op.Resource, op.Project, false);
			}
		}

		/// <summary>
		/// Searches the whole tree. A resource without a node, such as a single mail file, reveals
		/// its nearest ancestor that has one. The tree is then focused.
		/// </summary>
		private void linkLabelIndexingResource_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			var resource = linkLabelIndexingResource.Tag as FileResource;
			var resNode = FindResNodeRecursively(treeList1.Nodes, resource);
			if (resNode == null)
			{
				resNode = FindParentResNodeRecursively(treeList1.Nodes, resource);
			}
			if (resNode != null)
			{
				treeList1.MakeNodeVisible(resNode);
				resNode.Selected = true;
				treeList1.Focus();
			}
		}

		/// <summary>
		/// Reveals and selects the project node without moving focus to the tree.
		/// </summary>
		private void linkLabelIndexingProject_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			var project = linkLabelIndexingProject.Tag as Project;

			var projNode = findNodeByProject(project);
			if (projNode != null)
			{
				treeList1.MakeNodeVisible(projNode);
				projNode.Selected = true;
			}
		}

		/// <summary>
		/// Hit-tests at the current mouse position in tree coordinates; a double-click on a project
		/// node acts as Add File.
		/// </summary>
		private void treeList1_DoubleClick(object sender, EventArgs e)
		{
			var hitInfo = (sender as TreeList).CalcHitInfo((sender as TreeList).PointToClient(MousePosition));
			if (hitInfo.Node != null)
			{
				if (hitInfo.Node.Tag is Project)
					buttonAddFile_Click(sender, e);
			}
		}

		private void treeList1_HiddenEditor(object sender, EventArgs e)
		{
			treeList1.OptionsBehavior.Editable = false;
		}

		/// <summary>
		/// Projects are drawn in their own colours unless selected. The focused-node background is
		/// applied after them, so WhiteSmoke always wins on the focused node.
		/// </summary>
		private void treeList1_NodeCellStyle(object sender, GetCustomNodeCellStyleEventArgs e)
		{
			if (e.Node.Tag is Project && !treeList1.Selection.Contains(e.Node))
			{
				e.Appearance.BackColor = (e.Node.Tag as Project).BackgroundColor;
				e.Appearance.ForeColor = (e.Node.Tag as Project).ForegroundColor;
			}
			if (e.Node.Focused)
			{
				e.Appearance.BackColor = Color.WhiteSmoke;
			}
		}

		/// <summary>
		/// The colour only changes the project object and repaints the tree; nothing is saved here.
		/// </summary>
		private void changeBackgroundColorToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var proj = Selection as Project;
			colorDialog1.Color = proj.BackgroundColor;
			if (colorDialog1.ShowDialog(this) == DialogResult.OK)
			{
				proj.BackgroundColor = colorDialog1.Color;
			}
			treeList1.Invalidate();
		}

		private void changeForegroundColorToolStripMenuItem_Click(object sender, EventArgs e)
		{
			var proj = Selection as Project;
			colorDialog1.Color = proj.ForegroundColor;
			if (colorDialog1.ShowDialog(this) == DialogResult.OK)
			{
				proj.ForegroundColor = colorDialog1.Color;
			}
			treeList1.Invalidate();
		}

		/// <summary>
		/// The Subject is the Tag of the first selected node.
		/// </summary>
		private void toolStripButtonDisplaySearchSubFolders_CheckedChanged(object sender, EventArgs e)
		{
			if (DisplaySearchSubFoldersChanged != null)
				DisplaySearchSubFoldersChanged(this, new NodeSelectedEventArgs { Subject = treeList1.Selection[0]?.Tag });
		}

		private void toolStripButtonRestartIndexing_Click(object sender, EventArgs e)
		{
			if (treeList1.Selection[0].Tag is FileResource)
				restartIndexing();
		}

		/// <summary>
		/// Tooltips apply only over a cell of treeList1 whose node has a Tag, so the root gets
		/// none. A mail folder node gets a tooltip info with an empty SuperToolTip and no Object.
		/// </summary>
		private void toolTipControllerProjectsTree_GetActiveObjectInfo(object sender, ToolTipControllerGetActiveObjectInfoEventArgs e)
		{
			if (e.SelectedControl.Name != "treeList1") return;

			TreeListHitInfo hi = treeList1.CalcHitInfo(e.ControlMousePosition);
			if (hi.Node != null && hi.Column != null)
			{
				object item = hi.Node.Tag;
				if (item != null)
				{
					// create the SuperToolTip and customize it
					SuperToolTip superTip = new SuperToolTip();

					ToolTipControlInfo toolTip = new ToolTipControlInfo();

					// assign the created SuperToolTip to it
					toolTip.SuperTip = superTip;

					if (item is Project)
					{
						DisplayProjectTooltip(item, superTip, toolTip);
					}
					else  if (item is FileResource)
					{
						DisplayFileResourceTooltip(item, superTip, toolTip);
					}
					else if (item is DirectoryResource)
					{
						DisplayDirectoryResourceTooltip(item, superTip, toolTip);
					}

					e.Info = toolTip;
				}
			}
		}

		/// <summary>
		/// The status text is split on ';' into one line per part, each after a separator, with
		/// empty parts dropped: "a; b;" gives "a" and "b".
		/// </summary>
		private void DisplayProjectTooltip(object tag, SuperToolTip superToolTip, ToolTipControlInfo toolTipControlInfo)
		{
			var project = (Project)tag;
			superToolTip.Items.AddTitle("Project: " + project.ProjectName);
			ProjectStatus stat = project.ProjectStatus;
			toolTipControlInfo.Object = tag;
			foreach (string status in stat.ToString().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries))
			{
				superToolTip.Items.AddSeparator();
				ToolTipItem toolTipItem = new ToolTipItem();
				toolTipItem.Text = status.Trim();
				superToolTip.Items.Add(toolTipItem);
			}
		}

		/// <summary>
		/// The title carries the status icon. The first line is a Location link to the file path,
		/// followed by the status parts. Object is set to the file so HyperlinkClick can retrieve
		/// it through ActiveObject.
		/// </summary>
		private void DisplayFileResourceTooltip(object tag, SuperToolTip superToolTip, ToolTipControlInfo toolTipControlInfo)
		{
			var fileResource = (FileResource)tag;

			ToolTipTitleItem title = superToolTip.Items.AddTitle("File: " + fileResource.Name);
			title.ImageOptions.Image = FileResStatusToImage(fileResource.Status);

			string statusStr = fileResource.StatusStr;
			toolTipControlInfo.Object = tag;

			var statusSplit = new List<string>(statusStr.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
			// The link target is the raw path, which HyperlinkClick passes to Explorer.
			statusSplit.Insert(0, "Location: <a href=\"" + fileResource.Path + "\">" + fileResource.Path + "</a>");
			foreach (string status in statusSplit.ToArray())
			{
				superToolTip.Items.AddSeparator();
				ToolTipItem toolTipItem = new ToolTipItem();
				toolTipItem.Text = status.Trim();
				superToolTip.Items.Add(toolTipItem);
			}
		}

		private void DisplayDirectoryResourceTooltip(object tag, SuperToolTip superToolTip, ToolTipControlInfo toolTipControlInfo)
		{
			var dirResource = (DirectoryResource)tag;
			superToolTip.Items.AddTitle("Directory: " + dirResource.Name);

			DirectoryStatus stat = dirResource.DirectoryStatus;
			toolTipControlInfo.Object = tag;

			var statusSplit = new List<string>(stat.ToString().Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries));
			statusSplit.Insert(0, "Location: <a href=\"" + dirResource.Path + "\">" + dirResource.Path + "</a>");
			foreach (string status in statusSplit.ToArray())
			{
				superToolTip.Items.AddSeparator();
				ToolTipItem toolTipItem = new ToolTipItem();
				toolTipItem.Text = status.Trim();
				superToolTip.Items.Add(toolTipItem);
			}
		}

		/// <summary>
		/// The indices must match the order of imageListStatusIcons: in progress 4, indexed 5,
		/// queued 3, error 1. Any other status returns null, so the title has no icon.
		/// </summary>
		private Image FileResStatusToImage(IndexingStatus status)
		{
			if (status == IndexingStatus.IndexingInProgress)
			{
				return imageListStatusIcons.Images[4];
			}
			if (status == IndexingStatus.Indexed)
			{
				return imageListStatusIcons.Images[5];
			}
			if (status == IndexingStatus.Queued)
			{
				return imageListStatusIcons.Images[3];
			}
			if (status == IndexingStatus.IndexingError)
			{
				return imageListStatusIcons.Images[1];
			}
			return null;
		}


		/// <summary>
		/// A link named "errors" opens the error report for the tooltip's object, taken as a
		/// FileResource, which is null for other kinds. Any other link is treated as a path.
		/// </summary>
		private void toolTipControllerProjectsTree_HyperlinkClick(object sender, DevExpress.Utils.HyperlinkClickEventArgs e)
		{
			if ((sender as ToolTipController)?.ActiveObject != null)
			{
				if (e.Link == "errors")
				{
					_treeListLinkHelper_ErrorLinkClicked(sender, (sender as ToolTipController).ActiveObject as FileResource);
				}
				else
				{
					// For the link C:\Mail\a.pst this builds /e, /select, "C:\Mail\a.pst", and
					// Explorer opens the containing folder with the item selected.
					string arguments = string.Format("/e, /select, \"{0}\"", e.Link);
					ProcessStartInfo sInfo = new ProcessStartInfo("explorer", arguments);
					Process.Start(sInfo);
				}
			}
		}
	}
}
