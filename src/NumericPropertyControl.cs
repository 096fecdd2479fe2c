/*
 * Edits an integer DWORD registry value with a NumericUpDown bounded by the minimum, maximum and
 * step passed in. The default given to the constructor is also the base class default. A missing
 * value therefore starts at that default, and saving that same number deletes the registry value.
 */
using System;
using Microsoft.Win32;
using System.Windows.Forms;
using System.ComponentModel;

namespace WinMessengerPropertiesViewSnapIn
{
	/// <summary>
	/// Summary description for NumericPropertyControl.
	/// </summary>
	public class NumericPropertyControl : PropertyValuePageControl
	{
		#region User interface variables

		private Label labelName;
		private NumericUpDown numericUpDownValue;
		private Label labelUnits;

		// Initialize the control.
		private void InitializeComponent()
		{
			this.labelName = new Label();
			this.numericUpDownValue = new NumericUpDown();
			this.labelUnits = new Label();
			((ISupportInitialize)(this.numericUpDownValue)).BeginInit();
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
			// numericUpDownValue
			// 
			this.numericUpDownValue.Location = new System.Drawing.Point (5, 45);
			this.numericUpDownValue.Name = "numericUpDownValue";
			this.numericUpDownValue.Size = new System.Drawing.Size (120, 20);
			this.numericUpDownValue.TabIndex = 1;
			// 
			// labelUnits
			// 
			this.labelUnits.AutoSize = true;
			this.labelUnits.Location = new System.Drawing.Point (132, 49);
			this.labelUnits.Name = "labelUnits";
			this.labelUnits.Size = new System.Drawing.Size (29, 13);
			this.labelUnits.TabIndex = 2;
			this.labelUnits.Text = "units";
			// 
			// NumericPropertyControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.labelUnits);
			this.Controls.Add (this.numericUpDownValue);
			this.Controls.Add (this.labelName);
			this.Name = "NumericPropertyControl";
			this.Size = new System.Drawing.Size (320, 150);
			((ISupportInitialize)(this.numericUpDownValue)).EndInit();
			this.ResumeLayout (false);
			this.PerformLayout();

		}

		#endregion
		#region Control data
		
		private string m_strLabel;
		private string m_strLabelUnits;
		private decimal m_nMin;
		private decimal m_nMax;
		private decimal m_nIncrement;

		#endregion

		#region Constructor
        // Constructor
        public NumericPropertyControl( 
			RegistryKey RegKey, 
			string RegName, 
			string strLable,
			string strLableUnits,
			int nDefaultValue,
			decimal nMin,
			decimal nMax,
			decimal nIncrement )
			: base( RegKey, RegName, RegistryValueKind.DWord, nDefaultValue )
		{
			InitializeComponent();
			m_strLabel = strLable;
			m_strLabelUnits= strLableUnits;
			m_nMin = nMin;
			m_nMax = nMax;
			m_nIncrement = nIncrement;
			// The base constructor leaves m_Value null when the registry has no such value.
			if ( m_Value == null ) m_Value = nDefaultValue;
		}

		#endregion

		#region Overloaded functions

		// Property page load function.
        protected override void PropertyValuePage_Load(object sender, EventArgs e)
        {
			labelName.Text = m_strLabel;
			labelUnits.Text = m_strLabelUnits;
			// Range and step are set before SetControlValue, because NumericUpDown rejects a Value
			// outside Minimum and Maximum.
			numericUpDownValue.Minimum = m_nMin;
			numericUpDownValue.Maximum = m_nMax;
			numericUpDownValue.Increment = m_nIncrement;
			SetControlValue();
        }

		// Property name.
		public override string GetDisplayName()
		{
			return m_strLabel;
		}
		
		// Set new value.
		public override bool SetValue()
		{
			// Stored as a boxed int so it compares equal to the int default on save; a fractional
			// value rounds to the nearest integer.
			m_Value = Convert.ToInt32( numericUpDownValue.Value );
			return true;
		}
		// Set initial value for control.
		public override bool SetControlValue()
		{
			// Clamping keeps out-of-range stored values usable: with a range of 1 to 60, a stored
			// 0 shows 1 and a stored 100 shows 60.
			numericUpDownValue.Value = Math.Min( m_nMax, Math.Max( m_nMin, Convert.ToDecimal( m_Value ) ) );
			return true;
		}
		// Get final value for display.
		public override string GetControlValue()
		{
			if ( m_Value != null )
				return m_Value.ToString()+" "+m_strLabelUnits;
			return "";
		}

		#endregion
	}
}
