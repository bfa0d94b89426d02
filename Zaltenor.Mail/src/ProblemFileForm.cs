/*
 * Shows a fixed-size modal error dialog for a mailbox file that cannot be read, with the file
 * path, a notice that the file is damaged, a link label that opens a repair web page, and an OK
 * button that closes the dialog with DialogResult.OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Zaltenor.Mail {
	public class ProblemFileForm : System.Windows.Forms.Form {

		public ProblemFileForm(string pstPath) {
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();

			// The designer placeholders such as "_Ok" are replaced with localized text, so this
			// must run after InitializeComponent.
			this.Text = Zaltenor.Toys.Localizer.Error;
			this.buttonOk.Text = Zaltenor.Toys.Localizer.Ok;
			laUnableToReadFile.Text = Localizer.MailManager_UnableToReadFile + ": \"" + pstPath + "\"" +
				Environment.NewLine + Localizer.MailManager_FileIsDamaged;
			linkRepairPST.Text = Localizer.MailManager_RepairPST + " " + Localizer.MailManager_ClickHere;
		}

		private void linkRepairPST_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e) {
			// On .NET Framework, Process.Start with a web address opens it through the shell in
			// the default browser.
			System.Diagnostics.Process.Start("https://www.repairtool.example/pstrepair/");
		}


		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing) {
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProblemFileForm));
			this.label1 = new System.Windows.Forms.Label();
			this.buttonOk = new System.Windows.Forms.Button();
			this.laUnableToReadFile = new System.Windows.Forms.Label();
			this.linkRepairPST = new System.Windows.Forms.LinkLabel();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.Image = ((System.Drawing.Image)(resources.GetObject("label1.Image")));
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 38);
			this.label1.TabIndex = 0;
			// 
			// buttonOk
			// 
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(172, 111);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.TabIndex = 2;
			this.buttonOk.Text = "_Ok";
			this.buttonOk.UseVisualStyleBackColor = true;
			// 
			// laUnableToReadFile
			// 
			this.laUnableToReadFile.Location = new System.Drawing.Point(64, 18);
			this.laUnableToReadFile.Name = "laUnableToReadFile";
			this.laUnableToReadFile.Size = new System.Drawing.Size(343, 41);
			this.laUnableToReadFile.TabIndex = 3;
			this.laUnableToReadFile.Text = "_UnableToReadFile";
			// 
			// linkRepairPST
			// 
			this.linkRepairPST.Location = new System.Drawing.Point(64, 65);
			this.linkRepairPST.Name = "linkRepairPST";
			this.linkRepairPST.Size = new System.Drawing.Size(343, 37);
			this.linkRepairPST.TabIndex = 5;
			this.linkRepairPST.TabStop = true;
			this.linkRepairPST.Text = "_RepairPST";
			this.linkRepairPST.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkRepairPST_LinkClicked);
			// 
			// ProblemFileForm
			// 
			this.ClientSize = new System.Drawing.Size(419, 138);
			this.Controls.Add(this.linkRepairPST);
			this.Controls.Add(this.laUnableToReadFile);
			this.Controls.Add(this.buttonOk);
			this.Controls.Add(this.label1);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "ProblemFileForm";
			this.ShowIcon = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "_Error";
			this.ResumeLayout(false);

		}
		#endregion
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label laError;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Label laUnableToReadFile;
		private System.Windows.Forms.LinkLabel linkRepairPST;
	}
}
