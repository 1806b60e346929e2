/*
 * A settings user control with no child controls: the designer code sets only its name, font-based
 * scaling and a 215 by 171 size. Dispose releases the designer components container before handing
 * off to the base control.
 */
using CANLib;
using ModernUserInterfaceControls;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;


namespace SoftingCANLib
{
    public class SoftingSettingsForm : UserControl
    {
        #region Methods
        public SoftingSettingsForm()
        {
            InitializeComponent();    
        }
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // SoftingSettingsForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "SoftingSettingsForm";
            this.Size = new System.Drawing.Size(215, 171);
            this.ResumeLayout(false);
        }
        #endregion
        private System.ComponentModel.IContainer components = null;

        #endregion

    }

   
}
