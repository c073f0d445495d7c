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
			// This call must come first, because the loads below overwrite the designer defaults,
			// which are the headline template and margins of 0.
			InitializeComponent();
			((Control)textEditHeadline).Text = PluginManager.GetConfig("BonDruck.Überschrift");
			// Any margin key that is not set loads as 5.
			spinEditMarginBottom.Value = global::System.Convert.ToDecimal(PluginManager.GetConfigInt("BonDruck.EinzugUnten", 5));
			spinEditMarginTop.Value = global::System.Convert.ToDecimal(PluginManager.GetConfigInt("BonDruck.EinzugOben", 5));
			spinEditMarginLeft.Value = global::System.Convert.ToDecimal(PluginManager.GetConfigInt("BonDruck.EinzugLinks", 5));
			spinEditMarginRight.Value = global::System.Convert.ToDecimal(PluginManager.GetConfigInt("BonDruck.EinzugRechts", 5));
			checkEditStdMargin.Checked = PluginManager.GetConfigBool("BonDruck.FormularEinzug");
		}

		private void simpleButtonOk_Click(object sender, global::System.EventArgs e)
		{
			PluginManager.SetConfig("BonDruck.Überschrift", ((Control)textEditHeadline).Text);
			PluginManager.SetConfig("BonDruck.FormularEinzug", checkEditStdMargin.Checked);
			// Each margin is saved in its own try, so a value that fails to convert skips only
			// that key. The other margins, the headline and the flag saved above are still
			// written.
			try
			{
				// Convert.ToInt32 rounds a decimal to the nearest integer, with ties going to the
				// even one: 2.5 becomes 2, 3.5 becomes 4.
				PluginManager.SetConfig("BonDruck.EinzugLinks", global::System.Convert.ToInt32(spinEditMarginLeft.Value));
			}
			catch
			{
			}
			try
			{
				PluginManager.SetConfig("BonDruck.EinzugRechts", global::System.Convert.ToInt32(spinEditMarginRight.Value));
			}
			catch
			{
			}
			try
			{
				PluginManager.SetConfig("BonDruck.EinzugOben", global::System.Convert.ToInt32(spinEditMarginTop.Value));
			}
			catch
			{
			}
			try
			{
				PluginManager.SetConfig("BonDruck.EinzugUnten", global::System.Convert.ToInt32(spinEditMarginBottom.Value));
			}
			catch
			{
			}
			((Form)this).Close();
		}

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
			global::System.ComponentModel.ComponentResourceManager resources = new global::System.ComponentModel.ComponentResourceManager(typeof(FormSettingsDlg));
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
			((global::System.ComponentModel.ISupportInitialize)layoutControl1).BeginInit();
			((Control)(object)layoutControl1).SuspendLayout();
			((global::System.ComponentModel.ISupportInitialize)checkEditStdMargin.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)spinEditMarginRight.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)spinEditMarginLeft.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)spinEditMarginBottom.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)spinEditMarginTop.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)memoEdit2.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)memoEdit1.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)textEditHeadline.Properties).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlGroup1).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)simpleLabelItem1).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)simpleLabelItem2).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem1).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem2).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem4).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem5).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem6).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem7).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem8).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem3).BeginInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem9).BeginInit();
			((Form)this).SuspendLayout();
			((Control)layoutControl1).Controls.Add((Control)(object)simpleButtonOk);
			((Control)layoutControl1).Controls.Add((Control)(object)checkEditStdMargin);
			((Control)layoutControl1).Controls.Add((Control)(object)spinEditMarginRight);
			((Control)layoutControl1).Controls.Add((Control)(object)spinEditMarginLeft);
			((Control)layoutControl1).Controls.Add((Control)(object)spinEditMarginBottom);
			((Control)layoutControl1).Controls.Add((Control)(object)spinEditMarginTop);
			((Control)layoutControl1).Controls.Add((Control)(object)memoEdit2);
			((Control)layoutControl1).Controls.Add((Control)(object)memoEdit1);
			((Control)layoutControl1).Controls.Add((Control)(object)textEditHeadline);
			((Control)layoutControl1).Dock = global::System.Windows.Forms.DockStyle.Fill;
			((Control)layoutControl1).Location = new global::System.Drawing.Point(0, 0);
			((Control)layoutControl1).Name = "layoutControl1";
			((LayoutControl)layoutControl1).Root = layoutControlGroup1;
			((Control)layoutControl1).Size = new global::System.Drawing.Size(544, 513);
			((Control)layoutControl1).TabIndex = 0;
			((Control)layoutControl1).Text = "layoutControl1";
			simpleButtonOk.Appearance.Font = new global::System.Drawing.Font("Tahoma", 12f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			simpleButtonOk.Appearance.Options.UseFont = true;
			((Control)simpleButtonOk).Location = new global::System.Drawing.Point(62, 458);
			((Control)simpleButtonOk).MinimumSize = new global::System.Drawing.Size(0, 40);
			((Control)simpleButtonOk).Name = "simpleButtonOk";
			((Control)simpleButtonOk).Padding = new global::System.Windows.Forms.Padding(0, 5, 0, 5);
			((Control)simpleButtonOk).Size = new global::System.Drawing.Size(420, 40);
			((BaseControl)simpleButtonOk).StyleController = (IStyleController)(object)layoutControl1;
			((Control)simpleButtonOk).TabIndex = 13;
			((Control)simpleButtonOk).Text = "Weiter";
			((Control)simpleButtonOk).Click += simpleButtonOk_Click;
			((Control)(object)checkEditStdMargin).Location = new global::System.Drawing.Point(12, 416);
			((Control)checkEditStdMargin).Name = "checkEditStdMargin";
			checkEditStdMargin.Properties.Appearance.Font = new global::System.Drawing.Font("Calibri", 12f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			checkEditStdMargin.Properties.Appearance.Options.UseFont = true;
			((BaseRepositoryItemCheckEdit)checkEditStdMargin.Properties).Caption = "Ich möchte den Abstand wie im Formular definiert verweden.";
			((Control)checkEditStdMargin).Size = new global::System.Drawing.Size(520, 23);
			((BaseControl)(object)checkEditStdMargin).StyleController = (IStyleController)(object)layoutControl1;
			((Control)checkEditStdMargin).TabIndex = 12;
			((BaseEdit)spinEditMarginRight).EditValue = new decimal(new int[4]);
			((Control)spinEditMarginRight).Location = new global::System.Drawing.Point(431, 386);
			((Control)spinEditMarginRight).Name = "spinEditMarginRight";
			spinEditMarginRight.Properties.Appearance.Font = new global::System.Drawing.Font("Tahoma", 12f);
			spinEditMarginRight.Properties.Appearance.Options.UseFont = true;
			((RepositoryItemButtonEdit)spinEditMarginRight.Properties).Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new global::DevExpress.XtraEditors.Controls.EditorButton(global::DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			((Control)spinEditMarginRight).Size = new global::System.Drawing.Size(101, 26);
			((BaseControl)(object)spinEditMarginRight).StyleController = (IStyleController)(object)layoutControl1;
			((Control)spinEditMarginRight).TabIndex = 11;
			((BaseEdit)spinEditMarginLeft).EditValue = new decimal(new int[4]);
			((Control)spinEditMarginLeft).Location = new global::System.Drawing.Point(169, 386);
			((Control)spinEditMarginLeft).Name = "spinEditMarginLeft";
			spinEditMarginLeft.Properties.Appearance.Font = new global::System.Drawing.Font("Tahoma", 12f);
			spinEditMarginLeft.Properties.Appearance.Options.UseFont = true;
			((RepositoryItemButtonEdit)spinEditMarginLeft.Properties).Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new global::DevExpress.XtraEditors.Controls.EditorButton(global::DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			((Control)spinEditMarginLeft).Size = new global::System.Drawing.Size(101, 26);
			((BaseControl)(object)spinEditMarginLeft).StyleController = (IStyleController)(object)layoutControl1;
			((Control)spinEditMarginLeft).TabIndex = 10;
			((BaseEdit)spinEditMarginBottom).EditValue = new decimal(new int[4]);
			((Control)spinEditMarginBottom).Location = new global::System.Drawing.Point(431, 356);
			((Control)spinEditMarginBottom).Name = "spinEditMarginBottom";
			spinEditMarginBottom.Properties.Appearance.Font = new global::System.Drawing.Font("Tahoma", 12f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			spinEditMarginBottom.Properties.Appearance.Options.UseFont = true;
			((RepositoryItemButtonEdit)spinEditMarginBottom.Properties).Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new global::DevExpress.XtraEditors.Controls.EditorButton(global::DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			((Control)spinEditMarginBottom).Size = new global::System.Drawing.Size(101, 26);
			((BaseControl)(object)spinEditMarginBottom).StyleController = (IStyleController)(object)layoutControl1;
			((Control)spinEditMarginBottom).TabIndex = 9;
			((BaseEdit)spinEditMarginTop).EditValue = new decimal(new int[4]);
			((Control)spinEditMarginTop).Location = new global::System.Drawing.Point(169, 356);
			((Control)spinEditMarginTop).Name = "spinEditMarginTop";
			spinEditMarginTop.Properties.Appearance.Font = new global::System.Drawing.Font("Tahoma", 12f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			spinEditMarginTop.Properties.Appearance.Options.UseFont = true;
			((RepositoryItemButtonEdit)spinEditMarginTop.Properties).Buttons.AddRange(new global::DevExpress.XtraEditors.Controls.EditorButton[1]
			{
				new global::DevExpress.XtraEditors.Controls.EditorButton(global::DevExpress.XtraEditors.Controls.ButtonPredefines.Combo)
			});
			((Control)spinEditMarginTop).Size = new global::System.Drawing.Size(101, 26);
			((BaseControl)(object)spinEditMarginTop).StyleController = (IStyleController)(object)layoutControl1;
			((Control)spinEditMarginTop).TabIndex = 8;
			((BaseEdit)memoEdit2).EditValue = "Jedes Formular definiert Standardseitenränder die bei manchen Druckern nicht passen.\r\nSie können hier individuelle Seitenränder definieren. Bei Bon-Druckern ist dies i.d.R. nicht erforderlich!";
			((Control)memoEdit2).Location = new global::System.Drawing.Point(12, 265);
			((Control)memoEdit2).Name = "memoEdit2";
			memoEdit2.Properties.Appearance.Font = new global::System.Drawing.Font("Calibri", 12f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			memoEdit2.Properties.Appearance.Options.UseFont = true;
			memoEdit2.Properties.ReadOnly = true;
			((RepositoryItemTextEdit)memoEdit2.Properties).UseReadOnlyAppearance = false;
			((Control)memoEdit2).Size = new global::System.Drawing.Size(520, 87);
			((BaseControl)(object)memoEdit2).StyleController = (IStyleController)(object)layoutControl1;
			((Control)memoEdit2).TabIndex = 7;
			((BaseEdit)memoEdit1).EditValue = resources.GetString("memoEdit1.EditValue");
			((Control)memoEdit1).Location = new global::System.Drawing.Point(12, 42);
			((Control)memoEdit1).Name = "memoEdit1";
			memoEdit1.Properties.Appearance.Font = new global::System.Drawing.Font("Calibri", 12f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			memoEdit1.Properties.Appearance.Options.UseFont = true;
			memoEdit1.Properties.ReadOnly = true;
			((RepositoryItemTextEdit)memoEdit1.Properties).UseReadOnlyAppearance = false;
			((Control)memoEdit1).Size = new global::System.Drawing.Size(520, 159);
			((BaseControl)(object)memoEdit1).StyleController = (IStyleController)(object)layoutControl1;
			((Control)memoEdit1).TabIndex = 5;
			((BaseEdit)textEditHeadline).EditValue = "BAR-Beleg {period} / {number}";
			((Control)textEditHeadline).Location = new global::System.Drawing.Point(169, 205);
			((Control)textEditHeadline).Name = "textEditHeadline";
			textEditHeadline.Properties.Appearance.Font = new global::System.Drawing.Font("Tahoma", 12f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			textEditHeadline.Properties.Appearance.Options.UseFont = true;
			((Control)textEditHeadline).Size = new global::System.Drawing.Size(363, 26);
			((BaseControl)(object)textEditHeadline).StyleController = (IStyleController)(object)layoutControl1;
			((Control)textEditHeadline).TabIndex = 4;
			((LayoutGroup)layoutControlGroup1).EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.True;
			((LayoutGroup)layoutControlGroup1).GroupBordersVisible = false;
			layoutControlGroup1.Items.AddRange(new BaseLayoutItem[11]
			{
				(BaseLayoutItem)simpleLabelItem1,
				(BaseLayoutItem)simpleLabelItem2,
				(BaseLayoutItem)layoutControlItem1,
				(BaseLayoutItem)layoutControlItem2,
				(BaseLayoutItem)layoutControlItem4,
				(BaseLayoutItem)layoutControlItem5,
				(BaseLayoutItem)layoutControlItem6,
				(BaseLayoutItem)layoutControlItem7,
				(BaseLayoutItem)layoutControlItem8,
				(BaseLayoutItem)layoutControlItem3,
				(BaseLayoutItem)layoutControlItem9
			});
			((BaseLayoutItem)layoutControlGroup1).Name = "Root";
			((BaseLayoutItem)layoutControlGroup1).Size = new global::System.Drawing.Size(544, 513);
			((BaseLayoutItem)layoutControlGroup1).TextVisible = false;
			((LayoutControlItem)simpleLabelItem1).AllowHotTrack = false;
			((BaseLayoutItem)simpleLabelItem1).AppearanceItemCaption.Font = new global::System.Drawing.Font("Calibri", 15.75f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			((BaseLayoutItem)simpleLabelItem1).AppearanceItemCaption.Options.UseFont = true;
			((BaseLayoutItem)simpleLabelItem1).Location = new global::System.Drawing.Point(0, 0);
			((BaseLayoutItem)simpleLabelItem1).Name = "simpleLabelItem1";
			((BaseLayoutItem)simpleLabelItem1).Size = new global::System.Drawing.Size(524, 30);
			((BaseLayoutItem)simpleLabelItem1).Text = "Bon-Überschriften";
			((BaseLayoutItem)simpleLabelItem1).TextSize = new global::System.Drawing.Size(154, 26);
			((LayoutControlItem)simpleLabelItem2).AllowHotTrack = false;
			((BaseLayoutItem)simpleLabelItem2).AppearanceItemCaption.Font = new global::System.Drawing.Font("Calibri", 15.75f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			((BaseLayoutItem)simpleLabelItem2).AppearanceItemCaption.Options.UseFont = true;
			((BaseLayoutItem)simpleLabelItem2).Location = new global::System.Drawing.Point(0, 223);
			((BaseLayoutItem)simpleLabelItem2).Name = "simpleLabelItem2";
			((BaseLayoutItem)simpleLabelItem2).Size = new global::System.Drawing.Size(524, 30);
			((BaseLayoutItem)simpleLabelItem2).Text = "Seitenränder";
			((BaseLayoutItem)simpleLabelItem2).TextSize = new global::System.Drawing.Size(154, 26);
			((BaseLayoutItem)layoutControlItem1).AppearanceItemCaption.Font = new global::System.Drawing.Font("Calibri", 12f);
			((BaseLayoutItem)layoutControlItem1).AppearanceItemCaption.Options.UseFont = true;
			((LayoutControlItem)layoutControlItem1).Control = (Control)(object)textEditHeadline;
			((BaseLayoutItem)layoutControlItem1).Location = new global::System.Drawing.Point(0, 193);
			((BaseLayoutItem)layoutControlItem1).Name = "layoutControlItem1";
			((BaseLayoutItem)layoutControlItem1).Size = new global::System.Drawing.Size(524, 30);
			((BaseLayoutItem)layoutControlItem1).Text = "Überschrift";
			((BaseLayoutItem)layoutControlItem1).TextSize = new global::System.Drawing.Size(154, 19);
			((LayoutControlItem)layoutControlItem2).Control = (Control)(object)memoEdit1;
			((BaseLayoutItem)layoutControlItem2).Location = new global::System.Drawing.Point(0, 30);
			((BaseLayoutItem)layoutControlItem2).Name = "layoutControlItem2";
			((BaseLayoutItem)layoutControlItem2).Size = new global::System.Drawing.Size(524, 163);
			((BaseLayoutItem)layoutControlItem2).TextSize = new global::System.Drawing.Size(0, 0);
			((BaseLayoutItem)layoutControlItem2).TextVisible = false;
			((LayoutControlItem)layoutControlItem4).Control = (Control)(object)memoEdit2;
			((BaseLayoutItem)layoutControlItem4).Location = new global::System.Drawing.Point(0, 253);
			((BaseLayoutItem)layoutControlItem4).Name = "layoutControlItem4";
			((BaseLayoutItem)layoutControlItem4).Size = new global::System.Drawing.Size(524, 91);
			((BaseLayoutItem)layoutControlItem4).TextSize = new global::System.Drawing.Size(0, 0);
			((BaseLayoutItem)layoutControlItem4).TextVisible = false;
			((BaseLayoutItem)layoutControlItem5).AppearanceItemCaption.Font = new global::System.Drawing.Font("Calibri", 12f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			((BaseLayoutItem)layoutControlItem5).AppearanceItemCaption.Options.UseFont = true;
			((LayoutControlItem)layoutControlItem5).Control = (Control)(object)spinEditMarginTop;
			((BaseLayoutItem)layoutControlItem5).Location = new global::System.Drawing.Point(0, 344);
			((BaseLayoutItem)layoutControlItem5).Name = "layoutControlItem5";
			((BaseLayoutItem)layoutControlItem5).Size = new global::System.Drawing.Size(262, 30);
			((BaseLayoutItem)layoutControlItem5).Text = "Abstand oben";
			((BaseLayoutItem)layoutControlItem5).TextSize = new global::System.Drawing.Size(154, 19);
			((BaseLayoutItem)layoutControlItem6).AppearanceItemCaption.Font = new global::System.Drawing.Font("Calibri", 12f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			((BaseLayoutItem)layoutControlItem6).AppearanceItemCaption.Options.UseFont = true;
			((LayoutControlItem)layoutControlItem6).Control = (Control)(object)spinEditMarginBottom;
			((BaseLayoutItem)layoutControlItem6).Location = new global::System.Drawing.Point(262, 344);
			((BaseLayoutItem)layoutControlItem6).Name = "layoutControlItem6";
			((BaseLayoutItem)layoutControlItem6).Size = new global::System.Drawing.Size(262, 30);
			((BaseLayoutItem)layoutControlItem6).Text = "Abstand unten:";
			((BaseLayoutItem)layoutControlItem6).TextSize = new global::System.Drawing.Size(154, 19);
			((BaseLayoutItem)layoutControlItem7).AppearanceItemCaption.Font = new global::System.Drawing.Font("Calibri", 12f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			((BaseLayoutItem)layoutControlItem7).AppearanceItemCaption.Options.UseFont = true;
			((LayoutControlItem)layoutControlItem7).Control = (Control)(object)spinEditMarginLeft;
			((BaseLayoutItem)layoutControlItem7).Location = new global::System.Drawing.Point(0, 374);
			((BaseLayoutItem)layoutControlItem7).Name = "layoutControlItem7";
			((BaseLayoutItem)layoutControlItem7).Size = new global::System.Drawing.Size(262, 30);
			((BaseLayoutItem)layoutControlItem7).Text = "Abstand links";
			((BaseLayoutItem)layoutControlItem7).TextSize = new global::System.Drawing.Size(154, 19);
			((BaseLayoutItem)layoutControlItem8).AppearanceItemCaption.Font = new global::System.Drawing.Font("Calibri", 12f, global::System.Drawing.FontStyle.Regular, global::System.Drawing.GraphicsUnit.Point, (byte)0);
			((BaseLayoutItem)layoutControlItem8).AppearanceItemCaption.Options.UseFont = true;
			((LayoutControlItem)layoutControlItem8).Control = (Control)(object)spinEditMarginRight;
			((BaseLayoutItem)layoutControlItem8).Location = new global::System.Drawing.Point(262, 374);
			((BaseLayoutItem)layoutControlItem8).Name = "layoutControlItem8";
			((BaseLayoutItem)layoutControlItem8).Size = new global::System.Drawing.Size(262, 30);
			((BaseLayoutItem)layoutControlItem8).Text = "Abstand rechts";
			((BaseLayoutItem)layoutControlItem8).TextSize = new global::System.Drawing.Size(154, 19);
			((LayoutControlItem)layoutControlItem3).Control = (Control)(object)checkEditStdMargin;
			((BaseLayoutItem)layoutControlItem3).Location = new global::System.Drawing.Point(0, 404);
			((BaseLayoutItem)layoutControlItem3).Name = "layoutControlItem3";
			((BaseLayoutItem)layoutControlItem3).Size = new global::System.Drawing.Size(524, 27);
			((BaseLayoutItem)layoutControlItem3).TextSize = new global::System.Drawing.Size(0, 0);
			((BaseLayoutItem)layoutControlItem3).TextVisible = false;
			((LayoutControlItem)layoutControlItem9).Control = (Control)(object)simpleButtonOk;
			((BaseLayoutItem)layoutControlItem9).Location = new global::System.Drawing.Point(0, 431);
			((BaseLayoutItem)layoutControlItem9).MinSize = new global::System.Drawing.Size(160, 50);
			((BaseLayoutItem)layoutControlItem9).Name = "layoutControlItem9";
			((BaseLayoutItem)layoutControlItem9).Size = new global::System.Drawing.Size(524, 62);
			layoutControlItem9.SizeConstraintsType = SizeConstraintsType.Custom;
			((BaseLayoutItem)layoutControlItem9).Spacing = new global::DevExpress.XtraLayout.Utils.Padding(50, 50, 15, 5);
			((BaseLayoutItem)layoutControlItem9).TextSize = new global::System.Drawing.Size(0, 0);
			((BaseLayoutItem)layoutControlItem9).TextVisible = false;
			((Form)this).AutoScaleDimensions = new global::System.Drawing.SizeF(6f, 13f);
			((Form)this).AutoScaleMode = global::System.Windows.Forms.AutoScaleMode.Font;
			((Control)this).BackColor = global::System.Drawing.Color.White;
			((Form)this).ClientSize = new global::System.Drawing.Size(544, 513);
			((Control)this).Controls.Add((Control)(object)layoutControl1);
			((Form)this).Name = "FormSettingsDlg";
			((Form)this).Text = "Formulareinstellungen";
			((global::System.ComponentModel.ISupportInitialize)layoutControl1).EndInit();
			((Control)(object)layoutControl1).ResumeLayout(false);
			((global::System.ComponentModel.ISupportInitialize)checkEditStdMargin.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)spinEditMarginRight.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)spinEditMarginLeft.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)spinEditMarginBottom.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)spinEditMarginTop.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)memoEdit2.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)memoEdit1.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)textEditHeadline.Properties).EndInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlGroup1).EndInit();
			((global::System.ComponentModel.ISupportInitialize)simpleLabelItem1).EndInit();
			((global::System.ComponentModel.ISupportInitialize)simpleLabelItem2).EndInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem1).EndInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem2).EndInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem4).EndInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem5).EndInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem6).EndInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem7).EndInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem8).EndInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem3).EndInit();
			((global::System.ComponentModel.ISupportInitialize)layoutControlItem9).EndInit();
			((Form)this).ResumeLayout(false);
		}
	}
}
