/*
 * Edits a tree of nested groups and clauses that make up a mail search query, checks it, and
 * raises QuerySearch with the root group, while keeping named queries in an XML file. Each tree
 * node's Tag holds the Group or Clause it shows. Cell edits reach those objects only through
 * AcceptNodeChange, so the tree and the object graph must always be changed together. The saved
 * list is loaded once in the constructor, bound to the saved-searches combo, and rewritten whole
 * on every save or delete. Choosing a saved query loads a deep copy into the tree, so edits change
 * the stored list only when Save runs.
 */
using DevExpress.XtraEditors;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using Zaltenor.Toys;
using MailIndexer.ProjectManagement;
using MarkupConverter;
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;

namespace MailIndexer.UI
{
  public partial class QueryForm : UserControl
  {
    /// <summary>
    /// Saved queries in the same order as the combo items, so a combo index is also an index into
    /// this list.
    /// </summary>
    private List<Group> _queriesList;
    /// <summary>
    /// The top tree node, labelled with Localizer.Search; its Tag is the root Group that searches,
    /// saves and validation start from.
    /// </summary>
    TreeListNode root;
    public static readonly string QUERIES_FILE_NAME = "Queries.xml";
    /// <summary>
    /// The queries file lives in the projects directory, so every instance of this control reads
    /// and writes the same file.
    /// </summary>
    public static string QueriesFileStorePath
    {
      get
      {
        return Projects.ProjectsDirectoryPath;
      }
    }

    public string LuceneQuery
    {
      get
      {
        return this.textBoxLuceneQuery.Text;
      }
      // When called off the UI thread the text is queued with BeginInvoke and the setter returns
      // before the text box changes.
      set
      {
        if (this.InvokeRequired)
        {
          this.BeginInvoke(new MethodInvoker(() => this.textBoxLuceneQuery.Text = value));
          return;
        }

        this.textBoxLuceneQuery.Text = value;
      }
    }

    public event EventHandler<QuerySearchEventArgs> QuerySearch;

    /// <summary>
    /// Stays null until the first root node is built.
    /// </summary>
    public Group RootGroup
    {
      get
      {
        return root?.Tag as Group;
      }
    }
    /// <summary>
    /// The order matters: entries 6 and 7 are the two date fields that treeList1_ShowingEditor
    /// checks by reference, and RecursivelyAppendNodes looks up entries by Name when it rebuilds a
    /// stored query.
    /// </summary>
    List<NameLabel> _fields = new List<NameLabel>()
    {
      new NameLabel(){Name=MessageIndexingFields.SUBJECT, Label=Localizer.Subject },
      new NameLabel(){Name=MessageIndexingFields.BODY, Label=Localizer.Body },
      new NameLabel(){Name=MessageIndexingFields.SENDER, Label=Localizer.Sender },
      new NameLabel(){Name=MessageIndexingFields.RECIPIENTS, Label=Localizer.Recipients },
      new NameLabel(){Name=MessageIndexingFields.CCRECIPIENTS, Label=Localizer.CCRecipients },
      new NameLabel(){Name=MessageIndexingFields.BCCRECIPIENTS, Label=Localizer.BCCRecipients },
      new NameLabel(){Name=MessageIndexingFields.DELIVERYTIME, Label=Localizer.DeliveryTime },
      new NameLabel(){Name=MessageIndexingFields.SUBMITTIME, Label=Localizer.SubmitTime },
      new NameLabel(){Name=AttachmentIndexingFields.FILE_NAME, Label=Localizer.AttachmentFileName },
      new NameLabel(){Name=AttachmentIndexingFields.CONTENT, Label=Localizer.AttachmentContent }
    };

    public QueryForm()
    {
      InitializeComponent();
      // Relabels the toolbar whenever the localizer raises its update event, so a language change
      // takes effect without rebuilding the control; a disposed control stops listening.
      if (!DesignMode)
      {
        EventHandler relabel = (object sender, EventArgs args) =>
        {
          this.buttonDsiplayAsString.Text = Localizer.Display_as_string;
          this.toolStripButtonAddClause.Text = Localizer.Add_Clause;
          this.toolStripButtonAddGroup.Text = Localizer.Add_Group;
          this.toolStripButtonRemove.Text = Localizer.Remove;
          this.toolStripButtonFind.Text = Localizer.Find;
          this.toolStripButtonSave.Text = Localizer.Save;
          this.toolStripButtonSaveAs.Text = Localizer.Save_As_New;
          this.toolStripButtonDelete.Text = Localizer.Delete;
          this.Text = Localizer.Advanced_Search;
        };
        Zaltenor.Toys.LocalizerContext.EventUpdate += relabel;
        this.Disposed += (sender, args) => Zaltenor.Toys.LocalizerContext.EventUpdate -= relabel;
      }


      // The empty root must exist before the saved queries load, because loading may replace it
      // with the first saved query.
      appendEmptyRootNode();
      treeList1.Columns[0].ColumnEdit = repositoryItemComboBoxField;
      treeList1.Columns[1].ColumnEdit = repositoryItemComboBoxComparisonOperators;
      treeList1.Columns[2].ColumnEdit = repositoryItemTextEditValue;
      treeList1.Columns[3].ColumnEdit = repositoryItemComboBoxLogicalOperator;
      InitComboBoxes();


      this.treeList1.OptionsView.ShowIndicator = false;
      this.treeList1.OptionsView.ShowColumns = false;
      this.treeList1.OptionsView.ShowHorzLines = false;
      this.treeList1.OptionsView.ShowVertLines = false;
      this.treeList1.TreeLineStyle = DevExpress.XtraTreeList.LineStyle.Percent50;
      // The four width shares add up to 100% of the tree width; at the designed 720 px they give
      // 274, 72, 266 and 108 px.
      this.treeListColumnField.Width = Convert.ToInt32(Math.Round(this.treeList1.Width * 0.38));
      this.treeListColumnComparisonOperator.Width = Convert.ToInt32(Math.Round(this.treeList1.Width * 0.10));
      this.treeListColumnValue.Width = Convert.ToInt32(Math.Round(this.treeList1.Width * 0.37));
      this.treeListColumnOperator.Width = Convert.ToInt32(Math.Round(this.treeList1.Width * 0.15));

      loadQueriesList();


    }


    /// <summary>
    /// Builds a single "Search" root node holding a new, empty Group and stores it in root.
    /// </summary>
    private void appendEmptyRootNode()
    {
      bool first = true;
      RecursivelyAppendNodes(new Group(), ref first, null);
    }

    private void InitComboBoxes()
    {
      repositoryItemComboBoxField.Items.AddRange(_fields);
      // LogicalOperatorOf maps these labels to AND, OR and AND_NOT by their place.
      repositoryItemComboBoxLogicalOperator.Items.AddRange(new object[] { Localizer.AND, Localizer.OR, Localizer.AND_NOT });
      repositoryItemComboBoxComparisonOperators.Items.AddRange(ExpressionEntry.StringComparisonOperators);
      // The Tag records which operator list is loaded, so treeList1_ShowingEditor can tell when it
      // has to swap the list.
      repositoryItemComboBoxComparisonOperators.Tag = ExpressionEntry.StringComparisonOperators;
    }



    /// <summary>
    /// A new clause goes into the selected group or, when a clause is selected, into that clause's
    /// parent group; the model and the tree get the new entry together.
    /// </summary>
    private void buttonAddClause_Click(object sender, EventArgs e)
    {
      TreeListNode selected = treeList1.Selection[0];
      if (selected != null)
      {
        Group parent = null;
        TreeListNode parentNode = null;
        if (selected.Tag.GetType() == typeof(Group))
        {
          parent = selected.Tag as Group;
          parentNode = selected;
        }
        else
        {
          parent = (selected.ParentNode.Tag as Group);
          parentNode = selected.ParentNode;
        }

        // New clauses start as "sender = empty value" joined with AND, which matches the row text
        // added below.
        Clause clause = new Clause(parent) { LogicalOperator = LogicalOperator.AND, Field = MessageIndexingFields.SENDER };
        parent.AddClause(clause);
        treeList1.AppendNode(new object[] { Localizer.Sender, "=", "", Localizer.AND }, parentNode, clause);
        treeList1.ExpandAll();
      }

    }

    /// <summary>
    /// Collects every problem found anywhere in the tree into messages rather than stopping at the
    /// first one.
    /// </summary>
    public bool Validate(ref List<string> messages)
    {
      return ValidateQuery(root.Tag as Group, ref messages);

    }

    protected override bool ProcessDialogKey(Keys keyData)
    {
      if (keyData == (Keys.Enter))
      {
        // Enter runs Find and is then still passed to the base handler.
        toolStripButtonFind.PerformClick();
      }
      return base.ProcessDialogKey(keyData);
    }
    #region [Event Handlers]
    #region [Tree Event Handlers]

    /// <summary>
    /// Group rows may edit only their logical operator. For clause rows the comparison operator
    /// list depends on the field: date fields get the date operators, all other fields the string
    /// operators.
    /// </summary>
    private void treeList1_ShowingEditor(object sender, System.ComponentModel.CancelEventArgs e)
    {
      if (treeList1.FocusedNode.Tag?.GetType() == typeof(Group))
      {
        if (treeList1.FocusedColumn != this.treeListColumnOperator)
        {
          e.Cancel = true;
          (sender as TreeList).CloseEditor();
        }
      }
      else
      {
        // These are reference checks against the _fields entries for delivery time and submit
        // time.
        if (treeList1.Selection[0][0] == _fields[6] ||
            treeList1.Selection[0][0] == _fields[7])
        {
          if (repositoryItemComboBoxComparisonOperators.Tag != ExpressionEntry.DateComparisonOperators)
          {
            this.repositoryItemComboBoxComparisonOperators.Items.Clear();
            this.repositoryItemComboBoxComparisonOperators.Items.AddRange(ExpressionEntry.DateComparisonOperators);
            this.repositoryItemComboBoxComparisonOperators.Tag = ExpressionEntry.DateComparisonOperators;
          }
        }
        else
        {
          if (repositoryItemComboBoxComparisonOperators.Tag != ExpressionEntry.StringComparisonOperators)
          {
            this.repositoryItemComboBoxComparisonOperators.Items.Clear();
            this.repositoryItemComboBoxComparisonOperators.Items.AddRange(ExpressionEntry.StringComparisonOperators);
            this.repositoryItemComboBoxComparisonOperators.Tag = ExpressionEntry.StringComparisonOperators;
          }
        }
      }
    }



    /// <summary>
    /// Gives group rows a read-only editor in every column except the logical operator.
    /// </summary>
    private void treeList1_CustomNodeCellEdit(object sender, GetCustomNodeCellEditEventArgs e)
    {
      var tag = e.Node.Tag;
      if (tag != null && tag.GetType() == typeof(Group))
      {
        if (e.Column.Name != this.treeListColumnOperator.Name)
        {
          e.RepositoryItem = repositoryItemTextEditRO;
        }
      }
    }

    private void treeList1_ShownEditor(object sender, EventArgs e)
    {

    }

    /// <summary>
    /// Each committed cell edit is copied into the node's Group or Clause at once.
    /// </summary>
    private void treeList1_CellValueChanged(object sender, CellValueChangedEventArgs e)
    {
      AcceptNodeChange(e.Node, e.Column, e.Value);
    }
    #endregion

    #region [Button Event Handlers]
    #endregion

    /// <summary>
    /// A label picked from the combo gives the operator at its place there, whatever the captions'
    /// language. Other text has its spaces turned into underscores before a case-insensitive enum
    /// match, so "AND NOT" matches AND_NOT; when no member matches, the enum's default is given.
    /// </summary>
    private LogicalOperator LogicalOperatorOf(object value)
    {
      LogicalOperator op;
      int picked = repositoryItemComboBoxLogicalOperator.Items.IndexOf(value);
      if (picked >= 0)
        op = new[] { LogicalOperator.AND, LogicalOperator.OR, LogicalOperator.AND_NOT }[picked];
      else
        Enum.TryParse(value.ToString().Replace(" ", "_"), true, out op);
      return op;
    }

    private void AcceptNodeChange(TreeListNode node, TreeListColumn column, object value)
    {
      if (node.Tag.GetType() == typeof(Group))
      {
        Group group = node.Tag as Group;
        if (column.Name == this.treeListColumnOperator.Name)
        {
          group.LogicalOperator = LogicalOperatorOf(value);
        }
      }
      else if (node.Tag.GetType() == typeof(Clause))
      {
        Clause clause = node.Tag as Clause;
        if (column.Name == this.treeListColumnField.Name)
        {
          // The field column holds NameLabel items, and the clause stores only the field Name.
          clause.Field = (value as NameLabel).Name;
        }
        else if (column.Name == this.treeListColumnValue.Name)
        {

          clause.Value = value.ToString();
        }
        else if (column.Name == this.treeListColumnOperator.Name)
        {

          clause.LogicalOperator = LogicalOperatorOf(value);
        }
        else if (column.Name == this.treeListColumnComparisonOperator.Name)
        {
          clause.ComparisonOperator = ExpressionEntry.ComparisonOperatorFromString(value.ToString());
        }
      }

    }

    private void buttonDsiplayAsString_Click(object sender, EventArgs e)
    {
      this.textBox1.Text = (root.Tag as ExpressionEntry).ToString(true);
    }

    /// <summary>
    /// Closing the editor first commits any cell still being edited, so its value reaches the model
    /// through CellValueChanged before validation runs.
    /// </summary>
    private void buttonSearch_Click(object sender, EventArgs e)
    {
      this.treeList1.CloseEditor();
      this.treeList1.EndCurrentEdit();
      List<string> messages = new List<string>();
      // With no subscriber nothing happens, not even validation.
      if (QuerySearch != null)
      {
        if (ValidateQuery(root.Tag as Group, ref messages))
        {
          QuerySearch(this, new QuerySearchEventArgs(root.Tag as Group));
          return;
        }
        else
        {
          StringBuilder message = new StringBuilder();
          messages.ForEach(x => message.AppendLine(x));
          XtraMessageBox.Show(this, message.ToString(), Localizer.Error, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
      }
    }


    /// <summary>
    /// Walks the groups recursively and combines results with &amp;=, so one failure makes the
    /// whole query invalid but every message is still collected.
    /// </summary>
    private bool ValidateQuery(Group group, ref List<string> messages)
    {
      bool result = true;
      // A group whose list is null counts as empty; a non-null list with no entries passes.
      if (group == null || group.GroupsAndClauses == null)
      {
        result = false;
        messages.Add(Localizer.Expression_contains_an_empty_group_);
        return result;

      }
      foreach (ExpressionEntry entry in group.GroupsAndClauses)
      {
        if (entry is Group)
        {
          result &= ValidateQuery(entry as Group, ref messages);
        }
        else
        {
          Clause clause = entry as Clause;
          if (clause.Value == null)
          {
            messages.Add(string.Format(Localizer.Empty_value_for_the__0__is_not_valid_, clause.Field));
            result = false;
          }
          else if (clause.Field == MessageIndexingFields.SUBMITTIME || clause.Field == MessageIndexingFields.DELIVERYTIME)
          {
            DateTime dt;
            // Date values are parsed with the current culture, and a value with no zone is taken
            // as local time.
            bool success = DateTime.TryParse(clause.Value, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out dt);
            if (!success)
            {
              messages.Add(string.Format(Localizer._0__is_not_recognized_as_valid_date___time_string_, clause.Value));
            }
            result &= success;
          }
        }
      }

      return result;
    }

    private void buttonRemove_Click(object sender, EventArgs e)
    {
      // The root node can never be removed; any other entry is taken out of its parent group's
      // list first and then its node is deleted, which relies on Parent having been set.
      if (treeList1.Selection[0]?.Tag != null)
      {
        if (treeList1.Selection[0] == root)
        {
          return;
        }
        (treeList1.Selection[0].Tag as ExpressionEntry).Parent.GroupsAndClauses.Remove(treeList1.Selection[0].Tag as ExpressionEntry);
        treeList1.DeleteNode(treeList1.Selection[0]);

      }
    }
    /// <summary>
    /// A missing file or unreadable XML gives an empty list; other exceptions, such as a missing
    /// directory, are not caught here.
    /// </summary>
    private void loadQueriesList()
    {
      try
      {
        System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<Group>));

        using (System.IO.FileStream fileStream = new System.IO.FileStream(Path.Combine(QueriesFileStorePath, QUERIES_FILE_NAME), System.IO.FileMode.Open, FileAccess.Read, FileShare.Read))
        {
          this._queriesList = serializer.Deserialize(fileStream) as List<Group>;
        }
      }
      catch (System.IO.FileNotFoundException)
      {
        this._queriesList = new List<Group>();
      }
      catch (InvalidOperationException)
      {
        this._queriesList = new List<Group>();
      }

      // Selecting index 0 shows the first saved query through the combo's SelectedIndexChanged
      // handler.
      rebindSavedSearchesCombo(_queriesList.Count > 0 ? 0 : -1);

    }

    /// <summary>
    /// Rebuilds the tree for a group by recursion. Because first is passed by ref, only the very
    /// first node becomes the "Search" root with no parent, and every deeper call appends under
    /// parentNode.
    /// </summary>
    private void RecursivelyAppendNodes(Group group, ref bool first, TreeListNode parentNode)
    {
      TreeListNode node = this.treeList1.AppendNode(
          new object[]
          {
                            first?Localizer.Search:"( )",
                            null,
                            null,
                            first?string.Empty:ExpressionEntry.LogicalOperatorToString(group.LogicalOperator)
          }, first ? null : parentNode, group);
      if (first)
      {
        root = node;
      };
      first = false;

      if (group.GroupsAndClauses == null) return;

      foreach (ExpressionEntry entry in group.GroupsAndClauses)
      {
        // Restores the parent link on each entry, which removing nodes and adding children rely
        // on.
        entry.Parent = group;

        if (entry is Group)
        {
          RecursivelyAppendNodes(entry as Group, ref first, node);
        }
        else
        {
          Clause clause = entry as Clause;
          // Single throws unless clause.Field matches exactly one _fields Name.
          this.treeList1.AppendNode(new object[]
          {
                    _fields.Single(x=>x.Name==clause.Field),
                    ExpressionEntry.ComparisonOperatorToString(clause.ComparisonOperator),
                   clause.Value,
                    ExpressionEntry.LogicalOperatorToString(clause.LogicalOperator)
          }, node, clause);
        }
      }





    }
    /// <summary>
    /// Works like buttonAddClause_Click, but adds an empty group that shows as "( )".
    /// </summary>
    private void buttonAddGroup_Click(object sender, EventArgs e)
    {
      TreeListNode selected = treeList1.Selection[0];
      if (selected != null)
      {
        Group parent = null;
        TreeListNode parentNode = null;
        if (selected.Tag.GetType() == typeof(Group))
        {
          parent = selected.Tag as Group;
          parentNode = selected;
        }
        else
        {
          parent = (selected.ParentNode.Tag as Group);
          parentNode = selected.ParentNode;
        }

        Group group = new Group(parent) { LogicalOperator = LogicalOperator.AND };
        parent.AddGroup(group);
        treeList1.AppendNode(new object[] { "( )", null, null, Localizer.AND }, parentNode, group);
        treeList1.ExpandAll();
      }
    }

    /// <summary>
    /// Removes the selected saved query, shows the first remaining one or an empty root if none is
    /// left, and then rewrites the file.
    /// </summary>
    private void buttonDelete_Click(object sender, EventArgs e)
    {
      if (this._queriesList.Count == 0)
      {
        return;

      }
      if (this.toolStripComboBoxSavedSearches != null)
      {
        if (this.toolStripComboBoxSavedSearches.SelectedIndex == -1)
        {
          return;
        }
      }
      this._queriesList.RemoveAt(this.toolStripComboBoxSavedSearches.SelectedIndex);

      if (_queriesList.Count > 0)
      {
        this.rebindSavedSearchesCombo(0);
       
      }
      else
      {
        this.treeList1.Nodes.Clear();
        appendEmptyRootNode();
        rebindSavedSearchesCombo(-1);
      }

      DoSave();
    }

    /// <summary>
    /// Shows a deep copy of the selected saved query, so edits in the tree leave _queriesList
    /// unchanged until Save or Save As.
    /// </summary>
    private void DisplayQuery()
    {
      Group grp = this._queriesList[this.toolStripComboBoxSavedSearches.SelectedIndex];
      this.treeList1.Nodes.Clear();
      Group newRootGrp = Utils.DeepCopy<Group>(grp);

      bool first = true;
      this.RecursivelyAppendNodes(newRootGrp, ref first, null);
      this.treeList1.ExpandAll();

    }

    /// <summary>
    /// Refills the combo from _queriesList and selects index; any index other than -1 redraws the
    /// tree through DisplayQuery.
    /// </summary>
    private void rebindSavedSearchesCombo(int index)
    {
      this.toolStripComboBoxSavedSearches.ComboBox.Items.Clear();
      _queriesList.ForEach(x => this.toolStripComboBoxSavedSearches.ComboBox.Items.Add(x));
      this.toolStripComboBoxSavedSearches.ComboBox.SelectedIndex = index;
    }

    private void toolStripComboBoxSavedSearches_SelectedIndexChanged(object sender, EventArgs e)
    {
      DisplayQuery();
    }

    private void toolStripButtonSaveAs_Click(object sender, EventArgs e)
    {
      SaveQueryAs();
    }

    /// <summary>
    /// Copies the current tree into a new entry at the front of the list, writes the file, and then
    /// selects that entry.
    /// </summary>
    private void SaveQueryAs()
    {
      this.treeList1.CloseEditor();
      this._queriesList.Insert(0, Utils.DeepCopy<Group>(this.root.Tag as Group));
      DoSave();
      this.rebindSavedSearchesCombo(0);
     
    }

    /// <summary>
    /// FileMode.Create replaces the whole file with the full list each time.
    /// </summary>
    private void DoSave()
    {

      System.Xml.Serialization.XmlSerializer serializer = new System.Xml.Serialization.XmlSerializer(typeof(List<Group>));

      using (var fs = new System.IO.FileStream(Path.Combine(QueriesFileStorePath, QUERIES_FILE_NAME), System.IO.FileMode.Create, FileAccess.Write, FileShare.None))
      {
        serializer.Serialize(fs, this._queriesList);
      }
    }
    /// <summary>
    /// Overwrites the selected saved query with a copy of the tree; with no saved queries it saves
    /// as new instead.
    /// </summary>
    private void buttonSave_Click(object sender, EventArgs e)
    {
      this.treeList1.CloseEditor();
      if (_queriesList==null
        || _queriesList.Count <= 0)
      {
        
        SaveQueryAs();
        return;
      }

      this._queriesList[this.toolStripComboBoxSavedSearches.SelectedIndex] = Utils.DeepCopy<Group>(this.root.Tag as Group);

      rebindSavedSearchesCombo(this.toolStripComboBoxSavedSearches.SelectedIndex);


      DoSave();


    }

  }
}
#endregion
