/*
 * Shows a small always-on-top waiting dialog that watches the file in filePath. A one-second timer
 * advances the bar and closes the dialog as soon as the file is gone, or after 30 ticks shows a
 * localized notice and closes.
 */
using System;
using System.IO;
using System.Windows.Forms;
using ValvaVex.BusinessSytem;

namespace EVDERIA.Com {
	public class FileSubmitedScreen : Form {

		private System.ComponentModel.IContainer components;
		private ProgressBar progressBar;
		private Timer timer;
		private Label label1;

        public FileSubmitedScreen() {
			InitializeComponent();

			TopMost = true;
		}

		public string filePath = "";

		private void FileSubmitedScreen_Load(object sender, EventArgs e) {
			progressBar.Value = 0;
			CenterToScreen();
			// An empty filePath closes the dialog before the timer starts, so nothing is watched.
			if(filePath == "") {
				Close();
				return;
			}
			timer.Enabled = true;
		}

		private void timer_Tick(object sender, EventArgs e) {
			progressBar.Value++;

            // The file disappearing means it was picked up, so the dialog closes without a
            // warning. A modal dialog is only hidden by Close, so the timer is stopped first.
            if (!File.Exists(filePath)) {
				timer.Stop();
				Close();
				return;
			}

			// At one tick per second the file gets about 30 seconds, and the bar's maximum of 40
			// is never reached.
			if (progressBar.Value == 30) {
				timer.Enabled = false;
				timer.Stop();
                MessageBox.Show(this, LocalizedStringTable.Msg_DataNotSubmited, LocalizedStringTable.GenericMessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Information);
				Close();
			}
		}

		protected override void Dispose(bool disposing) {
			if (disposing && components != null) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			components = new System.ComponentModel.Container();
			progressBar = new ProgressBar();
			timer = new Timer(components);
			label1 = new Label();
			this.SuspendLayout();
			// 
			// progressBar
			// 
			progressBar.Location = new System.Drawing.Point(12, 37);
			progressBar.Maximum = 40;
			progressBar.Name = "progressBar";
			progressBar.Size = new System.Drawing.Size(267, 23);
			progressBar.Style = ProgressBarStyle.Marquee;
			progressBar.TabIndex = 0;
			// 
			// timer
			// 
			timer.Interval = 1000;
			timer.Tick += new EventHandler(timer_Tick);
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(12, 15);
			label1.Name = "label1";
			label1.Size = new System.Drawing.Size(129, 13);
			label1.TabIndex = 1;
			label1.Text = "Data is being submitted ...";
			// 
			// FileSubmitedScreen
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			ClientSize = new System.Drawing.Size(292, 75);
			this.Controls.Add(label1);
			this.Controls.Add(progressBar);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			this.Name = "FileSubmitedScreen";
			ShowIcon = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterParent;
			this.Text = "Ixdavia Noah Sync";
			TopMost = true;
			Load += new EventHandler(FileSubmitedScreen_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
