// Stand-in for DevExpress (a commercial WinForms suite, not available here): appearance settings and
// the drawing helpers that 001/UI uses, over System.Drawing.
using System.Drawing;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        /// <summary>
        /// Default comes first here, so an unset value is Default; DevExpress declares True, False
        /// and Default in that order, so casts between the two differ.
        /// </summary>
        Default,
        True,
        False
    }

    public enum Trimming
    {
        Default,
        None,
        Character,
        Word,
        EllipsisCharacter,
        EllipsisWord
    }

    public enum WordWrap
    {
        Default,
        Wrap,
        NoWrap
    }

    public class TextOptions
    {
        public Trimming Trimming { get; set; }
        public WordWrap WordWrap { get; set; }
    }

    public class AppearanceOptions
    {
        public bool UseTextOptions { get; set; }
    }

    /// <summary>How a control's text is drawn.</summary>
    public class AppearanceObject
    {
        public Font Font { get; set; }
        public TextOptions TextOptions { get; } = new TextOptions();
        public AppearanceOptions Options { get; } = new AppearanceOptions();

        /// <summary>The text format that the options ask for.</summary>
        public StringFormat GetStringFormat()
        {
            var format = new StringFormat { Alignment = StringAlignment.Center, LineAlignment = StringAlignment.Center };
            // Options.UseTextOptions is not read here, while DevExpress applies these text options
            // only when it is true; alignment is always centred.
            if (TextOptions.WordWrap == WordWrap.NoWrap)
            {
                format.FormatFlags |= StringFormatFlags.NoWrap;
            }
            // Character and Word trimming become no trimming here, unlike DevExpress, which trims
            // at a character or a word.
            format.Trimming = TextOptions.Trimming == Trimming.EllipsisWord ? StringTrimming.EllipsisWord
                : TextOptions.Trimming == Trimming.EllipsisCharacter ? StringTrimming.EllipsisCharacter : StringTrimming.None;
            return format;
        }
    }
}

namespace DevExpress.Utils.Drawing
{
    /// <summary>Draws on a graphics surface.</summary>
    public class XPaint
    {
        public void FillRectangle(Graphics graphics, Brush brush, Rectangle rectangle) => graphics.FillRectangle(brush, rectangle);
    }

    public class GraphicsCache
    {
        public GraphicsCache(Graphics graphics)
        {
            Graphics = graphics;
        }

        public Graphics Graphics { get; }
        public XPaint Paint { get; } = new XPaint();
    }

    /// <summary>What a painter draws: where, on what, and in which state.</summary>
    public class ObjectInfoArgs
    {
        public ObjectInfoArgs(GraphicsCache cache, Rectangle bounds)
        {
            Cache = cache;
            Bounds = bounds;
        }

        public GraphicsCache Cache { get; }
        public Graphics Graphics => Cache.Graphics;
        public Rectangle Bounds { get; set; }
    }

    public class StyleObjectInfoArgs : ObjectInfoArgs
    {
        public StyleObjectInfoArgs(GraphicsCache cache, Rectangle bounds, AppearanceObject appearance, Color backColor)
            : base(cache, bounds)
        {
            Appearance = appearance;
            BackColor = backColor;
        }

        public AppearanceObject Appearance { get; }
        public Color BackColor { get; }
    }

    public class ObjectPainter
    {
        public virtual void DrawObject(ObjectInfoArgs e)
        {
        }
    }

    /// <summary>A flat button of a toolbar: a thin border on its back colour.</summary>
    public class Office2003ButtonInBarsObjectPainter : ObjectPainter
    {
        public override void DrawObject(ObjectInfoArgs e) => DrawNormal(e, (e as StyleObjectInfoArgs)?.Appearance);

        protected virtual void DrawNormal(ObjectInfoArgs e, AppearanceObject style)
        {
            e.Cache.Paint.FillRectangle(e.Graphics, GetNormalBackBrush(e), e.Bounds);
            DrawNormalBorder(e as StyleObjectInfoArgs);
        }

        protected void DrawNormalBorder(StyleObjectInfoArgs e)
        {
            var r = e.Bounds;
            e.Graphics.DrawRectangle(SystemPens.ControlDark, r.X, r.Y, r.Width - 1, r.Height - 1);
        }

        protected Brush GetNormalBackBrush(ObjectInfoArgs e) => new SolidBrush((e as StyleObjectInfoArgs)?.BackColor ?? SystemColors.Control);
    }
}
