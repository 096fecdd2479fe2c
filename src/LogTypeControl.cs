/*
 * Edits a DWORD registry value that picks one of two logging modes with two radio buttons. The
 * value is the checked button's index in Controls. label1 is added first, so radioButton1 sits at
 * index 1 and radioButton2 at index 2, and SetValue and SetControlValue both rely on that order.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WinMessengerPropertiesViewSnapIn
{
	/// <summary>
	/// Summary description for LogTypeControl.
	/// </summary>
	public class LogTypeControl : PropertyValuePageControl
	{
		
		#region Constructor

		// Constructor
		public LogTypeControl(RegistryKey RegKey)
			: base( RegKey, "LogType", RegistryValueKind.DWord, null )
		{
			InitializeComponent();
		}

		#endregion

		#region Overloaded functions

		// Called when page is loaded.
		protected override void PropertyValuePage_Load(object sender, EventArgs e)
		{
			label1.Text = Properties.Resources.LogHow;
		}

		// Property page name.
		public override string GetDisplayName()
		{
			return Properties.Resources.LoggingType;
		}

		// Set new value.
		public override bool SetValue()
		{
			m_Value = null;
			for( int i = 1; i < 3; i++ )
			{
				// Reordering the Controls.Add calls in InitializeComponent would change which
				// value each button writes.
				RadioButton rb = (RadioButton)Controls[i];
				if ( rb.Checked )
				{
					m_Value = i;
					return true;
				}
			}
			// With neither button checked, the value is left null and false is returned.
			return false;
		}

		// Get final value for display.
		public override string GetControlValue()
		{
			if ( m_Value != null )
			{
				int logType = (int)m_Value;
				// Only 1 and 2 have names; other numbers show through the base class as plain
				// text.
				if ( logType > 0 && logType < 3 )
				{
					string[] logTypeList = {
					  Properties.Resources.LoggingTypeValueFiles,
					  Properties.Resources.LoggingTypeValueSoap
								     };
					return logTypeList[logType-1];
				}
			}
			return base.GetControlValue();
		}

		// Set initial value for control.
		public override bool SetControlValue()
		{
			// A missing value converts to 0 and falls to the base, which returns false and checks
			// nothing; a stored 2 checks radioButton2.
			int logType = Convert.ToInt32( m_Value );
			if ( logType > 0 && logType < 3 )
			{
				RadioButton rb = (RadioButton)Controls[logType];
				rb.Checked = true;
				return true;
			}
			return base.SetControlValue();
		}

		#endregion

		#region User interface variables

		private RadioButton radioButton1;
		private RadioButton radioButton2;
		private Label label1;
		private void InitializeComponent()
		{
			this.radioButton1 = new RadioButton();
			this.radioButton2 = new RadioButton();
			this.label1 = new Label();
			this.SuspendLayout();
			// 
			// radioButton1
			// 
			this.radioButton1.AutoSize = true;
			this.radioButton1.CausesValidation = false;
			this.radioButton1.Location = new System.Drawing.Point (12, 67);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size (138, 17);
			this.radioButton1.TabIndex = 1;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = Properties.Resources.LogToXml;
			this.radioButton1.UseVisualStyleBackColor = true;
			// 
			// radioButton2
			// 
			this.radioButton2.AutoSize = true;
			this.radioButton2.Location = new System.Drawing.Point (12, 91);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size (291, 17);
			this.radioButton2.TabIndex = 2;
			this.radioButton2.TabStop = true;
			this.radioButton2.Text = Properties.Resources.LogToSoap;
			this.radioButton2.UseVisualStyleBackColor = true;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point (12, 27);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size (111, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "How to log messages:";
			// 
			// LogTypeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.label1);
			this.Controls.Add (this.radioButton1);
			this.Controls.Add (this.radioButton2);
			this.Name = "LogTypeControl";
			this.Size = new System.Drawing.Size (320, 150);
			this.ResumeLayout (false);
			this.PerformLayout();

		}
	
		#endregion

	}
}
