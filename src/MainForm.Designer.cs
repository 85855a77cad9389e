using System;
using System.Windows.Forms;

namespace Updater
{
	partial class MainForm
	{
		private System.ComponentModel.IContainer components = null;
		
		protected override void Dispose(bool disposing)
		{
			if (disposing) {
				if (components != null) {
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}
		
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.lbl_state = new System.Windows.Forms.Label();
			this.pb_progress = new System.Windows.Forms.ProgressBar();
			this.btn_quit = new System.Windows.Forms.Button();
			this.lb_updates = new System.Windows.Forms.ListBox();
			this.lbl_changes = new System.Windows.Forms.Label();
			this.lbl_updates = new System.Windows.Forms.Label();
			this.lbl_optional = new System.Windows.Forms.Label();
			this.clb_optional = new System.Windows.Forms.CheckedListBox();
			this.btn_check = new System.Windows.Forms.Button();
			this.tb_changes = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// lbl_state
			// 
			this.lbl_state.BackColor = System.Drawing.SystemColors.Control;
			this.lbl_state.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.lbl_state.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.lbl_state.Location = new System.Drawing.Point(0, 209);
			this.lbl_state.Name = "lbl_state";
			this.lbl_state.Size = new System.Drawing.Size(543, 23);
			this.lbl_state.TabIndex = 0;
			this.lbl_state.Text = "Click 'Check' to search for updates.";
			this.lbl_state.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// pb_progress
			// 
			this.pb_progress.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.pb_progress.Location = new System.Drawing.Point(12, 181);
			this.pb_progress.Name = "pb_progress";
			this.pb_progress.Size = new System.Drawing.Size(367, 23);
			this.pb_progress.TabIndex = 1;
			// 
			// btn_quit
			// 
			this.btn_quit.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_quit.Location = new System.Drawing.Point(460, 181);
			this.btn_quit.Name = "btn_quit";
			this.btn_quit.Size = new System.Drawing.Size(71, 23);
			this.btn_quit.TabIndex = 3;
			this.btn_quit.Text = "Quit";
			this.btn_quit.UseVisualStyleBackColor = true;
			this.btn_quit.Click += new System.EventHandler(this.Btn_quitClick);
			// 
			// lb_updates
			// 
			this.lb_updates.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.lb_updates.FormattingEnabled = true;
			this.lb_updates.HorizontalScrollbar = true;
			this.lb_updates.IntegralHeight = false;
			this.lb_updates.Location = new System.Drawing.Point(273, 28);
			this.lb_updates.Name = "lb_updates";
			this.lb_updates.SelectionMode = System.Windows.Forms.SelectionMode.None;
			this.lb_updates.Size = new System.Drawing.Size(106, 149);
			this.lb_updates.TabIndex = 5;
			this.lb_updates.TabStop = false;
			// 
			// lbl_changes
			// 
			this.lbl_changes.Location = new System.Drawing.Point(9, 9);
			this.lbl_changes.Name = "lbl_changes";
			this.lbl_changes.Size = new System.Drawing.Size(68, 16);
			this.lbl_changes.TabIndex = 7;
			this.lbl_changes.Text = "Changes:";
			// 
			// lbl_updates
			// 
			this.lbl_updates.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbl_updates.Location = new System.Drawing.Point(270, 9);
			this.lbl_updates.Name = "lbl_updates";
			this.lbl_updates.Size = new System.Drawing.Size(112, 16);
			this.lbl_updates.TabIndex = 8;
			this.lbl_updates.Text = "Needed updates:";
			// 
			// lbl_optional
			// 
			this.lbl_optional.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.lbl_optional.Location = new System.Drawing.Point(382, 9);
			this.lbl_optional.Name = "lbl_optional";
			this.lbl_optional.Size = new System.Drawing.Size(95, 19);
			this.lbl_optional.TabIndex = 9;
			this.lbl_optional.Text = "Optional:";
			// 
			// clb_optional
			// 
			this.clb_optional.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.clb_optional.CheckOnClick = true;
			this.clb_optional.FormattingEnabled = true;
			this.clb_optional.HorizontalScrollbar = true;
			this.clb_optional.IntegralHeight = false;
			this.clb_optional.Location = new System.Drawing.Point(385, 28);
			this.clb_optional.Name = "clb_optional";
			this.clb_optional.Size = new System.Drawing.Size(146, 149);
			this.clb_optional.TabIndex = 10;
			this.clb_optional.TabStop = false;
			this.clb_optional.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.Clb_optionalItemCheck);
			// 
			// btn_check
			// 
			this.btn_check.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btn_check.Location = new System.Drawing.Point(385, 181);
			this.btn_check.Name = "btn_check";
			this.btn_check.Size = new System.Drawing.Size(69, 23);
			this.btn_check.TabIndex = 11;
			this.btn_check.Text = "Check";
			this.btn_check.UseVisualStyleBackColor = true;
			this.btn_check.Click += new System.EventHandler(this.Btn_checkClick);
			// 
			// tb_changes
			// 
			this.tb_changes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
			| System.Windows.Forms.AnchorStyles.Left) 
			| System.Windows.Forms.AnchorStyles.Right)));
			this.tb_changes.Location = new System.Drawing.Point(12, 28);
			this.tb_changes.Multiline = true;
			this.tb_changes.Name = "tb_changes";
			this.tb_changes.ReadOnly = true;
			this.tb_changes.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.tb_changes.Size = new System.Drawing.Size(255, 149);
			this.tb_changes.TabIndex = 12;
			this.tb_changes.TabStop = false;
			// 
			// MainForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(543, 232);
			this.Controls.Add(this.tb_changes);
			this.Controls.Add(this.btn_check);
			this.Controls.Add(this.clb_optional);
			this.Controls.Add(this.lbl_optional);
			this.Controls.Add(this.lbl_updates);
			this.Controls.Add(this.lbl_changes);
			this.Controls.Add(this.lb_updates);
			this.Controls.Add(this.btn_quit);
			this.Controls.Add(this.pb_progress);
			this.Controls.Add(this.lbl_state);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MinimumSize = new System.Drawing.Size(500, 220);
			this.Name = "MainForm";
			this.Text = "Updater";
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		private System.Windows.Forms.TextBox tb_changes;
		private System.Windows.Forms.Button btn_check;
		private System.Windows.Forms.CheckedListBox clb_optional;
		private System.Windows.Forms.Label lbl_optional;
		private System.Windows.Forms.Label lbl_updates;
		private System.Windows.Forms.Label lbl_changes;
		private System.Windows.Forms.ListBox lb_updates;
		private System.Windows.Forms.Button btn_quit;
		private System.Windows.Forms.ProgressBar pb_progress;
		private System.Windows.Forms.Label lbl_state;
	}
}
