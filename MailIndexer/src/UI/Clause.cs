/*
 * Holds one field condition and renders it as field, operator and value. A prefix match is
 * rendered as "field=value*" rather than with its operator label.
 */
using System;

namespace MailIndexer.UI
{
	[Serializable]
	public class Clause : ExpressionEntry
	{

		/// <summary>
		/// True only for the attachment file-name and attachment content fields.
		/// </summary>
		public bool IsAttachment
		{
			get
			{
				return this.Field == AttachmentIndexingFields.FILE_NAME || this.Field == AttachmentIndexingFields.CONTENT;
			}
		}
		
		private string _field;

		public string Field
		{
			get { return _field; }
			set { _field = value; }
		}

		private string _value;

		public string Value
		{
			get { return _value; }
			set { _value = value; }
		}		

		private ComparisonOperator _operator;

		public ComparisonOperator ComparisonOperator
		{
            get { return _operator;}
            set { _operator = value;}
		}

		public Clause(Group parent) : base(parent) { }       

        public Clause() : base(null) { }
       
		/// <summary>
		/// The value is inserted exactly as stored, with no quoting or escaping. Example: Field
		/// "subject", Value "foo", SW, OR, not last gives "subject=foo* OR". With EQ and last, it
		/// gives "subject=foo".
		/// </summary>
		public override string ToString(bool last)
		{
			if (this.ComparisonOperator == ComparisonOperator.SW)
			{
				if (last == false)
					return String.Format("{0}={1}* {2}", this.Field, this.Value,
						LogicalOperatorToString(this.LogicalOperator));
				else
					return String.Format("{0}={1}*", this.Field, this.Value);
			}
			else
			{
				if (last == false)
					return String.Format("{0}{1}{2} {3}", this.Field, ComparisonOperatorToString(this.ComparisonOperator), 
					this.Value, LogicalOperatorToString(this.LogicalOperator));
				else
					return String.Format("{0}{1}{2}",this.Field, ComparisonOperatorToString(this.ComparisonOperator), 
						this.Value);
			}
		}
       
	}   
}
