namespace QuavaVik
{
    partial class MainDlg
    {
        /// <summary>
        ///  Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        ///  Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        ///  Required method for Designer support - do not modify
        ///  the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainDlg));
            layoutControl1 = new DevExpress.XtraLayout.LayoutControl();
            checkEdit2 = new DevExpress.XtraEditors.CheckEdit();
            checkEdit1 = new DevExpress.XtraEditors.CheckEdit();
            label1 = new Label();
            pictureBox3 = new PictureBox();
            checkButtonA4Drucker = new DevExpress.XtraEditors.CheckButton();
            checkButton80mmBon = new DevExpress.XtraEditors.CheckButton();
            memoEdit3 = new DevExpress.XtraEditors.MemoEdit();
            pictureBox2 = new PictureBox();
            memoEdit2 = new DevExpress.XtraEditors.MemoEdit();
            pictureBox1 = new PictureBox();
            layoutControlGroup1 = new DevExpress.XtraLayout.LayoutControlGroup();
            simpleLabelItem1 = new DevExpress.XtraLayout.SimpleLabelItem();
            simpleLabelItem3 = new DevExpress.XtraLayout.SimpleLabelItem();
            layoutControlGroup3 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem1 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlGroup4 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem4 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem3 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlGroup5 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem2 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem5 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem6 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlGroup6 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem10 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlItem7 = new DevExpress.XtraLayout.LayoutControlItem();
            simpleLabelItem2 = new DevExpress.XtraLayout.SimpleLabelItem();
            layoutControlItem11 = new DevExpress.XtraLayout.LayoutControlItem();
            layoutControlGroup7 = new DevExpress.XtraLayout.LayoutControlGroup();
            layoutControlItem9 = new DevExpress.XtraLayout.LayoutControlItem();
            simpleLabelItem5 = new DevExpress.XtraLayout.SimpleLabelItem();
            ((System.ComponentModel.ISupportInitialize)layoutControl1).BeginInit();
            layoutControl1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)checkEdit2.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)checkEdit1.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)memoEdit3.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)memoEdit2.Properties).BeginInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)simpleLabelItem1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)simpleLabelItem3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem4).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem5).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem6).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup6).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem10).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem7).BeginInit();
            ((System.ComponentModel.ISupportInitialize)simpleLabelItem2).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem11).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup7).BeginInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem9).BeginInit();
            ((System.ComponentModel.ISupportInitialize)simpleLabelItem5).BeginInit();
            SuspendLayout();
            // 
            // layoutControl1
            // 
            layoutControl1.Controls.Add(checkEdit2);
            layoutControl1.Controls.Add(checkEdit1);
            layoutControl1.Controls.Add(label1);
            layoutControl1.Controls.Add(pictureBox3);
            layoutControl1.Controls.Add(checkButtonA4Drucker);
            layoutControl1.Controls.Add(checkButton80mmBon);
            layoutControl1.Controls.Add(memoEdit3);
            layoutControl1.Controls.Add(pictureBox2);
            layoutControl1.Controls.Add(memoEdit2);
            layoutControl1.Controls.Add(pictureBox1);
            layoutControl1.Dock = DockStyle.Fill;
            layoutControl1.Location = new Point(0, 0);
            layoutControl1.Name = "layoutControl1";
            layoutControl1.OptionsCustomizationForm.DesignTimeCustomizationFormPositionAndSize = new Rectangle(811, 611, 636, 350);
            layoutControl1.Root = layoutControlGroup1;
            layoutControl1.Size = new Size(749, 564);
            layoutControl1.TabIndex = 0;
            layoutControl1.Text = "layoutControl1";
            // 
            // checkEdit2
            // 
            checkEdit2.Location = new Point(12, 823);
            checkEdit2.Name = "checkEdit2";
            checkEdit2.Properties.Appearance.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkEdit2.Properties.Appearance.Options.UseFont = true;
            checkEdit2.Properties.Caption = "Kundenstammdaten anzeigen";
            checkEdit2.Size = new Size(448, 23);
            checkEdit2.StyleController = layoutControl1;
            checkEdit2.TabIndex = 18;
            // 
            // checkEdit1
            // 
            checkEdit1.Location = new Point(12, 796);
            checkEdit1.Name = "checkEdit1";
            checkEdit1.Properties.Appearance.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkEdit1.Properties.Appearance.Options.UseFont = true;
            checkEdit1.Properties.Caption = "Artikelstammdaten anzeigen";
            checkEdit1.Size = new Size(448, 23);
            checkEdit1.StyleController = layoutControl1;
            checkEdit1.TabIndex = 16;
            // 
            // label1
            // 
            label1.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            label1.Location = new Point(12, 590);
            label1.Name = "label1";
            label1.Size = new Size(448, 146);
            label1.TabIndex = 15;
            label1.Text = "MeinBetrieb Cash können Sie bei jedem Programmstart individuell auf Ihre Bedürfnisse abstimmen. Legen Sie hier fest, was beim Programmstart angezeigt werden soll:";
            // 
            // pictureBox3
            // 
            pictureBox3.Image = Properties.Resources.autostart_program_256;
            pictureBox3.Location = new Point(464, 590);
            pictureBox3.MinimumSize = new Size(256, 256);
            pictureBox3.Name = "pictureBox3";
            pictureBox3.Size = new Size(256, 256);
            pictureBox3.TabIndex = 14;
            pictureBox3.TabStop = false;
            // 
            // checkButtonA4Drucker
            // 
            checkButtonA4Drucker.Appearance.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkButtonA4Drucker.Appearance.Options.UseFont = true;
            checkButtonA4Drucker.Location = new Point(366, 517);
            checkButtonA4Drucker.MinimumSize = new Size(0, 40);
            checkButtonA4Drucker.Name = "checkButtonA4Drucker";
            checkButtonA4Drucker.Size = new Size(354, 40);
            checkButtonA4Drucker.StyleController = layoutControl1;
            checkButtonA4Drucker.TabIndex = 13;
            checkButtonA4Drucker.Text = "Gewöhnlichen A4 Drucker aktivieren";
            checkButtonA4Drucker.CheckedChanged += checkButtonA4Drucker_CheckedChanged;
            // 
            // checkButton80mmBon
            // 
            checkButton80mmBon.Appearance.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            checkButton80mmBon.Appearance.Options.UseFont = true;
            checkButton80mmBon.Location = new Point(366, 257);
            checkButton80mmBon.MinimumSize = new Size(0, 40);
            checkButton80mmBon.Name = "checkButton80mmBon";
            checkButton80mmBon.Size = new Size(354, 40);
            checkButton80mmBon.StyleController = layoutControl1;
            checkButton80mmBon.TabIndex = 12;
            checkButton80mmBon.Text = "80mm Bondrucker aktivieren";
            checkButton80mmBon.CheckedChanged += checkButton80mmBon_CheckedChanged;
            // 
            // memoEdit3
            // 
            memoEdit3.EditValue = resources.GetString("memoEdit3.EditValue");
            memoEdit3.Location = new Point(366, 301);
            memoEdit3.Name = "memoEdit3";
            memoEdit3.Properties.Appearance.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            memoEdit3.Properties.Appearance.Options.UseFont = true;
            memoEdit3.Properties.ShowNullValuePromptWhenFocused = true;
            memoEdit3.Size = new Size(354, 212);
            memoEdit3.StyleController = layoutControl1;
            memoEdit3.TabIndex = 11;
            // 
            // pictureBox2
            // 
            pictureBox2.Image = Properties.Resources.printer_256;
            pictureBox2.Location = new Point(12, 301);
            pictureBox2.MinimumSize = new Size(256, 256);
            pictureBox2.Name = "pictureBox2";
            pictureBox2.Size = new Size(350, 256);
            pictureBox2.TabIndex = 10;
            pictureBox2.TabStop = false;
            // 
            // memoEdit2
            // 
            memoEdit2.EditValue = "Sie verfügen über einen 80mm Bondrucker z.B. von Epson oder ähnliche?\r\n\r\nIn diesem Fall können Sie das Standardformular verwenden.\r\n\r\nDrücken Sie nun auf \"80mm Bondrucker aktivieren\":";
            memoEdit2.Location = new Point(366, 41);
            memoEdit2.Name = "memoEdit2";
            memoEdit2.Properties.Appearance.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            memoEdit2.Properties.Appearance.Options.UseFont = true;
            memoEdit2.Properties.ReadOnly = true;
            memoEdit2.Properties.ScrollBars = ScrollBars.None;
            memoEdit2.Properties.UseReadOnlyAppearance = false;
            memoEdit2.Size = new Size(354, 212);
            memoEdit2.StyleController = layoutControl1;
            memoEdit2.TabIndex = 9;
            // 
            // pictureBox1
            // 
            pictureBox1.Image = Properties.Resources.calculator_256;
            pictureBox1.Location = new Point(12, 41);
            pictureBox1.MinimumSize = new Size(256, 256);
            pictureBox1.Name = "pictureBox1";
            pictureBox1.Size = new Size(350, 256);
            pictureBox1.TabIndex = 8;
            pictureBox1.TabStop = false;
            // 
            // layoutControlGroup1
            // 
            layoutControlGroup1.AllowDrawBackground = false;
            layoutControlGroup1.CaptionImageOptions.AllowGlyphSkinning = DevExpress.Utils.DefaultBoolean.True;
            layoutControlGroup1.EnableIndentsWithoutBorders = DevExpress.Utils.DefaultBoolean.False;
            layoutControlGroup1.GroupBordersVisible = false;
            layoutControlGroup1.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { simpleLabelItem1, simpleLabelItem3, layoutControlGroup3, layoutControlGroup4, layoutControlGroup5, layoutControlItem5, layoutControlItem6, layoutControlGroup6, layoutControlGroup7, simpleLabelItem5 });
            layoutControlGroup1.Name = "Root";
            layoutControlGroup1.Size = new Size(732, 887);
            layoutControlGroup1.TextVisible = false;
            // 
            // simpleLabelItem1
            // 
            simpleLabelItem1.AllowHotTrack = false;
            simpleLabelItem1.AppearanceItemCaption.BackColor = Color.FromArgb(255, 255, 192);
            simpleLabelItem1.AppearanceItemCaption.Font = new Font("Tahoma", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            simpleLabelItem1.AppearanceItemCaption.ForeColor = Color.Black;
            simpleLabelItem1.AppearanceItemCaption.Options.UseBackColor = true;
            simpleLabelItem1.AppearanceItemCaption.Options.UseFont = true;
            simpleLabelItem1.AppearanceItemCaption.Options.UseForeColor = true;
            simpleLabelItem1.Location = new Point(0, 0);
            simpleLabelItem1.Name = "simpleLabelItem1";
            simpleLabelItem1.Size = new Size(712, 29);
            simpleLabelItem1.Text = "1. Bon-Druck";
            simpleLabelItem1.TextSize = new Size(188, 25);
            // 
            // simpleLabelItem3
            // 
            simpleLabelItem3.AllowHotTrack = false;
            simpleLabelItem3.AppearanceItemCaption.BackColor = Color.FromArgb(255, 255, 192);
            simpleLabelItem3.AppearanceItemCaption.Font = new Font("Tahoma", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            simpleLabelItem3.AppearanceItemCaption.Options.UseBackColor = true;
            simpleLabelItem3.AppearanceItemCaption.Options.UseFont = true;
            simpleLabelItem3.Location = new Point(0, 549);
            simpleLabelItem3.Name = "simpleLabelItem3";
            simpleLabelItem3.Size = new Size(712, 29);
            simpleLabelItem3.Text = "2. Programmstart";
            simpleLabelItem3.TextSize = new Size(188, 25);
            // 
            // layoutControlGroup3
            // 
            layoutControlGroup3.CustomizationFormText = "layoutControlGroup2";
            layoutControlGroup3.GroupBordersVisible = false;
            layoutControlGroup3.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem1 });
            layoutControlGroup3.Location = new Point(0, 29);
            layoutControlGroup3.Name = "layoutControlGroup3";
            layoutControlGroup3.Size = new Size(354, 260);
            layoutControlGroup3.Text = "layoutControlGroup2";
            // 
            // layoutControlItem1
            // 
            layoutControlItem1.Control = pictureBox1;
            layoutControlItem1.Location = new Point(0, 0);
            layoutControlItem1.Name = "layoutControlItem1";
            layoutControlItem1.Size = new Size(354, 260);
            layoutControlItem1.TextSize = new Size(0, 0);
            layoutControlItem1.TextVisible = false;
            // 
            // layoutControlGroup4
            // 
            layoutControlGroup4.CustomizationFormText = "layoutControlGroup3";
            layoutControlGroup4.GroupBordersVisible = false;
            layoutControlGroup4.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem4, layoutControlItem3 });
            layoutControlGroup4.Location = new Point(354, 29);
            layoutControlGroup4.Name = "layoutControlGroup4";
            layoutControlGroup4.Size = new Size(358, 260);
            layoutControlGroup4.Text = "layoutControlGroup3";
            // 
            // layoutControlItem4
            // 
            layoutControlItem4.Control = memoEdit2;
            layoutControlItem4.Location = new Point(0, 0);
            layoutControlItem4.Name = "layoutControlItem4";
            layoutControlItem4.Size = new Size(358, 216);
            layoutControlItem4.TextSize = new Size(0, 0);
            layoutControlItem4.TextVisible = false;
            // 
            // layoutControlItem3
            // 
            layoutControlItem3.Control = checkButton80mmBon;
            layoutControlItem3.Location = new Point(0, 216);
            layoutControlItem3.Name = "layoutControlItem3";
            layoutControlItem3.Size = new Size(358, 44);
            layoutControlItem3.TextSize = new Size(0, 0);
            layoutControlItem3.TextVisible = false;
            // 
            // layoutControlGroup5
            // 
            layoutControlGroup5.CustomizationFormText = "layoutControlGroup2";
            layoutControlGroup5.GroupBordersVisible = false;
            layoutControlGroup5.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem2 });
            layoutControlGroup5.Location = new Point(0, 289);
            layoutControlGroup5.Name = "layoutControlGroup5";
            layoutControlGroup5.Size = new Size(354, 260);
            layoutControlGroup5.Text = "layoutControlGroup2";
            // 
            // layoutControlItem2
            // 
            layoutControlItem2.Control = pictureBox2;
            layoutControlItem2.Location = new Point(0, 0);
            layoutControlItem2.Name = "layoutControlItem2";
            layoutControlItem2.Size = new Size(354, 260);
            layoutControlItem2.TextSize = new Size(0, 0);
            layoutControlItem2.TextVisible = false;
            // 
            // layoutControlItem5
            // 
            layoutControlItem5.Control = memoEdit3;
            layoutControlItem5.Location = new Point(354, 289);
            layoutControlItem5.Name = "layoutControlItem5";
            layoutControlItem5.Size = new Size(358, 216);
            layoutControlItem5.TextSize = new Size(0, 0);
            layoutControlItem5.TextVisible = false;
            // 
            // layoutControlItem6
            // 
            layoutControlItem6.Control = checkButtonA4Drucker;
            layoutControlItem6.Location = new Point(354, 505);
            layoutControlItem6.Name = "layoutControlItem6";
            layoutControlItem6.Size = new Size(358, 44);
            layoutControlItem6.TextSize = new Size(0, 0);
            layoutControlItem6.TextVisible = false;
            // 
            // layoutControlGroup6
            // 
            layoutControlGroup6.CustomizationFormText = "layoutControlGroup2";
            layoutControlGroup6.GroupBordersVisible = false;
            layoutControlGroup6.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem10, layoutControlItem7, simpleLabelItem2, layoutControlItem11 });
            layoutControlGroup6.Location = new Point(0, 578);
            layoutControlGroup6.Name = "layoutControlGroup6";
            layoutControlGroup6.Size = new Size(452, 260);
            layoutControlGroup6.Text = "layoutControlGroup2";
            // 
            // layoutControlItem10
            // 
            layoutControlItem10.Control = label1;
            layoutControlItem10.Location = new Point(0, 0);
            layoutControlItem10.Name = "layoutControlItem10";
            layoutControlItem10.Size = new Size(452, 150);
            layoutControlItem10.TextSize = new Size(0, 0);
            layoutControlItem10.TextVisible = false;
            // 
            // layoutControlItem7
            // 
            layoutControlItem7.Control = checkEdit1;
            layoutControlItem7.Location = new Point(0, 206);
            layoutControlItem7.Name = "layoutControlItem7";
            layoutControlItem7.Size = new Size(452, 27);
            layoutControlItem7.Text = "Artikelstammdaten anzeigen";
            layoutControlItem7.TextLocation = DevExpress.Utils.Locations.Right;
            layoutControlItem7.TextSize = new Size(0, 0);
            layoutControlItem7.TextVisible = false;
            // 
            // simpleLabelItem2
            // 
            simpleLabelItem2.AllowHotTrack = false;
            simpleLabelItem2.AppearanceItemCaption.Font = new Font("Calibri", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            simpleLabelItem2.AppearanceItemCaption.Options.UseFont = true;
            simpleLabelItem2.AppearanceItemCaption.Options.UseTextOptions = true;
            simpleLabelItem2.AppearanceItemCaption.TextOptions.WordWrap = DevExpress.Utils.WordWrap.Wrap;
            simpleLabelItem2.Location = new Point(0, 150);
            simpleLabelItem2.MinSize = new Size(404, 23);
            simpleLabelItem2.Name = "simpleLabelItem2";
            simpleLabelItem2.Size = new Size(452, 56);
            simpleLabelItem2.SizeConstraintsType = DevExpress.XtraLayout.SizeConstraintsType.Custom;
            simpleLabelItem2.Text = "Sie suchen oft in Ihren Artikelstammdaten oder verwenden oft die Kundenstammdaten? Lassen Sie diese gleich bei Programmstart anzeigen.";
            simpleLabelItem2.TextAlignMode = DevExpress.XtraLayout.TextAlignModeItem.UseParentOptions;
            simpleLabelItem2.TextSize = new Size(400, 19);
            // 
            // layoutControlItem11
            // 
            layoutControlItem11.Control = checkEdit2;
            layoutControlItem11.Location = new Point(0, 233);
            layoutControlItem11.Name = "layoutControlItem11";
            layoutControlItem11.Size = new Size(452, 27);
            layoutControlItem11.TextSize = new Size(0, 0);
            layoutControlItem11.TextVisible = false;
            // 
            // layoutControlGroup7
            // 
            layoutControlGroup7.CustomizationFormText = "layoutControlGroup3";
            layoutControlGroup7.GroupBordersVisible = false;
            layoutControlGroup7.Items.AddRange(new DevExpress.XtraLayout.BaseLayoutItem[] { layoutControlItem9 });
            layoutControlGroup7.Location = new Point(452, 578);
            layoutControlGroup7.Name = "layoutControlGroup7";
            layoutControlGroup7.Size = new Size(260, 260);
            layoutControlGroup7.Text = "layoutControlGroup3";
            // 
            // layoutControlItem9
            // 
            layoutControlItem9.Control = pictureBox3;
            layoutControlItem9.Location = new Point(0, 0);
            layoutControlItem9.Name = "layoutControlItem9";
            layoutControlItem9.Size = new Size(260, 260);
            layoutControlItem9.TextSize = new Size(0, 0);
            layoutControlItem9.TextVisible = false;
            // 
            // simpleLabelItem5
            // 
            simpleLabelItem5.AllowHotTrack = false;
            simpleLabelItem5.AppearanceItemCaption.BackColor = Color.FromArgb(255, 255, 192);
            simpleLabelItem5.AppearanceItemCaption.Font = new Font("Tahoma", 15.75F, FontStyle.Bold, GraphicsUnit.Point, 0);
            simpleLabelItem5.AppearanceItemCaption.Options.UseBackColor = true;
            simpleLabelItem5.AppearanceItemCaption.Options.UseFont = true;
            simpleLabelItem5.CustomizationFormText = "3. Toucheingabe";
            simpleLabelItem5.Location = new Point(0, 838);
            simpleLabelItem5.Name = "simpleLabelItem5";
            simpleLabelItem5.Size = new Size(712, 29);
            simpleLabelItem5.Text = "3. Toucheingabe";
            simpleLabelItem5.TextSize = new Size(188, 25);
            // 
            // MainDlg
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            ClientSize = new Size(749, 564);
            Controls.Add(layoutControl1);
            Name = "MainDlg";
            Text = "Einrichtungshilfe für MeinBetrieb";
            ((System.ComponentModel.ISupportInitialize)layoutControl1).EndInit();
            layoutControl1.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)checkEdit2.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)checkEdit1.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox3).EndInit();
            ((System.ComponentModel.ISupportInitialize)memoEdit3.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox2).EndInit();
            ((System.ComponentModel.ISupportInitialize)memoEdit2.Properties).EndInit();
            ((System.ComponentModel.ISupportInitialize)pictureBox1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup1).EndInit();
            ((System.ComponentModel.ISupportInitialize)simpleLabelItem1).EndInit();
            ((System.ComponentModel.ISupportInitialize)simpleLabelItem3).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup3).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem1).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup4).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem4).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem3).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup5).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem2).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem5).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem6).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup6).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem10).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem7).EndInit();
            ((System.ComponentModel.ISupportInitialize)simpleLabelItem2).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem11).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlGroup7).EndInit();
            ((System.ComponentModel.ISupportInitialize)layoutControlItem9).EndInit();
            ((System.ComponentModel.ISupportInitialize)simpleLabelItem5).EndInit();
            ResumeLayout(false);
        }

        #endregion

        private DevExpress.XtraLayout.LayoutControl layoutControl1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup1;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem1;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem3;
        private DevExpress.XtraEditors.MemoEdit memoEdit3;
        private PictureBox pictureBox2;
        private DevExpress.XtraEditors.MemoEdit memoEdit2;
        private PictureBox pictureBox1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem1;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup4;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem4;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup5;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem5;
        private DevExpress.XtraEditors.CheckButton checkButtonA4Drucker;
        private DevExpress.XtraEditors.CheckButton checkButton80mmBon;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem3;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem6;
        private PictureBox pictureBox3;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup6;
        private DevExpress.XtraLayout.LayoutControlGroup layoutControlGroup7;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem9;
        private DevExpress.XtraEditors.CheckEdit checkEdit2;
        private DevExpress.XtraEditors.CheckEdit checkEdit1;
        private Label label1;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem10;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem7;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem2;
        private DevExpress.XtraLayout.LayoutControlItem layoutControlItem11;
        private DevExpress.XtraLayout.SimpleLabelItem simpleLabelItem5;
    }
}
