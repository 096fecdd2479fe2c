/*
 * Edits a DWORD registry bit mask with two check boxes, bit 1 for incoming and bit 2 for outgoing
 * messages. The default is 0, so a missing value reads as 0, and saving with both boxes clear
 * deletes the registry value.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WinMessengerPropertiesViewSnapIn
{
	/// <summary>
	/// Summary description for what to log type property.
	/// </summary>
	public class WhatLogControl : PropertyValuePageControl
	{
		#region User interface varialbes

		private Label label1;
		private CheckBox checkBox1;
		private CheckBox checkBox2;
		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.checkBox1 = new CheckBox();
			this.checkBox2 = new CheckBox();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point (5, 5);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size (65, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "What to log:";
			// 
			// checkBox1
			// 
			this.checkBox1.AutoSize = true;
			this.checkBox1.Location = new System.Drawing.Point (15, 45);
			this.checkBox1.Name = "checkBox1";
			this.checkBox1.Size = new System.Drawing.Size (119, 17);
			this.checkBox1.TabIndex = 1;
			this.checkBox1.Text = Properties.Resources.LogIncoming;
			this.checkBox1.UseVisualStyleBackColor = true;
			// 
			// checkBox2
			// 
			this.checkBox2.AutoSize = true;
			this.checkBox2.Location = new System.Drawing.Point (15, 70);
			this.checkBox2.Name = "checkBox2";
			this.checkBox2.Size = new System.Drawing.Size (119, 17);
			this.checkBox2.TabIndex = 2;
			this.checkBox2.Text = Properties.Resources.LogOutgoing;
			this.checkBox2.UseVisualStyleBackColor = true;
			// 
			// WhatLogControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.label1);
			this.Controls.Add (this.checkBox1);
			this.Controls.Add (this.checkBox2);
			this.Name = "WhatLogControl";
			this.Size = new System.Drawing.Size (320, 150);
			this.ResumeLayout (false);
			this.PerformLayout();
		}
	
		#endregion

		#region Constructor

		// Constructor
		public WhatLogControl(RegistryKey RegKey )
			: base( RegKey, "WhatToLog", RegistryValueKind.DWord, 0 )
		{
			InitializeComponent();
			if ( m_Value == null ) m_Value = 0;
		}

		#endregion

		#region Overloaded functions

		// Called when page is loaded.
		protected override void PropertyValuePage_Load(object sender, EventArgs e)
		{
			label1.Text = Properties.Resources.LogMessages;
		}

		// Property page name.
		public override string GetDisplayName()
		{
			return Properties.Resources.LogMessagesDisplay;
		}

		// Set new value.
		public override bool SetValue()
		{
			m_Value = null;
			int whatLog = 0;
			if ( checkBox1.Checked ) whatLog |= 1;	// Incoming messages.
			if ( checkBox2.Checked ) whatLog |= 2;	// Outgoing messages.
			// Example: with both boxes checked, the value is 1 | 2 = 3.
			m_Value = whatLog;
			return true;
		}

		// Get final value for display.
		public override string GetControlValue()
		{
			if ( m_Value != null )
			{
				int whatLog = (int)m_Value;
				// Values 0 to 3 index the name list directly, e.g. 2 gives the outgoing-only text;
				// any other value shows as a plain number.
				if ( whatLog >= 0 && whatLog < 4 )
				{
					string[] logList = {
										Properties.Resources.LogMessagesValueNothing, 
										Properties.Resources.LogMessagesValueIncoming, 
										Properties.Resources.LogMessagesValueOutgoing, 
										Properties.Resources.LogMessagesValueAll
									 };
					return logList[whatLog];
				}
			}
			return base.GetControlValue();
		}

		// Set initial value for control.
		public override bool SetControlValue()
		{
			int whatLog = Convert.ToInt32( m_Value );
			// Higher bits are ignored, so a stored 5 checks only the incoming box.
			checkBox1.Checked = (0 != ( whatLog & 1 ));
			checkBox2.Checked = (0 != ( whatLog & 2 ));
			return true;
		}

		#endregion
	}
}
