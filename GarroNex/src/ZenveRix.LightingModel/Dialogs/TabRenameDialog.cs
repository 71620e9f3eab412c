/*
 * Asks for a new tab name and refuses names already used by other tabs. Pressing OK with a taken
 * name shows a red message and keeps the dialog open, and the caller reads GetName only after an
 * OK result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace ZenveRix.LightingModel.Dialogs
{
    /// <summary>
    /// Диалоговое окно переименования вкладки (словаря).
    /// </summary>
    public class TabRenameDialog : System.Windows.Forms.Form
    {
        private List<string> m_TakenNames;

        private System.Windows.Forms.TextBox m_TextBoxName;
        private System.Windows.Forms.Label m_LabelMessage;
        private System.Windows.Forms.Button m_ButtonOK;
        private System.Windows.Forms.Button m_ButtonCancel;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="name">Текущее имя.</param>
        /// <param name="takenNames">Занятые имена (прочих вкладок).</param>
        public TabRenameDialog(string name, IEnumerable<string> takenNames)
        {
            // The names are copied, so later changes to the caller's collection do not affect the
            // check.
            m_TakenNames = new List<string>(takenNames);

            InitializeComponent();
            Localization();

            StartPosition = FormStartPosition.CenterParent;
            // The current name is prefilled; confirming it unchanged passes, because the caller
            // leaves it out of takenNames.
            m_TextBoxName.Text = name;
        }

        /// <summary>
        /// Новое имя.
        /// </summary>
        public string GetName()
        {
            return m_TextBoxName.Text;
        }

        /// <summary>
        /// Локализация.
        /// </summary>
        protected void Localization()
        {
            this.Text = Constants.TabRenameDialog_Title;

            m_ButtonOK.Text = Constants.TabRenameDialog_Button_OK;
            m_ButtonCancel.Text = Constants.TabRenameDialog_Button_Cancel;
            m_LabelMessage.Text = Constants.TabRenameDialog_LabelMessage;
        }

        private void InitializeComponent()
        {
            this.m_TextBoxName = new System.Windows.Forms.TextBox();
            this.m_LabelMessage = new System.Windows.Forms.Label();
            this.m_ButtonOK = new System.Windows.Forms.Button();
            this.m_ButtonCancel = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // m_TextBoxName
            // 
            this.m_TextBoxName.Name = "textBoxName";
            this.m_TextBoxName.Location = new System.Drawing.Point(12, 12);
            this.m_TextBoxName.Size = new System.Drawing.Size(296, 20);
            this.m_TextBoxName.TabIndex = 0;
            // 
            // m_LabelMessage
            // 
            this.m_LabelMessage.Name = "labelMessage";
            this.m_LabelMessage.AutoSize = true;
            this.m_LabelMessage.ForeColor = System.Drawing.Color.Red;
            this.m_LabelMessage.Location = new System.Drawing.Point(12, 40);
            this.m_LabelMessage.Visible = false;
            // 
            // m_ButtonOK
            // 
            this.m_ButtonOK.Name = "buttonOK";
            this.m_ButtonOK.Location = new System.Drawing.Point(142, 64);
            this.m_ButtonOK.Size = new System.Drawing.Size(80, 23);
            this.m_ButtonOK.TabIndex = 1;
            this.m_ButtonOK.Click += new System.EventHandler(this.ButtonOK_Click);
            // 
            // m_ButtonCancel
            // 
            this.m_ButtonCancel.Name = "buttonCancel";
            this.m_ButtonCancel.Location = new System.Drawing.Point(228, 64);
            this.m_ButtonCancel.Size = new System.Drawing.Size(80, 23);
            this.m_ButtonCancel.TabIndex = 2;
            this.m_ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // TabRenameDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(320, 96);
            this.Controls.Add(this.m_TextBoxName);
            this.Controls.Add(this.m_LabelMessage);
            this.Controls.Add(this.m_ButtonOK);
            this.Controls.Add(this.m_ButtonCancel);
            this.AcceptButton = this.m_ButtonOK;
            this.CancelButton = this.m_ButtonCancel;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "TabRenameDialog";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void ButtonOK_Click(object sender, EventArgs e)
        {
            // The check is an exact, case-sensitive match, and Enter runs it too, since OK is the
            // AcceptButton. Once shown, the message stays visible for later attempts.
            if (m_TakenNames.Contains(m_TextBoxName.Text))
            {
                m_LabelMessage.Visible = true;
                return;
            }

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
