// Stand-in for the Windows Forms control suite the dialogs use (namespaces DevExpress.XtraLayout
// and DevExpress.XtraLayout.Utils): a scrolling panel that places the controls of its layout items
// where the items say and shows the items' captions as labels.
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors;

namespace DevExpress.XtraLayout
{
    public enum SizeConstraintsType
    {
        Default,
        Custom
    }

    public enum TextAlignModeItem
    {
        UseParentOptions
    }

    public class OptionsCustomizationForm
    {
        public Rectangle DesignTimeCustomizationFormPositionAndSize { get; set; }
    }

    public class BaseLayoutItem : ISupportInitialize
    {
        public BaseLayoutItem()
        {
            AppearanceItemCaption = new AppearanceObject();
            TextVisible = true;
        }

        public AppearanceObject AppearanceItemCaption { get; private set; }

        // Relative to the group that holds the item.
        public Point Location { get; set; }

        public Size Size { get; set; }

        public Size TextSize { get; set; }

        public Size MinSize { get; set; }

        public string Name { get; set; }

        public string Text { get; set; }

        public bool TextVisible { get; set; }

        public string CustomizationFormText { get; set; }

        public Locations TextLocation { get; set; }

        public Utils.Padding Spacing { get; set; }

        public void BeginInit()
        {
        }

        public void EndInit()
        {
        }
    }

    public class LayoutControlItem : BaseLayoutItem
    {
        public Control Control { get; set; }

        public bool AllowHotTrack { get; set; }

        public SizeConstraintsType SizeConstraintsType { get; set; }

        public TextAlignModeItem TextAlignMode { get; set; }
    }

    // An item without a control: its caption fills it.
    public class SimpleLabelItem : LayoutControlItem
    {
    }

    public class LayoutGroup : BaseLayoutItem
    {
        public LayoutGroup()
        {
            GroupBordersVisible = true;
            AllowDrawBackground = true;
            CaptionImageOptions = new CaptionImageOptions();
            Items = new List<BaseLayoutItem>();
        }

        public DefaultBoolean EnableIndentsWithoutBorders { get; set; }

        public bool GroupBordersVisible { get; set; }

        public bool AllowDrawBackground { get; set; }

        public CaptionImageOptions CaptionImageOptions { get; private set; }

        public List<BaseLayoutItem> Items { get; private set; }
    }

    public class LayoutControlGroup : LayoutGroup
    {
    }

    public class LayoutControl : Panel, IStyleController, ISupportInitialize
    {
        // Space around the root group's items, around a control inside its item, and between a
        // caption and its control.
        private const int RootIndent = 10;
        private const int ItemPadding = 2;
        private const int TextToControlDistance = 3;

        private readonly Dictionary<BaseLayoutItem, Label> captions = new Dictionary<BaseLayoutItem, Label>();

        public LayoutControl()
        {
            AutoScroll = true;
            OptionsCustomizationForm = new OptionsCustomizationForm();
        }

        public LayoutControlGroup Root { get; set; }

        public OptionsCustomizationForm OptionsCustomizationForm { get; private set; }

        public void BeginInit()
        {
        }

        /// <summary>
        /// This stub places the items only here, once, from their stored Location and Size, and
        /// does not re-arrange them when the control is resized, whereas DevExpress's layout
        /// control recalculates its layout to fit its size.
        /// </summary>
        public void EndInit()
        {
            if (Root == null)
                return;
            Point origin = AutoScrollPosition;
            origin.Offset(RootIndent, RootIndent);
            foreach (BaseLayoutItem item in Root.Items)
                Arrange(item, origin);
            AutoScrollMinSize = Root.Size;
        }

        private void Arrange(BaseLayoutItem item, Point origin)
        {
            var bounds = new Rectangle(origin.X + item.Location.X, origin.Y + item.Location.Y, item.Size.Width, item.Size.Height);
            var group = item as LayoutGroup;
            if (group != null)
            {
                Point inner = bounds.Location;
                // In this stub a group with visible borders only shifts its children inward by
                // RootIndent, with no frame or caption drawn, unlike DevExpress, which paints the
                // group's border and caption.
                if (group.GroupBordersVisible)
                    inner.Offset(RootIndent, RootIndent);
                foreach (BaseLayoutItem child in group.Items)
                    Arrange(child, inner);
                return;
            }
            var content = new Rectangle(
                bounds.X + item.Spacing.Left + ItemPadding,
                bounds.Y + item.Spacing.Top + ItemPadding,
                bounds.Width - item.Spacing.Left - item.Spacing.Right - 2 * ItemPadding,
                bounds.Height - item.Spacing.Top - item.Spacing.Bottom - 2 * ItemPadding);
            var controlItem = item as LayoutControlItem;
            Control control = controlItem == null ? null : controlItem.Control;
            if (control == null)
            {
                ShowCaption(item, content);
                return;
            }
            if (item.TextVisible && !string.IsNullOrEmpty(item.Text))
            {
                int width = item.TextSize.Width + TextToControlDistance;
                int height = item.TextSize.Height + TextToControlDistance;
                switch (item.TextLocation)
                {
                    case Locations.Right:
                        ShowCaption(item, new Rectangle(content.Right - item.TextSize.Width, content.Y, item.TextSize.Width, content.Height));
                        content.Width -= width;
                        break;
                    case Locations.Top:
                        ShowCaption(item, new Rectangle(content.X, content.Y, content.Width, item.TextSize.Height));
                        content.Y += height;
                        content.Height -= height;
                        break;
                    case Locations.Bottom:
                        ShowCaption(item, new Rectangle(content.X, content.Bottom - item.TextSize.Height, content.Width, item.TextSize.Height));
                        content.Height -= height;
                        break;
                    default:
                        ShowCaption(item, new Rectangle(content.X, content.Y, item.TextSize.Width, content.Height));
                        content.X += width;
                        content.Width -= width;
                        break;
                }
            }
            control.Bounds = content;
        }

        private void ShowCaption(BaseLayoutItem item, Rectangle bounds)
        {
            Label label;
            if (!captions.TryGetValue(item, out label))
            {
                label = new Label { AutoSize = false, UseMnemonic = false, Name = item.Name };
                captions.Add(item, label);
                Controls.Add(label);
            }
            label.Text = item.Text;
            label.TextAlign = item.AppearanceItemCaption.TextOptions.WordWrap == WordWrap.Wrap ? ContentAlignment.TopLeft : ContentAlignment.MiddleLeft;
            item.AppearanceItemCaption.ApplyTo(label);
            label.Bounds = bounds;
        }
    }
}

namespace DevExpress.XtraLayout.Utils
{
    public struct Padding
    {
        public Padding(int left, int right, int top, int bottom)
        {
            Left = left;
            Right = right;
            Top = top;
            Bottom = bottom;
        }

        public int Left { get; private set; }

        public int Right { get; private set; }

        public int Top { get; private set; }

        public int Bottom { get; private set; }
    }
}
