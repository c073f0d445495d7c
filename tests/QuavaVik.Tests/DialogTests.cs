/*
 * These tests drive the real setup wizard and settings dialog, then check the values they store
 * through PluginManager. Each test instance points the QUAVAVIK_CONFIG environment variable at its
 * own temporary file, and the tests rely on stored values landing there. ClickInWizard uses a
 * timer to record and close every dialog a click opens. Find and MarginsOf look up controls by
 * name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using QuavaVik;
using Xunit;

namespace QuavaVik.Tests
{
    // Drives the real dialogs; each test keeps its configuration in a file of its own.
    public sealed class DialogTests : IDisposable
    {
        private readonly string configFile = Path.Combine(Path.GetTempPath(), "quavavik-" + Guid.NewGuid() + ".txt");

        public DialogTests()
        {
            // This is set before any dialog or PluginManager call in the test runs.
            Environment.SetEnvironmentVariable("QUAVAVIK_CONFIG", configFile);
        }

        public void Dispose()
        {
            // Setting the variable to null removes it. File.Delete does not throw when the file
            // was never written.
            Environment.SetEnvironmentVariable("QUAVAVIK_CONFIG", null);
            File.Delete(configFile);
        }

        [Fact]
        public void A4ButtonSetsTheA4LayoutThenOpensTheSettingsDialog()
        {
            // The layout is already set by the time the settings dialog opens.
            Assert.Equal(new[] { "FormSettingsDlg: A4-Bon-Standard.form.mbcash" }, ClickInWizard("checkButtonA4Drucker"));
        }

        [Fact]
        public void Bon80ButtonOpensTheChooserWhoseLayoutIsSetThenTheSettingsDialog()
        {
            // The chooser opens before any layout is stored, so its note is empty. The settings
            // dialog then sees the 80mm layout picked with the chooser's OK.
            Assert.Equal(new[] { "FromSelectBon80: ", "FormSettingsDlg: 80mm-Bon-Standard.form.mbcash" }, ClickInWizard("checkButton80mmBon"));
        }

        [Fact]
        public void UncheckingAButtonOpensNothingAndKeepsTheLayout()
        {
            // In order, the clicks give: the settings dialog with A4, then the chooser still
            // showing A4, then the settings dialog with 80mm. The last two clicks open nothing and
            // leave 80mm stored.
            Assert.Equal(new[] { "FormSettingsDlg: A4-Bon-Standard.form.mbcash", "FromSelectBon80: A4-Bon-Standard.form.mbcash", "FormSettingsDlg: 80mm-Bon-Standard.form.mbcash" },
                ClickInWizard("checkButtonA4Drucker", "checkButton80mmBon", "checkButton80mmBon", "checkButtonA4Drucker"));
            Assert.Equal("80mm-Bon-Standard.form.mbcash", PluginManager.GetConfig("BonDruck.Formular"));
        }

        [Fact]
        public void SettingsDialogShowsStoredValuesAndFiveForAMarginNeverSet()
        {
            PluginManager.SetConfig("BonDruck.Überschrift", "Beleg {number}");
            PluginManager.SetConfig("BonDruck.EinzugOben", 12);
            PluginManager.SetConfig("BonDruck.FormularEinzug", true);

            using (var dialog = new FormSettingsDlg())
            {
                Assert.Equal("Beleg {number}", Find<TextBox>(dialog, "textEditHeadline").Text);
                // Only the top margin was stored. The other three were never set and show 5.
                Assert.Equal(new decimal[] { 12, 5, 5, 5 }, MarginsOf(dialog).Select(spin => spin.Value));
                Assert.True(Find<CheckBox>(dialog, "checkEditStdMargin").Checked);
            }
        }

        [Fact]
        public void WeiterStoresHeadlineFlagAndMarginsRoundedToEven()
        {
            using (var dialog = new FormSettingsDlg())
            {
                dialog.Show();
                // Showing the form and pumping events lets it load before its fields are edited.
                Application.DoEvents();
                Find<TextBox>(dialog, "textEditHeadline").Text = "Rechnung {number}";
                Find<CheckBox>(dialog, "checkEditStdMargin").Checked = true;
                // Typed into the fields' text: each assignment is one edit, as one key press.
                NumericUpDown[] margins = MarginsOf(dialog);
                margins[0].Text = "1";
                margins[1].Text = "3";
                // ToString uses the current culture's decimal separator, so the field can parse
                // the text.
                margins[2].Text = 2.5m.ToString();
                margins[3].Text = "7";
                Find<Button>(dialog, "simpleButtonOk").PerformClick();
            }

            Assert.Equal("Rechnung {number}", PluginManager.GetConfig("BonDruck.Überschrift"));
            Assert.True(PluginManager.GetConfigBool("BonDruck.FormularEinzug"));
            // The stored 2.5 comes back as 2, rounded to even, while 1, 3 and 7 stay as they are.
            // The default of -1 would show a missing key.
            Assert.Equal(new[] { 1, 3, 2, 7 }, new[] { "Oben", "Unten", "Links", "Rechts" }.Select(side => PluginManager.GetConfigInt("BonDruck.Einzug" + side, -1)));
        }

        [Fact]
        public void ClosingTheSettingsDialogWithoutWeiterStoresNothing()
        {
            using (var dialog = new FormSettingsDlg())
            {
                dialog.Show();
                Application.DoEvents();
                Find<TextBox>(dialog, "textEditHeadline").Text = "Rechnung {number}";
                MarginsOf(dialog)[0].Value = 1;
                dialog.Close();
            }

            // No file means nothing was written to the configuration.
            Assert.False(File.Exists(configFile));
        }

        // Clicks buttons of the shown setup wizard, one after another. A timer notes each dialog that opens, as
        // "type: receipt layout file set at that moment", and closes it: the layout chooser with
        // its OK button, any other dialog as with its X.
        private static List<string> ClickInWizard(params string[] buttonNames)
        {
            var opened = new List<string>();
            // Seen keeps a form from being recorded twice while it is still open on later ticks.
            var seen = new HashSet<Form>();
            using (var wizard = new MainDlg())
            using (var timer = new Timer { Interval = 50 })
            {
                // A Windows Forms timer ticks on the UI thread, so it fires while a dialog opened
                // by a click runs its own message loop.
                timer.Tick += (sender, e) =>
                {
                    // ToList copies the list first, because closing a form changes OpenForms
                    // during the loop.
                    foreach (Form dialog in Application.OpenForms.Cast<Form>().Where(form => form != wizard && seen.Add(form)).ToList())
                    {
                        opened.Add(dialog.GetType().Name + ": " + PluginManager.GetConfig("BonDruck.Formular"));
                        if (dialog is FromSelectBon80)
                            Find<Button>(dialog, "buttonOk").PerformClick();
                        else
                            dialog.Close();
                    }
                };
                wizard.Show();
                Application.DoEvents();
                // The timer starts only after the wizard is shown and its pending events are
                // handled.
                timer.Start();
                foreach (string buttonName in buttonNames)
                    Find<Button>(wizard, buttonName).PerformClick();
            }
            return opened;
        }

        // Top, bottom, left, right.
        private static NumericUpDown[] MarginsOf(FormSettingsDlg dialog)
        {
            // The order matches the margin arrays the tests compare against.
            return new[] { "Top", "Bottom", "Left", "Right" }.Select(side => Find<NumericUpDown>(dialog, "spinEditMargin" + side)).ToArray();
        }

        private static T Find<T>(Control parent, string name) where T : Control
        {
            // Child controls are searched at every depth. Single throws if the name matches no
            // control or more than one, and the cast throws if the type is wrong.
            return (T)parent.Controls.Find(name, true).Single();
        }
    }
}
