namespace MailIndexer.UI
{
	partial class IndexingProjectsTree
	{
		private System.ComponentModel.IContainer components;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(IndexingProjectsTree));
			this.treeList1 = new DevExpress.XtraTreeList.TreeList();
			this.treeListColumnName = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.repositoryItemTextEdit1 = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
			this.treeListColumnStatus = new DevExpress.XtraTreeList.Columns.TreeListColumn();
			this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.restartToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.renameProjectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.changeBackgroundColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.changeForegroundColorToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolTipControllerProjectsTree = new DevExpress.Utils.ToolTipController(this.components);
			this.toolStrip1 = new System.Windows.Forms.ToolStrip();
			this.toolStripButtonRestartIndexing = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparatorAfterRestartButton = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonAddProject = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonRemoveProject = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripButtonAddFile = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonAddFolder = new System.Windows.Forms.ToolStripButton();
			this.toolStripButtonRemoveResource = new System.Windows.Forms.ToolStripButton();
			this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
			this.toolStripDropDownButtonImportEmails = new System.Windows.Forms.ToolStripDropDownButton();
			this.fromThisComputerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.attachedDriveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.manuallySelectFilesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripButtonDisplaySearchSubFolders = new System.Windows.Forms.ToolStripButton();
			this.toolStripLabelStatus = new System.Windows.Forms.ToolStripLabel();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.folderBrowserDialog1 = new System.Windows.Forms.FolderBrowserDialog();
			this.imageList1 = new System.Windows.Forms.ImageList(this.components);
			this.panelIndexerStatus = new System.Windows.Forms.Panel();
			this.labelOperationText = new System.Windows.Forms.Label();
			this.labelOperationLabel = new System.Windows.Forms.Label();
			this.labelProjectStatus = new System.Windows.Forms.Label();
			this.linkLabelIndexingResource = new System.Windows.Forms.LinkLabel();
			this.labelIndexingResource = new System.Windows.Forms.Label();
			this.linkLabelIndexingProject = new System.Windows.Forms.LinkLabel();
			this.labelIndexingProject = new System.Windows.Forms.Label();
			this.timerIndexerStatus = new System.Windows.Forms.Timer(this.components);
			this.colorDialog1 = new System.Windows.Forms.ColorDialog();
			this.imageListStatusIcons = new System.Windows.Forms.ImageList(this.components);
			this.labelResourceStatus = new System.Windows.Forms.Label();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).BeginInit();
			this.contextMenuStrip1.SuspendLayout();
			this.toolStrip1.SuspendLayout();
			this.panelIndexerStatus.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.SuspendLayout();
			// 
			// treeList1
			// 
			this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
			this.treeListColumnName,
			this.treeListColumnStatus});
			this.treeList1.ContextMenuStrip = this.contextMenuStrip1;
			this.treeList1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.treeList1.Location = new System.Drawing.Point(0, 54);
			this.treeList1.Name = "treeList1";
			this.treeList1.OptionsBehavior.Editable = false;
			this.treeList1.OptionsBehavior.EditorShowMode = DevExpress.XtraTreeList.TreeListEditorShowMode.MouseDownFocused;
			this.treeList1.OptionsMenu.ShowExpandCollapseItems = false;
			this.treeList1.OptionsView.ShowColumns = false;
			this.treeList1.OptionsView.ShowHorzLines = false;
			this.treeList1.OptionsView.ShowVertLines = false;
			this.treeList1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
			this.repositoryItemTextEdit1});
			this.treeList1.Size = new System.Drawing.Size(349, 386);
			this.treeList1.TabIndex = 1;
			this.treeList1.ToolTipController = this.toolTipControllerProjectsTree;
			this.treeList1.NodeCellStyle += new DevExpress.XtraTreeList.GetCustomNodeCellStyleEventHandler(this.treeList1_NodeCellStyle);
			this.treeList1.BeforeFocusNode += new DevExpress.XtraTreeList.BeforeFocusNodeEventHandler(this.TreeList1_BeforeFocusNode);
			this.treeList1.FocusedNodeChanged += new DevExpress.XtraTreeList.FocusedNodeChangedEventHandler(this.treeList1_FocusedNodeChanged);
			this.treeList1.ValidatingEditor += new DevExpress.XtraEditors.Controls.BaseContainerValidateEditorEventHandler(this.treeList1_ValidatingEditor);
			this.treeList1.HiddenEditor += new System.EventHandler(this.treeList1_HiddenEditor);
			this.treeList1.CellValueChanging += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.treeList1_CellValueChanging);
			this.treeList1.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.treeList1_CellValueChanged);
			this.treeList1.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.treeList1_ShowingEditor);
			this.treeList1.DoubleClick += new System.EventHandler(this.treeList1_DoubleClick);
			// 
			// treeListColumnName
			// 
			this.treeListColumnName.Caption = "Name";
			this.treeListColumnName.ColumnEdit = this.repositoryItemTextEdit1;
			this.treeListColumnName.FieldName = "treeListColumnName";
			this.treeListColumnName.Name = "treeListColumnName";
			this.treeListColumnName.OptionsColumn.AllowMove = false;
			this.treeListColumnName.OptionsColumn.AllowSort = false;
			this.treeListColumnName.Visible = true;
			this.treeListColumnName.VisibleIndex = 0;
			// 
			// repositoryItemTextEdit1
			// 
			this.repositoryItemTextEdit1.AutoHeight = false;
			this.repositoryItemTextEdit1.Name = "repositoryItemTextEdit1";
			// 
			// treeListColumnStatus
			// 
			this.treeListColumnStatus.Caption = "Status";
			this.treeListColumnStatus.FieldName = "treeListColumnStatus";
			this.treeListColumnStatus.Name = "treeListColumnStatus";
			this.treeListColumnStatus.OptionsColumn.AllowEdit = false;
			this.treeListColumnStatus.OptionsColumn.AllowMove = false;
			this.treeListColumnStatus.OptionsColumn.AllowSort = false;
			// 
			// contextMenuStrip1
			// 
			this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.restartToolStripMenuItem,
			this.renameProjectToolStripMenuItem,
			this.changeBackgroundColorToolStripMenuItem,
			this.changeForegroundColorToolStripMenuItem});
			this.contextMenuStrip1.Name = "contextMenuStrip1";
			this.contextMenuStrip1.Size = new System.Drawing.Size(215, 92);
			this.contextMenuStrip1.Opening += new System.ComponentModel.CancelEventHandler(this.contextMenuStrip1_Opening);
			// 
			// restartToolStripMenuItem
			// 
			this.restartToolStripMenuItem.Name = "restartToolStripMenuItem";
			this.restartToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.restartToolStripMenuItem.Text = "Restart";
			this.restartToolStripMenuItem.Click += new System.EventHandler(this.restartToolStripMenuItem_Click);
			// 
			// renameProjectToolStripMenuItem
			// 
			this.renameProjectToolStripMenuItem.Name = "renameProjectToolStripMenuItem";
			this.renameProjectToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.renameProjectToolStripMenuItem.Text = "Rename Project";
			this.renameProjectToolStripMenuItem.Click += new System.EventHandler(this.renameProjectToolStripMenuItem_Click);
			// 
			// changeBackgroundColorToolStripMenuItem
			// 
			this.changeBackgroundColorToolStripMenuItem.Name = "changeBackgroundColorToolStripMenuItem";
			this.changeBackgroundColorToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.changeBackgroundColorToolStripMenuItem.Text = "Change Background Color";
			this.changeBackgroundColorToolStripMenuItem.Click += new System.EventHandler(this.changeBackgroundColorToolStripMenuItem_Click);
			// 
			// changeForegroundColorToolStripMenuItem
			// 
			this.changeForegroundColorToolStripMenuItem.Name = "changeForegroundColorToolStripMenuItem";
			this.changeForegroundColorToolStripMenuItem.Size = new System.Drawing.Size(214, 22);
			this.changeForegroundColorToolStripMenuItem.Text = "Change Foreground Color";
			this.changeForegroundColorToolStripMenuItem.Click += new System.EventHandler(this.changeForegroundColorToolStripMenuItem_Click);
			// 
			// toolTipControllerProjectsTree
			// 
			this.toolTipControllerProjectsTree.AllowHtmlText = true;
			this.toolTipControllerProjectsTree.KeepWhileHovered = true;
			this.toolTipControllerProjectsTree.ToolTipAnchor = DevExpress.Utils.ToolTipAnchor.Cursor;
			this.toolTipControllerProjectsTree.GetActiveObjectInfo += new DevExpress.Utils.ToolTipControllerGetActiveObjectInfoEventHandler(this.toolTipControllerProjectsTree_GetActiveObjectInfo);
			this.toolTipControllerProjectsTree.HyperlinkClick += new DevExpress.Utils.HyperlinkClickEventHandler(this.toolTipControllerProjectsTree_HyperlinkClick);
			// 
			// toolStrip1
			// 
			this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
			this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.toolStripButtonRestartIndexing,
			this.toolStripSeparatorAfterRestartButton,
			this.toolStripButtonAddProject,
			this.toolStripButtonRemoveProject,
			this.toolStripSeparator1,
			this.toolStripButtonAddFile,
			this.toolStripButtonAddFolder,
			this.toolStripButtonRemoveResource,
			this.toolStripSeparator2,
			this.toolStripDropDownButtonImportEmails,
			this.toolStripButtonDisplaySearchSubFolders,
			this.toolStripLabelStatus});
			this.toolStrip1.Location = new System.Drawing.Point(0, 0);
			this.toolStrip1.Name = "toolStrip1";
			this.toolStrip1.Size = new System.Drawing.Size(349, 54);
			this.toolStrip1.TabIndex = 2;
			this.toolStrip1.Text = "toolStrip1";
			// 
			// toolStripButtonRestartIndexing
			// 
			this.toolStripButtonRestartIndexing.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonRestartIndexing.Image")));
			this.toolStripButtonRestartIndexing.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonRestartIndexing.Name = "toolStripButtonRestartIndexing";
			this.toolStripButtonRestartIndexing.Size = new System.Drawing.Size(47, 51);
			this.toolStripButtonRestartIndexing.Text = "Restart";
			this.toolStripButtonRestartIndexing.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripButtonRestartIndexing.ToolTipText = "Restart indexing";
			this.toolStripButtonRestartIndexing.Visible = false;
			this.toolStripButtonRestartIndexing.Click += new System.EventHandler(this.toolStripButtonRestartIndexing_Click);
			// 
			// toolStripSeparatorAfterRestartButton
			// 
			this.toolStripSeparatorAfterRestartButton.Name = "toolStripSeparatorAfterRestartButton";
			this.toolStripSeparatorAfterRestartButton.Size = new System.Drawing.Size(6, 54);
			this.toolStripSeparatorAfterRestartButton.Visible = false;
			// 
			// toolStripButtonAddProject
			// 
			this.toolStripButtonAddProject.Image = global::MailIndexer.Properties.Resources.project_development_new_template1;
			this.toolStripButtonAddProject.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonAddProject.Name = "toolStripButtonAddProject";
			this.toolStripButtonAddProject.Size = new System.Drawing.Size(36, 51);
			this.toolStripButtonAddProject.Text = "New";
			this.toolStripButtonAddProject.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripButtonAddProject.ToolTipText = "Add New Project";
			this.toolStripButtonAddProject.Click += new System.EventHandler(this.buttonAddProject_Click);
			// 
			// toolStripButtonRemoveProject
			// 
			this.toolStripButtonRemoveProject.Image = global::MailIndexer.Properties.Resources.project_development_close1;
			this.toolStripButtonRemoveProject.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonRemoveProject.Name = "toolStripButtonRemoveProject";
			this.toolStripButtonRemoveProject.Size = new System.Drawing.Size(44, 51);
			this.toolStripButtonRemoveProject.Text = "Delete";
			this.toolStripButtonRemoveProject.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripButtonRemoveProject.ToolTipText = "Delete project";
			this.toolStripButtonRemoveProject.Click += new System.EventHandler(this.buttonRemoveProject_Click);
			// 
			// toolStripSeparator1
			// 
			this.toolStripSeparator1.Name = "toolStripSeparator1";
			this.toolStripSeparator1.Size = new System.Drawing.Size(6, 54);
			// 
			// toolStripButtonAddFile
			// 
			this.toolStripButtonAddFile.Image = global::MailIndexer.Properties.Resources.document_new_61;
			this.toolStripButtonAddFile.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.None;
			this.toolStripButtonAddFile.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonAddFile.Name = "toolStripButtonAddFile";
			this.toolStripButtonAddFile.Size = new System.Drawing.Size(52, 51);
			this.toolStripButtonAddFile.Text = "Add file";
			this.toolStripButtonAddFile.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripButtonAddFile.ToolTipText = "Add file to the project";
			this.toolStripButtonAddFile.Click += new System.EventHandler(this.buttonAddFile_Click);
			// 
			// toolStripButtonAddFolder
			// 
			this.toolStripButtonAddFolder.Image = global::MailIndexer.Properties.Resources.folder_new_71;
			this.toolStripButtonAddFolder.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonAddFolder.Name = "toolStripButtonAddFolder";
			this.toolStripButtonAddFolder.Size = new System.Drawing.Size(83, 51);
			this.toolStripButtonAddFolder.Text = "Add directory";
			this.toolStripButtonAddFolder.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripButtonAddFolder.ToolTipText = "Add directory to the project";
			this.toolStripButtonAddFolder.Click += new System.EventHandler(this.buttonAddDirectory_Click);
			// 
			// toolStripButtonRemoveResource
			// 
			this.toolStripButtonRemoveResource.Image = global::MailIndexer.Properties.Resources.list_remove_41;
			this.toolStripButtonRemoveResource.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonRemoveResource.Name = "toolStripButtonRemoveResource";
			this.toolStripButtonRemoveResource.Size = new System.Drawing.Size(54, 51);
			this.toolStripButtonRemoveResource.Text = "Remove";
			this.toolStripButtonRemoveResource.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripButtonRemoveResource.ToolTipText = "Remove from project";
			this.toolStripButtonRemoveResource.Click += new System.EventHandler(this.buttonRemoveResource_Click);
			// 
			// toolStripSeparator2
			// 
			this.toolStripSeparator2.Name = "toolStripSeparator2";
			this.toolStripSeparator2.Size = new System.Drawing.Size(6, 54);
			// 
			// toolStripDropDownButtonImportEmails
			// 
			this.toolStripDropDownButtonImportEmails.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
			this.fromThisComputerToolStripMenuItem,
			this.attachedDriveToolStripMenuItem,
			this.toolStripMenuItem1,
			this.manuallySelectFilesToolStripMenuItem});
			this.toolStripDropDownButtonImportEmails.Image = global::MailIndexer.Properties.Resources.mail_import;
			this.toolStripDropDownButtonImportEmails.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripDropDownButtonImportEmails.Name = "toolStripDropDownButtonImportEmails";
			this.toolStripDropDownButtonImportEmails.Size = new System.Drawing.Size(93, 51);
			this.toolStripDropDownButtonImportEmails.Text = "Import Emails";
			this.toolStripDropDownButtonImportEmails.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			// 
			// fromThisComputerToolStripMenuItem
			// 
			this.fromThisComputerToolStripMenuItem.Name = "fromThisComputerToolStripMenuItem";
			this.fromThisComputerToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.fromThisComputerToolStripMenuItem.Text = "From this computer";
			this.fromThisComputerToolStripMenuItem.Click += new System.EventHandler(this.fromThisComputerToolStripMenuItem_Click);
			// 
			// attachedDriveToolStripMenuItem
			// 
			this.attachedDriveToolStripMenuItem.Name = "attachedDriveToolStripMenuItem";
			this.attachedDriveToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.attachedDriveToolStripMenuItem.Text = "Attached Drives";
			this.attachedDriveToolStripMenuItem.Click += new System.EventHandler(this.attachedDriveToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(180, 22);
			this.toolStripMenuItem1.Text = "Network Drives";
			this.toolStripMenuItem1.Click += new System.EventHandler(this.toolStripMenuItem1_Click);
			// 
			// manuallySelectFilesToolStripMenuItem
			// 
			this.manuallySelectFilesToolStripMenuItem.Name = "manuallySelectFilesToolStripMenuItem";
			this.manuallySelectFilesToolStripMenuItem.Size = new System.Drawing.Size(180, 22);
			this.manuallySelectFilesToolStripMenuItem.Text = "Manually select files";
			this.manuallySelectFilesToolStripMenuItem.Click += new System.EventHandler(this.manuallySelectFilesToolStripMenuItem_Click);
			// 
			// toolStripButtonDisplaySearchSubFolders
			// 
			this.toolStripButtonDisplaySearchSubFolders.Checked = true;
			this.toolStripButtonDisplaySearchSubFolders.CheckOnClick = true;
			this.toolStripButtonDisplaySearchSubFolders.CheckState = System.Windows.Forms.CheckState.Checked;
			this.toolStripButtonDisplaySearchSubFolders.Image = ((System.Drawing.Image)(resources.GetObject("toolStripButtonDisplaySearchSubFolders.Image")));
			this.toolStripButtonDisplaySearchSubFolders.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.toolStripButtonDisplaySearchSubFolders.Name = "toolStripButtonDisplaySearchSubFolders";
			this.toolStripButtonDisplaySearchSubFolders.Size = new System.Drawing.Size(108, 51);
			this.toolStripButtonDisplaySearchSubFolders.Text = "Include subfolders";
			this.toolStripButtonDisplaySearchSubFolders.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
			this.toolStripButtonDisplaySearchSubFolders.ToolTipText = "Include messages from subfolders of the selected Mail Folder when searchin or listing folder content";
			this.toolStripButtonDisplaySearchSubFolders.Visible = false;
			this.toolStripButtonDisplaySearchSubFolders.CheckedChanged += new System.EventHandler(this.toolStripButtonDisplaySearchSubFolders_CheckedChanged);
			// 
			// toolStripLabelStatus
			// 
			this.toolStripLabelStatus.Name = "toolStripLabelStatus";
			this.toolStripLabelStatus.Size = new System.Drawing.Size(0, 0);
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "Mail files (*.pst, *.ost, *.mbox, *.mht)|*.pst;*.ost;*.mbox;*.mht|pst files|*.pst|ost files|*.ost|mbox files|*.mbox|mht files| *.mht|All files|*.*";
			this.openFileDialog1.Multiselect = true;
			// 
			// imageList1
			// 
			this.imageList1.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList1.ImageStream")));
			this.imageList1.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList1.Images.SetKeyName(0, "project-development.png");
			this.imageList1.Images.SetKeyName(1, "document-open-folder.png");
			this.imageList1.Images.SetKeyName(2, "document-new-7.png");
			this.imageList1.Images.SetKeyName(3, "view-list-tree-4.png");
			this.imageList1.Images.SetKeyName(4, "folder-new.png");
			this.imageList1.Images.SetKeyName(5, "project_att_2.png");
			// 
			// panelIndexerStatus
			// 
			this.panelIndexerStatus.Controls.Add(this.tableLayoutPanel1);
			this.panelIndexerStatus.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panelIndexerStatus.Location = new System.Drawing.Point(0, 440);
			this.panelIndexerStatus.Name = "panelIndexerStatus";
			this.panelIndexerStatus.Size = new System.Drawing.Size(349, 88);
			this.panelIndexerStatus.TabIndex = 3;
			this.panelIndexerStatus.Visible = false;
			// 
			// labelOperationText
			// 
			this.labelOperationText.AutoSize = true;
			this.labelOperationText.Location = new System.Drawing.Point(131, 68);
			this.labelOperationText.Name = "labelOperationText";
			this.labelOperationText.Size = new System.Drawing.Size(47, 13);
			this.labelOperationText.TabIndex = 6;
			this.labelOperationText.Text = "Indexing";
			// 
			// labelOperationLabel
			// 
			this.labelOperationLabel.AutoSize = true;
			this.labelOperationLabel.Location = new System.Drawing.Point(3, 68);
			this.labelOperationLabel.Name = "labelOperationLabel";
			this.labelOperationLabel.Size = new System.Drawing.Size(56, 13);
			this.labelOperationLabel.TabIndex = 5;
			this.labelOperationLabel.Text = "Operation:";
			// 
			// labelProjectStatus
			// 
			this.labelProjectStatus.AutoSize = true;
			this.tableLayoutPanel1.SetColumnSpan(this.labelProjectStatus, 2);
			this.labelProjectStatus.Location = new System.Drawing.Point(3, 17);
			this.labelProjectStatus.Name = "labelProjectStatus";
			this.labelProjectStatus.Size = new System.Drawing.Size(92, 13);
			this.labelProjectStatus.TabIndex = 4;
			this.labelProjectStatus.Text = "labelProjectStatus";
			// 
			// linkLabelIndexingResource
			// 
			this.linkLabelIndexingResource.AutoSize = true;
			this.linkLabelIndexingResource.Location = new System.Drawing.Point(131, 34);
			this.linkLabelIndexingResource.Name = "linkLabelIndexingResource";
			this.linkLabelIndexingResource.Size = new System.Drawing.Size(82, 13);
			this.linkLabelIndexingResource.TabIndex = 3;
			this.linkLabelIndexingResource.TabStop = true;
			this.linkLabelIndexingResource.Text = "Resource name";
			this.linkLabelIndexingResource.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelIndexingResource_LinkClicked);
			// 
			// labelIndexingResource
			// 
			this.labelIndexingResource.AutoSize = true;
			this.labelIndexingResource.Location = new System.Drawing.Point(3, 34);
			this.labelIndexingResource.Name = "labelIndexingResource";
			this.labelIndexingResource.Size = new System.Drawing.Size(29, 13);
			this.labelIndexingResource.TabIndex = 2;
			this.labelIndexingResource.Text = "File: ";
			// 
			// linkLabelIndexingProject
			// 
			this.linkLabelIndexingProject.AutoSize = true;
			this.linkLabelIndexingProject.Location = new System.Drawing.Point(131, 0);
			this.linkLabelIndexingProject.Name = "linkLabelIndexingProject";
			this.linkLabelIndexingProject.Size = new System.Drawing.Size(69, 13);
			this.linkLabelIndexingProject.TabIndex = 1;
			this.linkLabelIndexingProject.TabStop = true;
			this.linkLabelIndexingProject.Text = "Project name";
			this.linkLabelIndexingProject.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelIndexingProject_LinkClicked);
			// 
			// labelIndexingProject
			// 
			this.labelIndexingProject.AutoSize = true;
			this.labelIndexingProject.Location = new System.Drawing.Point(3, 0);
			this.labelIndexingProject.Name = "labelIndexingProject";
			this.labelIndexingProject.Size = new System.Drawing.Size(89, 13);
			this.labelIndexingProject.TabIndex = 0;
			this.labelIndexingProject.Text = "Indexing Project: ";
			// 
			// timerIndexerStatus
			// 
			this.timerIndexerStatus.Enabled = true;
			this.timerIndexerStatus.Interval = 2000;
			this.timerIndexerStatus.Tick += new System.EventHandler(this.timerIndexerStatus_Tick);
			// 
			// imageListStatusIcons
			// 
			this.imageListStatusIcons.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageListStatusIcons.ImageStream")));
			this.imageListStatusIcons.TransparentColor = System.Drawing.Color.Transparent;
			this.imageListStatusIcons.Images.SetKeyName(0, "file.png");
			this.imageListStatusIcons.Images.SetKeyName(1, "bullet-error.png");
			this.imageListStatusIcons.Images.SetKeyName(2, "mail-message.png");
			this.imageListStatusIcons.Images.SetKeyName(3, "mail-queue.png");
			this.imageListStatusIcons.Images.SetKeyName(4, "user-online-2.png");
			this.imageListStatusIcons.Images.SetKeyName(5, "indexed.png");
			// 
			// labelResourceStatus
			// 
			this.labelResourceStatus.AutoSize = true;
			this.tableLayoutPanel1.SetColumnSpan(this.labelResourceStatus, 2);
			this.labelResourceStatus.Location = new System.Drawing.Point(3, 51);
			this.labelResourceStatus.Name = "labelResourceStatus";
			this.labelResourceStatus.Size = new System.Drawing.Size(105, 13);
			this.labelResourceStatus.TabIndex = 7;
			this.labelResourceStatus.Text = "labelResourceStatus";
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 2;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 36.96275F));
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 63.03725F));
			this.tableLayoutPanel1.Controls.Add(this.labelIndexingProject, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.labelOperationText, 1, 4);
			this.tableLayoutPanel1.Controls.Add(this.labelResourceStatus, 0, 3);
			this.tableLayoutPanel1.Controls.Add(this.labelOperationLabel, 0, 4);
			this.tableLayoutPanel1.Controls.Add(this.linkLabelIndexingProject, 1, 0);
			this.tableLayoutPanel1.Controls.Add(this.labelProjectStatus, 0, 1);
			this.tableLayoutPanel1.Controls.Add(this.labelIndexingResource, 0, 2);
			this.tableLayoutPanel1.Controls.Add(this.linkLabelIndexingResource, 1, 2);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 5;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(349, 88);
			this.tableLayoutPanel1.TabIndex = 8;
			// 
			// IndexingProjectsTree
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.Controls.Add(this.treeList1);
			this.Controls.Add(this.panelIndexerStatus);
			this.Controls.Add(this.toolStrip1);
			this.Name = "IndexingProjectsTree";
			this.Size = new System.Drawing.Size(349, 528);
			((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEdit1)).EndInit();
			this.contextMenuStrip1.ResumeLayout(false);
			this.toolStrip1.ResumeLayout(false);
			this.toolStrip1.PerformLayout();
			this.panelIndexerStatus.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private DevExpress.XtraTreeList.TreeList treeList1;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnName;
		private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnStatus;
		private System.Windows.Forms.ToolStrip toolStrip1;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddProject;
		private System.Windows.Forms.ToolStripButton toolStripButtonRemoveProject;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddFile;
		private System.Windows.Forms.ToolStripButton toolStripButtonAddFolder;
		private System.Windows.Forms.ToolStripButton toolStripButtonRemoveResource;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
		private System.Windows.Forms.OpenFileDialog openFileDialog1;
		private System.Windows.Forms.FolderBrowserDialog folderBrowserDialog1;
		private System.Windows.Forms.ImageList imageList1;
		private System.Windows.Forms.ContextMenuStrip contextMenuStrip1;
		private System.Windows.Forms.ToolStripMenuItem restartToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
		private System.Windows.Forms.ToolStripDropDownButton toolStripDropDownButtonImportEmails;
		private System.Windows.Forms.ToolStripMenuItem fromThisComputerToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem attachedDriveToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem manuallySelectFilesToolStripMenuItem;
		private System.Windows.Forms.ToolStripButton toolStripButtonDisplaySearchSubFolders;
		private System.Windows.Forms.ToolStripLabel toolStripLabelStatus;
		private System.Windows.Forms.ToolStripMenuItem renameProjectToolStripMenuItem;
		private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEdit1;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem1;
		private System.Windows.Forms.Panel panelIndexerStatus;
		private System.Windows.Forms.LinkLabel linkLabelIndexingResource;
		private System.Windows.Forms.Label labelIndexingResource;
		private System.Windows.Forms.LinkLabel linkLabelIndexingProject;
		private System.Windows.Forms.Label labelIndexingProject;
		private System.Windows.Forms.Timer timerIndexerStatus;
		private System.Windows.Forms.Label labelProjectStatus;
		private System.Windows.Forms.Label labelOperationText;
		private System.Windows.Forms.Label labelOperationLabel;
		private System.Windows.Forms.ToolStripMenuItem changeBackgroundColorToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem changeForegroundColorToolStripMenuItem;
		private System.Windows.Forms.ColorDialog colorDialog1;
		private System.Windows.Forms.ImageList imageListStatusIcons;
		private System.Windows.Forms.ToolStripButton toolStripButtonRestartIndexing;
		private System.Windows.Forms.ToolStripSeparator toolStripSeparatorAfterRestartButton;
		private DevExpress.Utils.ToolTipController toolTipControllerProjectsTree;
		private System.Windows.Forms.Label labelResourceStatus;
		private System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
	}
}
