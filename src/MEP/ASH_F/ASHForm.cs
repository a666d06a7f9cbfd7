/*
 * Defines a fixed-size dialog with one text box and OK and Cancel buttons. The key filter limits
 * typing to digits, backspace and a single point, and the caller reads Coefficient once the dialog
 * returns.
 */
using System.ComponentModel;
using System.Windows.Forms;

namespace GaldaFen.MEP.ASH_F
{
    /// <summary>
    /// Asks for the new ASHRAE loss coefficient. The box takes digits and one decimal point; OK
    /// closes with DialogResult.OK, Cancel or the window's close button with DialogResult.Cancel.
    /// </summary>
    public class ASHForm : System.Windows.Forms.Form
    {
        private IContainer components;
        private Label label1;
        private TextBox textBox1;
        private Button button1;
        private Button button2;

        public ASHForm()
        {
            InitializeComponent();
            // The key filter is attached here rather than in InitializeComponent.
            textBox1.KeyPress += new KeyPressEventHandler(textboxNumberic_KeyPress);
        }

        // The text as typed; ASH parses it.
        public string Coefficient
        {
            // The text may be empty or just ".", since the key filter allows both.
            get { return textBox1.Text; }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void textboxNumberic_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Digits and backspace as in Splitter, plus '.' while the box has none.
            e.Handled = !char.IsDigit(e.KeyChar) && !((e.KeyChar == (char)Keys.Back)) && !(e.KeyChar == '.' && !textBox1.Text.Contains("."));
        }

        private void InitializeComponent()
        {
            label1 = new Label();
            textBox1 = new TextBox();
            button1 = new Button();
            button2 = new Button();
            SuspendLayout();
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(12, 15);
            label1.Name = "label1";
            label1.Text = "Loss Coefficient";
            textBox1.Location = new System.Drawing.Point(110, 12);
            textBox1.Name = "textBox1";
            textBox1.Size = new System.Drawing.Size(100, 20);
            textBox1.TabIndex = 0;
            button1.DialogResult = DialogResult.OK;
            button1.Location = new System.Drawing.Point(54, 45);
            button1.Name = "button1";
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 1;
            button1.Text = "OK";
            button2.DialogResult = DialogResult.Cancel;
            button2.Location = new System.Drawing.Point(135, 45);
            button2.Name = "button2";
            button2.Size = new System.Drawing.Size(75, 23);
            button2.TabIndex = 2;
            button2.Text = "Cancel";
            AcceptButton = button1;
            CancelButton = button2;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            ClientSize = new System.Drawing.Size(224, 80);
            Controls.Add(label1);
            Controls.Add(textBox1);
            Controls.Add(button1);
            Controls.Add(button2);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ASHForm";
            ShowIcon = false;
            StartPosition = FormStartPosition.CenterScreen;
            Text = "Change Ashrae";
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
