/*
 * Lets the user tick attached drives, searches them for mail container files, and hands the files
 * to an embedded import control. Step one is a checked list of drives from WMI queries, either USB
 * disks or mapped network drives depending on NetworkDrives. Next hides that list and shows the
 * import control, and Back shows the list again with the ticks kept. The control's project and
 * file events are re-raised here, and its finished or cancelled events set DialogResult, which
 * closes the modal dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Management;
using System.Windows.Forms;
using Zaltenor.Forms;
using MailIndexer.IndexingResource;
using MailIndexer.ProjectManagement;

namespace MailIndexer.UI;

public class ImportFilesFromAttachedDrivesDialog : BaseForm
{
    private System.ComponentModel.IContainer components;
    private ImportFilesControl importFilesControl1;
    private System.Windows.Forms.Panel panelStep1;
    private System.Windows.Forms.ListView listViewLocations;
    private System.Windows.Forms.ColumnHeader columnHeader1;
    private System.Windows.Forms.ColumnHeader columnHeader2;
    private System.Windows.Forms.Panel panel2;
    private System.Windows.Forms.CheckBox checkBoxSelectAll;
    private System.Windows.Forms.Label labelSelectLocations;
    private System.Windows.Forms.Panel panel1;
    private System.Windows.Forms.Button buttonNext;
    private System.Windows.Forms.Button buttonCancel;

    /// <summary>
    /// Chooses the source of the drive list: mapped network drives when true, USB-attached disks
    /// otherwise; it is read each time the list is rebuilt.
    /// </summary>
    public bool NetworkDrives { get; set; }

    public event EventHandler<ProjectAddedEventArgs> ProjectAdded;
    public event EventHandler<FileAddedEventArgs> FileAdded;

    public ImportFilesFromAttachedDrivesDialog()
    {
        InitializeComponent();
        // Callers subscribe only to this form: project and file events are forwarded, and
        // finishing or cancelling the import closes the dialog.
        importFilesControl1.ProjectAdded += ImportFilesControl1_ProjectAdded;
        importFilesControl1.FileAdded += ImportFilesControl1_FileAdded;
        importFilesControl1.ImportFilesFinished += ImportFilesControl1_ImportFilesFinished;
        importFilesControl1.ImportFilesCanceled += ImportFilesControl1_ImportFilesCanceled;
    }

    private void ImportFilesControl1_ImportFilesCanceled(object sender, EventArgs e)
    {
        // Assigning DialogResult on a modal form closes it, and ShowDialog returns this value.
        DialogResult = DialogResult.Cancel;
    }

    private void ImportFilesControl1_ImportFilesFinished(object sender, EventArgs e)
    {
        DialogResult = DialogResult.OK;
    }

    private void ImportFilesControl1_FileAdded(object sender, FileAddedEventArgs e)
    {
        // Re-raised with this dialog as sender; the import control's event args pass through
        // unchanged.
        if (FileAdded != null) FileAdded(this, e);
    }

    private void ImportFilesControl1_ProjectAdded(object sender, ProjectAddedEventArgs e)
    {
        if (ProjectAdded != null) ProjectAdded(this, e);
    }

    /// <summary>
    /// Clears the list, runs a fresh drive query and shows step one; with no argument every drive
    /// starts checked and Select All is ticked, otherwise only drives matching one in the passed
    /// list are checked and Select All keeps its state.
    /// </summary>
    private void bindLocationsGroup(List<DriveInfo> selectedDrives = null)
    {
        listViewLocations.Items.Clear();

        var drives = NetworkDrives ? GetNetworkDrives() : GetRemovableDrives();
        if (drives != null)
        {
            foreach (var dinfo in drives)
            {
                var lvi = listViewLocations.Items.Add(new ListViewItem(new[] { dinfo.DisplayName, dinfo.Path }));
                // Matching uses volume label and drive name, so a drive attached since the last
                // visit comes back unchecked, while a ticked drive that is still present stays
                // ticked.
                lvi.Checked = selectedDrives == null || selectedDrives.Any(x => x.VolumeLabel == dinfo.DriveInfo.VolumeLabel && x.Name == dinfo.DriveInfo.Name);
                lvi.Tag = dinfo;
            }
        }

        panelStep1.Visible = true;
        importFilesControl1.Visible = false;

        // Both steps fill the same client area; only the Visible flags decide which one is seen.
        panelStep1.Dock = importFilesControl1.Dock = DockStyle.Fill;

        if (selectedDrives == null)
            checkBoxSelectAll.Checked = true;
    }

    private void checkBoxSelectAll_CheckedChanged(object sender, EventArgs e)
    {
        foreach (ListViewItem lvi in listViewLocations.Items)
        {
            lvi.Checked = checkBoxSelectAll.Checked;
        }
    }

    /// <summary>
    /// Searches the Path column of every checked drive, for example E:\ for a USB stick or the
    /// remote share path of a mapped drive, and merges the found container files into one list.
    /// </summary>
    private void buttonNext_Click(object sender, EventArgs e)
    {
        var allFiles = new List<FileInfo>();
        foreach (ListViewItem lvi in listViewLocations.Items)
        {
            if (lvi.Checked)
            {
                // A location whose search throws ArgumentException adds no files, and the loop
                // moves on to the next checked drive.
                try {
                    MailFilesFinder.SearchLocation(lvi.SubItems[1].Text, Project.ContainerExts, true).ToList().ForEach(x =>
                        {
                            // Comparing full paths keeps a file that two checked entries both
                            // return in the list only once.
                            if (!allFiles.Exists(y => y.FullName == x.FullName))
                                allFiles.Add(x);
                        });
                }
                catch (ArgumentException) {}
            }
        }

        // The merged result replaces the control's file list before DataBind; it is empty when no
        // checked drive held a match.
        importFilesControl1.FileInfos = CheckedFileInfo.FromFileInfos(allFiles);
        importFilesControl1.DataBind();

        panelStep1.Visible = false;
        importFilesControl1.Visible = true;
    }

    /// <summary>
    /// Declared with new, so it runs only when called through this class; a call through a Form
    /// reference skips the rebinding and shows whatever list was built last.
    /// </summary>
    public new DialogResult ShowDialog(IWin32Window owner)
    {
        bindLocationsGroup();

        panelStep1.Visible = true;
        importFilesControl1.Visible = false;

        return base.ShowDialog(owner);
    }

    public void Localize()
    {
        columnHeader1.Text = Localizer.Name;
        columnHeader2.Text = Localizer.Path;
        checkBoxSelectAll.Text = Localizer.Select_All;
        labelSelectLocations.Text = Localizer.Select_removable_drive_s__to_search_;
        buttonNext.Text = Localizer.Next;
        buttonCancel.Text = Localizer.Cancel;
        Text = Localizer.Import_Files_From_Attached_Drive_s_;

        importFilesControl1.Localize();
    }

    /// <summary>
    /// Records which drives are ticked before rebinding, because the rebind clears the list and
    /// queries the drives again.
    /// </summary>
    private void importFilesControl1_BackButtonClicked(object sender, EventArgs e)
    {
        // selected drives
        var selectedDrives = new List<DriveInfo>();

        foreach (ListViewItem lvi in listViewLocations.Items)
        {
            if (lvi.Checked)
                selectedDrives.Add((lvi.Tag as DriveInfoWrapper).DriveInfo);
        }

        bindLocationsGroup(selectedDrives);

        panelStep1.Visible = true;
        importFilesControl1.Visible = false;
    }

    /// <summary>
    /// Walks WMI associations from each physical disk to its partitions and then to their logical
    /// disks, keeping the volumes of disks whose InterfaceType contains usb.
    /// </summary>
    private List<DriveInfoWrapper> GetRemovableDrives()
    {
        var result = new List<DriveInfoWrapper>();

        var driveInfos = DriveInfo.GetDrives();

        using (var moSearcher = new ManagementObjectSearcher("select DeviceID, MediaType,InterfaceType from Win32_DiskDrive"))
        {
            foreach (ManagementObject moDrive in moSearcher.Get())
            {
                // Find partitions:
                ManagementObjectSearcher partitionSearcher =
                    new ManagementObjectSearcher(
                        string.Format(
                            "associators of {{Win32_DiskDrive.DeviceID='{0}'}}  where AssocClass = Win32_DiskDriveToDiskPartition",
                            moDrive["DeviceID"]));

                ManagementObjectCollection partitions = partitionSearcher.Get();

                foreach (ManagementObject partition in partitions)
                {
                    if (partition != null)
                    {
                        // Find logical disk (volume) using partition:
                        ManagementObjectSearcher assocSearcher =
                            new ManagementObjectSearcher(
                                string.Format(
                                    "associators of {{Win32_DiskPartition.DeviceID='{0}'}} where AssocClass = Win32_LogicalDiskToPartition",
                                    partition["DeviceID"]));

                        ManagementObjectCollection volumes = assocSearcher.Get();

                        foreach (ManagementObject logicalDisk in volumes)
                        {
                            if (logicalDisk != null)
                            {
                                // Reads the logical disk's DeviceID, such as E:, which is compared
                                // with DriveInfo names like E:\ after the backslash is trimmed;
                                // Single throws unless exactly one drive matches.
                                var volumeSearcher =
                                    new ManagementObjectSearcher(
                                        $"select DeviceID from Win32_LogicalDisk where Name='{logicalDisk["Name"]}'");
                                ManagementObject volume = volumeSearcher.Get().Cast<ManagementObject>().First();

                                // This part returns true if disc is Removable-USB.
                                if (moDrive["InterfaceType"].ToString().ToLowerInvariant().Contains("usb"))
                                {
                                    // Set only removable drives

                                    var di = driveInfos.Single(x => x.Name.TrimEnd('\\') == volume["DeviceID"].ToString());
                                    result.Add(new DriveInfoWrapper(di, null));
                                }

                                volume.Dispose();
                                volumeSearcher.Dispose();
                            }

                            logicalDisk.Dispose();
                        }

                        volumes.Dispose();
                        assocSearcher.Dispose();
                    }

                    partition.Dispose();
                }

                partitions.Dispose();
                partitionSearcher.Dispose();
                moDrive.Dispose();
            }
        }
        
        return result;
    }

    /// <summary>
    /// Lists drives from Win32_MappedLogicalDisk; a DeviceID such as Z: gets a backslash to form
    /// the root Z:\ for DriveInfo, and ProviderName becomes the wrapper's Path.
    /// </summary>
    private List<DriveInfoWrapper> GetNetworkDrives()
    {
        List<DriveInfoWrapper> result = new List<DriveInfoWrapper>();
        ManagementObjectSearcher searcher = new ManagementObjectSearcher(@"root\CIMV2", "SELECT * FROM Win32_MappedLogicalDisk");

        foreach (ManagementObject queryObj in searcher.Get())
        {
            DriveInfo di = new DriveInfo(queryObj["DeviceID"]?.ToString() + "\\");

            result.Add(new DriveInfoWrapper(di, (string)queryObj["ProviderName"]));
            queryObj.Dispose();
        }

        searcher.Dispose();

        return result;
    }

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if disposing, false otherwise.</param>
    protected override void Dispose(bool disposing)
    {
        if (disposing && (components != null))
        {
            components.Dispose();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// Stacks the drive-list panel and the import control in the same area, both docked to fill;
    /// Cancel is also the form's CancelButton, so Escape closes the dialog with Cancel.
    /// </summary>
    private void InitializeComponent()
    {
            panelStep1 = new Panel();
            listViewLocations = new ListView();
            columnHeader1 = new ColumnHeader();
            columnHeader2 = new ColumnHeader();
            panel2 = new Panel();
            checkBoxSelectAll = new CheckBox();
            labelSelectLocations = new Label();
            panel1 = new Panel();
            buttonNext = new Button();
            buttonCancel = new Button();
            importFilesControl1 = new ImportFilesControl();
            panelStep1.SuspendLayout();
            panel2.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // panelStep1
            // 
            panelStep1.Controls.Add(listViewLocations);
            panelStep1.Controls.Add(panel2);
            panelStep1.Controls.Add(panel1);
            panelStep1.Dock = DockStyle.Fill;
            panelStep1.Location = new Point(0, 0);
            panelStep1.Name = "panelStep1";
            panelStep1.Size = new Size(636, 454);
            panelStep1.TabIndex = 6;
            // 
            // listViewLocations
            // 
            listViewLocations.CheckBoxes = true;
            listViewLocations.Columns.AddRange(new ColumnHeader[] { columnHeader1, columnHeader2 });
            listViewLocations.Dock = DockStyle.Fill;
            listViewLocations.GridLines = true;
            listViewLocations.Location = new Point(0, 44);
            listViewLocations.Name = "listViewLocations";
            listViewLocations.Size = new Size(636, 360);
            listViewLocations.TabIndex = 1;
            listViewLocations.UseCompatibleStateImageBehavior = false;
            listViewLocations.View = View.Details;
            // 
            // columnHeader1
            // 
            columnHeader1.Text = "Name";
            columnHeader1.Width = 120;
            // 
            // columnHeader2
            // 
            columnHeader2.Text = "Path";
            columnHeader2.Width = 450;
            // 
            // panel2
            // 
            panel2.Controls.Add(checkBoxSelectAll);
            panel2.Controls.Add(labelSelectLocations);
            panel2.Dock = DockStyle.Top;
            panel2.Location = new Point(0, 0);
            panel2.Name = "panel2";
            panel2.Size = new Size(636, 44);
            panel2.TabIndex = 3;
            // 
            // checkBoxSelectAll
            // 
            checkBoxSelectAll.AutoSize = true;
            checkBoxSelectAll.Location = new Point(6, 21);
            checkBoxSelectAll.Name = "checkBoxSelectAll";
            checkBoxSelectAll.Size = new Size(74, 17);
            checkBoxSelectAll.TabIndex = 1;
            checkBoxSelectAll.Text = "Select All";
            checkBoxSelectAll.UseVisualStyleBackColor = true;
            checkBoxSelectAll.CheckedChanged += checkBoxSelectAll_CheckedChanged;
            // 
            // labelSelectLocations
            // 
            labelSelectLocations.AutoSize = true;
            labelSelectLocations.Location = new Point(3, 4);
            labelSelectLocations.Name = "labelSelectLocations";
            labelSelectLocations.Size = new Size(193, 13);
            labelSelectLocations.TabIndex = 0;
            labelSelectLocations.Text = "Select removable drive(s) to search.";
            // 
            // panel1
            // 
            panel1.Controls.Add(buttonNext);
            panel1.Controls.Add(buttonCancel);
            panel1.Dock = DockStyle.Bottom;
            panel1.Location = new Point(0, 404);
            panel1.Name = "panel1";
            panel1.Size = new Size(636, 50);
            panel1.TabIndex = 2;
            // 
            // buttonNext
            // 
            buttonNext.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonNext.Location = new Point(477, 24);
            buttonNext.Name = "buttonNext";
            buttonNext.Size = new Size(75, 23);
            buttonNext.TabIndex = 2;
            buttonNext.Text = "Next";
            buttonNext.UseVisualStyleBackColor = true;
            buttonNext.Click += buttonNext_Click;
            // 
            // buttonCancel
            // 
            buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(558, 24);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 1;
            buttonCancel.Text = "Cancel";
            buttonCancel.UseVisualStyleBackColor = true;
            // 
            // importFilesControl1
            // 
            importFilesControl1.Dock = DockStyle.Fill;
            importFilesControl1.FileInfos = null;
            importFilesControl1.Location = new Point(0, 0);
            importFilesControl1.Name = "importFilesControl1";
            importFilesControl1.Size = new Size(636, 454);
            importFilesControl1.TabIndex = 0;
            importFilesControl1.BackButtonClicked += importFilesControl1_BackButtonClicked;
            // 
            // ImportFilesFromAttachedDrivesDialog
            // 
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
            Name = "ImportFilesFromAttachedDrivesDialog";
            ShowInTaskbar = false;
            Text = "Import Files From Attached Drive(s)";
            panelStep1.ResumeLayout(false);
            panel2.ResumeLayout(false);
            panel2.PerformLayout();
            panel1.ResumeLayout(false);
            ResumeLayout(false);

    }
}
