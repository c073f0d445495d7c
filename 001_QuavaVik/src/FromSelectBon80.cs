/*
 * Builds a fixed-size dialog entirely in code, preselects the only layout it offers, and on OK
 * stores the selected list text through PluginManager. It then ends a modal ShowDialog call with
 * DialogResult.OK. Closing the window any other way stores nothing.
 */
namespace QuavaVik
{
    // The layout chooser for 80 mm receipt printers: the chosen layout is set as receipt layout
    // file when "OK" is clicked.
    public class FromSelectBon80 : Form
    {
        private readonly ListBox listBoxLayouts;

        public FromSelectBon80()
        {
            var label = new Label
            {
                Text = "Wählen Sie das Formular für Ihren 80mm Bondrucker:",
                Font = new Font("Calibri", 12F),
                Location = new Point(12, 12),
                Size = new Size(360, 48)
            };
            listBoxLayouts = new ListBox
            {
                Name = "listBoxLayouts",
                Font = new Font("Calibri", 12F),
                Location = new Point(12, 66),
                Size = new Size(360, 60)
            };
            listBoxLayouts.Items.Add("80mm-Bon-Standard.form.mbcash");
            // Preselecting the only entry lets OK work without a click, and SelectedItem then
            // holds the file name string that buttonOk_Click casts and passes on.
            listBoxLayouts.SelectedIndex = 0;
            var buttonOk = new Button
            {
                Name = "buttonOk",
                Text = "OK",
                Font = new Font("Calibri", 12F),
                Location = new Point(252, 136),
                Size = new Size(120, 36)
            };
            buttonOk.Click += buttonOk_Click;
            Controls.Add(label);
            Controls.Add(listBoxLayouts);
            Controls.Add(buttonOk);
            // Pressing Enter in the dialog raises buttonOk's Click, so Enter also saves the
            // choice.
            AcceptButton = buttonOk;
            BackColor = Color.White;
            ClientSize = new Size(384, 184);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "FromSelectBon80";
            StartPosition = FormStartPosition.CenterParent;
            Text = "Bon-Formular wählen";
        }

        private void buttonOk_Click(object sender, EventArgs e)
        {
            PluginManager.SetConfigReceiptLayoutFile((string)listBoxLayouts.SelectedItem);
            // For a form opened with ShowDialog, setting DialogResult closes it and becomes
            // ShowDialog's return value.
            DialogResult = DialogResult.OK;
        }
    }
}
