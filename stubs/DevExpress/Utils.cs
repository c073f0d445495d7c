// Stand-in for the Windows Forms control suite the dialogs use (namespace DevExpress.Utils):
// enums and appearance settings, applied to standard Windows Forms controls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevExpress.Utils
{
    public enum DefaultBoolean
    {
        Default,
        True,
        False
    }

    public enum Locations
    {
        Default,
        Top,
        Bottom,
        Left,
        Right
    }

    public enum WordWrap
    {
        Default,
        Wrap,
        NoWrap
    }

    // Font and colours of a control or caption; each is used only when its Options flag is set.
    public class AppearanceObject
    {
        private Font font;
        private Color backColor;
        private Color foreColor;

        public AppearanceObject()
        {
            Options = new AppearanceOptions(this);
            TextOptions = new TextOptions(this);
        }

        public event EventHandler Changed;

        /// <summary>
        /// Assigning Font, BackColor or ForeColor leaves the matching Options flag as it was in
        /// this stub, so ApplyTo skips the value until that flag is set by hand; the library's
        /// appearance object turns the flag on by itself when the value is assigned.
        /// </summary>
        public Font Font
        {
            get { return font; }
            set { font = value; OnChanged(); }
        }

        public Color BackColor
        {
            get { return backColor; }
            set { backColor = value; OnChanged(); }
        }

        public Color ForeColor
        {
            get { return foreColor; }
            set { foreColor = value; OnChanged(); }
        }

        public AppearanceOptions Options { get; private set; }

        public TextOptions TextOptions { get; private set; }

        internal void OnChanged()
        {
            if (Changed != null)
                Changed(this, EventArgs.Empty);
        }

        /// <summary>
        /// UseTextOptions and WordWrap are ignored here, so wrapping stays as the control's own
        /// settings leave it, unlike the library, which applies WordWrap when UseTextOptions is
        /// set.
        /// </summary>
        internal void ApplyTo(Control control)
        {
            if (Options.UseFont && font != null)
                control.Font = font;
            if (Options.UseBackColor)
                control.BackColor = backColor;
            if (Options.UseForeColor)
                control.ForeColor = foreColor;
        }
    }

    public class AppearanceOptions
    {
        private readonly AppearanceObject owner;
        private bool useFont;
        private bool useBackColor;
        private bool useForeColor;
        private bool useTextOptions;

        internal AppearanceOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public bool UseFont
        {
            get { return useFont; }
            set { useFont = value; owner.OnChanged(); }
        }

        public bool UseBackColor
        {
            get { return useBackColor; }
            set { useBackColor = value; owner.OnChanged(); }
        }

        public bool UseForeColor
        {
            get { return useForeColor; }
            set { useForeColor = value; owner.OnChanged(); }
        }

        public bool UseTextOptions
        {
            get { return useTextOptions; }
            set { useTextOptions = value; owner.OnChanged(); }
        }
    }

    public class TextOptions
    {
        private readonly AppearanceObject owner;
        private WordWrap wordWrap;

        internal TextOptions(AppearanceObject owner)
        {
            this.owner = owner;
        }

        public WordWrap WordWrap
        {
            get { return wordWrap; }
            set { wordWrap = value; owner.OnChanged(); }
        }
    }

    public class CaptionImageOptions
    {
        public DefaultBoolean AllowGlyphSkinning { get; set; }
    }
}
