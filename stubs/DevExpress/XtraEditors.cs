// Stand-in for DevExpress (not available here): the editors of 001/UI, each over the nearest WinForms
// control.
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Drawing;
using DevExpress.XtraEditors.Controls;
using DevExpress.XtraEditors.Drawing;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraEditors.ViewInfo;

namespace DevExpress.XtraEditors
{
    public class XtraForm : Form
    {
    }

    public class XtraUserControl : UserControl
    {
    }

    public enum ImageLocation
    {
        Default,
        MiddleLeft,
        MiddleCenter,
        MiddleRight,
        TopCenter,
        BottomCenter
    }

    /// <summary>
    /// A button. Its view info may give it a painter of its own, which then draws its back; otherwise it
    /// looks like a WinForms button.
    /// </summary>
    public class SimpleButton : Button
    {
        private readonly ToolTip toolTip = new ToolTip();
        private string toolTipText;
        private ImageLocation imageLocation;

        public AppearanceObject Appearance { get; } = new AppearanceObject();

        public bool ShowToolTips { get; set; }

        public string ToolTip
        {
            get => toolTipText;
            set
            {
                toolTipText = value;
                toolTip.SetToolTip(this, ShowToolTips ? value : null);
            }
        }

        public ImageLocation ImageLocation
        {
            get => imageLocation;
            set
            {
                imageLocation = value;
                // Every location but MiddleRight puts the image left of the text here; DevExpress
                // places TopCenter and BottomCenter above and below the text, and MiddleCenter in
                // the middle.
                ImageAlign = value == ImageLocation.MiddleRight ? ContentAlignment.MiddleRight : ContentAlignment.MiddleLeft;
                TextImageRelation = value == ImageLocation.MiddleRight ? TextImageRelation.TextBeforeImage : TextImageRelation.ImageBeforeText;
            }
        }

        protected virtual BaseStyleControlViewInfo CreateViewInfo() => new SimpleButtonViewInfo(this);

        protected override void OnPaint(PaintEventArgs e)
        {
            var painter = (CreateViewInfo() as SimpleButtonViewInfo)?.Painter;
            if (painter == null)
            {
                base.OnPaint(e);
                return;
            }
            painter.DrawObject(new StyleObjectInfoArgs(new GraphicsCache(e.Graphics), ClientRectangle, Appearance, BackColor));
            using (var brush = new SolidBrush(ForeColor))
            {
                e.Graphics.DrawString(Text, Appearance.Font ?? Font, brush, ClientRectangle, Appearance.GetStringFormat());
            }
        }
    }

    /// <summary>A box with a caption over its content.</summary>
    public class GroupControl : GroupBox
    {
        private string caption = "";

        public AppearanceObject AppearanceCaption { get; } = new AppearanceObject();

        public bool ShowCaption { get; set; } = true;

        public override string Text
        {
            get => caption;
            set
            {
                caption = value;
                Font = AppearanceCaption.Font ?? Font;
                // ShowCaption and AppearanceCaption.Font take effect only at the next Text
                // assignment here, while DevExpress applies them as soon as they change.
                base.Text = ShowCaption ? value : "";
            }
        }

        /// <summary>The caption's font is the caption's alone: the content keeps the default font.</summary>
        protected override void OnControlAdded(ControlEventArgs e)
        {
            base.OnControlAdded(e);
            if (e.Control.Font.Equals(Font))
            {
                e.Control.Font = DefaultFont;
            }
        }
    }

    public class ProgressBarControl : ProgressBar
    {
        /// <summary>
        /// Settings made on Properties, such as BorderStyle, do not change how this bar is drawn,
        /// unlike DevExpress, where they do.
        /// </summary>
        public RepositoryItemProgressBar Properties { get; } = new RepositoryItemProgressBar();

        public int Position
        {
            get => Value;
            set => Value = value;
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum BorderStyles
    {
        Default,
        NoBorder,
        Simple,
        Flat
    }

    public enum ButtonPredefines
    {
        Glyph,
        Close,
        DropDown,
        Ellipsis
    }
}

namespace DevExpress.XtraEditors.Repository
{
    /// <summary>The settings of an editor.</summary>
    public class RepositoryItem : Component, ISupportInitialize
    {
        public BorderStyles BorderStyle { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class RepositoryItemProgressBar : RepositoryItem
    {
    }
}

namespace DevExpress.XtraEditors.Drawing
{
    public class EditorButtonPainter : ObjectPainter
    {
        private readonly ObjectPainter painter;

        public EditorButtonPainter(ObjectPainter painter)
        {
            this.painter = painter;
        }

        public override void DrawObject(ObjectInfoArgs e) => painter.DrawObject(e);
    }
}

namespace DevExpress.XtraEditors.ViewInfo
{
    public class BaseStyleControlViewInfo
    {
    }

    public class SimpleButtonViewInfo : BaseStyleControlViewInfo
    {
        public SimpleButtonViewInfo(SimpleButton owner)
        {
            Owner = owner;
        }

        public SimpleButton Owner { get; }

        internal EditorButtonPainter Painter => GetButtonPainter();

        /// <summary>The painter of the button's back; none draws it as a WinForms button.</summary>
        protected virtual EditorButtonPainter GetButtonPainter() => null;
    }
}
