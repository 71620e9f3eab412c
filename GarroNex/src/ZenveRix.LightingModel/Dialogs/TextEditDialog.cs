/*
 * Shows a resizable multiline editor prefilled with the given text. After an OK result the caller
 * reads the edited text through GetContent; Cancel or Esc closes the dialog with a Cancel result.
 */
using System;
using System.Windows.Forms;

namespace ZenveRix.LightingModel.Dialogs
{
    /// <summary>
    /// Диалоговое окно редактирования текста.
    /// </summary>
    public class TextEditDialog : System.Windows.Forms.Form
    {
        private System.Windows.Forms.TextBox m_TextBoxContent;
        private System.Windows.Forms.Panel m_PanelButtons;
        private System.Windows.Forms.Button m_ButtonOK;
        private System.Windows.Forms.Button m_ButtonCancel;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="content">Редактируемый текст.</param>
        public TextEditDialog(string content)
        {
            InitializeComponent();
            Localization();

            StartPosition = FormStartPosition.CenterScreen;
            // GetContent returns whatever this box holds regardless of the dialog result, so
            // callers must check the result themselves.
            m_TextBoxContent.Text = content;
        }

        /// <summary>
        /// Отредактированный текст.
        /// </summary>
        public string GetContent()
        {
            return m_TextBoxContent.Text;
        }

        /// <summary>
        /// Локализация.
        /// </summary>
        protected void Localization()
        {
            this.Text = Constants.TextEditDialog_Title;

            m_ButtonOK.Text = Constants.TextEditDialog_Button_OK;
            m_ButtonCancel.Text = Constants.TextEditDialog_Button_Cancel;
        }

        /// <summary>
        /// No AcceptButton is set and the box accepts Return, so Enter inserts a line break instead
        /// of closing the dialog. Esc maps to the Cancel button.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_TextBoxContent = new System.Windows.Forms.TextBox();
            this.m_PanelButtons = new System.Windows.Forms.Panel();
            this.m_ButtonOK = new System.Windows.Forms.Button();
            this.m_ButtonCancel = new System.Windows.Forms.Button();
            this.m_PanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_TextBoxContent
            // 
            this.m_TextBoxContent.Name = "textBoxContent";
            this.m_TextBoxContent.Multiline = true;
            this.m_TextBoxContent.AcceptsReturn = true;
            this.m_TextBoxContent.WordWrap = false;
            this.m_TextBoxContent.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            this.m_TextBoxContent.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_TextBoxContent.TabIndex = 0;
            // 
            // m_PanelButtons
            // 
            this.m_PanelButtons.Name = "panelButtons";
            this.m_PanelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_PanelButtons.Size = new System.Drawing.Size(500, 36);
            this.m_PanelButtons.Controls.Add(this.m_ButtonOK);
            this.m_PanelButtons.Controls.Add(this.m_ButtonCancel);
            // 
            // m_ButtonOK
            // 
            this.m_ButtonOK.Name = "buttonOK";
            this.m_ButtonOK.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.m_ButtonOK.Location = new System.Drawing.Point(316, 6);
            this.m_ButtonOK.Size = new System.Drawing.Size(85, 23);
            this.m_ButtonOK.TabIndex = 1;
            this.m_ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // m_ButtonCancel
            // 
            this.m_ButtonCancel.Name = "buttonCancel";
            this.m_ButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.m_ButtonCancel.Location = new System.Drawing.Point(407, 6);
            this.m_ButtonCancel.Size = new System.Drawing.Size(85, 23);
            this.m_ButtonCancel.TabIndex = 2;
            this.m_ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // TextEditDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(500, 400);
            this.Controls.Add(this.m_TextBoxContent);
            this.Controls.Add(this.m_PanelButtons);
            this.CancelButton = this.m_ButtonCancel;
            this.MinimumSize = new System.Drawing.Size(300, 200);
            this.Name = "TextEditDialog";
            this.m_PanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
