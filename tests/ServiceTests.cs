using GC = System.GC;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ServiceProcess;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.Win32;
using Xunit;

namespace WinMessengerPropertiesViewSnapIn.Tests
{
	public class ServiceTests : SnapInTest
	{
		// Each action takes the service to its status, and Start, Stop, Pause and Restart follow it.
		[Fact]
		public void ActionsControlTheServiceAndFollowItsStatus()
		{
			StartConsole();
			Window.SelectScopeNode( SnapIn.RootNode );

			Run( "Start", ServiceControllerStatus.Running, false, true, true, true );
			Run( "Pause", ServiceControllerStatus.Paused, true, true, false, true );
			Run( "Restart", ServiceControllerStatus.Running, false, true, true, true );
			Run( "Stop", ServiceControllerStatus.Stopped, true, false, false, false );
			Run( "Start", ServiceControllerStatus.Running, false, true, true, true );
			Run( "Pause", ServiceControllerStatus.Paused, true, true, false, true );
			// Start on a paused service continues it.
			Run( "Start", ServiceControllerStatus.Running, false, true, true, true );
		}

		// A setting of the wrong kind in the registry makes each save fail: Restart reports it and the
		// actions still follow the status, and the save on close does not throw from the finalizer.
		[Fact]
		public void FailedSavesLeaveTheConsoleWorking()
		{
			using ( RegistryKey key = Parameters() )
				key.SetValue( "LogMaxSize", "16 MB" );
			StartConsole();
			// Started outside the console, as Start would fail on the save.
			WmServiceScopeNode service = (WmServiceScopeNode)SnapIn.RootNode;
			service.m_SC.Start();
			service.UpdateScActions();
			Window.SelectScopeNode( service );
			Assert.Throws<System.FormatException>( () => Run( "Restart", ServiceControllerStatus.Stopped ) );
			Assert.Equal( new[] { true, false, false, false }, Actions().Select( action => action.Enabled ) );

			Edit( "General", "Service idle time", page => Find<NumericUpDown>( page ).Value = 120000 );
			typeof( WmServiceScopeNode ).GetMethod( "Finalize", BindingFlags.NonPublic | BindingFlags.Instance ).Invoke( service, null );
			// The general group is saved before the logging group fails.
			using ( RegistryKey key = Parameters() )
				Assert.Equal( 120000, key.GetValue( "ServiceIdleTime" ) );
		}

		private void Run( string tag, ServiceControllerStatus status, params bool[] enabled )
		{
			Window.RunAction( Actions().Single( action => (string)action.Tag == tag ) );
			Assert.Equal( status, ((WmServiceScopeNode)SnapIn.RootNode).m_SC.Status );
			Assert.Equal( enabled, Actions().Select( action => action.Enabled ) );
		}

		// Start writes the edited values with their kinds, and removes those set back to the default.
		[Fact]
		public void StartSavesEditedSettings()
		{
			using ( RegistryKey key = Parameters() )
			{
				key.SetValue( "LogMaxSize", 16, RegistryValueKind.DWord );
				key.SetValue( "UseNetBios", 0, RegistryValueKind.DWord );
			}
			StartConsole();
			Edit( "General", "Service idle time", page => Find<NumericUpDown>( page ).Value = 120000 );
			Edit( "General", "Mailslot name", page => Find<TextBox>( page ).Text = "wm" );
			Edit( "Users list", "Account to read the domain's users", page =>
			{
				Find<TextBox>( page, "textBoxUser" ).Text = "reader";
				Find<TextBox>( page, "textBoxPassword" ).Text = "secret";
			} );
			Edit( "Logging", "Maximum log file size", page => Find<NumericUpDown>( page ).Value = 8 );
			Edit( "General", "Use NetBIOS", page => Find<RadioButton>( page, "Enabled" ).Checked = true );

			Window.SelectScopeNode( SnapIn.RootNode );
			Window.RunAction( (Action)((ActionGroup)SnapIn.RootNode.ActionsPaneItems[0]).Items[0] );

			using ( RegistryKey key = Parameters() )
			{
				Assert.Equal( 120000, key.GetValue( "ServiceIdleTime" ) );
				Assert.Equal( RegistryValueKind.DWord, key.GetValueKind( "ServiceIdleTime" ) );
				Assert.Equal( "wm", key.GetValue( "MailslotName" ) );
				Assert.Equal( RegistryValueKind.String, key.GetValueKind( "MailslotName" ) );
				Assert.Equal( new[] { "reader", "secret" }, key.GetValue( "NetLogonAccount" ) );
				Assert.Equal( RegistryValueKind.MultiString, key.GetValueKind( "NetLogonAccount" ) );
				Assert.Null( key.GetValue( "LogMaxSize" ) );
				Assert.Null( key.GetValue( "UseNetBios" ) );
			}
		}

		// When the console closes and lets go of the snap-in, the service node's finalizer saves.
		[Fact]
		public void ClosingTheConsoleSavesSettings()
		{
			EditAndClose();
			GC.Collect();
			GC.WaitForPendingFinalizers();

			using ( RegistryKey key = Parameters() )
				Assert.Equal( 16, key.GetValue( "LogMaxSize" ) );
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void EditAndClose()
		{
			StartConsole();
			Edit( "Logging", "Maximum log file size", page => Find<NumericUpDown>( page ).Value = 16 );
			Window.Close();
			Window.Dispose();
			Window = null;
			SnapIn = null;
		}
	}
}
