/*
 * Shows the indexing errors of one file resource in a read-only grid and reports the row the user
 * double-clicks. Assigning FileResource turns each error into an IndexingErrorDisplayWrapper that
 * also carries the resource's name, path and project name. The list becomes the grid's data
 * source, and a double-click on a data row raises ErrorReportItemClicked with that row's wrapper.
 */
using Zaltenor.Forms;
using Zaltenor.Toys;
using MailIndexer.IndexingResource;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace MailIndexer.UI
{
    public partial class ErrorReport : BaseForm
    {
        /// <summary>
        /// Handlers receive the bound wrapper, through which they reach the original IndexingError
        /// and the file's full path.
        /// </summary>
        public event EventHandler<IndexingErrorDisplayWrapper> ErrorReportItemClicked;

        FileResource _fileResource;
        public FileResource FileResource
        {
            get
            {
                return _fileResource;
            }
            set
            {
                // Every assignment rebuilds and rebinds the whole list, so the grid shows only the
                // latest resource's errors. File, project and path are copied onto each row
                // because the columns read only flat wrapper properties.
                _fileResource = value;
                List<IndexingErrorDisplayWrapper> items = new List<IndexingErrorDisplayWrapper>();
                _fileResource.Errors.ForEach(x => items.Add(new IndexingErrorDisplayWrapper
                {
                    IsMailItemReadError = x.IsMailItemReadError,
                    MessageID = x.MessageID,
                    Subject = x.Subject,
                    OriginalException = x.OriginalExceptionMessage,
                    ErrorMessage = x.ErrorMessage,
                    AttachmentName = x.AttachmentName,
                    File = _fileResource.Name,
                    Project = _fileResource.Project.ProjectName,
                    IndexingError = x,
                    FileFullPath=_fileResource.Path
                }));
                // Columns come from the designer, bound by DataPropertyName. Without this the grid
                // would add extra columns for other public wrapper properties, such as
                // IndexingError.
                dataGridView1.AutoGenerateColumns = false;
                dataGridView1.DataSource = items;
            }
        }

        public ErrorReport()
        {
            InitializeComponent();
            if (DesignMode == false)
            {
                LocalizerContext.EventUpdate += (object sender, EventArgs args) =>
                {
                    this.ColumnErrorMessage.HeaderText = "Error Message";
                    this.ColumnSubject.HeaderText = "Subject";
                    this.ColumnMessageID.HeaderText = "Message ID";
                    this.ColumnAttachmentName.HeaderText = "Attachment Name";
                    this.ColumnFile.HeaderText = "File";
                    this.ColumnProject.HeaderText = "Project";
                    this.Text = "Error Report";
                };
            }
        }

        private void dataGridView1_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // RowIndex is -1 for a header double-click, so only data rows raise the event.
            if (ErrorReportItemClicked != null && e.RowIndex >= 0)
            {
                ErrorReportItemClicked(this, dataGridView1.Rows[e.RowIndex].DataBoundItem as IndexingErrorDisplayWrapper);
            }
        }
    }

    /// <summary>
    /// IsMailItemReadError, OriginalException, FileFullPath and IndexingError have no grid column
    /// and only reach event handlers.
    /// </summary>
    public class IndexingErrorDisplayWrapper
    {
        public string MessageID { get; set; }
        public string Subject { get; set; }
        public string OriginalException { get; set; }
        public string ErrorMessage { get; set; }
        public string AttachmentName { get; set; }
        public string File { get; set; }
        public string Project { get; set; }
        public IndexingError IndexingError { get; set; }
        public string FileFullPath { get; set; }
        public bool IsMailItemReadError { get; set; }
    }
}
