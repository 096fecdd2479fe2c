// Stand-in for the MMC 3.0 console's Microsoft.ManagementConsole assembly, which no package registry
// serves and these machines lack. It holds only the types and members that the snap-in calls, with
// the behaviour its code expects; the console window that hosts a snap-in is in ConsoleWindow.cs.
// The overridable members are protected internal, so the console can call what a snap-in overrides.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.ManagementConsole
{
	#region Snap-in

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class SnapInSettingsAttribute : Attribute
	{
		public SnapInSettingsAttribute( string guid ) { }

		public string Vendor;
		public string DisplayName;
		public string Description;
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class SnapInAboutAttribute : Attribute
	{
		public SnapInAboutAttribute( string resourceModule ) { }

		public bool ApplicationBaseRelative;
		public int IconId;
		public int LargeFolderBitmapId;
		public int SmallFolderBitmapId;
		public int VendorId;
		public int VersionId;
	}

	public class SnapIn
	{
		public ScopeNode RootNode { get; set; }
		public SnapInImageList SmallImages { get; } = new SnapInImageList();
	}

	// The snap-in's small images, in the WinForms image list that the console's tree and list show.
	public class SnapInImageList
	{
		internal readonly ImageList List = new ImageList();

		public Color TransparentColor
		{
			get { return List.TransparentColor; }
			set { List.TransparentColor = value; }
		}

		public void Add( Icon icon ) { List.Images.Add( icon ); }
		public void Add( Image image ) { List.Images.Add( image ); }
		// Cuts the strip into images as wide as it is high.
		public void AddStrip( Image strip ) { List.Images.AddStrip( strip ); }
	}

	#endregion

	#region Nodes

	public class Node
	{
		public string DisplayName { get; set; }
		public int ImageIndex { get; set; }
		public object Tag { get; set; }
	}

	public class ScopeNode : Node
	{
		public int SelectedImageIndex { get; set; }
		public List<ScopeNode> Children { get; } = new List<ScopeNode>();
		public ViewDescriptionCollection ViewDescriptions { get; } = new ViewDescriptionCollection();
		public List<ActionsPaneItem> ActionsPaneItems { get; } = new List<ActionsPaneItem>();

		protected internal virtual void OnAction( Action action, AsyncStatus status ) { }
	}

	public class ResultNode : Node
	{
		// Column 1 on, in order.
		public List<string> SubItemDisplayNames { get; } = new List<string>();
	}

	#endregion

	#region Actions

	public class ActionsPaneItem
	{
		public ActionsPaneItem( string displayName, string description, int imageIndex, object tag )
		{
			DisplayName = displayName;
			Description = description;
			ImageIndex = imageIndex;
			Tag = tag;
		}

		public string DisplayName { get; set; }
		public string Description { get; set; }
		public int ImageIndex { get; set; }
		public object Tag { get; set; }
	}

	public class Action : ActionsPaneItem
	{
		public Action( string displayName, string description, int imageIndex, object tag )
			: base( displayName, description, imageIndex, tag ) { }

		public bool Enabled { get; set; } = true;
	}

	public class ActionGroup : ActionsPaneItem
	{
		public ActionGroup( string displayName, string description, int imageIndex, object tag )
			: base( displayName, description, imageIndex, tag ) { }

		public List<ActionsPaneItem> Items { get; } = new List<ActionsPaneItem>();
		public bool RenderAsRegion { get; set; }
	}

	public class AsyncStatus { }

	public class SyncStatus { }

	#endregion

	#region List view

	[Flags]
	public enum MmcListViewOptions
	{
		ExcludeScopeNodes = 1
	}

	public class MmcListViewDescription
	{
		public string DisplayName { get; set; }
		public Type ViewType { get; set; }
		public MmcListViewOptions Options { get; set; }
	}

	public class ViewDescriptionCollection : List<MmcListViewDescription>
	{
		public int DefaultIndex { get; set; }
	}

	public class MmcListViewColumn
	{
		public MmcListViewColumn( string title, int width )
		{
			Title = title;
			Width = width;
		}

		public string Title { get; set; }
		public int Width { get; private set; }

		public void SetWidth( int width ) { Width = width; }
	}

	[Flags]
	public enum StandardVerbs
	{
		None = 0,
		Properties = 1
	}

	// What the selected rows offer: the object the property pages edit, the verbs and the actions.
	public class SelectionData
	{
		public object SelectionObject { get; private set; }
		public StandardVerbs EnabledStandardVerbs { get; set; }
		public List<ActionsPaneItem> ActionsPaneItems { get; } = new List<ActionsPaneItem>();

		public void Update( object selectionObject, bool multiSelection, object helpTopic, object sharedData )
		{
			SelectionObject = selectionObject;
		}

		public void Clear()
		{
			SelectionObject = null;
			EnabledStandardVerbs = StandardVerbs.None;
		}
	}

	public class MmcListView
	{
		public ScopeNode ScopeNode { get; internal set; }
		// Column 0 shows the rows' display names and is there before OnInitialize.
		public List<MmcListViewColumn> Columns { get; } = new List<MmcListViewColumn> { new MmcListViewColumn( String.Empty, 100 ) };
		public List<ResultNode> ResultNodes { get; } = new List<ResultNode>();
		public List<ResultNode> SelectedNodes { get; } = new List<ResultNode>();
		public SelectionData SelectionData { get; } = new SelectionData();
		public List<ActionsPaneItem> ActionsPaneItems { get; } = new List<ActionsPaneItem>();

		protected internal virtual void OnInitialize( AsyncStatus status ) { }
		protected internal virtual void OnAction( Action action, AsyncStatus status ) { }
		protected internal virtual void OnSelectionChanged( SyncStatus status ) { }
		protected internal virtual void OnAddPropertyPages( PropertyPageCollection propertyPageCollection ) { }
	}

	#endregion

	#region Property pages

	public class PropertyPage
	{
		public string Title { get; set; }
		public Control Control { get; set; }
		public PropertySheet ParentSheet { get; internal set; }

		// Called once the page's control is shown.
		protected internal virtual void OnInitialize() { }
		protected internal virtual bool OnApply() { return true; }
		// OK applies the page, and the sheet closes when that succeeds.
		protected internal virtual bool OnOK() { return OnApply(); }
	}

	public class PropertyPageCollection : List<PropertyPage> { }

	#endregion
}
