// Stand-in for the Windows Forms control suite the dialogs use (namespaces
// DevExpress.XtraEditors and DevExpress.XtraEditors.Controls): the editors and buttons as thin
// subclasses of the standard Windows Forms controls.
using System;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraEditors.Repository;

namespace DevExpress.XtraEditors
{
    public interface IStyleController
    {
    }

    public class TextEdit : TextBox
    {
        private readonly RepositoryItemTextEdit properties;

        public TextEdit() : this(new RepositoryItemTextEdit())
        {
        }

        protected TextEdit(RepositoryItemTextEdit properties)
        {
            this.properties = properties;
            properties.Changed += (sender, e) => ApplyProperties();
        }

        public RepositoryItemTextEdit Properties
        {
            get { return properties; }
        }

        /// <summary>
        /// This stub only stores the controller and nothing reads it, whereas DevExpress applies
        /// the assigned style controller's appearance to the editor.
        /// </summary>
        public IStyleController StyleController { get; set; }

        /// <summary>
        /// This stub keeps the value only as text: an assigned number comes back as a string and
        /// null as an empty string, unlike DevExpress, where EditValue returns the object that was
        /// assigned.
        /// </summary>
        public object EditValue
        {
            get { return Text; }
            set { Text = Convert.ToString(value, CultureInfo.CurrentCulture); }
        }

        protected virtual void ApplyProperties()
        {
            ReadOnly = properties.ReadOnly;
            if (ReadOnly && !properties.UseReadOnlyAppearance)
                BackColor = SystemColors.Window;
            properties.Appearance.ApplyTo(this);
        }
    }

    public class MemoEdit : TextEdit
    {
        public MemoEdit() : base(new RepositoryItemMemoEdit())
        {
            Multiline = true;
            WordWrap = true;
            ScrollBars = ScrollBars.Vertical;
        }

        public new RepositoryItemMemoEdit Properties
        {
            get { return (RepositoryItemMemoEdit)base.Properties; }
        }

        protected override void ApplyProperties()
        {
            base.ApplyProperties();
            ScrollBars = Properties.ScrollBars;
        }
    }

    // Takes any decimal value, with decimals, and shows it as it is.
    public class SpinEdit : NumericUpDown
    {
        private readonly RepositoryItemSpinEdit properties = new RepositoryItemSpinEdit();

        public SpinEdit()
        {
            // This stub fixes the range at plus or minus 1,000,000,000, whereas DevExpress's
            // SpinEdit leaves the range unlimited while MinValue and MaxValue are both zero, as
            // they are by default.
            Maximum = 1000000000m;
            Minimum = -1000000000m;
            properties.Changed += (sender, e) => properties.Appearance.ApplyTo(this);
        }

        public RepositoryItemSpinEdit Properties
        {
            get { return properties; }
        }

        public IStyleController StyleController { get; set; }

        public object EditValue
        {
            get { return Value; }
            set { Value = Convert.ToDecimal(value, CultureInfo.CurrentCulture); }
        }

        protected override void UpdateEditText()
        {
            base.UpdateEditText();
            ChangingText = true;
            Text = Value.ToString(CultureInfo.CurrentCulture);
            // An unchanged text raises no TextChanged to clear the flag, and the user's next key
            // would then not count as an edit.
            ChangingText = false;
        }
    }

    public class CheckEdit : CheckBox
    {
        private readonly RepositoryItemCheckEdit properties = new RepositoryItemCheckEdit();

        public CheckEdit()
        {
            properties.Changed += (sender, e) =>
            {
                Text = properties.Caption;
                properties.Appearance.ApplyTo(this);
            };
        }

        public RepositoryItemCheckEdit Properties
        {
            get { return properties; }
        }

        public IStyleController StyleController { get; set; }

        public object EditValue
        {
            get { return Checked; }
            set { Checked = Convert.ToBoolean(value, CultureInfo.CurrentCulture); }
        }
    }

    public class SimpleButton : Button
    {
        private readonly AppearanceObject appearance = new AppearanceObject();

        public SimpleButton()
        {
            appearance.Changed += (sender, e) => appearance.ApplyTo(this);
        }

        public AppearanceObject Appearance
        {
            get { return appearance; }
        }

        public IStyleController StyleController { get; set; }
    }

    // A button that stays pressed: each click toggles Checked and raises CheckedChanged.
    public class CheckButton : SimpleButton
    {
        private bool isChecked;

        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get { return isChecked; }
            set
            {
                if (isChecked == value)
                    return;
                isChecked = value;
                BackColor = value ? SystemColors.ControlDark : SystemColors.Control;
                if (CheckedChanged != null)
                    CheckedChanged(this, EventArgs.Empty);
            }
        }

        protected override void OnClick(EventArgs e)
        {
            Checked = !Checked;
            base.OnClick(e);
        }
    }
}

namespace DevExpress.XtraEditors.Controls
{
    public enum ButtonPredefines
    {
        Combo
    }

    // A button of a button editor; the spin editor here shows the standard spin buttons.
    public class EditorButton
    {
        public EditorButton(ButtonPredefines kind)
        {
            Kind = kind;
        }

        public ButtonPredefines Kind { get; private set; }
    }
}
