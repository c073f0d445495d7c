/*
 * Dialog for editing receipt-print settings held in PluginManager: a headline text, four integer
 * margins and a flag for using the form's own margins. The constructor loads each value from its
 * config key into the editor controls. The Ok button's handler writes the values back under the
 * same keys and closes the form. Nothing is saved unless that button is clicked.
 */
using System.ComponentModel;
using System.Windows.Forms;
using DevExpress.XtraEditors;
using DevExpress.XtraEditors.Repository;
using DevExpress.XtraLayout;
using DevExpress.XtraLayout.Utils;
namespace QuavaVik
{
	public class FormSettingsDlg : Form
	{
		private IContainer components = null;

		private LayoutControl layoutControl1;

		private LayoutControlGroup layoutControlGroup1;

		private TextEdit textEditHeadline;

		private SimpleLabelItem simpleLabelItem1;

		private SimpleLabelItem simpleLabelItem2;

		private LayoutControlItem layoutControlItem1;

		private SpinEdit spinEditMarginRight;

		private SpinEdit spinEditMarginLeft;

		private SpinEdit spinEditMarginBottom;

		private SpinEdit spinEditMarginTop;

		private MemoEdit memoEdit2;

		private MemoEdit memoEdit1;

		private LayoutControlItem layoutControlItem2;

		private LayoutControlItem layoutControlItem4;

		private LayoutControlItem layoutControlItem5;

		private LayoutControlItem layoutControlItem6;

		private LayoutControlItem layoutControlItem7;

		private LayoutControlItem layoutControlItem8;

		private CheckEdit checkEditStdMargin;

		private LayoutControlItem layoutControlItem3;

		private SimpleButton simpleButtonOk;

		private LayoutControlItem layoutControlItem9;

		public FormSettingsDlg()
		{
			// InitializeComponent must run first because it creates the editors; the loaded values
			// then replace designer defaults such as the headline template.
			InitializeComponent();
			textEditHeadline.Text = PluginManager.GetConfig("BonDruck.Überschrift");
			spinEditMarginBottom.Value = Convert.ToDecimal(PluginManager.GetConfigInt("BonDruck.EinzugUnten", 5));
			spinEditMarginTop.Value = Convert.ToDecimal(PluginManager.GetConfigInt("BonDruck.EinzugOben", 5));
			spinEditMarginLeft.Value = Convert.ToDecimal(PluginManager.GetConfigInt("BonDruck.EinzugLinks", 5));
			spinEditMarginRight.Value = Convert.ToDecimal(PluginManager.GetConfigInt("BonDruck.EinzugRechts", 5));
			checkEditStdMargin.Checked = PluginManager.GetConfigBool("BonDruck.FormularEinzug");
		}

		/// <summary>
		/// The headline and flag are saved without a guard, so a failure there skips the margins
		/// and Close. Each margin is saved in its own try block, so one failing key keeps its old
		/// value while the rest are still written.
		/// </summary>
		private void simpleButtonOk_Click(object sender, EventArgs e)
		{
			PluginManager.SetConfig("BonDruck.Überschrift", textEditHeadline.Text);
			PluginManager.SetConfig("BonDruck.FormularEinzug", checkEditStdMargin.Checked);
			try
			{
				// Convert.ToInt32 rounds a decimal to the nearest integer, with ties going to the
				// even number, so 2.5 is stored as 2 and 3.5 as 4.
				PluginManager.SetConfig("BonDruck.EinzugLinks", Convert.ToInt32(spinEditMarginLeft.Value));
			}
			catch
			{
			}
			try
			{
				PluginManager.SetConfig("BonDruck.EinzugRechts", Convert.ToInt32(spinEditMarginRight.Value));
			}
			catch
			{
			}
			try
			{
				PluginManager.SetConfig("BonDruck.EinzugOben", Convert.ToInt32(spinEditMarginTop.Value));
			}
			catch
			{
			}
			try
			{
				PluginManager.SetConfig("BonDruck.EinzugUnten", Convert.ToInt32(spinEditMarginBottom.Value));
			}
			catch
			{
			}
			Close();
		}

		/// <summary>
		/// Disposes the designer container before the base form releases its controls.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			ComponentResourceManager resources = new ComponentResourceManager(typeof(FormSettingsDlg));
			layoutControl1 = new LayoutControl();
			simpleButtonOk = new SimpleButton();
			checkEditStdMargin = new CheckEdit();
			spinEditMarginRight = new SpinEdit();
			spinEditMarginLeft = new SpinEdit();
			spinEditMarginBottom = new SpinEdit();
			spinEditMarginTop = new SpinEdit();
			memoEdit2 = new MemoEdit();
			memoEdit1 = new MemoEdit();
			textEditHeadline = new TextEdit();
			layoutControlGroup1 = new LayoutControlGroup();
			simpleLabelItem1 = new SimpleLabelItem();
			simpleLabelItem2 = new SimpleLabelItem();
			layoutControlItem1 = new LayoutControlItem();
			layoutControlItem2 = new LayoutControlItem();
			layoutControlItem4 = new LayoutControlItem();
			layoutControlItem5 = new LayoutControlItem();
			layoutControlItem6 = new LayoutControlItem();
			layoutControlItem7 = new LayoutControlItem();
			layoutControlItem8 = new LayoutControlItem();
			layoutControlItem3 = new LayoutControlItem();
			layoutControlItem9 = new LayoutControlItem();
			((ISupportInitialize)layoutControl1).BeginInit();
			layoutControl1.SuspendLayout();
			((ISupportInitialize)checkEditStdMargin.Properties).BeginInit();
			((ISupportInitialize)spinEditMarginRight.Properties).BeginInit();
			((ISupportInitialize)spinEditMarginLeft.Properties).BeginInit();
			((ISupportInitialize)spinEditMarginBottom.Properties).BeginInit();
			((ISupportInitialize)spinEditMarginTop.Properties).BeginInit();
			((ISupportInitialize)memoEdit2.Properties).BeginInit();
			((ISupportInitialize)memoEdit1.Properties).BeginInit();
			((ISupportInitialize)textEditHeadline.Properties).BeginInit();
			((ISupportInitialize)layoutControlGroup1).BeginInit();
			((ISupportInitialize)simpleLabelItem1).BeginInit();
			((ISupportInitialize)simpleLabelItem2).BeginInit();
			((ISupportInitialize)layoutControlItem1).BeginInit();
			((ISupportInitialize)layoutControlItem2).BeginInit();
			((ISupportInitialize)layoutControlItem4).BeginInit();
			((ISupportInitialize)layoutControlItem5).BeginInit();
			((ISupportInitialize)layoutControlItem6).BeginInit();
			((ISupportInitialize)layoutControlItem7).BeginInit();
			((ISupportInitialize)layoutControlItem8).BeginInit();
			((ISupportInitialize)layoutControlItem3).BeginInit();
			((ISupportInitialize)layoutControlItem9).BeginInit();
			SuspendLayout();
			layoutControl1.Controls.Add(simpleButtonOk);
			layoutControl1.Controls.Add(checkEditStdMargin);
			layoutControl1.Controls.Add(spinEditMarginRight);
			layoutControl1.Controls.Add(spinEditMarginLeft);
			layoutControl1.Controls.Add(spinEditMarginBottom);
			layoutControl1.Controls.Add(spinEditMarginTop);
			layoutControl1.Controls.Add(memoEdit2);
			layoutControl1.Controls.Add(memoEdit1);
			layoutControl1.Controls.Add(textEditHeadline);
			layoutControl1.Dock = DockStyle.Fill;
			layoutControl1.Location = new Point(0, 0);
			layoutControl1.Name = "layoutControl1";
			layoutControl1.Root = layoutControlGroup1;
			layoutControl1.Size = new Size(544, 513);
			layoutControl1.TabIndex = 0;
			layoutControl1.Text = "layoutControl1";
			simpleButtonOk.Appearance.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			simpleButtonOk.Appearance.Options.UseFont = true;
			simpleButtonOk.Location = new Point(62, 458);
			simpleButtonOk.MinimumSize = new Size(0, 40);
			simpleButtonOk.Name = "simpleButtonOk";
			simpleButtonOk.Padding = new System.Windows.Forms.Padding(0, 5, 0, 5);
			simpleButtonOk.Size = new Size(420, 40);
			simpleButtonOk.StyleController = layoutControl1;
			simpleButtonOk.TabIndex = 13;
			simpleButtonOk.Text = "Weiter";
			simpleButtonOk.Click += simpleButtonOk_Click;
			checkEditStdMargin.Location = new Point(12, 416);
			checkEditStdMargin.Name = "checkEditStdMargin";
			checkEditStdMargin.Properties.Appearance.Font = new Font("Calibri", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			checkEditStdMargin.Properties.Appearance.Options.UseFont = true;
			checkEditStdMargin.Properties.Caption = "Ich möchte den Abstand wie im Formular definiert verweden.";
			checkEditStdMargin.Size = new Size(520, 23);
			checkEditStdMargin.StyleController = layoutControl1;
			checkEditStdMargin.TabIndex = 12;
			spinEditMarginRight.EditValue = new decimal(new int[4]);
			spinEditMarginRight.Location = new Point(431, 386);
			spinEditMarginRight.Name = "spinEditMarginRight";
			spinEditMarginRight.Properties.Appearance.Font = new Font("Tahoma", 12f);
			spinEditMarginRight.Properties.Appearance.Options.UseFont = true;
			spinEditMarginRight.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			spinEditMarginRight.Size = new Size(101, 26);
			spinEditMarginRight.StyleController = layoutControl1;
			spinEditMarginRight.TabIndex = 11;
			spinEditMarginLeft.EditValue = new decimal(new int[4]);
			spinEditMarginLeft.Location = new Point(169, 386);
			spinEditMarginLeft.Name = "spinEditMarginLeft";
			spinEditMarginLeft.Properties.Appearance.Font = new Font("Tahoma", 12f);
			spinEditMarginLeft.Properties.Appearance.Options.UseFont = true;
			spinEditMarginLeft.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			spinEditMarginLeft.Size = new Size(101, 26);
			spinEditMarginLeft.StyleController = layoutControl1;
			spinEditMarginLeft.TabIndex = 10;
			spinEditMarginBottom.EditValue = new decimal(new int[4]);
			spinEditMarginBottom.Location = new Point(431, 356);
			spinEditMarginBottom.Name = "spinEditMarginBottom";
			spinEditMarginBottom.Properties.Appearance.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			spinEditMarginBottom.Properties.Appearance.Options.UseFont = true;
			spinEditMarginBottom.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			spinEditMarginBottom.Size = new Size(101, 26);
			spinEditMarginBottom.StyleController = layoutControl1;
			spinEditMarginBottom.TabIndex = 9;
			spinEditMarginTop.EditValue = new decimal(new int[4]);
			spinEditMarginTop.Location = new Point(169, 356);
			spinEditMarginTop.Name = "spinEditMarginTop";
			spinEditMarginTop.Properties.Appearance.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			spinEditMarginTop.Properties.Appearance.Options.UseFont = true;
			spinEditMarginTop.Properties.Buttons.AddRange(new DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new DevExpress.XtraEditors.Controls.EditorButton(DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			spinEditMarginTop.Size = new Size(101, 26);
			spinEditMarginTop.StyleController = layoutControl1;
			spinEditMarginTop.TabIndex = 8;
			memoEdit2.EditValue = "Jedes Formular definiert Standardseitenränder die bei manchen Druckern nicht passen.\r\nSie können hier individuelle Seitenränder definieren. Bei Bon-Druckern ist dies i.d.R. nicht erforderlich!";
			memoEdit2.Location = new Point(12, 265);
			memoEdit2.Name = "memoEdit2";
			memoEdit2.Properties.Appearance.Font = new Font("Calibri", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			memoEdit2.Properties.Appearance.Options.UseFont = true;
			memoEdit2.Properties.ReadOnly = true;
			memoEdit2.Properties.UseReadOnlyAppearance = false;
			memoEdit2.Size = new Size(520, 87);
			memoEdit2.StyleController = layoutControl1;
			memoEdit2.TabIndex = 7;
			memoEdit1.EditValue = resources.GetString("memoEdit1.EditValue");
			memoEdit1.Location = new Point(12, 42);
			memoEdit1.Name = "memoEdit1";
			memoEdit1.Properties.Appearance.Font = new Font("Calibri", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			memoEdit1.Properties.Appearance.Options.UseFont = true;
			memoEdit1.Properties.ReadOnly = true;
			memoEdit1.Properties.UseReadOnlyAppearance = false;
			memoEdit1.Size = new Size(520, 159);
			memoEdit1.StyleController = layoutControl1;
			memoEdit1.TabIndex = 5;
			textEditHeadline.EditValue = "BAR-Beleg {period} / {number}";
			textEditHeadline.Location = new Point(169, 205);
			textEditHeadline.Name = "textEditHeadline";
			textEditHeadline.Properties.Appearance.Font = new Font("Tahoma", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			textEditHeadline.Properties.Appearance.Options.UseFont = true;
			textEditHeadline.Size = new Size(363, 26);
			textEditHeadline.StyleController = layoutControl1;
			textEditHeadline.TabIndex = 4;
			layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
			layoutControlGroup1.GroupBordersVisible = false;
			layoutControlGroup1.Items.AddRange(new BaseLayoutItem[11]
			{
				simpleLabelItem1,
				simpleLabelItem2,
				layoutControlItem1,
				layoutControlItem2,
				layoutControlItem4,
				layoutControlItem5,
				layoutControlItem6,
				layoutControlItem7,
				layoutControlItem8,
				layoutControlItem3,
				layoutControlItem9
			});
			layoutControlGroup1.Name = "Root";
			layoutControlGroup1.Size = new Size(544, 513);
			layoutControlGroup1.TextVisible = false;
			simpleLabelItem1.AllowHotTrack = false;
			simpleLabelItem1.AppearanceItemCaption.Font = new Font("Calibri", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			simpleLabelItem1.AppearanceItemCaption.Options.UseFont = true;
			simpleLabelItem1.Location = new Point(0, 0);
			simpleLabelItem1.Name = "simpleLabelItem1";
			simpleLabelItem1.Size = new Size(524, 30);
			simpleLabelItem1.Text = "Bon-Überschriften";
			simpleLabelItem1.TextSize = new Size(154, 26);
			simpleLabelItem2.AllowHotTrack = false;
			simpleLabelItem2.AppearanceItemCaption.Font = new Font("Calibri", 15.75f, FontStyle.Regular, GraphicsUnit.Point, 0);
			simpleLabelItem2.AppearanceItemCaption.Options.UseFont = true;
			simpleLabelItem2.Location = new Point(0, 223);
			simpleLabelItem2.Name = "simpleLabelItem2";
			simpleLabelItem2.Size = new Size(524, 30);
			simpleLabelItem2.Text = "Seitenränder";
			simpleLabelItem2.TextSize = new Size(154, 26);
			layoutControlItem1.AppearanceItemCaption.Font = new Font("Calibri", 12f);
			layoutControlItem1.AppearanceItemCaption.Options.UseFont = true;
			layoutControlItem1.Control = textEditHeadline;
			layoutControlItem1.Location = new Point(0, 193);
			layoutControlItem1.Name = "layoutControlItem1";
			layoutControlItem1.Size = new Size(524, 30);
			layoutControlItem1.Text = "Überschrift";
			layoutControlItem1.TextSize = new Size(154, 19);
			layoutControlItem2.Control = memoEdit1;
			layoutControlItem2.Location = new Point(0, 30);
			layoutControlItem2.Name = "layoutControlItem2";
			layoutControlItem2.Size = new Size(524, 163);
			layoutControlItem2.TextSize = new Size(0, 0);
			layoutControlItem2.TextVisible = false;
			layoutControlItem4.Control = memoEdit2;
			layoutControlItem4.Location = new Point(0, 253);
			layoutControlItem4.Name = "layoutControlItem4";
			layoutControlItem4.Size = new Size(524, 91);
			layoutControlItem4.TextSize = new Size(0, 0);
			layoutControlItem4.TextVisible = false;
			layoutControlItem5.AppearanceItemCaption.Font = new Font("Calibri", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			layoutControlItem5.AppearanceItemCaption.Options.UseFont = true;
			layoutControlItem5.Control = spinEditMarginTop;
			layoutControlItem5.Location = new Point(0, 344);
			layoutControlItem5.Name = "layoutControlItem5";
			layoutControlItem5.Size = new Size(262, 30);
			layoutControlItem5.Text = "Abstand oben";
			layoutControlItem5.TextSize = new Size(154, 19);
			layoutControlItem6.AppearanceItemCaption.Font = new Font("Calibri", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			layoutControlItem6.AppearanceItemCaption.Options.UseFont = true;
			layoutControlItem6.Control = spinEditMarginBottom;
			layoutControlItem6.Location = new Point(262, 344);
			layoutControlItem6.Name = "layoutControlItem6";
			layoutControlItem6.Size = new Size(262, 30);
			layoutControlItem6.Text = "Abstand unten:";
			layoutControlItem6.TextSize = new Size(154, 19);
			layoutControlItem7.AppearanceItemCaption.Font = new Font("Calibri", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			layoutControlItem7.AppearanceItemCaption.Options.UseFont = true;
			layoutControlItem7.Control = spinEditMarginLeft;
			layoutControlItem7.Location = new Point(0, 374);
			layoutControlItem7.Name = "layoutControlItem7";
			layoutControlItem7.Size = new Size(262, 30);
			layoutControlItem7.Text = "Abstand links";
			layoutControlItem7.TextSize = new Size(154, 19);
			layoutControlItem8.AppearanceItemCaption.Font = new Font("Calibri", 12f, FontStyle.Regular, GraphicsUnit.Point, 0);
			layoutControlItem8.AppearanceItemCaption.Options.UseFont = true;
			layoutControlItem8.Control = spinEditMarginRight;
			layoutControlItem8.Location = new Point(262, 374);
			layoutControlItem8.Name = "layoutControlItem8";
			layoutControlItem8.Size = new Size(262, 30);
			layoutControlItem8.Text = "Abstand rechts";
			layoutControlItem8.TextSize = new Size(154, 19);
			layoutControlItem3.Control = checkEditStdMargin;
			layoutControlItem3.Location = new Point(0, 404);
			layoutControlItem3.Name = "layoutControlItem3";
			layoutControlItem3.Size = new Size(524, 27);
			layoutControlItem3.TextSize = new Size(0, 0);
			layoutControlItem3.TextVisible = false;
			layoutControlItem9.Control = simpleButtonOk;
			layoutControlItem9.Location = new Point(0, 431);
			layoutControlItem9.MinSize = new Size(160, 50);
			layoutControlItem9.Name = "layoutControlItem9";
			layoutControlItem9.Size = new Size(524, 62);
			layoutControlItem9.SizeConstraintsType = SizeConstraintsType.Custom;
			layoutControlItem9.Spacing = new DevExpress.XtraLayout.Utils.Padding(50, 50, 15, 5);
			layoutControlItem9.TextSize = new Size(0, 0);
			layoutControlItem9.TextVisible = false;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			BackColor = Color.White;
			ClientSize = new Size(544, 513);
			Controls.Add(layoutControl1);
			Name = "FormSettingsDlg";
			Text = "Formulareinstellungen";
			((ISupportInitialize)layoutControl1).EndInit();
			layoutControl1.ResumeLayout(false);
			((ISupportInitialize)checkEditStdMargin.Properties).EndInit();
			((ISupportInitialize)spinEditMarginRight.Properties).EndInit();
			((ISupportInitialize)spinEditMarginLeft.Properties).EndInit();
			((ISupportInitialize)spinEditMarginBottom.Properties).EndInit();
			((ISupportInitialize)spinEditMarginTop.Properties).EndInit();
			((ISupportInitialize)memoEdit2.Properties).EndInit();
			((ISupportInitialize)memoEdit1.Properties).EndInit();
			((ISupportInitialize)textEditHeadline.Properties).EndInit();
			((ISupportInitialize)layoutControlGroup1).EndInit();
			((ISupportInitialize)simpleLabelItem1).EndInit();
			((ISupportInitialize)simpleLabelItem2).EndInit();
			((ISupportInitialize)layoutControlItem1).EndInit();
			((ISupportInitialize)layoutControlItem2).EndInit();
			((ISupportInitialize)layoutControlItem4).EndInit();
			((ISupportInitialize)layoutControlItem5).EndInit();
			((ISupportInitialize)layoutControlItem6).EndInit();
			((ISupportInitialize)layoutControlItem7).EndInit();
			((ISupportInitialize)layoutControlItem8).EndInit();
			((ISupportInitialize)layoutControlItem3).EndInit();
			((ISupportInitialize)layoutControlItem9).EndInit();
			ResumeLayout(false);
		}
	}
}
