namespace MailIndexer.UI
{
    partial class ImportFilesControl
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

        private void InitializeComponent()
        {
            this.panelStep2 = new System.Windows.Forms.Panel();
            this.listViewFiles = new System.Windows.Forms.ListView();
            this.columnHeader4 = new System.Windows.Forms.ColumnHeader();
            this.panel5 = new System.Windows.Forms.Panel();
            this.buttonPrevious = new System.Windows.Forms.Button();
            this.buttonCancel2 = new System.Windows.Forms.Button();
            this.buttonOK = new System.Windows.Forms.Button();
            this.panel4 = new System.Windows.Forms.Panel();
            this.panel3 = new System.Windows.Forms.Panel();
            this.textBoxNewProject = new System.Windows.Forms.TextBox();
            this.comboBoxExistingProjects = new System.Windows.Forms.ComboBox();
            this.radioButtonSelectProject = new System.Windows.Forms.RadioButton();
            this.radioButtonCreateNewProject = new System.Windows.Forms.RadioButton();
            this.checkBoxSelectAllFiles = new System.Windows.Forms.CheckBox();
            this.labelSelectFiles = new System.Windows.Forms.Label();
            this.panelStep2.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelStep2
            // 
            this.panelStep2.Controls.Add(this.listViewFiles);
            this.panelStep2.Controls.Add(this.panel5);
            this.panelStep2.Controls.Add(this.panel4);
            this.panelStep2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.panelStep2.Location = new System.Drawing.Point(0, 0);
            this.panelStep2.Name = "panelStep2";
            this.panelStep2.Size = new System.Drawing.Size(637, 431);
            this.panelStep2.TabIndex = 7;
            // 
            // listViewFiles
            // 
            this.listViewFiles.CheckBoxes = true;
            this.listViewFiles.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader4});
            this.listViewFiles.Dock = System.Windows.Forms.DockStyle.Fill;
            this.listViewFiles.GridLines = true;
            this.listViewFiles.Location = new System.Drawing.Point(0, 97);
            this.listViewFiles.Name = "listViewFiles";
            this.listViewFiles.Size = new System.Drawing.Size(637, 293);
            this.listViewFiles.TabIndex = 4;
            this.listViewFiles.UseCompatibleStateImageBehavior = false;
            this.listViewFiles.View = System.Windows.Forms.View.Details;
            // 
            // columnHeader4
            // 
            this.columnHeader4.Text = "Path";
            this.columnHeader4.Width = 632;
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.buttonPrevious);
            this.panel5.Controls.Add(this.buttonCancel2);
            this.panel5.Controls.Add(this.buttonOK);
            this.panel5.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.panel5.Location = new System.Drawing.Point(0, 390);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(637, 41);
            this.panel5.TabIndex = 1;
            // 
            // buttonPrevious
            // 
            this.buttonPrevious.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonPrevious.Location = new System.Drawing.Point(394, 15);
            this.buttonPrevious.Name = "buttonPrevious";
            this.buttonPrevious.Size = new System.Drawing.Size(75, 23);
            this.buttonPrevious.TabIndex = 4;
            this.buttonPrevious.Text = "Back";
            this.buttonPrevious.UseVisualStyleBackColor = true;
            this.buttonPrevious.Click += new System.EventHandler(this.buttonPrevious_Click);
            // 
            // buttonCancel2
            // 
            this.buttonCancel2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel2.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel2.Location = new System.Drawing.Point(556, 15);
            this.buttonCancel2.Name = "buttonCancel2";
            this.buttonCancel2.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel2.TabIndex = 2;
            this.buttonCancel2.Text = "Cancel";
            this.buttonCancel2.UseVisualStyleBackColor = true;
            this.buttonCancel2.Click += new System.EventHandler(this.buttonCancel2_Click);
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.Location = new System.Drawing.Point(475, 15);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.buttonOK_Click);
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.panel3);
            this.panel4.Controls.Add(this.checkBoxSelectAllFiles);
            this.panel4.Controls.Add(this.labelSelectFiles);
            this.panel4.Dock = System.Windows.Forms.DockStyle.Top;
            this.panel4.Location = new System.Drawing.Point(0, 0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(637, 97);
            this.panel4.TabIndex = 0;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.textBoxNewProject);
            this.panel3.Controls.Add(this.comboBoxExistingProjects);
            this.panel3.Controls.Add(this.radioButtonSelectProject);
            this.panel3.Controls.Add(this.radioButtonCreateNewProject);
            this.panel3.Location = new System.Drawing.Point(4, 4);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(633, 54);
            this.panel3.TabIndex = 6;
            // 
            // textBoxNewProject
            // 
            this.textBoxNewProject.Location = new System.Drawing.Point(3, 27);
            this.textBoxNewProject.Name = "textBoxNewProject";
            this.textBoxNewProject.Size = new System.Drawing.Size(256, 20);
            this.textBoxNewProject.TabIndex = 7;
            // 
            // comboBoxExistingProjects
            // 
            this.comboBoxExistingProjects.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxExistingProjects.FormattingEnabled = true;
            this.comboBoxExistingProjects.Location = new System.Drawing.Point(349, 27);
            this.comboBoxExistingProjects.Name = "comboBoxExistingProjects";
            this.comboBoxExistingProjects.Size = new System.Drawing.Size(281, 21);
            this.comboBoxExistingProjects.TabIndex = 6;
            // 
            // radioButtonSelectProject
            // 
            this.radioButtonSelectProject.AutoSize = true;
            this.radioButtonSelectProject.Location = new System.Drawing.Point(349, 3);
            this.radioButtonSelectProject.Name = "radioButtonSelectProject";
            this.radioButtonSelectProject.Size = new System.Drawing.Size(131, 17);
            this.radioButtonSelectProject.TabIndex = 4;
            this.radioButtonSelectProject.Text = "Add to Existing Project";
            this.radioButtonSelectProject.UseVisualStyleBackColor = true;
            this.radioButtonSelectProject.CheckedChanged += new System.EventHandler(this.radioButtonSelectProject_CheckedChanged);
            // 
            // radioButtonCreateNewProject
            // 
            this.radioButtonCreateNewProject.AutoSize = true;
            this.radioButtonCreateNewProject.Checked = true;
            this.radioButtonCreateNewProject.Location = new System.Drawing.Point(3, 3);
            this.radioButtonCreateNewProject.Name = "radioButtonCreateNewProject";
            this.radioButtonCreateNewProject.Size = new System.Drawing.Size(117, 17);
            this.radioButtonCreateNewProject.TabIndex = 5;
            this.radioButtonCreateNewProject.TabStop = true;
            this.radioButtonCreateNewProject.Text = "Create New Project";
            this.radioButtonCreateNewProject.UseVisualStyleBackColor = true;
            this.radioButtonCreateNewProject.CheckedChanged += new System.EventHandler(this.radioButtonCreateNewProject_CheckedChanged);
            // 
            // checkBoxSelectAllFiles
            // 
            this.checkBoxSelectAllFiles.AutoSize = true;
            this.checkBoxSelectAllFiles.Location = new System.Drawing.Point(4, 77);
            this.checkBoxSelectAllFiles.Name = "checkBoxSelectAllFiles";
            this.checkBoxSelectAllFiles.Size = new System.Drawing.Size(70, 17);
            this.checkBoxSelectAllFiles.TabIndex = 2;
            this.checkBoxSelectAllFiles.Text = "Select All";
            this.checkBoxSelectAllFiles.UseVisualStyleBackColor = true;
            this.checkBoxSelectAllFiles.CheckedChanged += new System.EventHandler(this.checkBoxSelectAllFiles_CheckedChanged);
            // 
            // labelSelectFiles
            // 
            this.labelSelectFiles.AutoSize = true;
            this.labelSelectFiles.Location = new System.Drawing.Point(4, 61);
            this.labelSelectFiles.Name = "labelSelectFiles";
            this.labelSelectFiles.Size = new System.Drawing.Size(166, 13);
            this.labelSelectFiles.TabIndex = 2;
            this.labelSelectFiles.Text = "Select files to import to the project";
            // 
            // ImportFilesControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.panelStep2);
            this.Name = "ImportFilesControl";
            this.Size = new System.Drawing.Size(637, 431);
            this.panelStep2.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Panel panelStep2;
        private System.Windows.Forms.ListView listViewFiles;
        private System.Windows.Forms.ColumnHeader columnHeader4;
        private System.Windows.Forms.Panel panel5;
        private System.Windows.Forms.Button buttonCancel2;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Panel panel4;
        private System.Windows.Forms.Panel panel3;
        private System.Windows.Forms.TextBox textBoxNewProject;
        private System.Windows.Forms.ComboBox comboBoxExistingProjects;
        private System.Windows.Forms.RadioButton radioButtonSelectProject;
        private System.Windows.Forms.RadioButton radioButtonCreateNewProject;
        private System.Windows.Forms.CheckBox checkBoxSelectAllFiles;
        private System.Windows.Forms.Label labelSelectFiles;
        private System.Windows.Forms.Button buttonPrevious;
    }
}
