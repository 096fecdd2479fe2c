/*
 * Edits the registry DWORD LogSchedule, which chooses when a new log file starts, with four radio
 * buttons. Value and button are linked by position: value i belongs to Controls[i+1], because the
 * label was added to Controls first. Values outside 0 to 3 are left to the base class for display
 * and for setting the control.
 */
using System;
using System.Windows.Forms;
using Microsoft.Win32;

namespace WinMessengerPropertiesViewSnapIn
{
	/// <summary>
	/// When a new log file is started: 0 never, 1 every day, 2 every week, 3 every month.
	/// </summary>
	public class LogScheduleControl : PropertyValuePageControl
	{
		
		#region Constructor

		// Constructor
		public LogScheduleControl(RegistryKey RegKey)
			: base( RegKey, "LogSchedule", RegistryValueKind.DWord, 0 )
		{
			InitializeComponent();
			if ( m_Value == null ) m_Value = 0;
		}

		#endregion

		#region Overloaded functions

		// Called when page is loaded.
		protected override void PropertyValuePage_Load(object sender, EventArgs e)
		{
			label1.Text = Properties.Resources.LogScheduleWhen;
		}

		// Property page name.
		public override string GetDisplayName()
		{
			return Properties.Resources.LogSchedule;
		}

		// Set new value: radio button i+1 stands for schedule i.
		public override bool SetValue()
		{
			for( int i = 0; i < 4; i++ )
			{
				// Index i+1 skips the label at index 0, so reordering the Controls.Add calls would
				// break this mapping.
				RadioButton rb = (RadioButton)Controls[i+1];
				if ( rb.Checked )
				{
					m_Value = i;
					return true;
				}
			}
			// When no button is checked, m_Value keeps its old value and false is returned.
			return false;
		}

		// Get final value for display.
		public override string GetControlValue()
		{
			int logSchedule = Convert.ToInt32( m_Value );
			if ( logSchedule >= 0 && logSchedule < 4 )
			{
				string[] logScheduleList = {
				  Properties.Resources.LogScheduleNever,
				  Properties.Resources.LogScheduleDaily,
				  Properties.Resources.LogScheduleWeekly,
				  Properties.Resources.LogScheduleMonthly
							     };
				return logScheduleList[logSchedule];
			}
			return base.GetControlValue();
		}

		// Set initial value for control.
		public override bool SetControlValue()
		{
			int logSchedule = Convert.ToInt32( m_Value );
			if ( logSchedule >= 0 && logSchedule < 4 )
			{
				// A stored 2 checks Controls[3], which is radioButton3, the weekly choice.
				RadioButton rb = (RadioButton)Controls[logSchedule+1];
				rb.Checked = true;
				return true;
			}
			return base.SetControlValue();
		}

		#endregion

		#region User interface variables

		private Label label1;
		private RadioButton radioButton1;
		private RadioButton radioButton2;
		private RadioButton radioButton3;
		private RadioButton radioButton4;
		private void InitializeComponent()
		{
			this.label1 = new Label();
			this.radioButton1 = new RadioButton();
			this.radioButton2 = new RadioButton();
			this.radioButton3 = new RadioButton();
			this.radioButton4 = new RadioButton();
			this.SuspendLayout();
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point (12, 12);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size (150, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "When to start a new log file:";
			// 
			// radioButton1
			// 
			this.radioButton1.AutoSize = true;
			this.radioButton1.Location = new System.Drawing.Point (12, 37);
			this.radioButton1.Name = "radioButton1";
			this.radioButton1.Size = new System.Drawing.Size (54, 17);
			this.radioButton1.TabIndex = 1;
			this.radioButton1.TabStop = true;
			this.radioButton1.Text = Properties.Resources.LogScheduleNever;
			this.radioButton1.UseVisualStyleBackColor = true;
			// 
			// radioButton2
			// 
			this.radioButton2.AutoSize = true;
			this.radioButton2.Location = new System.Drawing.Point (12, 60);
			this.radioButton2.Name = "radioButton2";
			this.radioButton2.Size = new System.Drawing.Size (72, 17);
			this.radioButton2.TabIndex = 2;
			this.radioButton2.TabStop = true;
			this.radioButton2.Text = Properties.Resources.LogScheduleDaily;
			this.radioButton2.UseVisualStyleBackColor = true;
			// 
			// radioButton3
			// 
			this.radioButton3.AutoSize = true;
			this.radioButton3.Location = new System.Drawing.Point (12, 83);
			this.radioButton3.Name = "radioButton3";
			this.radioButton3.Size = new System.Drawing.Size (78, 17);
			this.radioButton3.TabIndex = 3;
			this.radioButton3.TabStop = true;
			this.radioButton3.Text = Properties.Resources.LogScheduleWeekly;
			this.radioButton3.UseVisualStyleBackColor = true;
			// 
			// radioButton4
			// 
			this.radioButton4.AutoSize = true;
			this.radioButton4.Location = new System.Drawing.Point (12, 106);
			this.radioButton4.Name = "radioButton4";
			this.radioButton4.Size = new System.Drawing.Size (82, 17);
			this.radioButton4.TabIndex = 4;
			this.radioButton4.TabStop = true;
			this.radioButton4.Text = Properties.Resources.LogScheduleMonthly;
			this.radioButton4.UseVisualStyleBackColor = true;
			// 
			// LogScheduleControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.Controls.Add (this.label1);
			this.Controls.Add (this.radioButton1);
			this.Controls.Add (this.radioButton2);
			this.Controls.Add (this.radioButton3);
			this.Controls.Add (this.radioButton4);
			this.Name = "LogScheduleControl";
			this.Size = new System.Drawing.Size (320, 150);
			this.ResumeLayout (false);
			this.PerformLayout();

		}
	
		#endregion

	}
}
