/*
 * The dialog that asks for a new indexing project: its name, the background and foreground colours
 * its node is drawn in (each picked through a colour dialog and shown on its button), and whether
 * attachments are indexed. OK and Cancel close it; the caller checks the name and reopens the
 * dialog with the name kept when it is refused.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace MailIndexer.UI
{
    /// <summary>
    /// Gathers the settings of a new project in its controls and exposes them through read-only
    /// properties that read the controls directly. The two colours are held as the BackColor of
    /// their buttons, so what the user sees on a button is exactly what the caller gets.
    /// </summary>
    public class NewProjectDialog : Form
    {
        private Label labelProjectName;
        private TextBox textBoxProjectName;
        private Label labelBackgroundColor;
        private Button buttonBackgroundColor;
        private Label labelForegroundColor;
        private Button buttonForegroundColor;
        private CheckBox checkBoxIndexAttachments;
        private Button buttonOK;
        private Button buttonCancel;
        private ColorDialog colorDialog1;

        public NewProjectDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Not trimmed or checked here; an empty or blank name is returned as typed.
        /// </summary>
        public string ProjectName
        {
            get { return textBoxProjectName.Text; }
        }

        public Color BackgroundColor
        {
            get { return buttonBackgroundColor.BackColor; }
        }

        public Color ForegroundColor
        {
            get { return buttonForegroundColor.BackColor; }
        }

        public bool IndexAttachments
        {
            get { return checkBoxIndexAttachments.Checked; }
        }

        /// <summary>
        /// With clearProjectName the dialog starts afresh (empty name, black text on white, no
        /// attachments); without it everything entered last time is kept.
        /// </summary>
        public DialogResult ShowDialog(IWin32Window owner, bool clearProjectName)
        {
            // When clearProjectName is false the previous values stay, so a refused name can be
            // corrected without re-entering the colours.
            if (clearProjectName)
            {
                textBoxProjectName.Text = string.Empty;
                buttonBackgroundColor.BackColor = Color.White;
                buttonForegroundColor.BackColor = Color.Black;
                checkBoxIndexAttachments.Checked = false;
            }
            // Puts focus in the name box so typing can start at once.
            textBoxProjectName.Select();
            return ShowDialog(owner);
        }

        public void Localize()
        {
            Text = Localizer.NewProjectDialog_Text;
            labelProjectName.Text = Localizer.NewProjectDialog_labelProjectName_Text;
            labelBackgroundColor.Text = Localizer.NewProjectDialog_labelBackgroundColor_Text;
            labelForegroundColor.Text = Localizer.NewProjectDialog_labelForegroundColor_Text;
            buttonOK.Text = Localizer.NewProjectDialog_buttonOK_Text;
            buttonCancel.Text = Localizer.NewProjectDialog_buttonCancel_Text;
        }

        /// <summary>
        /// Shared by both colour buttons; sender tells which colour is being changed.
        /// </summary>
        private void buttonColor_Click(object sender, EventArgs e)
        {
            var button = (Button)sender;
            // Seeding the dialog with the current colour means Cancel leaves the button unchanged
            // and OK starts from what was shown.
            colorDialog1.Color = button.BackColor;
            if (colorDialog1.ShowDialog(this) == DialogResult.OK)
                button.BackColor = colorDialog1.Color;
        }

        private void InitializeComponent()
        {
            labelProjectName = new Label();
            textBoxProjectName = new TextBox();
            labelBackgroundColor = new Label();
            buttonBackgroundColor = new Button();
            labelForegroundColor = new Label();
            buttonForegroundColor = new Button();
            checkBoxIndexAttachments = new CheckBox();
            buttonOK = new Button();
            buttonCancel = new Button();
            colorDialog1 = new ColorDialog();
            SuspendLayout();
            // 
            // labelProjectName
            // 
            labelProjectName.AutoSize = true;
            labelProjectName.Location = new Point(12, 15);
            labelProjectName.Name = "labelProjectName";
            labelProjectName.Text = "Project Name";
            // 
            // textBoxProjectName
            // 
            textBoxProjectName.Location = new Point(130, 12);
            textBoxProjectName.Name = "textBoxProjectName";
            textBoxProjectName.Size = new Size(242, 20);
            textBoxProjectName.TabIndex = 0;
            // 
            // labelBackgroundColor
            // 
            labelBackgroundColor.AutoSize = true;
            labelBackgroundColor.Location = new Point(12, 46);
            labelBackgroundColor.Name = "labelBackgroundColor";
            labelBackgroundColor.Text = "Background Color";
            // 
            // buttonBackgroundColor
            // 
            buttonBackgroundColor.BackColor = Color.White;
            buttonBackgroundColor.Location = new Point(130, 41);
            buttonBackgroundColor.Name = "buttonBackgroundColor";
            buttonBackgroundColor.Size = new Size(50, 23);
            buttonBackgroundColor.TabIndex = 1;
            buttonBackgroundColor.Click += buttonColor_Click;
            // 
            // labelForegroundColor
            // 
            labelForegroundColor.AutoSize = true;
            labelForegroundColor.Location = new Point(12, 77);
            labelForegroundColor.Name = "labelForegroundColor";
            labelForegroundColor.Text = "Foreground Color";
            // 
            // buttonForegroundColor
            // 
            buttonForegroundColor.BackColor = Color.Black;
            buttonForegroundColor.Location = new Point(130, 72);
            buttonForegroundColor.Name = "buttonForegroundColor";
            buttonForegroundColor.Size = new Size(50, 23);
            buttonForegroundColor.TabIndex = 2;
            buttonForegroundColor.Click += buttonColor_Click;
            // 
            // checkBoxIndexAttachments
            // 
            checkBoxIndexAttachments.AutoSize = true;
            checkBoxIndexAttachments.Location = new Point(15, 106);
            checkBoxIndexAttachments.Name = "checkBoxIndexAttachments";
            checkBoxIndexAttachments.TabIndex = 3;
            checkBoxIndexAttachments.Text = "Index attachments";
            // 
            // buttonOK
            // 
            buttonOK.DialogResult = DialogResult.OK;
            buttonOK.Location = new Point(216, 138);
            buttonOK.Name = "buttonOK";
            buttonOK.Size = new Size(75, 23);
            buttonOK.TabIndex = 4;
            buttonOK.Text = "OK";
            // 
            // buttonCancel
            // 
            buttonCancel.DialogResult = DialogResult.Cancel;
            buttonCancel.Location = new Point(297, 138);
            buttonCancel.Name = "buttonCancel";
            buttonCancel.Size = new Size(75, 23);
            buttonCancel.TabIndex = 5;
            buttonCancel.Text = "Cancel";
            // 
            // NewProjectDialog
            // 
            AcceptButton = buttonOK;
            CancelButton = buttonCancel;
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new Size(384, 173);
            Controls.Add(labelProjectName);
            Controls.Add(textBoxProjectName);
            Controls.Add(labelBackgroundColor);
            Controls.Add(buttonBackgroundColor);
            Controls.Add(labelForegroundColor);
            Controls.Add(buttonForegroundColor);
            Controls.Add(checkBoxIndexAttachments);
            Controls.Add(buttonOK);
            Controls.Add(buttonCancel);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "NewProjectDialog";
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.CenterParent;
            Text = "New Project";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
