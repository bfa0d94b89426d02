/*
 * Holds the interface texts as public static string fields, grouped loosely by screen or purpose
 * and read by name from elsewhere. Because the fields are neither const nor readonly, any code can
 * reassign them at run time, and every later read then sees the new text. Many texts contain
 * composite-format placeholders such as {0}, so callers must pass them to string.Format with at
 * least as many arguments as the highest index plus one. Too few arguments make string.Format
 * throw a FormatException.
 */
using Zaltenor.Forms;
using log4net;
using System;
using System.Linq;


namespace MailIndexer
{
    public static class Localizer
    {
        public static string Index_Emails = "Index Emails";
        public static string Indexing_projects = "Indexing projects";
        public static string Project = "Project";
        public static string File = "File";
        /// <summary>
        /// Takes one argument, the project name, which string.Format puts in place of {0}.
        /// </summary>
        public static string Are_you_sure_you_want_to_delete_project__0__ = "Are you sure you want to delete project {0}?";
        public static string Confirm = "Confirm";
        public static string Error = "Error";

        /// <summary>
        /// Unlike the project-deletion text above, this one names the indexed item whose index
        /// would be removed.
        /// </summary>
        public static string Are_you_sure_you_want_to_delete__0__ = "Are you sure you want to delete the index of {0}?";
        public static string Node_for_the_project__0__not_found_ = "Node for the project {0} not found.";
        /// <summary>
        /// Takes the e-mail count as its single argument, for example string.Format(Emails___0_,
        /// 42) gives "Emails: 42".
        /// </summary>
        public static string Emails___0_ = "Emails: {0}";
        public static string Not_indexed = "Not indexed";
        /// <summary>
        /// Takes four arguments in order: current position, total, percentage and duration. For
        /// example, the values 5, 20, 25 and "00:01:10" give "Indexing 5 of 20 (25 %); Duration:
        /// 00:01:10". The percentage is passed in and is not computed here.
        /// </summary>
        public static string Indexing__0__of__1____2______Duration___3_ = "Indexing {0} of {1} ({2} %); Duration: {3}";
        /// <summary>
        /// Takes two arguments, the message position and the elapsed duration. It needs no total,
        /// so it suits progress where the total is not known.
        /// </summary>
        public static string Indexing_message__0___Duration___1_ = "Indexing message {0}; Duration: {1}";
        /// <summary>
        /// Takes the error message text as {0}.
        /// </summary>
        public static string Error_indexing_resource__Error_message__0_ = "Error indexing resource. Error message: {0}";
        public static string Queued = "Queued";
        public static string Indexing_status_unknown_ = "Indexing status unknown.";
        public static string File_doesn_t_exist_ = "File doesn't exist.";
        /// <summary>
        /// Has no placeholder, while the similar text below needs the other project's name as {0}.
        /// Swapping the two would either drop the name or leave too few format arguments.
        /// </summary>
        public static string Resource_with_the_same_path_already_exists_within_this_project_ = "Resource with the same path already exists within this project.";
        public static string Resource_with_the_same_path_already_exists_within_a_project_ = "Resource with the same path already exists within the {0} project.";

        public static string File_extension_is_not_supported_ = "File extension is not supported.";
        public static string Not_implemented_ = "Not implemented.";
        /// <summary>
        /// Needs five arguments. The text labels the fourth one Queued, whatever the field name
        /// says, so callers must pass the queued count in position 3.
        /// </summary>
        public static string Total_files___0___Indexed___1___In_Progress___2___Not_Indexed___3___In_Error___4_ = "Files: {0}; Indexed: {1}; In Progress: {2}; Queued: {3}; In Error: {4}";
        public static string Project_with_the_same_name_already_exists_ = "Project with the same name already exists.";
        public static string Project_with_that_name_doesn_t_exist_ = "Project with that name doesn't exist.";
        public static string Project_name_is_empty_ = "Project name is empty.";

        public static string IndexingProjectsTree_treeListColumnName_Caption = "Name";

        public static string IndexingProjectsTree_treeListColumnStatus_Caption = "Status";

        public static string IndexingProjectsTree_restartToolStripMenuItem_Text = "Restart";

        public static string IndexingProjectsTree_toolStripButtonAddProject_Text = "New";

        public static string IndexingProjectsTree_toolStripButtonAddProject_ToolTipText = "Add Project";

        public static string IndexingProjectsTree_toolStripButtonRemoveProject_Text = "Delete";

        public static string IndexingProjectsTree_toolStripButtonRemoveProject_ToolTipText = "Delete project";

        public static string IndexingProjectsTree_toolStripButtonAddFile_Text = "Add file";

        public static string IndexingProjectsTree_toolStripButtonAddFile_ToolTipText = "Add file to the project";

        public static string IndexingProjectsTree_toolStripButtonAddFolder_Text = "Add directory";

        public static string IndexingProjectsTree_toolStripButtonAddFolder_ToolTipText = "Add directory to the project";

        public static string IndexingProjectsTree_toolStripButtonRemoveResource_Text = "Remove";

        public static string IndexingProjectsTree_toolStripButtonRemoveResource_ToolTipText = "Remove from project";

        /// <summary>
        /// Uses the Windows Forms file dialog filter format, in which description and pattern
        /// alternate and are separated by pipes, and several patterns in one entry are separated by
        /// semicolons. It holds seven description and pattern pairs, so the first, combined
        /// mail-file entry is FilterIndex 1.
        /// </summary>
        public static string IndexingProjectsTree_openFileDialog1_Filter = "Mail files (*.pst, *.ost, *.mbox, *.mht)|*.pst;*.ost;*.mbox;*.mht|pst files|*.pst|ost files|*.ost|mbox files|*.mbox|mht files| *.mht|All files|*.*";

        public static string Import_Emails = "Import Emails";
        public static string From_this_computer = "From this computer";
        public static string Attached_Drive = "Attached Drive";
        public static string Manually_select_files = "Manually select files";
        public static string Project_name_should_not_be_empty_ = "Project name should not be empty.";
        public static string NewProjectDialog_labelProjectName_Text = "Project Name";

        public static string NewProjectDialog_buttonOK_Text = "OK";

        public static string NewProjectDialog_buttonCancel_Text = "Cancel";

        public static string NewProjectDialog_Text = "New Project";

        public static string NewProjectDialog_labelBackgroundColor_Text = "Background Color";

        public static string NewProjectDialog_labelForegroundColor_Text = "Foreground Color";
        public static string Path = "Path";
        public static string Cancel = "Cancel";
        public static string OK = "OK";
        public static string Add_to_Existing_Project = "Add to Existing Project";
        public static string Create_New_Project = "Create New Project";
        public static string Select_All = "Select All";
        public static string Select_files_to_import_to_the_project = "Select files to import to the project";
        public static string Select_removable_drive_s__to_search_ = "Select removable drive(s) to search.";
        public static string Import_Files_From_Attached_Drive_s_ = "Import Files From Attached Drive(s)";
        public static string Name = "Name";
        public static string Next = "Next";
        public static string Back = "Back";
        public static string Select_the_locations_you_want_to_search_ = "Select the locations you want to search.";
        public static string Import_Files_From_this_Computer = "Import Files From this Computer";
        public static string Add_File = "Add File";
        public static string Remove = "Remove";
        public static string Select_mail_files_to_add_to_indexing_project = "Select mail files to add to indexing project";
        public static string Import_Selected_Files = "Import Selected Files";

        public static string _0__emails_indexed = "{0} emails indexed";
        /// <summary>
        /// Takes the location of the projects file as {0}. The text tells the user to answer Yes or
        /// No, so it must be shown in a Yes/No dialog for those instructions to make sense.
        /// </summary>
        public static string Unable_to_load_projects_file__File_may_be_corrupted_ = "Unable to load projects file. File may be corrupted. MailDex can not recover on its own from this point. To replace the existing projects file with a new one click Yes. To exit the program without replacing original projects file click No. Location of projects file is {0}";
        public static string To_add_a_message_file_to_the_project = "To add a message file to the project use Add Directory button.";
        /// <summary>
        /// Takes the name of the toolbar's owner as {0}.
        /// </summary>
        public static string To_add_a_message_file_to_the_project_return = "To add a message file to the project close this wizard, select or create and select a project and use Add Directory button that appears in the {0} toolbar.";
        /// <summary>
        /// Takes the parent directory path as {0}.
        /// </summary>
        public static string Do_you_want_to_add_the_parent_directory = "Do you want to add the parent directory {0} instead?";
        public static string Adding_individual_messages = "Adding individual messages";
        /// <summary>
        /// States the project-name character rule to the user; the check itself is carried out
        /// elsewhere.
        /// </summary>
        public static string Project_name_can_contain_letters__digit = "Project name can contain letters, digits, space, underscore, hyphen and dot. Special characters are not allowed.";
        /// <summary>
        /// Says 256 characters, and any length check elsewhere has to use the same limit for this
        /// text to be accurate.
        /// </summary>
        public static string Project_name_length_is_limitted_to_256_chars = "Project name length limit is 256 characters.";
        /// <summary>
        /// Has the same text as Attachment_Name further down, but the two fields are separate and
        /// can be reassigned independently.
        /// </summary>
        public static string AttachmentFileName = "Attachment Name";
        public static string Subject = "Subject";
        public static string Body = "Body";
        public static string Sender = "Sender";
        public static string Recipients = "Recipients";
        public static string CCRecipients = "CC Recipients";
        public static string BCCRecipients = "BCC Recipients";
        public static string DeliveryTime = "Delivery Time";
        public static string SubmitTime = "Submit Time";
        public static string AttachmentContent = "Attachment Content";
        public static string Search = "Search";
        public static string AND = "AND";
        public static string OR = "OR";
        public static string AND_NOT = "AND NOT";
        public static string Expression_contains_an_empty_group_ = "Expression contains an empty group.";
        /// <summary>
        /// Takes the name of the field whose value is empty as {0}.
        /// </summary>
        public static string Empty_value_for_the__0__is_not_valid_ = "Empty value for the {0} is not valid.";
        /// <summary>
        /// Takes the rejected input string as {0}.
        /// </summary>
        public static string _0__is_not_recognized_as_valid_date___time_string_ = "{0} is not recognized as valid date / time string.";
        public static string Indexing = "Indexing";
        /// <summary>
        /// Takes the number of items still to be removed as {0}.
        /// </summary>
        public static string Removing_from_index___0__remaining_ = "Removing from index ({0} remaining)";
        public static string Specified_folder_location_does_not_exist_ = "Specified folder location does not exist.";
        public static string Display_as_string = "Display as string";
        public static string Add_Clause = "Add Clause";
        public static string Add_Group = "Add Group";
        public static string Find = "Find";
        public static string Save = "Save";
        public static string Save_As_New = "Save As New";
        public static string Delete = "Delete";
        public static string Advanced_Search = "Advanced Search";
        public static string Mail_item_indexing_error_ = "Mail item indexing error.";
        public static string Errors = "Errors";
        /// <summary>
        /// Takes the name of the item that failed conversion as {0}.
        /// </summary>
        public static string Conversion_of__0__to_text_failed_ = "Conversion of {0} to text failed.";
        public static string Error_converting_attachment_to_text_ = "Error converting attachment to text.";
        public static string Error_Message = "Error Message";
        public static string Message_ID = "Message ID";
        public static string Attachment_Name = "Attachment Name";
        public static string Error_Report = "Error Report";
        public static string Top_Terms_Report = "Top Terms Report...";
        public static string Select_a_project__a_file_or_a_folder_to_search_in_ = "Select a project, a file or a folder to search in.";
        public static string The_project_is_not_indexed_yet_ = "The project is not indexed yet.";
    }
}
