namespace MailIndexer.UI
{
    partial class ErrorReport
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
            this.dataGridView1 = new System.Windows.Forms.DataGridView();
            this.ColumnErrorMessage = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnSubject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnMessageID = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnAttachmentName = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnFile = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.ColumnProject = new System.Windows.Forms.DataGridViewTextBoxColumn();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // dataGridView1
            // 
            this.dataGridView1.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridView1.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.ColumnErrorMessage,
            this.ColumnSubject,
            this.ColumnMessageID,
            this.ColumnAttachmentName,
            this.ColumnFile,
            this.ColumnProject});
            this.dataGridView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataGridView1.Location = new System.Drawing.Point(0, 0);
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.Size = new System.Drawing.Size(1136, 430);
            this.dataGridView1.TabIndex = 1;
            this.dataGridView1.CellDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridView1_CellDoubleClick);
            // 
            // ColumnErrorMessage
            // 
            this.ColumnErrorMessage.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnErrorMessage.DataPropertyName = "ErrorMessage";
            this.ColumnErrorMessage.FillWeight = 20F;
            this.ColumnErrorMessage.HeaderText = "Error Message";
            this.ColumnErrorMessage.Name = "ColumnErrorMessage";
            this.ColumnErrorMessage.ReadOnly = true;
            // 
            // ColumnSubject
            // 
            this.ColumnSubject.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnSubject.DataPropertyName = "Subject";
            this.ColumnSubject.FillWeight = 20F;
            this.ColumnSubject.HeaderText = "Subject";
            this.ColumnSubject.Name = "ColumnSubject";
            this.ColumnSubject.ReadOnly = true;
            // 
            // ColumnMessageID
            // 
            this.ColumnMessageID.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnMessageID.DataPropertyName = "MessageID";
            this.ColumnMessageID.FillWeight = 10F;
            this.ColumnMessageID.HeaderText = "Message ID";
            this.ColumnMessageID.Name = "ColumnMessageID";
            this.ColumnMessageID.ReadOnly = true;
            // 
            // ColumnAttachmentName
            // 
            this.ColumnAttachmentName.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnAttachmentName.DataPropertyName = "AttachmentName";
            this.ColumnAttachmentName.FillWeight = 20F;
            this.ColumnAttachmentName.HeaderText = "Attachment Name";
            this.ColumnAttachmentName.Name = "ColumnAttachmentName";
            this.ColumnAttachmentName.ReadOnly = true;
            // 
            // ColumnFile
            // 
            this.ColumnFile.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnFile.DataPropertyName = "File";
            this.ColumnFile.FillWeight = 15F;
            this.ColumnFile.HeaderText = "File";
            this.ColumnFile.Name = "ColumnFile";
            this.ColumnFile.ReadOnly = true;
            // 
            // ColumnProject
            // 
            this.ColumnProject.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ColumnProject.DataPropertyName = "Project";
            this.ColumnProject.FillWeight = 15F;
            this.ColumnProject.HeaderText = "Project";
            this.ColumnProject.Name = "ColumnProject";
            this.ColumnProject.ReadOnly = true;
            // 
            // ErrorReport
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(1136, 430);
            this.Controls.Add(this.dataGridView1);
            this.Name = "ErrorReport";
            this.Text = "Error Report";
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.DataGridView dataGridView1;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnErrorMessage;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnSubject;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnMessageID;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnAttachmentName;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnFile;
        private System.Windows.Forms.DataGridViewTextBoxColumn ColumnProject;
    }
}
