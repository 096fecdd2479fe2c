/*
 * Opens property pages from the console and sets their WinForms controls directly, to check how
 * each kind of setting is edited, shown and saved. Edits in one test build on each other in the
 * same console, so a page reopened later still holds what an earlier OK stored. Some tests skip
 * the console and build the property controls on the Parameters key themselves, calling
 * GetControlValue for the row text and SaveValue for the registry write.
 */
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.Win32;
using Xunit;

namespace WinMessengerPropertiesViewSnapIn.Tests
{
	public class PropertyPageTests : SnapInTest
	{
		// Each kind of setting edited in its page; OK puts the new value in the row, Cancel leaves it.
		[Fact]
		public void EditsEachKindOfSettingInItsPage()
		{
			StartConsole();

			Assert.Equal( "http://localhost/wm", Edit( "Logging", "SOAP server URL", page => Find<TextBox>( page ).Text = "http://localhost/wm" ) );
			Assert.Equal( "16 Mb", Edit( "Logging", "Maximum log file size", page => Find<NumericUpDown>( page ).Value = 16 ) );
			Assert.Equal( "Yes", Edit( "General", "Require authentication", page => Find<RadioButton>( page, "Yes" ).Checked = true ) );
			Assert.Equal( "Disabled", Edit( "General", "Use NetBIOS", page => Find<RadioButton>( page, "Disabled" ).Checked = true ) );
			Assert.Equal( "XML files", Edit( "Logging", "How to log", page => Find<RadioButton>( page, "Write messages to XML files" ).Checked = true ) );
			Assert.Equal( "Outgoing messages", Edit( "Logging", "Messages to log", page => Find<CheckBox>( page, "Outgoing messages" ).Checked = true ) );
			Assert.Equal( "/tmp/wm.log", Edit( "General", "Debug file", page => Find<TextBox>( page ).Text = "/tmp/wm.log" ) );
			Assert.Equal( "/var/log/wm", Edit( "Logging", "Log file folder", page => Find<TextBox>( page ).Text = "/var/log/wm" ) );
			Assert.Equal( "Every month", Edit( "Logging", "New log file", page => Find<RadioButton>( page, "Every month" ).Checked = true ) );
			// The name picks the user box, as Find returns the first TextBox and this page also
			// has a password box.
			Assert.Equal( "reader", Edit( "Users list", "Account to read the domain's users", page => Find<TextBox>( page, "textBoxUser" ).Text = "reader" ) );

			Control control;
			// Reopening shows the month choice stored by the earlier OK, and the switch to Never
			// below must be dropped by Cancel.
			PropertySheet sheet = Properties( "Logging", "New log file", out control );
			Assert.True( Find<RadioButton>( control, "Every month" ).Checked );
			Find<RadioButton>( control, "Never" ).Checked = true;
			sheet.ClickCancel();
			Assert.Equal( "Every month", Value( "Logging", "New log file" ) );
		}

		// The licence files page refuses a missing and a forged file, and Delete selects a neighbour.
		[Fact]
		public void LicenceFilesPageRefusesFilesAndDeletes()
		{
			// The missing path is deleted to be sure it does not exist; the forged file has text
			// the page must still refuse, and the other file is not a key at all.
			string missing = Path.Combine( Path.GetTempPath(), "wm-missing.key" );
			string forged = Path.GetTempFileName();
			string other = Path.GetTempFileName();
			File.Delete( missing );
			File.WriteAllBytes( forged, Encoding.ASCII.GetBytes( "WinMessenger KEY\r\nSomebody\r\n5 Licenses\r\n" + new string( 'x', 128 ) ) );
			File.WriteAllText( other, "not a key\r\n" );
			using ( RegistryKey key = Parameters() )
				key.SetValue( "KeyFileName", new[] { missing, forged, other }, RegistryValueKind.MultiString );
			StartConsole();
			// The row joins the stored paths with a semicolon and a space, in registry order.
			Assert.Equal( missing + "; " + forged + "; " + other, Value( "General", "License files" ) );

			Control page;
			PropertySheet sheet = Properties( "General", "License files", out page );
			ListBox files = Find<ListBox>( page );
			TextBox licensee = Find<TextBox>( page, "textBoxLicenseName" );
			// The test expects the first entry to be selected when the page opens, so the licensee
			// box shows the missing-file message.
			Assert.Equal( "License file does not exist", licensee.Text );
			files.SelectedIndex = 1;
			Assert.Equal( "Invalid license file", licensee.Text );

			files.SelectedIndex = 0;
			// Deleting the first entry selects the one that moves into its place; deleting the
			// last entry below selects the one before it.
			Find<Button>( page, "buttonDel" ).PerformClick();
			Assert.Equal( new[] { forged, other }, files.Items.Cast<string>() );
			Assert.Equal( forged, files.SelectedItem );
			files.SelectedIndex = 1;
			Find<Button>( page, "buttonDel" ).PerformClick();
			Assert.Equal( forged, files.SelectedItem );
			Assert.Equal( "Invalid license file", licensee.Text );
			// OK writes the one remaining path, which the row shows without a separator.
			sheet.ClickOk();
			Assert.Equal( forged, Value( "General", "License files" ) );
		}

		// The words each control shows in the list for the values it reads.
		[Fact]
		public void ControlsWordTheirValues()
		{
			using ( RegistryKey key = Parameters() )
			{
				key.SetValue( "On", 1, RegistryValueKind.DWord );
				key.SetValue( "Off", 0, RegistryValueKind.DWord );
				key.SetValue( "LogType", 7, RegistryValueKind.DWord );
				key.SetValue( "NetLogonAccount", new[] { "reader", "secret" }, RegistryValueKind.MultiString );

				Assert.Equal( "Yes", new BoolPropertyControl( key, "On", BoolType.YESNO, "", false ).GetControlValue() );
				// A stored 0 gives No despite a default of true, so a stored value is used
				// whenever present.
				Assert.Equal( "No", new BoolPropertyControl( key, "Off", BoolType.YESNO, "", true ).GetControlValue() );
				Assert.Equal( "Enabled", new BoolPropertyControl( key, "On", BoolType.ENDIS, "", false ).GetControlValue() );
				// Absent is never written, so the control falls back to its default of false.
				Assert.Equal( "Disabled", new BoolPropertyControl( key, "Absent", BoolType.ENDIS, "", false ).GetControlValue() );
				// The test expects a LogType of 7 to be shown as the bare number rather than a
				// word.
				Assert.Equal( "7", new LogTypeControl( key ).GetControlValue() );
				// LogSchedule and WhatToLog are unset here, so these show their default words.
				Assert.Equal( "Never", new LogScheduleControl( key ).GetControlValue() );
				Assert.Equal( "Nothing", new WhatLogControl( key ).GetControlValue() );
				// The account value holds the user and then the password; only the first item, the
				// user, is shown.
				Assert.Equal( "reader", new UserAccountControl( key, "NetLogonAccount" ).GetControlValue() );
				Assert.Equal( "", new UserAccountControl( key, "Absent" ).GetControlValue() );
			}
		}

		// A numeric page keeps the property's range and step, set before the value is shown.
		[Fact]
		public void NumericPageKeepsItsRange()
		{
			StartConsole();
			Control page;
			Properties( "General", "Service idle time", out page );
			NumericUpDown number = Find<NumericUpDown>( page );

			// A WinForms NumericUpDown refuses a Value outside Minimum to Maximum, which start at
			// 0 to 100, so the default of 900000 can show only once the range is set.
			Assert.Equal( 900000, number.Value );
			Assert.Equal( new decimal[] { 0, 3600000, 1000 }, new[] { number.Minimum, number.Maximum, number.Increment } );
		}

		// SaveValue writes a value with its kind and removes one equal to its default.
		[Fact]
		public void SaveValueRemovesDefaults()
		{
			using ( RegistryKey key = Parameters() )
			{
				// The first and third values are expected to be removed and LogSchedule kept, as
				// the check of the value names below shows.
				key.SetValue( "WhatToLog", 0, RegistryValueKind.DWord );
				key.SetValue( "LogSchedule", 2, RegistryValueKind.DWord );
				key.SetValue( "LogFileFolder", "", RegistryValueKind.String );
				Assert.True( new WhatLogControl( key ).SaveValue( key ) );
				Assert.True( new LogFileFolderControl( key ).SaveValue( key ) );
				Assert.True( new LogScheduleControl( key ).SaveValue( key ) );
				// LogType is unset, and the test expects SaveValue to return false when handed a
				// null key.
				Assert.False( new LogTypeControl( key ).SaveValue( null ) );

				// Only LogSchedule is left, as a DWord: each save that returned true either
				// removed a value equal to its default or wrote it with its kind.
				Assert.Equal( new[] { "LogSchedule" }, key.GetValueNames() );
				Assert.Equal( RegistryValueKind.DWord, key.GetValueKind( "LogSchedule" ) );
			}
		}
	}
}
