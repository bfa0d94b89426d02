/*
 * Finds the hyperlink under a point in the editor's laid-out text. It also shows a hand cursor
 * over that link.
 */
using System;
using System.Linq;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;
using System.Windows.Forms;
using DevExpress.Utils.Text.Internal;
using System.Drawing.Drawing2D;
using System.Drawing;
using DevExpress.Utils.Text;

namespace MailIndexer.TreeListLinkHelper
{
    public class MyRepositoryItemViewInfo : ButtonEditViewInfo
    {
        public MyRepositoryItemViewInfo(RepositoryItem item) : base(item)
        {
        }
        public override Cursor GetMouseCursor(Point point)
        {
            if (!string.IsNullOrEmpty(GetLink(point)))
                return Cursors.Hand;
            return base.GetMouseCursor(point);
        }

        /// <summary>
        /// BlocksBounds and Blocks run in parallel, with index i of one describing index i of the
        /// other. The loop returns the text of the first link block whose bounds contain the point.
        /// It returns null when there are no hyperlinks or the point misses every link.
        /// </summary>
        public string GetLink(Point location)
        {
            if (StringInfo != null && StringInfo.HasHyperlink)
            {
                for (int i = 0; i < StringInfo.BlocksBounds.Count; i++)
                {
                    if (StringInfo.BlocksBounds[i].Contains(location) && StringInfo.Blocks[i].Type == StringBlockType.Link)
                        return StringInfo.Blocks[i].Text;
                }
            }
            return null;
        }
    }

}
