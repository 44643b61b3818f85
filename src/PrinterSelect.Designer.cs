namespace WebPrintServer
{
    partial class PrinterSelect
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.ApplicationPrinters = new System.Windows.Forms.ComboBox();
            this.SpecialtyPrinters = new System.Windows.Forms.ComboBox();
            this.btnRefreshPrinterLists = new System.Windows.Forms.Button();
            this.btnSetApplicationPrinter = new System.Windows.Forms.Button();
            this.btnSetSpecialtyPrinter = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textSpecialtyPrinter = new System.Windows.Forms.TextBox();
            this.textApplicationPrinter = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // ApplicationPrinters
            // 
            this.ApplicationPrinters.FormattingEnabled = true;
            this.ApplicationPrinters.Location = new System.Drawing.Point(12, 57);
            this.ApplicationPrinters.Name = "ApplicationPrinters";
            this.ApplicationPrinters.Size = new System.Drawing.Size(257, 24);
            this.ApplicationPrinters.TabIndex = 0;
            // 
            // SpecialtyPrinters
            // 
            this.SpecialtyPrinters.FormattingEnabled = true;
            this.SpecialtyPrinters.Location = new System.Drawing.Point(12, 161);
            this.SpecialtyPrinters.Name = "SpecialtyPrinters";
            this.SpecialtyPrinters.Size = new System.Drawing.Size(257, 24);
            this.SpecialtyPrinters.TabIndex = 1;
            // 
            // btnRefreshPrinterLists
            // 
            this.btnRefreshPrinterLists.Location = new System.Drawing.Point(12, 205);
            this.btnRefreshPrinterLists.Name = "btnRefreshPrinterLists";
            this.btnRefreshPrinterLists.Size = new System.Drawing.Size(184, 52);
            this.btnRefreshPrinterLists.TabIndex = 2;
            this.btnRefreshPrinterLists.Text = "Refresh Printer Lists";
            this.btnRefreshPrinterLists.UseVisualStyleBackColor = true;
            this.btnRefreshPrinterLists.Click += new System.EventHandler(this.btnRefreshPrinterLists_Click);
            // 
            // btnSetApplicationPrinter
            // 
            this.btnSetApplicationPrinter.Location = new System.Drawing.Point(275, 29);
            this.btnSetApplicationPrinter.Name = "btnSetApplicationPrinter";
            this.btnSetApplicationPrinter.Size = new System.Drawing.Size(184, 52);
            this.btnSetApplicationPrinter.TabIndex = 3;
            this.btnSetApplicationPrinter.Text = "Set Application Printer";
            this.btnSetApplicationPrinter.UseVisualStyleBackColor = true;
            this.btnSetApplicationPrinter.Click += new System.EventHandler(this.btnSetApplicationPrinter_Click);
            // 
            // btnSetSpecialtyPrinter
            // 
            this.btnSetSpecialtyPrinter.Location = new System.Drawing.Point(275, 133);
            this.btnSetSpecialtyPrinter.Name = "btnSetSpecialtyPrinter";
            this.btnSetSpecialtyPrinter.Size = new System.Drawing.Size(184, 52);
            this.btnSetSpecialtyPrinter.TabIndex = 4;
            this.btnSetSpecialtyPrinter.Text = "Set Specialty Printer";
            this.btnSetSpecialtyPrinter.UseVisualStyleBackColor = true;
            this.btnSetSpecialtyPrinter.Click += new System.EventHandler(this.btnSetSpecialtyPrinter_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(12, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(123, 17);
            this.label1.TabIndex = 5;
            this.label1.Text = "Application Printer";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(12, 113);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(111, 17);
            this.label2.TabIndex = 6;
            this.label2.Text = "Specialty Printer";
            // 
            // textSpecialtyPrinter
            // 
            this.textSpecialtyPrinter.Enabled = false;
            this.textSpecialtyPrinter.Location = new System.Drawing.Point(12, 133);
            this.textSpecialtyPrinter.Name = "textSpecialtyPrinter";
            this.textSpecialtyPrinter.Size = new System.Drawing.Size(257, 22);
            this.textSpecialtyPrinter.TabIndex = 7;
            // 
            // textApplicationPrinter
            // 
            this.textApplicationPrinter.Enabled = false;
            this.textApplicationPrinter.Location = new System.Drawing.Point(12, 29);
            this.textApplicationPrinter.Name = "textApplicationPrinter";
            this.textApplicationPrinter.Size = new System.Drawing.Size(257, 22);
            this.textApplicationPrinter.TabIndex = 8;
            // 
            // PrinterSelect
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 16F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(476, 271);
            this.Controls.Add(this.btnRefreshPrinterLists);
            this.Controls.Add(this.textApplicationPrinter);
            this.Controls.Add(this.textSpecialtyPrinter);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnSetSpecialtyPrinter);
            this.Controls.Add(this.btnSetApplicationPrinter);
            this.Controls.Add(this.SpecialtyPrinters);
            this.Controls.Add(this.ApplicationPrinters);
            this.Name = "PrinterSelect";
            this.Text = "PrinterSelect";
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.ComboBox ApplicationPrinters;
        private System.Windows.Forms.ComboBox SpecialtyPrinters;
        private System.Windows.Forms.Button btnRefreshPrinterLists;
        private System.Windows.Forms.Button btnSetApplicationPrinter;
        private System.Windows.Forms.Button btnSetSpecialtyPrinter;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox textSpecialtyPrinter;
        private System.Windows.Forms.TextBox textApplicationPrinter;
    }
}
