/*
 * Hosts the setup assistant; switching either printer check button on opens its follow-up dialogs
 * modally, one after another.
 */
namespace QuavaVik
{
    public partial class MainDlg : Form
    {
        public MainDlg()
        {
            InitializeComponent();
        }

        private void checkButton80mmBon_CheckedChanged(object sender, EventArgs e)
        {
            // Unchecking does nothing, so only the switch to checked opens dialogs.
            if (!checkButton80mmBon.Checked)
                return;
            // ShowDialog blocks, so the settings dialog appears only after this one closes.
            new FromSelectBon80().ShowDialog();
            new FormSettingsDlg().ShowDialog();
        }

        private void checkButtonA4Drucker_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkButtonA4Drucker.Checked)
                return;
            PluginManager.SetConfigReceiptLayoutFile("A4-Bon-Standard.form.mbcash");
            new FormSettingsDlg().ShowDialog();
        }
    }
}
