using System.ComponentModel;
using System.Windows.Forms;

namespace GaldaFen.CR.ZoomSelection_F
{
    /// <summary>
    /// Shows the ids of one document's gathered elements, joined by ';', in a read-only box the
    /// user can select and copy from. The same text can be pasted into ID Select.
    /// </summary>
    public class ID : System.Windows.Forms.Form
    {
        private IContainer components;
        private TextBox textBox1;

        public ID(string title, string ids)
        {
            InitializeComponent();
            Text = title;
            textBox1.Text = ids;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            textBox1 = new TextBox();
            SuspendLayout();
            textBox1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            textBox1.Location = new System.Drawing.Point(4, 4);
            textBox1.Multiline = true;
            textBox1.Name = "textBox1";
            textBox1.ReadOnly = true;
            textBox1.ScrollBars = ScrollBars.Vertical;
            textBox1.Size = new System.Drawing.Size(278, 84);
            textBox1.TabIndex = 0;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(286, 92);
            Controls.Add(textBox1);
            MaximizeBox = false;
            Name = "ID";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
