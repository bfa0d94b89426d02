/*
 * Holds what clauses and groups share: a parent link, a logical operator and conversions between
 * the comparison enum and its labels. XmlInclude lets the XML serializer write and read both
 * derived types through this base type.
 */
using System;
using System.Xml.Serialization;

using MailIndexer.UI;

namespace MailIndexer.UI
{
	[Serializable]
    [XmlInclude(typeof(Clause))]
    [XmlInclude(typeof(Group))]
    public abstract class ExpressionEntry
	{
		/// <summary>
		/// These labels match the strings that ComparisonOperatorFromString accepts, so a label
		/// picked from either list converts back to the enum.
		/// </summary>
		public static object[] DateComparisonOperators = new object[]
		{		
			"=",
			">",			
			"<"
		};

		public static object[] StringComparisonOperators = new object[]
		{
			"=",
			"A...",
			"RegEx"			
		};		

		/// <summary>
		/// The parent is excluded from XML because child and parent refer to each other. After
		/// deserialization, Parent is therefore null.
		/// </summary>
		[XmlIgnore]
		public Group Parent
		{
			get { return _parent; }
			set { _parent = value; }
		}
		
		public LogicalOperator LogicalOperator
		{
            get { return _operator;}
            set { _operator = value;}
		}

		/// <summary>
		/// An operator with no label yields the localized error text, and that text is never
		/// accepted by the reverse conversion.
		/// </summary>
		public static string ComparisonOperatorToString(ComparisonOperator oper)
		{
			switch (oper)
			{
			  case ComparisonOperator.EQ:
				  return "=";
			  case ComparisonOperator.SW:
				  return "A...";
			  case ComparisonOperator.GT:
				  return ">";
			  case ComparisonOperator.LT:
				  return "<";
			  case ComparisonOperator.REG_EXP:
				  return "RegEx";
			  default:
				  return Localizer.Error;
			}
		}

		/// <summary>
		/// Any label not listed, including null, yields NONE.
		/// </summary>
		public static ComparisonOperator ComparisonOperatorFromString(string oper)
		{
			switch (oper)
			{
				case "=":
					return ComparisonOperator.EQ;
				case "A...":
					return ComparisonOperator.SW;
				case ">":
					return ComparisonOperator.GT;
				case "<":
					return ComparisonOperator.LT;
				case "RegEx":
					return ComparisonOperator.REG_EXP;
				default:
					return ComparisonOperator.NONE;
			}
		}

		public ExpressionEntry(Group parent)
		{
			this._parent = parent;
		}

		/// <summary>
		/// Uses the enum member name, with each underscore turned into a space. For example, a
		/// member named X_Y would render as "X Y".
		/// </summary>
		public static string LogicalOperatorToString(LogicalOperator oper)
		{
			return oper.ToString().Replace("_", " ");
		}	
	
		#region Data

		private LogicalOperator _operator;		
		private Group _parent;

		#endregion

		public abstract string ToString(bool last);
	}
}
