/*
 * The two steps shared by ImportFilesFromMyComputerWizard and ImportSelectedFilesDialog: step one
 * is a panel that each dialog fills with its list, Next and Cancel at its foot (panel1); Next hands
 * the files that the dialog finds to the embedded import control and shows it, and the control's
 * Back shows step one again. The control's project and file events are re-raised here, and its
 * finished or cancelled events set DialogResult, which closes the dialog (as in
 * ImportFilesFromAttachedDrivesDialog).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;

namespace MailIndexer.UI
{
    public abstract class ImportFilesStepsForm : Form
    {
        protected readonly ImportFilesControl importFilesControl1 = new ImportFilesControl();
        protected readonly Panel panelStep1 = new Panel();
        protected readonly Panel panel1 = new Panel();
        protected readonly Button buttonNext = new Button();
        protected readonly Button buttonCancel = new Button();

        public event EventHandler<ProjectAddedEventArgs> ProjectAdded;
        public event EventHandler<FileAddedEventArgs> FileAdded;

        protected ImportFilesStepsForm()
        {
            panelStep1.Dock = DockStyle.Fill;
            panelStep1.Name = "panelStep1";
            panel1.Controls.Add(buttonNext);
            panel1.Controls.Add(buttonCancel);
            panel1.Dock = DockStyle.Bottom;
            panel1.Name = "panel1";
            panel1.Size = new Size(636, 50);
            buttonNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonNext.Location = new Point(477, 24);
            buttonNext.Name = "buttonNext";
            buttonNext.Size = new Size(75, 23);
            buttonNext.TabIndex = 2;
            buttonNext.Text = "Next";
            buttonNext.Click += buttonNext_Click;
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(558, 24);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 3;
            buttonCancel.Text = "Cancel";
            importFilesControl1.Dock = DockStyle.Fill;
            importFilesControl1.Name = "importFilesControl1";
            importFilesControl1.TabIndex = 0;
            importFilesControl1.BackButtonClicked += (s, e) => showStep1();
            importFilesControl1.ProjectAdded += (s, e) => { if (ProjectAdded != null) ProjectAdded(this, e); };
            importFilesControl1.FileAdded += (s, e) => { if (FileAdded != null) FileAdded(this, e); };
            importFilesControl1.ImportFilesFinished += (s, e) => DialogResult = DialogResult.OK;
            importFilesControl1.ImportFilesCanceled += (s, e) => DialogResult = DialogResult.Cancel;

            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = buttonCancel;
            ClientSize = new Size(636, 454);
            ControlBox = false;
            Controls.Add(importFilesControl1);
            Controls.Add(panelStep1);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>
        /// The files that Next hands to the import control.
        /// </summary>
        protected abstract List<FileInfo> FindFiles();

        protected void showStep1()
        {
            panelStep1.Visible = true;
            importFilesControl1.Visible = false;
        }

        private void buttonNext_Click(object sender, EventArgs e)
        {
            importFilesControl1.FileInfos = CheckedFileInfo.FromFileInfos(FindFiles());
            importFilesControl1.DataBind();

            panelStep1.Visible = false;
            importFilesControl1.Visible = true;
        }

        /// <summary>
        /// The captions of the two buttons and of the import control.
        /// </summary>
        protected void LocalizeSteps()
        {
            buttonNext.Text = Localizer.Next;
            buttonCancel.Text = Localizer.Cancel;
            importFilesControl1.Localize();
        }
    }
}
