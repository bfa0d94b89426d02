namespace MailIndexer.UI
{
  partial class QueryForm
  {
    private System.ComponentModel.IContainer components = null;

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
      {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    #region Component Designer generated code

    private void InitializeComponent()
    {
      this.treeList1 = new DevExpress.XtraTreeList.TreeList();
      this.treeListColumnField = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.treeListColumnComparisonOperator = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.treeListColumnValue = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.treeListColumnOperator = new DevExpress.XtraTreeList.Columns.TreeListColumn();
      this.repositoryItemComboBoxField = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
      this.repositoryItemTextEditValue = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
      this.repositoryItemButtonEditAddGroup = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
      this.repositoryItemButtonEditAddClause = new DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit();
      this.repositoryItemTextEditRO = new DevExpress.XtraEditors.Repository.RepositoryItemTextEdit();
      this.repositoryItemComboBoxLogicalOperator = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
      this.repositoryItemComboBoxComparisonOperators = new DevExpress.XtraEditors.Repository.RepositoryItemComboBox();
      this.buttonDsiplayAsString = new System.Windows.Forms.Button();
      this.textBox1 = new System.Windows.Forms.TextBox();
      this.textBoxLuceneQuery = new System.Windows.Forms.TextBox();
      this.toolStrip1 = new ToolStripEx();
      this.toolStripButtonAddClause = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonAddGroup = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonRemove = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripButtonFind = new System.Windows.Forms.ToolStripButton();
      this.toolStripSeparator2 = new System.Windows.Forms.ToolStripSeparator();
      this.toolStripButtonSave = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonSaveAs = new System.Windows.Forms.ToolStripButton();
      this.toolStripButtonDelete = new System.Windows.Forms.ToolStripButton();
      this.toolStripComboBoxSavedSearches = new System.Windows.Forms.ToolStripComboBox();
      this.panel1 = new System.Windows.Forms.Panel();
      this.panel2 = new System.Windows.Forms.Panel();
      ((System.ComponentModel.ISupportInitialize)(this.treeList1)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxField)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditValue)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditAddGroup)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditAddClause)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditRO)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxLogicalOperator)).BeginInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxComparisonOperators)).BeginInit();
      this.toolStrip1.SuspendLayout();
      this.panel1.SuspendLayout();
      this.panel2.SuspendLayout();
      this.SuspendLayout();
      // 
      // treeList1
      // 
      this.treeList1.Columns.AddRange(new DevExpress.XtraTreeList.Columns.TreeListColumn[] {
            this.treeListColumnField,
            this.treeListColumnComparisonOperator,
            this.treeListColumnValue,
            this.treeListColumnOperator});
      this.treeList1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.treeList1.Location = new System.Drawing.Point(0, 0);
      this.treeList1.Name = "treeList1";
      this.treeList1.OptionsView.ShowButtons = false;
      this.treeList1.RepositoryItems.AddRange(new DevExpress.XtraEditors.Repository.RepositoryItem[] {
            this.repositoryItemComboBoxField,
            this.repositoryItemTextEditValue,
            this.repositoryItemButtonEditAddGroup,
            this.repositoryItemButtonEditAddClause,
            this.repositoryItemTextEditRO,
            this.repositoryItemComboBoxLogicalOperator,
            this.repositoryItemComboBoxComparisonOperators});
      this.treeList1.Size = new System.Drawing.Size(720, 349);
      this.treeList1.TabIndex = 0;
      this.treeList1.CustomNodeCellEdit += new DevExpress.XtraTreeList.GetCustomNodeCellEditEventHandler(this.treeList1_CustomNodeCellEdit);
      this.treeList1.ShownEditor += new System.EventHandler(this.treeList1_ShownEditor);
      this.treeList1.CellValueChanged += new DevExpress.XtraTreeList.CellValueChangedEventHandler(this.treeList1_CellValueChanged);
      this.treeList1.ShowingEditor += new System.ComponentModel.CancelEventHandler(this.treeList1_ShowingEditor);
      // 
      // treeListColumnField
      // 
      this.treeListColumnField.Caption = "treeListColumn1";
      this.treeListColumnField.FieldName = "treeListColumn1";
      this.treeListColumnField.Name = "treeListColumnField";
      this.treeListColumnField.Visible = true;
      this.treeListColumnField.VisibleIndex = 0;
      // 
      // treeListColumnComparisonOperator
      // 
      this.treeListColumnComparisonOperator.Caption = "treeListColumn2";
      this.treeListColumnComparisonOperator.FieldName = "treeListColumn2";
      this.treeListColumnComparisonOperator.Name = "treeListColumnComparisonOperator";
      this.treeListColumnComparisonOperator.Visible = true;
      this.treeListColumnComparisonOperator.VisibleIndex = 1;
      // 
      // treeListColumnValue
      // 
      this.treeListColumnValue.Caption = "treeListColumn3";
      this.treeListColumnValue.FieldName = "treeListColumn3";
      this.treeListColumnValue.Name = "treeListColumnValue";
      this.treeListColumnValue.Visible = true;
      this.treeListColumnValue.VisibleIndex = 2;
      // 
      // treeListColumnOperator
      // 
      this.treeListColumnOperator.Caption = "treeListColumn4";
      this.treeListColumnOperator.FieldName = "treeListColumn4";
      this.treeListColumnOperator.Name = "treeListColumnOperator";
      this.treeListColumnOperator.Visible = true;
      this.treeListColumnOperator.VisibleIndex = 3;
      // 
      // repositoryItemComboBoxField
      // 
      this.repositoryItemComboBoxField.AutoHeight = false;
      this.repositoryItemComboBoxField.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repositoryItemComboBoxField.Name = "repositoryItemComboBoxField";
      this.repositoryItemComboBoxField.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      // 
      // repositoryItemTextEditValue
      // 
      this.repositoryItemTextEditValue.AutoHeight = false;
      this.repositoryItemTextEditValue.Name = "repositoryItemTextEditValue";
      // 
      // repositoryItemButtonEditAddGroup
      // 
      this.repositoryItemButtonEditAddGroup.AutoHeight = false;
      this.repositoryItemButtonEditAddGroup.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
      this.repositoryItemButtonEditAddGroup.Name = "repositoryItemButtonEditAddGroup";
      // 
      // repositoryItemButtonEditAddClause
      // 
      this.repositoryItemButtonEditAddClause.AutoHeight = false;
      this.repositoryItemButtonEditAddClause.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton()});
      this.repositoryItemButtonEditAddClause.Name = "repositoryItemButtonEditAddClause";
      // 
      // repositoryItemTextEditRO
      // 
      this.repositoryItemTextEditRO.AutoHeight = false;
      this.repositoryItemTextEditRO.Name = "repositoryItemTextEditRO";
      this.repositoryItemTextEditRO.ReadOnly = true;
      // 
      // repositoryItemComboBoxLogicalOperator
      // 
      this.repositoryItemComboBoxLogicalOperator.AutoHeight = false;
      this.repositoryItemComboBoxLogicalOperator.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repositoryItemComboBoxLogicalOperator.Name = "repositoryItemComboBoxLogicalOperator";
      this.repositoryItemComboBoxLogicalOperator.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      // 
      // repositoryItemComboBoxComparisonOperators
      // 
      this.repositoryItemComboBoxComparisonOperators.AutoHeight = false;
      this.repositoryItemComboBoxComparisonOperators.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[] {
            new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)});
      this.repositoryItemComboBoxComparisonOperators.Name = "repositoryItemComboBoxComparisonOperators";
      this.repositoryItemComboBoxComparisonOperators.TextEditStyle = DevExpress.XtraEditors.Controls.TextEditStyles.HideTextEditor;
      // 
      // buttonDsiplayAsString
      // 
      this.buttonDsiplayAsString.Location = new System.Drawing.Point(4, 5);
      this.buttonDsiplayAsString.Name = "buttonDsiplayAsString";
      this.buttonDsiplayAsString.Size = new System.Drawing.Size(96, 23);
      this.buttonDsiplayAsString.TabIndex = 3;
      this.buttonDsiplayAsString.Text = "Display as string";
      this.buttonDsiplayAsString.UseVisualStyleBackColor = true;
      this.buttonDsiplayAsString.Click += new System.EventHandler(this.buttonDsiplayAsString_Click);
      // 
      // textBox1
      // 
      this.textBox1.Location = new System.Drawing.Point(4, 34);
      this.textBox1.Multiline = true;
      this.textBox1.Name = "textBox1";
      this.textBox1.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.textBox1.Size = new System.Drawing.Size(494, 47);
      this.textBox1.TabIndex = 4;
      this.textBox1.WordWrap = false;
      // 
      // textBoxLuceneQuery
      // 
      this.textBoxLuceneQuery.Location = new System.Drawing.Point(4, 87);
      this.textBoxLuceneQuery.Multiline = true;
      this.textBoxLuceneQuery.Name = "textBoxLuceneQuery";
      this.textBoxLuceneQuery.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
      this.textBoxLuceneQuery.Size = new System.Drawing.Size(494, 45);
      this.textBoxLuceneQuery.TabIndex = 7;
      this.textBoxLuceneQuery.WordWrap = false;
      // 
      // toolStrip1
      // 
      this.toolStrip1.ImageScalingSize = new System.Drawing.Size(32, 32);
      this.toolStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripButtonAddClause,
            this.toolStripButtonAddGroup,
            this.toolStripButtonRemove,
            this.toolStripSeparator1,
            this.toolStripButtonFind,
            this.toolStripSeparator2,
            this.toolStripButtonSave,
            this.toolStripButtonSaveAs,
            this.toolStripButtonDelete,
            this.toolStripComboBoxSavedSearches});
      this.toolStrip1.Location = new System.Drawing.Point(0, 0);
      this.toolStrip1.Margin = new System.Windows.Forms.Padding(0, 0, 0, 8);
      this.toolStrip1.Name = "toolStrip1";
      this.toolStrip1.Size = new System.Drawing.Size(720, 54);
      this.toolStrip1.TabIndex = 11;
      this.toolStrip1.Text = "toolStrip1";
      // 
      // toolStripButtonAddClause
      // 
      this.toolStripButtonAddClause.Image = MailIndexer.Properties.Resources.edit_add_2;
      this.toolStripButtonAddClause.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonAddClause.Name = "toolStripButtonAddClause";
      this.toolStripButtonAddClause.Size = new System.Drawing.Size(71, 51);
      this.toolStripButtonAddClause.Text = "Add Clause";
      this.toolStripButtonAddClause.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.toolStripButtonAddClause.Click += new System.EventHandler(this.buttonAddClause_Click);
      // 
      // toolStripButtonAddGroup
      // 
      this.toolStripButtonAddGroup.Image = MailIndexer.Properties.Resources.emblem_brackets;
      this.toolStripButtonAddGroup.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonAddGroup.Name = "toolStripButtonAddGroup";
      this.toolStripButtonAddGroup.Size = new System.Drawing.Size(69, 51);
      this.toolStripButtonAddGroup.Text = "Add Group";
      this.toolStripButtonAddGroup.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.toolStripButtonAddGroup.Click += new System.EventHandler(this.buttonAddGroup_Click);
      // 
      // toolStripButtonRemove
      // 
      this.toolStripButtonRemove.Image = MailIndexer.Properties.Resources.list_remove_41;
      this.toolStripButtonRemove.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonRemove.Name = "toolStripButtonRemove";
      this.toolStripButtonRemove.Size = new System.Drawing.Size(54, 51);
      this.toolStripButtonRemove.Text = "Remove";
      this.toolStripButtonRemove.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.toolStripButtonRemove.Click += new System.EventHandler(this.buttonRemove_Click);
      // 
      // toolStripSeparator1
      // 
      this.toolStripSeparator1.Name = "toolStripSeparator1";
      this.toolStripSeparator1.Size = new System.Drawing.Size(6, 54);
      // 
      // toolStripButtonFind
      // 
      this.toolStripButtonFind.Image = MailIndexer.Properties.Resources.system_search_3;
      this.toolStripButtonFind.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonFind.Name = "toolStripButtonFind";
      this.toolStripButtonFind.Size = new System.Drawing.Size(36, 51);
      this.toolStripButtonFind.Text = "Find";
      this.toolStripButtonFind.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.toolStripButtonFind.Click += new System.EventHandler(this.buttonSearch_Click);
      // 
      // toolStripSeparator2
      // 
      this.toolStripSeparator2.Name = "toolStripSeparator2";
      this.toolStripSeparator2.Size = new System.Drawing.Size(6, 54);
      // 
      // toolStripButtonSave
      // 
      this.toolStripButtonSave.Image = MailIndexer.Properties.Resources.document_save_5;
      this.toolStripButtonSave.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonSave.Name = "toolStripButtonSave";
      this.toolStripButtonSave.Size = new System.Drawing.Size(36, 51);
      this.toolStripButtonSave.Text = "Save";
      this.toolStripButtonSave.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.toolStripButtonSave.Click += new System.EventHandler(this.buttonSave_Click);
      // 
      // toolStripButtonSaveAs
      // 
      this.toolStripButtonSaveAs.Image = MailIndexer.Properties.Resources.document_save_as_5;
      this.toolStripButtonSaveAs.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonSaveAs.Name = "toolStripButtonSaveAs";
      this.toolStripButtonSaveAs.Size = new System.Drawing.Size(78, 51);
      this.toolStripButtonSaveAs.Text = "Save As New";
      this.toolStripButtonSaveAs.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.toolStripButtonSaveAs.Click += new System.EventHandler(this.toolStripButtonSaveAs_Click);
      // 
      // toolStripButtonDelete
      // 
      this.toolStripButtonDelete.Image = MailIndexer.Properties.Resources.edit_delete_5;
      this.toolStripButtonDelete.ImageTransparentColor = System.Drawing.Color.Magenta;
      this.toolStripButtonDelete.Name = "toolStripButtonDelete";
      this.toolStripButtonDelete.Size = new System.Drawing.Size(44, 51);
      this.toolStripButtonDelete.Text = "Delete";
      this.toolStripButtonDelete.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
      this.toolStripButtonDelete.Click += new System.EventHandler(this.buttonDelete_Click);
      // 
      // toolStripComboBoxSavedSearches
      // 
      this.toolStripComboBoxSavedSearches.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.toolStripComboBoxSavedSearches.DropDownWidth = 600;
      this.toolStripComboBoxSavedSearches.Name = "toolStripComboBoxSavedSearches";
      this.toolStripComboBoxSavedSearches.Size = new System.Drawing.Size(121, 54);
      this.toolStripComboBoxSavedSearches.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBoxSavedSearches_SelectedIndexChanged);
      // 
      // panel1
      // 
      this.panel1.Controls.Add(this.treeList1);
      this.panel1.Controls.Add(this.panel2);
      this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
      this.panel1.Location = new System.Drawing.Point(0, 54);
      this.panel1.Name = "panel1";
      this.panel1.Size = new System.Drawing.Size(720, 485);
      this.panel1.TabIndex = 12;
      // 
      // panel2
      // 
      this.panel2.Controls.Add(this.buttonDsiplayAsString);
      this.panel2.Controls.Add(this.textBoxLuceneQuery);
      this.panel2.Controls.Add(this.textBox1);
      this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
      this.panel2.Location = new System.Drawing.Point(0, 349);
      this.panel2.Name = "panel2";
      this.panel2.Size = new System.Drawing.Size(720, 136);
      this.panel2.TabIndex = 11;
      this.panel2.Visible = false;
      // 
      // QueryForm
      // 
      this.Controls.Add(this.panel1);
      this.Controls.Add(this.toolStrip1);
      this.Name = "QueryForm";
      this.Size = new System.Drawing.Size(720, 539);
      ((System.ComponentModel.ISupportInitialize)(this.treeList1)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxField)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditValue)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditAddGroup)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemButtonEditAddClause)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemTextEditRO)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxLogicalOperator)).EndInit();
      ((System.ComponentModel.ISupportInitialize)(this.repositoryItemComboBoxComparisonOperators)).EndInit();
      this.toolStrip1.ResumeLayout(false);
      this.toolStrip1.PerformLayout();
      this.panel1.ResumeLayout(false);
      this.panel2.ResumeLayout(false);
      this.panel2.PerformLayout();
      this.ResumeLayout(false);
      this.PerformLayout();

    }

    #endregion

    private DevExpress.XtraTreeList.TreeList treeList1;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnField;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnComparisonOperator;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnValue;
    private DevExpress.XtraTreeList.Columns.TreeListColumn treeListColumnOperator;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBoxField;
    private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEditValue;
    private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEditAddGroup;
    private DevExpress.XtraEditors.Repository.RepositoryItemButtonEdit repositoryItemButtonEditAddClause;
    private DevExpress.XtraEditors.Repository.RepositoryItemTextEdit repositoryItemTextEditRO;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBoxLogicalOperator;
    private System.Windows.Forms.Button buttonDsiplayAsString;
    private System.Windows.Forms.TextBox textBox1;
    private DevExpress.XtraEditors.Repository.RepositoryItemComboBox repositoryItemComboBoxComparisonOperators;
    private System.Windows.Forms.TextBox textBoxLuceneQuery;
    private ToolStripEx toolStrip1;
    private System.Windows.Forms.ToolStripButton toolStripButtonAddGroup;
    private System.Windows.Forms.ToolStripButton toolStripButtonAddClause;
    private System.Windows.Forms.ToolStripButton toolStripButtonRemove;
    private System.Windows.Forms.ToolStripButton toolStripButtonSave;
    private System.Windows.Forms.ToolStripComboBox toolStripComboBoxSavedSearches;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator1;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.ToolStripButton toolStripButtonFind;
    private System.Windows.Forms.ToolStripSeparator toolStripSeparator2;
    private System.Windows.Forms.ToolStripButton toolStripButtonSaveAs;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.ToolStripButton toolStripButtonDelete;
  }
}
