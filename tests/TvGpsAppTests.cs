/*
 * Tests the main window: the settings present at start, the menus that open the Configuration and
 * Application windows, and adding, editing, defaulting and deleting applications, each stored as a
 * subkey of the GPS registry key. The constructor resets the registry before every test. Each
 * application action is checked in both the registry and the main window's combo box.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TvGpsApp;
using Xunit;

namespace Tests
{
    public class TvGpsAppTests
    {
        public TvGpsAppTests()
        {
            Ui.FreshRegistry();
            Ui.Gpse();
        }

        [Fact]
        public void FirstStartCreatesSettingsAndBuiltInsAndMenusOpenTheirWindows()
        {
            // These values already exist before the main window is created in this test: mph, a
            // 3-second fix interval and an entry whose path ends in TvMaps.exe.
            Assert.Equal("mph", Ui.GpsKey().GetValue("UnitsOfSpeed"));
            Assert.Equal(3, Ui.GpsKey().GetValue("FixInterval"));
            Assert.EndsWith("TvMaps.exe", (string)Ui.GpsKey("MS Virtual Earth").GetValue("Path"));
            using (var main = new TvGpsApp.TvGpsApp())
            {
                main.Show();
                Assert.Equal("ZalneRia GPS", main.Text);
                Assert.Equal("Google Maps Online", main.GPSApp_ComboBox.SelectedItem);

                main.Configuration_Menu.PerformClick();
                var config = (Configuration_Window)Ui.Open(f => f is Configuration_Window);
                Assert.Equal("Configuration", config.Text);
                // The menu item is disabled while its window is open and enabled again when Cancel
                // closes that window.
                Assert.False(main.Configuration_Menu.Enabled);
                Ui.Click(config, "Conf_Cancel_Button");
                Assert.True(main.Configuration_Menu.Enabled);
                Assert.Null(Ui.Open(f => f is Configuration_Window));
                // Disabled by hand so the next step shows that OK also re-enables the menu, even
                // for a window not opened from it.
                main.Configuration_Menu.Enabled = false;
                Ui.Click(new Configuration_Window(main), "Conf_Ok_Button");
                Assert.True(main.Configuration_Menu.Enabled);

                main.Application_Menu.PerformClick();
                var apps = (Application_Window)Ui.Open(f => f is Application_Window);
                Assert.Contains("MS Virtual Earth", apps.Application_ListBox.Items.Cast<string>());
                Assert.False(main.Application_Menu.Enabled);
                Ui.Click(apps, "App_Cancel_Button");
                Assert.True(main.Application_Menu.Enabled);
            }
        }

        [Fact]
        public void ApplicationsAreAddedEditedMadeDefaultAndDeleted()
        {
            using (var main = new TvGpsApp.TvGpsApp())
            {
                main.Show();
                var apps = new Application_Window(main);
                apps.Show();
                // Add opens the dialog; its browse button's file dialog picks an existing .exe.
                string exe = Path.Combine(Path.GetTempPath(), "tracker.exe");
                File.WriteAllText(exe, "");
                string picked = null;
                bool addBackOnSave = false;
                // The first step fills in the Add dialog and clicks browse. The second step acts
                // on the file dialog that browse opens: it types the exe path and presses the open
                // button. addBackOnSave is read after OK to check that Add is enabled again.
                Ui.Script(
                    Ui.On<New_Application_Dialog>(d => { d.App_New_Name_TextBox.Text = "Tracker"; Ui.Click(d, "App_New_Path_Button"); picked = d.App_New_Path_TextBox.Text; Ui.Click(d, "App_New_OK_Button"); addBackOnSave = apps.App_Add_Button.Enabled; }),
                    new Ui.Step
                    {
                        Find = () => Ui.Open(f => f.GetType().Name == "DialogForm"),
                        Act = f => { object dialog = Ui.Get<object>(f, "owner"); Ui.Get<ComboBox>(dialog, "fileNameComboBox").Text = exe; Ui.Click(dialog, "openSaveButton"); }
                    });
                Ui.Click(apps, "App_Add_Button");
                Assert.Equal(exe, picked);
                Assert.True(addBackOnSave);
                Assert.Equal(exe, Ui.GpsKey("Tracker").GetValue("Path"));
                // A newly added application is not the default.
                Assert.Equal(0, Ui.GpsKey("Tracker").GetValue("IsDefApp"));
                Assert.Contains("Tracker", main.GPSApp_ComboBox.Items.Cast<string>());

                // The same name asks to overwrite.
                var add = new New_Application_Dialog(main, apps);
                // The lower-case tracker still matches Tracker. The overwrite question is answered
                // Yes, and the existing key gets the new path.
                add.App_New_Name_TextBox.Text = "tracker";
                add.App_New_Path_TextBox.Text = "/opt/tracker2.exe";
                Ui.Script(Ui.Box(DialogResult.Yes));
                Ui.Click(add, "App_New_OK_Button");
                Assert.StartsWith("An application with the same name", Ui.LastMessage);
                Assert.Equal("/opt/tracker2.exe", Ui.GpsKey("Tracker").GetValue("Path"));

                apps.Application_ListBox.SelectedItem = "Tracker";
                bool editBackOnSave = false;
                // Renaming removes the Tracker key and writes the new path under a Logger key.
                Ui.Script(Ui.On<Edit_Application_Dialog>(d => { d.App_Edit_Name_TextBox.Text = "Logger"; d.App_Edit_Path_TextBox.Text = "/opt/logger.exe"; Ui.Click(d, "App_Edit_OK_Button"); editBackOnSave = apps.App_Edit_Button.Enabled; }));
                Ui.Click(apps, "App_Edit_Button");
                Assert.True(editBackOnSave);
                Assert.Null(Ui.GpsKey("Tracker"));
                Assert.Equal("/opt/logger.exe", Ui.GpsKey("Logger").GetValue("Path"));
                apps.Close();

                apps = new Application_Window(main);
                apps.Show();
                apps.Application_ListBox.SelectedItem = "Logger";
                // The default is checked after OK, which writes the name and path, sets IsDefApp
                // to 1, selects Logger in the main combo box and re-enables the Application menu.
                Ui.Click(apps, "Set_Default_Button");
                main.Application_Menu.Enabled = false;
                Ui.Click(apps, "App_Ok_Button");
                Assert.True(main.Application_Menu.Enabled);
                Assert.Equal(new object[] { "Logger", "/opt/logger.exe" }, Ui.StoredGpsValues("Default_App_Name", "Default_App_Path"));
                Assert.Equal(1, Ui.GpsKey("Logger").GetValue("IsDefApp"));
                Assert.Equal("Logger", main.GPSApp_ComboBox.SelectedItem);

                // Set Default with no selection keeps the default.
                apps = new Application_Window(main);
                apps.Show();
                // With nothing selected, Set Default shows a message and Logger stays the default.
                Ui.Script(Ui.Box());
                Ui.Click(apps, "Set_Default_Button");
                Ui.Click(apps, "App_Ok_Button");
                Assert.Equal(1, Ui.GpsKey("Logger").GetValue("IsDefApp"));

                apps = new Application_Window(main);
                apps.Show();
                apps.Application_ListBox.SelectedItem = "Logger";
                // Delete is off for the default application. Delete and Edit are both off for the
                // Google Maps Online entry.
                Assert.False(apps.App_Delete_Button.Enabled);
                apps.Application_ListBox.SelectedItem = "Google Maps Online";
                Assert.False(apps.App_Delete_Button.Enabled);
                Assert.False(apps.App_Edit_Button.Enabled);

                apps.Close();
                // A separate main-window instance writes Old straight to the registry as a
                // non-default entry, so the next Application window lists it.
                new TvGpsApp.TvGpsApp().AddApplicationInfoToRegistry("Old", "/opt/old.exe", false);
                apps = new Application_Window(main);
                apps.Show();
                apps.Application_ListBox.SelectedItem = "Old";
                Assert.True(apps.App_Delete_Button.Enabled);
                Ui.Script(Ui.Box(DialogResult.Yes));
                // Answering Yes deletes the key and removes the name from the main combo box.
                Ui.Click(apps, "App_Delete_Button");
                Assert.Null(Ui.GpsKey("Old"));
                Assert.DoesNotContain("Old", main.GPSApp_ComboBox.Items.Cast<string>());
                apps.Close();
            }
        }

        [Theory]
        [InlineData("", "/opt/a.exe", "Please enter the application name.")]
        [InlineData("A", "/opt/a.txt", "Please enter a valid application path ending in .exe.")]
        public void AnInvalidNewApplicationIsWarnedAndNotSaved(string name, string path, string warning)
        {
            // Each case fails exactly one check, the empty name or the path without .exe.
            var main = new TvGpsApp.TvGpsApp();
            var add = new New_Application_Dialog(main, new Application_Window(main));
            add.App_New_Name_TextBox.Text = name;
            add.App_New_Path_TextBox.Text = path;
            Ui.Script(Ui.Box());
            Ui.Click(add, "App_New_OK_Button");
            Assert.Equal(warning, Ui.LastMessage);
            // A count of 2 means no subkey was added beyond those present when the test started.
            Assert.Equal(2, Ui.GpsKey().SubKeyCount);
        }
    }
}
