/*
 * Lets the user edit the project's mapping dictionaries as named text tabs and store them back
 * into the Revit document. The constructor reads name-to-text pairs from MappingManager and turns
 * each pair into a tab holding one text box. The tool strip opens, saves, creates, copies, renames
 * and removes tabs. The Save button gathers every tab's name and text and writes them with
 * MappingManager.SetDictionaries inside one transaction. Tab names act as dictionary keys, so
 * open, create and copy pass names through GetUniqueName, and renaming goes through
 * TabRenameDialog, which rejects the other tabs' names.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using ZenveRix.LightingModel.Mapping;

namespace ZenveRix.LightingModel.Dialogs
{
    /// <summary>
    /// Диалоговое окно управления словарями маппинга проекта: одна вкладка на словарь.
    /// </summary>
    public class MappingDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Read in the constructor and written on Save, where the transaction is opened on it.
        /// </summary>
        private Document m_Document;

        private System.Windows.Forms.ToolStrip m_ToolStrip;
        private System.Windows.Forms.ToolStripButton m_ToolStripButtonOpen;
        private System.Windows.Forms.ToolStripButton m_ToolStripButtonRename;
        private System.Windows.Forms.ToolStripButton m_ToolStripButtonRemove;
        private System.Windows.Forms.ToolStripButton m_ToolStripButtonSave;
        private System.Windows.Forms.ToolStripButton m_ToolStripButtonCopy;
        private System.Windows.Forms.ToolStripButton m_ToolStripButtonCreate;
        private System.Windows.Forms.TabControl m_TabControl;
        private System.Windows.Forms.Panel m_PanelButtons;
        private System.Windows.Forms.Button m_ButtonSave;
        private System.Windows.Forms.Button m_ButtonCancel;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="document">Документ, в котором хранятся словари.</param>
        public MappingDialog(Document document)
        {
            m_Document = document;

            // Controls must exist before Localization sets their captions and before AddTab adds
            // pages to m_TabControl.
            InitializeComponent();
            Localization();

            StartPosition = FormStartPosition.CenterScreen;

            // A null result leaves the dialog with no tabs. Each AddTab selects its page, so the
            // last dictionary loaded ends up selected.
            IDictionary<string, string> dicts = MappingManager.GetDictionaries(document);
            if (dicts != null)
            {
                foreach (KeyValuePair<string, string> dict in dicts)
                {
                    AddTab(dict.Key, dict.Value);
                }
            }
        }

        /// <summary>
        /// Локализация.
        /// </summary>
        protected void Localization()
        {
            this.Text = Constants.MappingDialog_Title;

            m_ButtonSave.Text = Constants.MappingDialog_Button_Save;
            m_ButtonCancel.Text = Constants.MappingDialog_Button_Cancel;
            m_ToolStripButtonOpen.Text = Constants.MappingDialog_ToolStripButton_Open;
            m_ToolStripButtonRename.Text = Constants.MappingDialog_ToolStripButton_Rename;
            m_ToolStripButtonRemove.Text = Constants.MappingDialog_ToolStripButton_Remove;
            m_ToolStripButtonSave.Text = Constants.MappingDialog_ToolStripButton_Save;
            m_ToolStripButtonCopy.Text = Constants.MappingDialog_ToolStripButton_Copy;
            m_ToolStripButtonCreate.Text = Constants.MappingDialog_ToolStripButton_Create;
        }

        private void InitializeComponent()
        {
            this.m_ToolStrip = new System.Windows.Forms.ToolStrip();
            this.m_ToolStripButtonOpen = new System.Windows.Forms.ToolStripButton();
            this.m_ToolStripButtonRename = new System.Windows.Forms.ToolStripButton();
            this.m_ToolStripButtonRemove = new System.Windows.Forms.ToolStripButton();
            this.m_ToolStripButtonSave = new System.Windows.Forms.ToolStripButton();
            this.m_ToolStripButtonCopy = new System.Windows.Forms.ToolStripButton();
            this.m_ToolStripButtonCreate = new System.Windows.Forms.ToolStripButton();
            this.m_TabControl = new System.Windows.Forms.TabControl();
            this.m_PanelButtons = new System.Windows.Forms.Panel();
            this.m_ButtonSave = new System.Windows.Forms.Button();
            this.m_ButtonCancel = new System.Windows.Forms.Button();
            this.m_ToolStrip.SuspendLayout();
            this.m_PanelButtons.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_ToolStrip
            // 
            this.m_ToolStrip.Name = "toolStrip";
            this.m_ToolStrip.Dock = System.Windows.Forms.DockStyle.Top;
            this.m_ToolStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                this.m_ToolStripButtonOpen,
                this.m_ToolStripButtonSave,
                this.m_ToolStripButtonCreate,
                this.m_ToolStripButtonCopy,
                this.m_ToolStripButtonRename,
                this.m_ToolStripButtonRemove});
            // 
            // tool strip buttons
            // 
            this.m_ToolStripButtonOpen.Name = "toolStripButtonOpen";
            this.m_ToolStripButtonOpen.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_ToolStripButtonOpen.Click += new System.EventHandler(this.ToolStripButtonOpen_Click);
            this.m_ToolStripButtonSave.Name = "toolStripButtonSave";
            this.m_ToolStripButtonSave.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_ToolStripButtonSave.Click += new System.EventHandler(this.ToolStripButtonSave_Click);
            this.m_ToolStripButtonCreate.Name = "toolStripButtonCreate";
            this.m_ToolStripButtonCreate.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_ToolStripButtonCreate.Click += new System.EventHandler(this.ToolStripButtonCreate_Click);
            this.m_ToolStripButtonCopy.Name = "toolStripButtonCopy";
            this.m_ToolStripButtonCopy.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_ToolStripButtonCopy.Click += new System.EventHandler(this.ToolStripButtonCopy_Click);
            this.m_ToolStripButtonRename.Name = "toolStripButtonRename";
            this.m_ToolStripButtonRename.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_ToolStripButtonRename.Click += new System.EventHandler(this.ToolStripButtonRename_Click);
            this.m_ToolStripButtonRemove.Name = "toolStripButtonRemove";
            this.m_ToolStripButtonRemove.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Text;
            this.m_ToolStripButtonRemove.Click += new System.EventHandler(this.ToolStripButtonRemove_Click);
            // 
            // m_TabControl
            // 
            this.m_TabControl.Name = "tabControl";
            this.m_TabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            // 
            // m_PanelButtons
            // 
            this.m_PanelButtons.Name = "panelButtons";
            this.m_PanelButtons.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.m_PanelButtons.Size = new System.Drawing.Size(500, 36);
            this.m_PanelButtons.Controls.Add(this.m_ButtonSave);
            this.m_PanelButtons.Controls.Add(this.m_ButtonCancel);
            // 
            // m_ButtonSave
            // 
            this.m_ButtonSave.Name = "buttonSave";
            this.m_ButtonSave.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.m_ButtonSave.Location = new System.Drawing.Point(316, 6);
            this.m_ButtonSave.Size = new System.Drawing.Size(85, 23);
            this.m_ButtonSave.TabIndex = 0;
            this.m_ButtonSave.Click += new System.EventHandler(this.ButtonSave_Click);
            // 
            // m_ButtonCancel
            // 
            this.m_ButtonCancel.Name = "buttonCancel";
            this.m_ButtonCancel.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            this.m_ButtonCancel.Location = new System.Drawing.Point(407, 6);
            this.m_ButtonCancel.Size = new System.Drawing.Size(85, 23);
            this.m_ButtonCancel.TabIndex = 1;
            this.m_ButtonCancel.Click += new System.EventHandler(this.ButtonCancel_Click);
            // 
            // MappingDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(500, 400);
            this.Controls.Add(this.m_TabControl);
            this.Controls.Add(this.m_PanelButtons);
            this.Controls.Add(this.m_ToolStrip);
            this.CancelButton = this.m_ButtonCancel;
            this.MinimumSize = new System.Drawing.Size(400, 300);
            this.Name = "MappingDialog";
            this.m_ToolStrip.ResumeLayout(false);
            this.m_ToolStrip.PerformLayout();
            this.m_PanelButtons.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Добавить вкладку словаря и сделать ее текущей.
        /// </summary>
        private void AddTab(string name, string content)
        {
            // Each page gets exactly one control, this text box, which GetContent later reads as
            // Controls[0]. Adding another control to the page ahead of it would make GetContent
            // read the wrong text.
            TextBox textBox = new TextBox();
            textBox.Name = "textBoxDictionary";
            textBox.Multiline = true;
            textBox.AcceptsReturn = true;
            textBox.WordWrap = false;
            textBox.ScrollBars = ScrollBars.Both;
            textBox.Dock = DockStyle.Fill;
            textBox.Text = content;

            TabPage tabPage = new TabPage(name);
            tabPage.Name = "tabPageDictionary";
            tabPage.Controls.Add(textBox);

            m_TabControl.TabPages.Add(tabPage);
            m_TabControl.SelectedTab = tabPage;
        }

        /// <summary>
        /// Имена вкладок, кроме указанной.
        /// </summary>
        private List<string> GetTabNames(TabPage except)
        {
            // Passing the tab being renamed as except lets that tab keep its own name; passing
            // null returns every tab's name.
            List<string> names = new List<string>();
            foreach (TabPage tabPage in m_TabControl.TabPages)
            {
                if (tabPage != except)
                {
                    names.Add(tabPage.Text);
                }
            }

            return names;
        }

        /// <summary>
        /// Имя, не совпадающее с именами вкладок: при совпадении добавляется номер.
        /// </summary>
        private string GetUniqueName(string name)
        {
            // Numbering starts at 2 and keeps the base name: if "New" and "New 2" are taken, the
            // loop tries "New 2", then "New 3", and returns "New 3". The check is an exact,
            // case-sensitive List.Contains match.
            List<string> names = GetTabNames(null);
            string unique = name;
            for (int i = 2; names.Contains(unique); i++)
            {
                unique = string.Format("{0} {1}", name, i);
            }

            return unique;
        }

        private static string GetContent(TabPage tabPage)
        {
            return tabPage.Controls[0].Text;
        }

        private void ToolStripButtonOpen_Click(object sender, EventArgs e)
        {
            using (OpenFileDialog openFileDialog = new OpenFileDialog())
            {
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The file name without extension becomes the tab name: "rooms.txt" opens as a
                    // tab "rooms", or as "rooms 2" if that name is taken. The whole file becomes
                    // the tab's text.
                    string name = Path.GetFileNameWithoutExtension(openFileDialog.FileName);
                    AddTab(GetUniqueName(name), File.ReadAllText(openFileDialog.FileName));
                }
            }
        }

        private void ToolStripButtonSave_Click(object sender, EventArgs e)
        {
            // With no tabs there is no selected page, so the button does nothing.
            TabPage tabPage = m_TabControl.SelectedTab;
            if (tabPage == null)
            {
                return;
            }

            using (SaveFileDialog saveFileDialog = new SaveFileDialog())
            {
                // The save dialog proposes the tab name and appends ".txt" when the user types a
                // name without an extension.
                saveFileDialog.FileName = tabPage.Text;
                saveFileDialog.DefaultExt = "txt";
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    File.WriteAllText(saveFileDialog.FileName, GetContent(tabPage));
                }
            }
        }

        private void ToolStripButtonCreate_Click(object sender, EventArgs e)
        {
            AddTab(GetUniqueName(Constants.MappingDialog_NewDictDefaultName), string.Empty);
        }

        private void ToolStripButtonCopy_Click(object sender, EventArgs e)
        {
            TabPage tabPage = m_TabControl.SelectedTab;
            if (tabPage == null)
            {
                return;
            }

            // The new name is the source name plus the copy postfix, made unique. The new tab
            // starts with the source tab's current text, including edits not yet saved.
            string name = string.Format("{0} {1}", tabPage.Text, Constants.MappingDialog_CopyDictNamePostfix);
            AddTab(GetUniqueName(name), GetContent(tabPage));
        }

        private void ToolStripButtonRename_Click(object sender, EventArgs e)
        {
            TabPage tabPage = m_TabControl.SelectedTab;
            if (tabPage == null)
            {
                return;
            }

            // Only the other tabs' names count as taken, so confirming the unchanged name is
            // accepted. On Cancel the tab keeps its name.
            using (TabRenameDialog tabRenameDialog = new TabRenameDialog(tabPage.Text, GetTabNames(tabPage)))
            {
                if (tabRenameDialog.ShowDialog() == DialogResult.OK)
                {
                    tabPage.Text = tabRenameDialog.GetName();
                }
            }
        }

        private void ToolStripButtonRemove_Click(object sender, EventArgs e)
        {
            TabPage tabPage = m_TabControl.SelectedTab;
            if (tabPage != null)
            {
                // Removal only affects the dialog; the document is not touched until Save.
                m_TabControl.TabPages.Remove(tabPage);
            }
        }

        /// <summary>
        /// Сохранить все словари в проект одной транзакцией и закрыть окно.
        /// </summary>
        private void ButtonSave_Click(object sender, EventArgs e)
        {
            // Keys are tab captions, which the add and rename paths keep distinct, so no tab
            // overwrites another here.
            Dictionary<string, string> dicts = new Dictionary<string, string>();
            foreach (TabPage tabPage in m_TabControl.TabPages)
            {
                dicts[tabPage.Text] = GetContent(tabPage);
            }

            // On failure the transaction is rolled back, so nothing SetDictionaries changed stays
            // in the document. A message is shown and the dialog stays open with its edits; it
            // closes with OK only after Commit.
            Transaction transaction = new Transaction(m_Document, Constants.MappingDialog_DictSaveTransactionName);
            transaction.Start();
            if (!MappingManager.SetDictionaries(m_Document, dicts))
            {
                transaction.RollBack();
                Utils.MessageBoxUtils.ShowMessageBox(Constants.Message_MappingDictSaveError);
                return;
            }
            transaction.Commit();

            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            // Esc also lands here, because this button is the form's CancelButton.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }
    }
}
