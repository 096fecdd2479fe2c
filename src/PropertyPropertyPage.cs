using System;
using System.Windows.Forms;
using Microsoft.ManagementConsole;

namespace WinMessengerPropertiesViewSnapIn
{
	/// <summary>
	/// Property page that holds the control of one property.
	/// </summary>
	public class PropertyPropertyPage : PropertyPage
	{
		#region Constructor

		// Constructor: the page shows the property control, titled with its name.
		public PropertyPropertyPage( UserControl pageControl )
		{
			m_Control = (PropertyValuePageControl)pageControl;
			Control = pageControl;
			Title = m_Control.GetDisplayName();
		}

		#endregion

		#region Overloaded functions

		// Called when the page is shown: the control takes the current value.
		protected override void OnInitialize()
		{
			m_Control.SetControlValue();
		}

		// Apply the control's value to the property and to the selected node (OK applies too).
		protected override bool OnApply()
		{
			if ( !m_Control.CanApplyChanges() )
				return false;
			m_Control.SetValue();
			m_Control.UpdateData( ParentSheet.SelectionObject as ResultNode );
			return true;
		}

		#endregion

		#region Private variables

		private PropertyValuePageControl m_Control;	// Control of the property.

		#endregion
	}
}
