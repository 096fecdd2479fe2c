using System;
using System.Linq;
using System.Windows.Forms;
using Microsoft.ManagementConsole;
using Microsoft.Win32;

// The console and its snap-ins share one registry and one service stand-in per snap-in: one test at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace WinMessengerPropertiesViewSnapIn.Tests
{
	// Each test starts from an empty Parameters key and clicks through the snap-in in the console.
	public abstract class SnapInTest : IDisposable
	{
		protected const string ParametersPath = @"SYSTEM\CurrentControlSet\Services\WmService\Parameters";
		protected WinMsgPropertiesViewSnapIn SnapIn;
		protected ConsoleWindow Window;

		protected SnapInTest()
		{
			// A snap-in left from another test saves its settings when finalized: let that happen first.
			GC.Collect();
			GC.WaitForPendingFinalizers();
			Registry.LocalMachine.DeleteSubKeyTree( @"SYSTEM\CurrentControlSet\Services\WmService", false );
			Registry.LocalMachine.CreateSubKey( ParametersPath ).Close();
		}

		public void Dispose()
		{
			if ( Window != null ) Window.Dispose();
		}

		protected static RegistryKey Parameters()
		{
			return Registry.LocalMachine.CreateSubKey( ParametersPath );
		}

		// Opens the console on a new snap-in, as the start program does.
		protected void StartConsole()
		{
			SnapIn = new WinMsgPropertiesViewSnapIn();
			Window = new ConsoleWindow( SnapIn );
			Window.Show();
		}

		// The service node's actions: Start, Stop, Pause and Restart.
		protected System.Collections.Generic.IEnumerable<Microsoft.ManagementConsole.Action> Actions()
		{
			return ((ActionGroup)SnapIn.RootNode.ActionsPaneItems[0]).Items.Cast<Microsoft.ManagementConsole.Action>();
		}

		protected MmcListView Group( string name )
		{
			return Window.SelectScopeNode( SnapIn.RootNode.Children.Single( node => node.DisplayName == name ) );
		}

		protected string Value( string group, string row )
		{
			return Group( group ).ResultNodes.Single( node => node.DisplayName == row ).SubItemDisplayNames[0];
		}

		// Selects the row and opens its page, as the Properties button does.
		protected PropertySheet Properties( string group, string row, out Control page )
		{
			ResultNode node = Group( group ).ResultNodes.Single( n => n.DisplayName == row );
			Window.SelectResultNodes( node );
			page = (Control)node.Tag;
			return Window.ShowProperties();
		}

		// Changes the row's value in its page and presses OK; returns what the row shows then.
		protected string Edit( string group, string row, System.Action<Control> change )
		{
			Control page;
			PropertySheet sheet = Properties( group, row, out page );
			change( page );
			sheet.ClickOk();
			return Value( group, row );
		}

		// The first control of the type in the page, with that text or name when one is given.
		protected static T Find<T>( Control parent, string textOrName = null ) where T : Control
		{
			foreach ( Control child in parent.Controls )
			{
				T found = child as T;
				if ( found != null && (textOrName == null || child.Text == textOrName || child.Name == textOrName) )
					return found;
				found = Find<T>( child, textOrName );
				if ( found != null ) return found;
			}
			return null;
		}
	}
}
