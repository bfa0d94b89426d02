/*
 * Turns a click inside a tree-list cell into an error-link event. The point is made relative to
 * the cell and passed to the link view info to find the link under it. The FileResource stored in
 * the node's Tag is then raised through ErrorLinkClicked.
 */
using System;
using DevExpress.XtraTreeList.ViewInfo;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;
using MailIndexer.IndexingResource;

namespace MailIndexer.TreeListLinkHelper
{
    public class BaseLinkHelper
    {
        public event EventHandler<FileResource> ErrorLinkClicked;

        public BaseLinkHelper() { }

        protected internal void ProcessCellClick(object sender, CellInfo cell, DevExpress.XtraEditors.ViewInfo.BaseEditViewInfo viewInfo, Point location, Rectangle cellBounds)
        {
            MyRepositoryItemViewInfo viewInfoEx = viewInfo as MyRepositoryItemViewInfo;
            if (viewInfoEx != null)
            {
                // TreeListLinkHelper passes an empty rectangle, so the point keeps the tree list's
                // own coordinates. The link lookup compares it against block bounds in those same
                // coordinates.
                Point p = new Point(location.X - cellBounds.X, location.Y - cellBounds.Y);
                string link = viewInfoEx.GetLink(p);
                if (!string.IsNullOrEmpty(link))
                {
                    (sender as TreeList).Tag = true;
                    HyperlinkClick(link, cell.RowInfo.Node.Tag as FileResource);
                }
            }
        }
        protected internal void HyperlinkClick(string linkText, FileResource res)
        {
            ErrorLinkClicked(this, res);
        }
    }
}
