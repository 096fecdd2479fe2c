/*
 * Edits an on/off registry setting stored as a DWORD with two radio buttons. SetControlValue
 * checks the button that matches the stored value. SetValue turns the checked button back into 1
 * or 0. GetWords supplies the paired wording from BoolType, used both for the button captions and
 * for the displayed value.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;

namespace WinMessengerPropertiesViewSnapIn
{
	/// <summary>
	/// Summary description for BoolPropertyControl.
	/// </summary>
	public class BoolPropertyControl : PropertyValuePageControl
	{
		#region User interface variables

		private Label labelName;
		private RadioButton radioButtonTrue;
		private RadioButton radioButtonFalse;

		// Initialize the control.
		private void InitializeComponent()
		{
			this.labelName = new Label();
			this.radioButtonTrue = new RadioButton();
			this.radioButtonFalse = new RadioButton();
			this.SuspendLayout();
			// 
			// labelName
			// 
			this.labelName.Location = new System.Drawing.Point (5, 5);
			this.labelName.Name = "labelName";
			this.labelName.Size = new System.Drawing.Size (310, 30);
			this.labelName.TabIndex = 0;
			this.labelName.Text = "Name of property";
			// 
			// radioButtonTrue
			// 
			this.radioButtonTrue.AutoSize = true;
			this.radioButtonTrue.Location = new System.Drawing.Point (12, 45);
			this.radioButtonTrue.Name = "radioButtonTrue";
			this.radioButtonTrue.Size = new System.Drawing.Size (43, 17);
			this.radioButtonTrue.TabIndex = 1;
			this.radioButtonTrue.TabStop = true;
			this.radioButtonTrue.Text = "Yes";
			this.radioButtonTrue.UseVisualStyleBackColor = true;
			// 
			// radioButtonFalse
			// 
			this.radioButtonFalse.AutoSize = true;
			this.radioButtonFalse.Location = new System.Drawing.Point (12, 68);
			this.radioButtonFalse.Name = "radioButtonFalse";
			this.radioButtonFalse.Size = new System.Drawing.Size (39, 17);
			this.radioButtonFalse.TabIndex = 2;
			this.radioButtonFalse.TabStop = true;
			this.radioButtonFalse.Text = "No";
			this.radioButtonFalse.UseVisualStyleBackColor = true;
			// 
			// BoolPropertyControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.labelName);
			this.Controls.Add (this.radioButtonTrue);
			this.Controls.Add (this.radioButtonFalse);
			this.Name = "BoolPropertyControl";
			this.Size = new System.Drawing.Size (320, 150);
			this.ResumeLayout (false);
			this.PerformLayout();
		}

		#endregion

		#region Control data

		private BoolType m_BoolType;	// Yes/No or Enabled/Disabled wording.
		private string m_strLabel;		// Display name for control.

		#endregion

		#region Constructor
		// Constructor: the value is a REG_DWORD, 1 for true and 0 for false.
		public BoolPropertyControl(
			RegistryKey RegKey,
			string RegName,
			BoolType boolType,
			string strLable,
			bool bDefaultValue )
			: base( RegKey, RegName, RegistryValueKind.DWord, bDefaultValue ? 1 : 0 )
		{
			InitializeComponent();
			m_BoolType = boolType;
			m_strLabel = strLable;
			// The default is used only when the base constructor left no value. It is stored as an
			// int, 1 or 0, to match the DWORD kind.
			if ( m_Value == null ) m_Value = bDefaultValue ? 1 : 0;
		}

		#endregion

		#region Overloaded functions

		// Called when page is loaded.
		protected override void PropertyValuePage_Load(object sender, EventArgs e)
		{
			string[] words = GetWords();
			labelName.Text = m_strLabel;
			radioButtonTrue.Text = words[0];
			radioButtonFalse.Text = words[1];
		}

		// Property name.
		public override string GetDisplayName()
		{
			return m_strLabel;
		}

		// Set new value.
		public override bool SetValue()
		{
			m_Value = radioButtonTrue.Checked ? 1 : 0;
			return true;
		}

		// Get final value for display.
		public override string GetControlValue()
		{
			// Any nonzero value counts as true and maps to word 0. A stored 5 shows the true word,
			// and 0 shows the false word.
			return GetWords()[ Convert.ToInt32( m_Value ) != 0 ? 0 : 1 ];
		}

		// Set initial value for control.
		public override bool SetControlValue()
		{
			bool bValue = ( Convert.ToInt32( m_Value ) != 0 );
			radioButtonTrue.Checked = bValue;
			radioButtonFalse.Checked = !bValue;
			return true;
		}

		#endregion

		#region Private functions

		// Words for true and false, as the bool type asks.
		private string[] GetWords()
		{
			// Index 0 is the true word and index 1 the false word; the Load handler and
			// GetControlValue both rely on that order.
			if ( m_BoolType == BoolType.ENDIS )
				return new string[] { Properties.Resources.ValueEnabled, Properties.Resources.ValueDisabled };
			return new string[] { Properties.Resources.ValueYes, Properties.Resources.ValueNo };
		}

		#endregion
	}
}
