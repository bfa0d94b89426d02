/*
 * Defines a cell editor with its text editor hidden, no button and HTML drawing enabled, so link
 * markup in the text is laid out as link blocks. Its view info is the type that can find those
 * links.
 */
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.ViewInfo;
using DevExpress.XtraEditors;

namespace MailIndexer.TreeListLinkHelper
{
    public class MyRepositoryItem : RepositoryItemButtonEdit
    {
        public MyRepositoryItem()
        {
            this.TextEditStyle = TextEditStyles.HideTextEditor;
        }
        /// <summary>
        /// Left empty so that no default button is created.
        /// </summary>
        public override void CreateDefaultButton()
        {
        }


        protected override bool GetAllowHtmlDraw() { return true; }

        public override BaseEditViewInfo CreateViewInfo()
        {
            return new MyRepositoryItemViewInfo(this);
        }
    }
}
