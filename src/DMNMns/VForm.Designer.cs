namespace DMNMns
{
	partial class VForm
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.tb1 = new System.Windows.Forms.TextBox();
			this.tb2 = new System.Windows.Forms.TextBox();
			this.tb1b = new System.Windows.Forms.TextBox();
			this.SuspendLayout();
			// 
			// tb1
			// 
			this.tb1.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tb1.Location = new System.Drawing.Point(12, 12);
			this.tb1.Multiline = true;
			this.tb1.Name = "tb1";
			this.tb1.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tb1.Size = new System.Drawing.Size(245, 395);
			this.tb1.TabIndex = 0;
			// 
			// tb2
			// 
			this.tb2.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tb2.Location = new System.Drawing.Point(547, 12);
			this.tb2.Multiline = true;
			this.tb2.Name = "tb2";
			this.tb2.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tb2.Size = new System.Drawing.Size(302, 395);
			this.tb2.TabIndex = 0;
			// 
			// tb1b
			// 
			this.tb1b.Font = new System.Drawing.Font("ＭＳ ゴシック", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(128)));
			this.tb1b.Location = new System.Drawing.Point(263, 12);
			this.tb1b.Multiline = true;
			this.tb1b.Name = "tb1b";
			this.tb1b.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.tb1b.Size = new System.Drawing.Size(245, 395);
			this.tb1b.TabIndex = 0;
			// 
			// VForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size(891, 478);
			this.Controls.Add(this.tb2);
			this.Controls.Add(this.tb1b);
			this.Controls.Add(this.tb1);
			this.Name = "VForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
			this.Text = "DMNMns";
			this.Load += new System.EventHandler(this.VForm_Load);
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		private System.Windows.Forms.TextBox tb1;
		private System.Windows.Forms.TextBox tb2;
		private System.Windows.Forms.TextBox tb1b;
	}
}
