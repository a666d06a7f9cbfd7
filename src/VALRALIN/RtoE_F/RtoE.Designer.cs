namespace GaldaFen.VALRALIN.RtoE_F
{
    partial class RtoE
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

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(RtoE));
            this.button2 = new System.Windows.Forms.Button();
            this.TEX = new System.Windows.Forms.Button();
            this.GetD = new System.Windows.Forms.Button();
            this.TR = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // button2
            // 
            this.button2.Location = new System.Drawing.Point(12, 95);
            this.button2.Name = "button2";
            this.button2.Size = new System.Drawing.Size(95, 23);
            this.button2.TabIndex = 3;
            this.button2.Text = "Close";
            this.button2.UseVisualStyleBackColor = true;
            this.button2.Click += new System.EventHandler(this.button2_Click);
            // 
            // TEX
            // 
            this.TEX.Enabled = false;
            this.TEX.Location = new System.Drawing.Point(12, 35);
            this.TEX.Name = "TEX";
            this.TEX.Size = new System.Drawing.Size(97, 23);
            this.TEX.TabIndex = 4;
            this.TEX.Text = "Data To Excel";
            this.TEX.UseVisualStyleBackColor = true;
            this.TEX.Click += new System.EventHandler(this.TEX_Click);
            // 
            // GetD
            // 
            this.GetD.Enabled = false;
            this.GetD.Location = new System.Drawing.Point(12, 5);
            this.GetD.Name = "GetD";
            this.GetD.Size = new System.Drawing.Size(97, 23);
            this.GetD.TabIndex = 5;
            this.GetD.Text = "Get Revit Data";
            this.GetD.UseVisualStyleBackColor = true;
            this.GetD.Click += new System.EventHandler(this.GetD_Click);
            // 
            // TR
            // 
            this.TR.Enabled = false;
            this.TR.Location = new System.Drawing.Point(12, 65);
            this.TR.Name = "TR";
            this.TR.Size = new System.Drawing.Size(95, 23);
            this.TR.TabIndex = 6;
            this.TR.Text = "Data To Revit";
            this.TR.UseVisualStyleBackColor = true;
            this.TR.Click += new System.EventHandler(this.TR_Click);
            // 
            // RtoE
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(121, 123);
            this.ControlBox = false;
            this.Controls.Add(this.TR);
            this.Controls.Add(this.GetD);
            this.Controls.Add(this.TEX);
            this.Controls.Add(this.button2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.Name = "RtoE";
            this.Text = "Revit to Excel";
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.Button button2;
        private System.Windows.Forms.Button TEX;
        private System.Windows.Forms.Button GetD;
        private System.Windows.Forms.Button TR;
    }
}
