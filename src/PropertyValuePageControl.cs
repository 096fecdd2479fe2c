using System;
using System.Windows.Forms;
using Microsoft.Win32;
using Microsoft.ManagementConsole;

namespace WinMessengerPropertiesViewSnapIn
{
	/// <summary>
	/// Summary description for PropertyValuePageControl.
	/// </summary>
	public class PropertyValuePageControl : System.Windows.Forms.UserControl
	{
		#region Constructor
		
		// Constructor for the control.
		public PropertyValuePageControl(
			RegistryKey RegKey,
			string RegName,
			RegistryValueKind RegType,
			object DefValue
			)
		{
			// Base for a page backed by one registry value. m_Value starts as the raw registry
			// value, or null when the key is null or the value is absent.
			m_RegValueName = RegName;
			m_RegValueType = RegType;
			m_DefValue = DefValue;
			if ( RegKey != null )
				m_Value = RegKey.GetValue( RegName );

			// Subclasses override PropertyValuePage_Load, and this subscription makes each page
			// run its override on load.
			Load += new EventHandler(PropertyValuePage_Load);
		}

		#endregion

		#region Public functions

		// Disposal is done through ManualDispose.
		protected override void Dispose( bool disposing )
		{
		}

		// Function for manual dispose of the control.
		public void ManualDispose( bool disposing )
		{
			// Clean up any resources being used.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			// The base Dispose runs only from here, since the Dispose override above is empty.
			base.Dispose (disposing);
		}

		// Save value function.
		public bool SaveValue(RegistryKey RegKey)
		{
			if ( RegKey == null )
				return false;
			if ( m_RegValueName == null )
				return false;
			// A value equal to the default is removed instead of written, and a missing value is
			// no error. Boxed numbers need Equals: two boxed 0s differ under == but match under
			// Equals.
			if ( m_Value == m_DefValue || m_Value.Equals(m_DefValue) )
				RegKey.DeleteValue( m_RegValueName, false );
			else 
			{
				if ( m_Value == null )
					return false;
				// Written with the kind fixed at construction, so m_Value must suit it: int for
				// DWord, string[] for MultiString.
				RegKey.SetValue(
					m_RegValueName,
					m_Value, 
					m_RegValueType 
					);
			}
			return true;
		}

		// Function that determine if changes can be applied.
		public bool CanApplyChanges()
		{
			return Validate();
		}


		// Function to update node in result pane view.
		public void UpdateData(ResultNode userNode)
		{
			// Update column 0.
			userNode.DisplayName = GetDisplayName();
			// Update column 1.
			userNode.SubItemDisplayNames[0] = GetControlValue();
		}

		#endregion

		#region Overloadable protected functions

		// Function called on page load.
		protected virtual void PropertyValuePage_Load(object sender, EventArgs e)
		{
		}
		// Set new value.
		public virtual bool SetValue()
		{
			return false;
		}

		// Get display name for node in SnapIn.
        public virtual string GetDisplayName()
        {
            return m_RegValueName;
        }

		// Get node value for SnapIn node.
		public virtual string GetControlValue()
		{
			// Null, including an absent registry value, shows as empty text.
			if ( m_Value == null ) return String.Empty;
			return m_Value.ToString();
		}

		// Update control with current value.
		public virtual bool SetControlValue()
		{
			return false;
		}

		#endregion
		
		#region Protected and private variables

		private string				m_RegValueName; // property string.
		private RegistryValueKind	m_RegValueType;	// property type.
		private object				m_DefValue;	// Default value for property.
		protected object			m_Value;	// Current property value.
		// Required designer variable.
		protected System.ComponentModel.IContainer components = null;

		#endregion
	}
}
