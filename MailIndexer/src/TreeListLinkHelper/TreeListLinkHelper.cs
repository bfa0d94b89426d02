/*
 * Hooks MouseDown on one tree list and hit-tests the click. It first finds the visible row, then
 * the cell within that row, by their bounds.
 */
using System;
using System.Linq;
using DevExpress.XtraTreeList;
using System.Windows.Forms;
using DevExpress.XtraTreeList.ViewInfo;
using System.Drawing;
using DevExpress.XtraTreeList.Nodes;
using MailIndexer.IndexingResource;

namespace MailIndexer.TreeListLinkHelper
{
    public class TreeListLinkHelper : BaseLinkHelper
    {
        private TreeList _TreeList;
        public TreeListLinkHelper(TreeList tl)
        {
            _TreeList = tl;
            tl.MouseDown += new MouseEventHandler(Tl_MouseDown);
        }
        void Tl_MouseDown(object sender, MouseEventArgs e)
        {
            RowInfo row = _TreeList.ViewInfo.RowsInfo.Rows.OfType<RowInfo>().FirstOrDefault(x => x.Bounds.Contains(e.Location));
            if (row == null)
                return;
            CellInfo cell = row.Cells.OfType<CellInfo>().FirstOrDefault(x => x.Bounds.Contains(e.Location));
            if (cell == null)
                return;
            // An empty rectangle makes the base keep the click location unchanged.
            base.ProcessCellClick(sender, cell, cell.EditorViewInfo, e.Location, Rectangle.Empty);
        }

    }
}
