/*
 * Drives the snap-in through the console window to check what it shows on opening: the service
 * node, its group nodes, the state of the service actions, and how a group's rows word registry
 * values or fall back to defaults. Each test starts from an empty Parameters key and writes what
 * it needs before StartConsole, so the values are in place when the snap-in first reads them.
 */
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.Win32;
using Xunit;

namespace WinMessengerPropertiesViewSnapIn.Tests
{
	public class ConsoleTests : SnapInTest
	{
		// The service node, its five groups, and the service actions while it is stopped.
		[Fact]
		public void OpensWithServiceNodeGroupsAndActions()
		{
			StartConsole();

			Assert.Equal( "WinMessenger Service", SnapIn.RootNode.DisplayName );
			Assert.Equal( new[] { "General", "Users list", "Logging", "Sending messages", "Receiving messages" },
				SnapIn.RootNode.Children.Select( node => node.DisplayName ) );
			Assert.Equal( new[] { "Start", "Stop", "Pause", "Restart" }, Actions().Select( action => action.DisplayName ) );
			Assert.Equal( new[] { true, false, false, false }, Actions().Select( action => action.Enabled ) );
		}

		// A group's rows show the registry's values, else the defaults; Reload reads the controls again.
		[Fact]
		public void GroupShowsRegistryValuesAndDefaults()
		{
			using ( RegistryKey key = Parameters() )
			{
				key.SetValue( "WhatToLog", 3, RegistryValueKind.DWord );
				key.SetValue( "LogType", 2, RegistryValueKind.DWord );
				key.SetValue( "LogSchedule", 1, RegistryValueKind.DWord );
				key.SetValue( "LogFileFolder", "/var/log/wm", RegistryValueKind.String );
			}
			StartConsole();

			MmcListView logging = Group( "Logging" );
			Assert.Equal( new[] { "Property", "Value" }, logging.Columns.Select( column => column.Title ) );
			Assert.Equal( "All messages", Value( "Logging", "Messages to log" ) );
			Assert.Equal( "SOAP server", Value( "Logging", "How to log" ) );
			Assert.Equal( "Every day", Value( "Logging", "New log file" ) );
			Assert.Equal( "/var/log/wm", Value( "Logging", "Log file folder" ) );
			// The log file size was never written, so this row shows its default.
			Assert.Equal( "8 Mb", Value( "Logging", "Maximum log file size" ) );

			Control page;
			PropertySheet sheet = Properties( "Logging", "SOAP server URL", out page );
			Find<TextBox>( page ).Text = "http://localhost/wm";
			sheet.ClickApply();
			// Clearing the rows first means the count of 10 and the new URL can only come from
			// Reload building the rows again.
			logging.ResultNodes.Clear();
			// Single throws unless exactly one actions pane item carries the Reload tag.
			Window.RunAction( (Action)logging.ActionsPaneItems.Single( item => (string)item.Tag == "Reload" ) );
			Assert.Equal( 10, logging.ResultNodes.Count );
			Assert.Equal( "http://localhost/wm", Value( "Logging", "SOAP server URL" ) );
		}
	}
}
