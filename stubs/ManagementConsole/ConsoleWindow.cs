// Stand-in for the MMC console itself, the host program that loads a snap-in: a plain WinForms
// window with a tree of the scope nodes, a list of the selected node's view, and a row of buttons
// for the actions of the node, of its view and of the selection, plus Properties when the
// selection enables that verb. Properties opens a modeless PropertySheet with OK, Apply and Cancel.
// The public calls do what a click does, for the start and the tests.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
	public class ConsoleWindow : Form
	{
		#region Start

		// Starts the console with the snap-in class of the assembly named on the command line.
		[STAThread]
		public static void Main( string[] args )
		{
			// As MMC does, an error in the snap-in's code is reported and the console goes on
			// (Mono's message loop would end the program).
			Application.ThreadException += delegate( object sender, System.Threading.ThreadExceptionEventArgs e )
			{
				MessageBox.Show( e.Exception.Message, "Snap-in error" );
			};
			Run( args[0] );
			// As when MMC unloads a snap-in: its nodes are let go and their finalizers run.
			GC.Collect();
			GC.WaitForPendingFinalizers();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void Run( string snapInPath )
		{
			foreach ( Type type in Assembly.LoadFrom( snapInPath ).GetExportedTypes() )
			{
				if ( type.IsSubclassOf( typeof(SnapIn) ) && type.IsDefined( typeof(SnapInSettingsAttribute), false ) )
				{
					using ( ConsoleWindow window = new ConsoleWindow( (SnapIn)Activator.CreateInstance( type ) ) )
						Application.Run( window );
					return;
				}
			}
		}

		#endregion

		#region Constructor

		public ConsoleWindow( SnapIn snapIn )
		{
			m_SnapIn = snapIn;
			Text = ((SnapInSettingsAttribute)Attribute.GetCustomAttribute( snapIn.GetType(), typeof(SnapInSettingsAttribute) )).DisplayName;
			Size = new System.Drawing.Size( 800, 500 );

			m_Tree.Dock = DockStyle.Left;
			m_Tree.Width = 250;
			m_Tree.HideSelection = false;
			m_Tree.ImageList = snapIn.SmallImages.List;
			m_Tree.AfterSelect += delegate( object sender, TreeViewEventArgs e )
			{
				if ( !m_Reading ) SelectScopeNode( m_TreeNodes[e.Node] );
			};
			m_List.Dock = DockStyle.Fill;
			m_List.View = View.Details;
			m_List.FullRowSelect = true;
			m_List.HideSelection = false;
			m_List.SmallImageList = snapIn.SmallImages.List;
			m_List.SelectedIndexChanged += delegate
			{
				if ( m_Reading ) return;
				ResultNode[] selected = new ResultNode[m_List.SelectedItems.Count];
				for ( int i = 0; i < selected.Length; i++ )
					selected[i] = (ResultNode)m_List.SelectedItems[i].Tag;
				SelectResultNodes( selected );
			};
			m_Buttons.Dock = DockStyle.Bottom;
			m_Buttons.AutoSize = true;
			Controls.Add( m_List );
			Controls.Add( m_Tree );
			Controls.Add( m_Buttons );

			SelectScopeNode( snapIn.RootNode );
			// On close the console lets go of the snap-in, as MMC does when it unloads one. (The
			// tree's items are not tagged with their nodes: Mono's TreeView keeps old items.)
			FormClosed += delegate
			{
				m_TreeNodes.Clear();
				m_Views.Clear();
				m_SnapIn = null;
				m_Node = null;
				m_View = null;
			};
		}

		#endregion

		#region What a click does

		// Selects a node and shows its view, created on first selection; returns the view, or null.
		public MmcListView SelectScopeNode( ScopeNode node )
		{
			m_Node = node;
			m_View = null;
			if ( node.ViewDescriptions.Count > 0 && !m_Views.TryGetValue( node, out m_View ) )
			{
				m_View = (MmcListView)Activator.CreateInstance( node.ViewDescriptions[node.ViewDescriptions.DefaultIndex].ViewType );
				m_View.ScopeNode = node;
				m_Views[node] = m_View;
				m_View.OnInitialize( new AsyncStatus() );
			}
			ReadAgain();
			return m_View;
		}

		public void SelectResultNodes( params ResultNode[] nodes )
		{
			m_View.SelectedNodes.Clear();
			m_View.SelectedNodes.AddRange( nodes );
			m_View.OnSelectionChanged( new SyncStatus() );
			ReadAgain();
		}

		// Runs an enabled action on the node or view that shows it.
		public void RunAction( Action action )
		{
			if ( !action.Enabled ) return;
			try
			{
				if ( Holds( m_Node.ActionsPaneItems, action ) )
					m_Node.OnAction( action, new AsyncStatus() );
				else
					m_View.OnAction( action, new AsyncStatus() );
			}
			finally
			{
				// What the action changed shows also when it fails.
				ReadAgain();
			}
		}

		// Opens the property pages of the selection, when it enables the Properties verb.
		public PropertySheet ShowProperties()
		{
			if ( m_View == null || (m_View.SelectionData.EnabledStandardVerbs & StandardVerbs.Properties) == 0 )
				return null;
			PropertyPageCollection pages = new PropertyPageCollection();
			m_View.OnAddPropertyPages( pages );
			PropertySheet sheet = new PropertySheet( this, pages, m_View.SelectionData.SelectionObject );
			sheet.Open( this );
			return sheet;
		}

		#endregion

		#region Reading the snap-in

		// Reads the tree, the list and the buttons again from the snap-in.
		internal void ReadAgain()
		{
			m_Reading = true;
			ReadTree( m_Tree.Nodes, new List<ScopeNode> { m_SnapIn.RootNode } );
			ReadList();
			ReadButtons();
			m_Reading = false;
		}

		private void ReadTree( TreeNodeCollection items, List<ScopeNode> nodes )
		{
			for ( int i = 0; i < nodes.Count; i++ )
			{
				if ( i == items.Count ) items.Add( new TreeNode() );
				TreeNode item = items[i];
				m_TreeNodes[item] = nodes[i];
				item.Text = nodes[i].DisplayName;
				item.ImageIndex = nodes[i].ImageIndex;
				item.SelectedImageIndex = nodes[i].SelectedImageIndex;
				if ( nodes[i] == m_Node ) m_Tree.SelectedNode = item;
				ReadTree( item.Nodes, nodes[i].Children );
				item.Expand();
			}
		}

		private void ReadList()
		{
			m_List.BeginUpdate();
			m_List.Clear();
			if ( m_View != null )
			{
				foreach ( MmcListViewColumn column in m_View.Columns )
					m_List.Columns.Add( column.Title, column.Width );
				foreach ( ResultNode node in m_View.ResultNodes )
				{
					ListViewItem item = new ListViewItem( node.DisplayName, node.ImageIndex );
					foreach ( string text in node.SubItemDisplayNames )
						item.SubItems.Add( text );
					item.Tag = node;
					m_List.Items.Add( item );
					item.Selected = m_View.SelectedNodes.Contains( node );
				}
			}
			m_List.EndUpdate();
		}

		private void ReadButtons()
		{
			m_Buttons.Controls.Clear();
			AddButtons( m_Node.ActionsPaneItems );
			if ( m_View == null ) return;
			AddButtons( m_View.ActionsPaneItems );
			AddButtons( m_View.SelectionData.ActionsPaneItems );
			if ( (m_View.SelectionData.EnabledStandardVerbs & StandardVerbs.Properties) != 0 )
				AddButton( m_Buttons, "Properties", delegate { ShowProperties(); } );
		}

		private void AddButtons( List<ActionsPaneItem> items )
		{
			foreach ( ActionsPaneItem item in items )
			{
				Action action = item as Action;
				if ( action != null )
					AddButton( m_Buttons, action.DisplayName, delegate { RunAction( action ); } ).Enabled = action.Enabled;
				else
					AddButtons( ((ActionGroup)item).Items );
			}
		}

		internal static Button AddButton( Control parent, string text, EventHandler click )
		{
			Button button = new Button();
			button.Text = text;
			button.AutoSize = true;
			button.Click += click;
			parent.Controls.Add( button );
			return button;
		}

		private static bool Holds( List<ActionsPaneItem> items, Action action )
		{
			foreach ( ActionsPaneItem item in items )
			{
				ActionGroup group = item as ActionGroup;
				if ( item == action || (group != null && Holds( group.Items, action )) )
					return true;
			}
			return false;
		}

		#endregion

		#region Private variables

		private SnapIn m_SnapIn;
		private ScopeNode m_Node;
		private MmcListView m_View;
		private bool m_Reading;
		private Dictionary<ScopeNode, MmcListView> m_Views = new Dictionary<ScopeNode, MmcListView>();
		private Dictionary<TreeNode, ScopeNode> m_TreeNodes = new Dictionary<TreeNode, ScopeNode>();
		private TreeView m_Tree = new TreeView();
		private ListView m_List = new ListView();
		private FlowLayoutPanel m_Buttons = new FlowLayoutPanel();

		#endregion
	}

	// The modeless sheet that holds the property pages of a selection, one tab a page.
	public class PropertySheet : Form
	{
		#region Constructor

		internal PropertySheet( ConsoleWindow console, PropertyPageCollection pages, object selectionObject )
		{
			m_Console = console;
			m_Pages = pages;
			SelectionObject = selectionObject;
			Size = new System.Drawing.Size( 400, 300 );

			TabControl tabs = new TabControl();
			tabs.Dock = DockStyle.Fill;
			foreach ( PropertyPage page in pages )
			{
				page.ParentSheet = this;
				TabPage tab = new TabPage( page.Title );
				tab.Controls.Add( page.Control );
				tabs.TabPages.Add( tab );
			}
			FlowLayoutPanel buttons = new FlowLayoutPanel();
			buttons.Dock = DockStyle.Bottom;
			buttons.AutoSize = true;
			buttons.FlowDirection = FlowDirection.RightToLeft;
			ConsoleWindow.AddButton( buttons, "Cancel", delegate { ClickCancel(); } );
			ConsoleWindow.AddButton( buttons, "Apply", delegate { ClickApply(); } );
			ConsoleWindow.AddButton( buttons, "OK", delegate { ClickOk(); } );
			Controls.Add( tabs );
			Controls.Add( buttons );
			Text = pages.Count > 0 ? pages[0].Title : String.Empty;

			// The page controls live on with the list: they leave the sheet before it is disposed.
			FormClosed += delegate
			{
				foreach ( PropertyPage page in pages )
					page.Control.Parent = null;
			};
		}

		#endregion

		#region What a click does

		public object SelectionObject { get; private set; }

		public void ClickOk()
		{
			if ( Apply( true ) ) Close();
		}

		public void ClickApply()
		{
			Apply( false );
		}

		public void ClickCancel()
		{
			Close();
		}

		#endregion

		#region Private functions

		// Shows the page controls, so they load, then lets each page initialize.
		internal void Open( IWin32Window owner )
		{
			Show( owner );
			foreach ( PropertyPage page in m_Pages )
				page.OnInitialize();
		}

		private bool Apply( bool ok )
		{
			bool applied = true;
			foreach ( PropertyPage page in m_Pages )
				applied &= ok ? page.OnOK() : page.OnApply();
			m_Console.ReadAgain();
			return applied;
		}

		#endregion

		#region Private variables

		private ConsoleWindow m_Console;
		private PropertyPageCollection m_Pages;

		#endregion
	}
}
