/*
 * Hosts a PropertyViewControl filling a dialog form and passes calls and events between the caller
 * and that control. Each Add method hands its arguments straight to the control, and the control's
 * Help and NeedSaveInfo events are raised again from the dialog, so a caller subscribes only to
 * the dialog. The control exists only once InitializeComponent has run in the constructor.
 */
using System;
using System.Windows.Forms;

namespace PropertyViewer
{
	public class PropertyViewDialog : Form
	{
		private System.ComponentModel.IContainer components;
		private PropertyViewControl oPropertyViewCtrl;

		/// <summary>
		/// Raised with the embedded control as sender, not the dialog, because the handler passes
		/// on the sender it was given.
		/// </summary>
		public event EventHandler<EventArgs> Help;
		public event EventHandler<NeedSaveInfoEventArgs> NeedSaveInfo;

		public PropertyViewDialog()
		{
			InitializeComponent();
		}

		public void AddLayer(int id, string exp, bool active)
		{
			oPropertyViewCtrl.AddLayer(id, exp, active);
		}

		public void AddPort(string name, string exp, string m, string type, string dim, bool active)
		{
			oPropertyViewCtrl.AddPort(name, exp, m, type, dim, active);
		}

		public void AddParameter(string name, string caption, string type, string unit, string min, string max, string data, string value, bool active)
		{
			oPropertyViewCtrl.AddParameter(name, caption, type, unit, min, max, data, value, active);
		}

		public void AddComputation(string name, string exp, string type, string value)
		{
			oPropertyViewCtrl.AddComputation(name, exp, type, value);
		}

		public void AddFailure(int id, string trace)
		{
			oPropertyViewCtrl.AddFailure(id, trace);
		}

		/// <summary>
		/// With no subscriber the control's Help event is simply dropped.
		/// </summary>
		private void oPropertyViewCtrl_Help(object sender, EventArgs e)
		{
			if (Help != null)
				Help(sender, e);
		}

		/// <summary>
		/// The same args instance the control raised is passed on, not a copy.
		/// </summary>
		private void oPropertyViewCtrl_NeedSaveInfo(object sender, NeedSaveInfoEventArgs e)
		{
			if (NeedSaveInfo != null)
				NeedSaveInfo(sender, e);
		}

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            this.oPropertyViewCtrl = new PropertyViewer.PropertyViewControl();
            this.SuspendLayout();
            // 
            // oPropertyViewCtrl
            // 
            this.oPropertyViewCtrl.BackColor = System.Drawing.Color.White;
            this.oPropertyViewCtrl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.oPropertyViewCtrl.Location = new System.Drawing.Point(0, 0);
            this.oPropertyViewCtrl.MinimumSize = new System.Drawing.Size(350, 50);
            this.oPropertyViewCtrl.Name = "oPropertyViewCtrl";
            this.oPropertyViewCtrl.Size = new System.Drawing.Size(881, 344);
            this.oPropertyViewCtrl.TabIndex = 0;
            this.oPropertyViewCtrl.Help += new System.EventHandler<System.EventArgs>(this.oPropertyViewCtrl_Help);
            this.oPropertyViewCtrl.NeedSaveInfo += new System.EventHandler<PropertyViewer.NeedSaveInfoEventArgs>(this.oPropertyViewCtrl_NeedSaveInfo);
            // 
            // PropertyViewDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(881, 344);
            this.Controls.Add(this.oPropertyViewCtrl);
            this.DoubleBuffered = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(400, 100);
            this.Name = "PropertyViewDialog";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "PropertyViewDialog";
            this.ResumeLayout(false);

        }
		#endregion
	}
}
