using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace GaldaFen.MEP.Split_F
{
    partial class SplitByFormmini : Form
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private IContainer components = null;
        private Button Split;
        private ComboBox PT;
        private TextBox TBSMAX;
        private Label label8;
        private Button Close;
        private Button Move;
        private Label label3;
        private TextBox TBPMAX;
        private Label label5;
        private CheckBox Modify;
        private GroupBox groupBox1;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(SplitByFormmini));
            this.Split = new System.Windows.Forms.Button();
            this.PT = new System.Windows.Forms.ComboBox();
            this.TBSMAX = new System.Windows.Forms.TextBox();
            this.label8 = new System.Windows.Forms.Label();
            this.Close = new System.Windows.Forms.Button();
            this.Move = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.TBPMAX = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.Modify = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // Split
            // 
            this.Split.Location = new System.Drawing.Point(193, 116);
            this.Split.Name = "Split";
            this.Split.Size = new System.Drawing.Size(110, 23);
            this.Split.TabIndex = 16;
            this.Split.Text = "Split";
            this.Split.UseVisualStyleBackColor = true;
            this.Split.Click += new System.EventHandler(this.Split_Click);
            // 
            // PT
            // 
            this.PT.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.PT.Location = new System.Drawing.Point(99, 9);
            this.PT.Name = "PT";
            this.PT.Size = new System.Drawing.Size(204, 24);
            this.PT.TabIndex = 7;
            // 
            // TBSMAX
            // 
            this.TBSMAX.Location = new System.Drawing.Point(99, 80);
            this.TBSMAX.MaxLength = 4;
            this.TBSMAX.Name = "TBSMAX";
            this.TBSMAX.Size = new System.Drawing.Size(204, 24);
            this.TBSMAX.TabIndex = 12;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label8.Location = new System.Drawing.Point(12, 80);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(81, 16);
            this.label8.TabIndex = 6;
            this.label8.Text = "Spool Length";
            this.label8.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Close
            // 
            this.Close.Location = new System.Drawing.Point(193, 145);
            this.Close.Name = "Close";
            this.Close.Size = new System.Drawing.Size(110, 23);
            this.Close.TabIndex = 16;
            this.Close.Text = "Close";
            this.Close.UseVisualStyleBackColor = true;
            this.Close.Click += new System.EventHandler(this.Close_Click);
            // 
            // Move
            // 
            this.Move.Location = new System.Drawing.Point(82, 23);
            this.Move.Name = "Move";
            this.Move.Size = new System.Drawing.Size(75, 23);
            this.Move.TabIndex = 15;
            this.Move.Text = "Move";
            this.Move.UseVisualStyleBackColor = true;
            this.Move.Click += new System.EventHandler(this.Move_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label3.Location = new System.Drawing.Point(12, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(65, 16);
            this.label3.TabIndex = 1;
            this.label3.Text = "PipeTypes";
            this.label3.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // TBPMAX
            // 
            this.TBPMAX.Location = new System.Drawing.Point(99, 43);
            this.TBPMAX.MaxLength = 4;
            this.TBPMAX.Name = "TBPMAX";
            this.TBPMAX.Size = new System.Drawing.Size(204, 24);
            this.TBPMAX.TabIndex = 10;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Font = new System.Drawing.Font("Tahoma", 7.8F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label5.Location = new System.Drawing.Point(12, 43);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(73, 16);
            this.label5.TabIndex = 4;
            this.label5.Text = "Pipe Length";
            this.label5.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Modify
            // 
            this.Modify.AutoSize = true;
            this.Modify.Location = new System.Drawing.Point(6, 23);
            this.Modify.Name = "Modify";
            this.Modify.Size = new System.Drawing.Size(70, 21);
            this.Modify.TabIndex = 25;
            this.Modify.Text = "Modify";
            this.Modify.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.Modify);
            this.groupBox1.Controls.Add(this.Move);
            this.groupBox1.Location = new System.Drawing.Point(12, 111);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(164, 57);
            this.groupBox1.TabIndex = 26;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Move";
            // 
            // SplitByFormmini
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(7F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.ClientSize = new System.Drawing.Size(320, 176);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.Close);
            this.Controls.Add(this.Split);
            this.Controls.Add(this.PT);
            this.Controls.Add(this.TBSMAX);
            this.Controls.Add(this.TBPMAX);
            this.Controls.Add(this.label8);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.label3);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "SplitByFormmini";
            this.Text = "SPLITTER";
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
    }
}
