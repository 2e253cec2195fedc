/*
 * Draws a DevExpress SimpleButton whose normal state shows no border. The button supplies its own
 * view info, which hands back a painter whose normal-state drawing paints over the border.
 */
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.ViewInfo;

namespace Brarovo.Framework.UI.Common
{
    public class BorderlessSimpleButton : SimpleButton
    {
        protected override BaseStyleControlViewInfo CreateViewInfo()
        {
            return new BorderlessSimpleButtonViewInfo(this);
        }

        internal class BorderlessSimpleButtonViewInfo : SimpleButtonViewInfo
        {

            public BorderlessSimpleButtonViewInfo(BorderlessSimpleButton owner)
                : base(owner)
            {

            }
            /// <summary>
            /// Wraps the custom object painter in the standard editor button painter, so only
            /// normal-state drawing differs from the Office 2003 bar-button look.
            /// </summary>
            protected override EditorButtonPainter GetButtonPainter()
            {
                return new EditorButtonPainter(new Office2003BorderlessSimpleButtonObjectPainter());
            }
        }

        internal class Office2003BorderlessSimpleButtonObjectPainter : Office2003ButtonInBarsObjectPainter
        {
            protected override void DrawNormal(ObjectInfoArgs e, AppearanceObject style)
            {
                Rectangle r = e.Bounds;
                StyleObjectInfoArgs args = e as StyleObjectInfoArgs;

                DrawNormalBorder(args);

                // Fills the full bounds after the border is drawn, covering it; with the two calls
                // reversed, the border would stay visible.
                e.Cache.Paint.FillRectangle(e.Graphics, GetNormalBackBrush(e), r);
            }
        }
    }
}
