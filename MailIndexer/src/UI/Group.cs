/*
 * Renders a tree of search conditions as query text, with groups and clauses sharing the
 * ExpressionEntry base. A Group keeps an ordered list that mixes Clauses and nested Groups.
 * ToString walks that list recursively and wraps each group in parentheses. Each entry is followed
 * by its own logical operator unless it is the last entry of its group. QuerySearchEventArgs hands
 * the root group of a finished query to event handlers.
 */
using System;
using System.Collections.Generic; 
using System.Text;

using Lucene.Net.Search;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Analysis.Standard;	

using MailIndexer.UI;


namespace MailIndexer.UI
{
	[Serializable]
	public class Group : ExpressionEntry
	{

		/// <summary>
		/// Adds one OR clause holding the same term for every mapped field. The skipped fields are
		/// the any field, the file path, the message type, the delivery time and the submit time.
		/// </summary>
		public static Group SearchAllFieldsGroup(string term)
		{		
			Group g = new Group();
			foreach (string field in IndexingFieldsMap._map.Keys)
			{
				if (field == MessageIndexingFields.ANY || field == IndexingFields.FILEPATH ||
					field == MessageIndexingFields.TYPE_MSG_VAL ||
					field == MessageIndexingFields.DELIVERYTIME ||
					field == MessageIndexingFields.SUBMITTIME)
					continue;

				Clause cl = new Clause(g);
				cl.LogicalOperator = LogicalOperator.OR;
				cl.Field = field;
				cl.Value = term;
				g.AddClause(cl);
			}
			return g;
		}

		/// <summary>
		/// A group that never had an entry added has a null list, so a null list and a zero count
		/// both mean empty.
		/// </summary>
		public bool IsEmpty
		{
			get
			{
				if (GroupsAndClauses == null || GroupsAndClauses.Count <= 0)
					return true;
				else
					return false;
			}
		}

		private List<ExpressionEntry> _groupsAndClauses;

		public List<ExpressionEntry> GroupsAndClauses
		{
			get{return _groupsAndClauses;}
			set{_groupsAndClauses = value;}
		}		

		/// <summary>
		/// The list is created on the first add, which is why every reader of it checks for null.
		/// </summary>
		public void AddGroup(Group grp)
		{
			if (_groupsAndClauses == null)
				_groupsAndClauses = new List<ExpressionEntry>();
			_groupsAndClauses.Add(grp);
		}

		public Group(Group parent) : base(parent) {}
		
	
		public Group() : base(null) {}

		public void AddClause(Clause cls)
		{
			if (_groupsAndClauses == null)
				_groupsAndClauses = new List<ExpressionEntry>();
			_groupsAndClauses.Add(cls);
		}
		
		public override string ToString()
		{
			return this.ToString(true);
		}
		
		/// <summary>
		/// Trace for clauses from=a (OR) and to=b: the first entry is not last and renders "from=a
		/// OR", the second is last and renders "to=b", giving "(from=a OR to=b)". IndexOf compares
		/// by reference and scans the list for each entry. A nested group whose Parent is null is
		/// treated as last, so its operator is never written.
		/// </summary>
		public override string ToString(bool last)
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("(");
			bool first = true;
			if (_groupsAndClauses != null)
			{
				foreach (ExpressionEntry entry in this._groupsAndClauses)
				{
					if (!first)
						sb.Append(" ");

					if (entry is Clause)
						sb.Append((entry as Clause).ToString((_groupsAndClauses.IndexOf(entry) == _groupsAndClauses.Count - 1)));
					else
						sb.Append((entry as Group).ToString((_groupsAndClauses.IndexOf(entry) == _groupsAndClauses.Count - 1 || (entry as Group).Parent == null)));
				
					first = false;
				}
			}
			sb.Append(")");
			
			if (last == false)
			{
				sb.Append(" ");
				sb.Append(ExpressionEntry.LogicalOperatorToString(this.LogicalOperator));
			}
			return sb.ToString();
		}
	}

	[Serializable]
	public class QuerySearchEventArgs : EventArgs
	{
		private Group group;

		public Group RootGroup
		{
			get { return group; }
			set { group = value; }
		}

		public QuerySearchEventArgs(Group rootGroup) : base()
		{
			this.group = rootGroup;
		}
	}
}
