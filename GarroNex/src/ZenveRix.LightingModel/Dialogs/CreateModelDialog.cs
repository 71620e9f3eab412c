/*
 * Shows a two-tab Windows Forms dialog that edits the shared LAMSettings values before an
 * analytical model is built, with one tab for the urban planning model and one for the space
 * planning model. The constructor fills both tabs from LAMSettings and lists mapping dictionary
 * names read from the Revit document through MappingManager. Each tab's Start button runs its own
 * save method, which parses the step, turns the precision choice back into a number, copies the
 * check boxes and sets ModelType, and only then closes the dialog with DialogResult.OK. Step text
 * is written and read with the en-US culture, and a key filter keeps the step boxes to digits and
 * one decimal point.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using ZenveRix.LightingModel.Mapping;

namespace ZenveRix.LightingModel.Dialogs
{
    /// <summary>
    /// Диалоговое окно для создания модели.
    /// </summary>
    public class CreateModelDialog : System.Windows.Forms.Form
    {
        /// <summary>
        /// Компонент вкладок.
        /// </summary>
        private System.Windows.Forms.TabControl tabControl;

        /// <summary>
        /// Вкладка модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.TabPage tabPageUrbanPlaning;

        /// <summary>
        /// Вкладка модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.TabPage tabPageSpacePlaning;

        /// <summary>
        /// Панель для вкладки модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.Panel panel5;

        /// <summary>
        /// Панель с кнопками подтверждения и отмены для вкладки модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.Panel panel6;

        /// <summary>
        /// Кнопка подтверждения для вкладки модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.Button buttonUrbanPlaningStart;

        /// <summary>
        /// Кнопка отмены для вкладки модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.Button buttonUrbanPlaningCancel;

        /// <summary>
        /// Панель со списком вводимых данных для вкладки модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.Panel panel7;

        /// <summary>
        /// Флаг генерации форм для модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxUrbanPlaningForms;

        /// <summary>
        /// Флаг генерации оболочки для модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxUrbanPlaningShell;

        /// <summary>
        /// Выпадающий список точности для модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxUrbanPlaningPrecision;

        /// <summary>
        /// Ввод шага для модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxUrbanPlaningStep;

        /// <summary>
        /// Панель со подписями к вводимым данным для вкладки модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.Panel panel8;

        /// <summary>
        /// Подпись к флагу генерации форм для модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelUrbanPlaningForms;

        /// <summary>
        /// Подпись к флагу генерации оболочки для модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelUrbanPlaningShell;

        /// <summary>
        /// Подпись к выпадающему списку точности для модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelUrbanPlaningPrecision;

        /// <summary>
        /// Подпись к вводу шага для модели градостроительного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelUrbanPlaningStep;

        /// <summary>
        /// Панель для вкладки модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Panel panel1;

        /// <summary>
        /// Панель с кнопками подтверждения и отмены для вкладки модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Panel panel4;

        /// <summary>
        /// Кнопка подтверждения для вкладки модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Button buttonSpacePlaningStart;

        /// <summary>
        /// Кнопка отмены для вкладки модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Button buttonSpacePlaningCancel;

        /// <summary>
        /// Панель со списком вводимых данных для вкладки модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Panel panel3;

        /// <summary>
        /// Флаг генерации лестниц для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxSpacePlaningStairs;

        /// <summary>
        /// Флаг генерации помещений для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxSpacePlaningSpaces;

        /// <summary>
        /// Флаг генерации топографии для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxSpacePlaningTopology;

        /// <summary>
        /// Флаг генерации форм для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxSpacePlaningForms;

        /// <summary>
        /// Флаг генерации оболочки для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.CheckBox checkBoxSpacePlaningShell;

        /// <summary>
        /// Выпадающий список маппинга для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxSpacePlaningMapping;

        /// <summary>
        /// Выпадающий список точности для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.ComboBox comboBoxSpacePlaningPrecision;

        /// <summary>
        /// Ввод шага для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.TextBox textBoxSpacePlaningStep;

        /// <summary>
        /// Панель со подписями к вводимым данным для вкладки модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Panel panel2;

        /// <summary>
        /// Подпись к флагу генерации лестниц для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelSpacePlaningStairs;

        /// <summary>
        /// Подпись к флагу генерации помещений для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelSpacePlaningSpaces;

        /// <summary>
        /// Подпись к выпадающему списку маппинга для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelSpacePlaningMapping;

        /// <summary>
        /// Подпись к флагу генерации топографии для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelSpacePlaningTopology;

        /// <summary>
        /// Подпись к флагу генерации форм для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelSpacePlaningForms;

        /// <summary>
        /// Подпись к флагу генерации оболочки для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelSpacePlaningShell;

        /// <summary>
        /// Подпись к выпадающему списку точности для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelSpacePlaningPrecision;

        /// <summary>
        /// Подпись к вводу шага для модели пространственного планирования.
        /// </summary>
        private System.Windows.Forms.Label labelSpacePlaningStep;

        /// <summary>
        /// Компонент диалогового окна.
        /// </summary>
        private System.ComponentModel.Container components = null;

        /// <summary>
        /// Конструктор.
        /// </summary>
        /// <param name="document">Документ с расчетной моделью.</param>
        public CreateModelDialog(Document document)
        {
            // Set to true only on the paths that finish setup, so the finally block can tell a
            // normal exit from an exception.
            bool completedSuccessfully = false;

            try
            {
                // The designer must create the controls before anything below touches them.
                InitializeComponent();
                // Runs after InitializeComponent so the Constants texts replace the designer's
                // Russian captions. Labels that Localization does not touch keep their designer
                // text.
                Localization();

                // Centers the dialog and keeps it above other windows, so it stays in view while
                // the host application is behind it.
                StartPosition = FormStartPosition.CenterScreen;
                TopLevel = true;
                TopMost = true;

                // Only the keys of the returned dictionaries are used here, as the names listed in
                // the mapping combo box. A null result leaves just the default entry.
                IDictionary<string, string> dicts = MappingManager.GetDictionaries(document);
                // The default dictionary name is always the first item, so index 0 is a valid
                // fallback selection further down.
                comboBoxSpacePlaningMapping.Items.Add(Constants.MappingDialog_DefaultDictName);
                if (dicts != null)
                {
                    foreach (KeyValuePair<string, string> dict in dicts)
                    {
                        // Skips keys already listed, such as a dictionary whose name matches the
                        // default entry, so each name appears once.
                        if (!comboBoxSpacePlaningMapping.Items.Contains(dict.Key))
                        {
                            comboBoxSpacePlaningMapping.Items.Add(dict.Key);
                        }
                    }
                }

                // Formats the step with en-US so the decimal separator is '.', the only separator
                // TextBox_KeyPress lets through and the one the save methods parse. For example,
                // 0.5 is shown as "0.5" whatever the user's regional settings.
                textBoxSpacePlaningStep.Text = LAMSettings.Step.ToString(CultureInfo.CreateSpecificCulture("en-US"));
                textBoxUrbanPlaningStep.Text = LAMSettings.Step.ToString(CultureInfo.CreateSpecificCulture("en-US"));
                // Forms and Shell are one pair of settings shared by both tabs, so both tabs start
                // with the same values.
                checkBoxUrbanPlaningForms.Checked = LAMSettings.Forms;
                checkBoxUrbanPlaningShell.Checked = LAMSettings.Shell;
                checkBoxSpacePlaningForms.Checked = LAMSettings.Forms;
                checkBoxSpacePlaningShell.Checked = LAMSettings.Shell;
                checkBoxSpacePlaningTopology.Checked = LAMSettings.Topology;
                checkBoxSpacePlaningSpaces.Checked = LAMSettings.Spaces;
                checkBoxSpacePlaningStairs.Checked = LAMSettings.Stairs;

                // Maps the stored numeric precision onto the three combo box entries. Values up to
                // 1 pick index 0, values from above 1 up to 5 pick index 1, and anything larger
                // picks index 2. For example, a stored 3 shows index 1 and is saved back as 5.
                if (LAMSettings.Precision <= 1)
                {
                    comboBoxSpacePlaningPrecision.SelectedIndex = 0;
                    comboBoxUrbanPlaningPrecision.SelectedIndex = 0;
                }
                else if (LAMSettings.Precision <= 5)
                {
                    comboBoxSpacePlaningPrecision.SelectedIndex = 1;
                    comboBoxUrbanPlaningPrecision.SelectedIndex = 1;
                }
                else
                {
                    comboBoxSpacePlaningPrecision.SelectedIndex = 2;
                    comboBoxUrbanPlaningPrecision.SelectedIndex = 2;
                }

                // Restores the previously chosen mapping only if that name is still offered by the
                // current document, or is the default name.
                if (comboBoxSpacePlaningMapping.Items.Contains(LAMSettings.Mapping))
                {
                    comboBoxSpacePlaningMapping.SelectedItem = LAMSettings.Mapping;
                    completedSuccessfully = true;
                    return;
                }

                // Falls back to the first item, the default dictionary name, when the stored
                // mapping is not in the list.
                if (comboBoxSpacePlaningMapping.Items.Count > 0)
                {
                    comboBoxSpacePlaningMapping.SelectedIndex = 0;
                    completedSuccessfully = true;
                    return;
                }

                completedSuccessfully = true;
            }
            finally
            {
                // Any exception thrown during setup leaves this flag false. The form is then
                // disposed before the exception propagates, so its partly built handles are
                // released.
                if (!completedSuccessfully)
                {
                    base.Dispose(true);
                }
            }
        }

        /// <summary>
        /// Локализация.
        /// </summary>
        protected void Localization()
        {
            // Sets the window title and the captions of both tabs' buttons and labels from
            // Constants.
            this.Text = Constants.CreateModelDialog_Title;

            buttonSpacePlaningStart.Text = Constants.CreateModelDialog_Button_Start;
            buttonSpacePlaningCancel.Text = Constants.CreateModelDialog_Button_Cancel;
            labelSpacePlaningStep.Text = Constants.CreateModelDialog_Label_Step;
            labelSpacePlaningPrecision.Text = Constants.CreateModelDialog_Label_Precision;
            labelSpacePlaningForms.Text = Constants.CreateModelDialog_Label_Forms;
            labelSpacePlaningShell.Text = Constants.CreateModelDialog_Label_Shell;
            labelSpacePlaningTopology.Text = Constants.CreateModelDialog_Label_Topology;
            labelSpacePlaningMapping.Text = Constants.CreateModelDialog_Label_Mapping;

            // The urban planning tab reuses the same Constants texts as the space planning tab for
            // its matching controls.
            buttonUrbanPlaningStart.Text = Constants.CreateModelDialog_Button_Start;
            buttonUrbanPlaningCancel.Text = Constants.CreateModelDialog_Button_Cancel;
            labelUrbanPlaningStep.Text = Constants.CreateModelDialog_Label_Step;
            labelUrbanPlaningPrecision.Text = Constants.CreateModelDialog_Label_Precision;
            labelUrbanPlaningShell.Text = Constants.CreateModelDialog_Label_Shell;
            labelUrbanPlaningForms.Text = Constants.CreateModelDialog_Label_Forms;
        }

        /// <summary>
        /// Сохранить настройки вкладки модели градостроительного планирования.
        /// </summary>
        /// <returns>false, если шаг не является числом: настройки не сохранены.</returns>
        protected bool SaveUrbanPlaning()
        {
            double step;
            // Parses with NumberStyles.Float and en-US, matching how the constructor formats the
            // step. Text pasted into the box does not pass through the key filter, so invalid text
            // ends up here and returns false before any setting is written.
            if (!double.TryParse(textBoxUrbanPlaningStep.Text, NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"), out step))
                return false;
            LAMSettings.Step = step;

            // Turns the combo box index back into a precision value: 0 becomes 1, 1 becomes 5 and
            // 2 becomes 9. With no selection (index -1) the previous Precision stays as it was.
            if (comboBoxUrbanPlaningPrecision.SelectedIndex == 0)
            {
                LAMSettings.Precision = 1;
            }

            if (comboBoxUrbanPlaningPrecision.SelectedIndex == 1)
            {
                LAMSettings.Precision = 5;
            }

            if (comboBoxUrbanPlaningPrecision.SelectedIndex == 2)
            {
                LAMSettings.Precision = 9;
            }

            // Only Forms and Shell are saved from this tab. Topology, Stairs, Spaces and Mapping
            // keep the values they already had in LAMSettings.
            LAMSettings.Forms = checkBoxUrbanPlaningForms.Checked;
            LAMSettings.Shell = checkBoxUrbanPlaningShell.Checked;
            // Set last, after all other values have been written, to record which tab's settings
            // were applied.
            LAMSettings.ModelType = AnalyticalModelType.UrbanPlaning;
            return true;
        }

        /// <summary>
        /// Сохранить настройки вкладки модели пространственного планирования.
        /// </summary>
        /// <returns>false, если шаг не является числом: настройки не сохранены.</returns>
        protected bool SaveSpacePlaning()
        {
            double step;
            // Uses the same parse rules as SaveUrbanPlaning, and a failure here likewise leaves
            // every setting unchanged.
            if (!double.TryParse(textBoxSpacePlaningStep.Text, NumberStyles.Float, CultureInfo.CreateSpecificCulture("en-US"), out step))
                return false;
            LAMSettings.Step = step;

            // Uses the same index-to-precision table as the urban tab (0 to 1, 1 to 5, 2 to 9), so
            // a value saved from either tab is shown the same way next time.
            if (comboBoxSpacePlaningPrecision.SelectedIndex == 0)
            {
                LAMSettings.Precision = 1;
            }

            if (comboBoxSpacePlaningPrecision.SelectedIndex == 1)
            {
                LAMSettings.Precision = 5;
            }

            if (comboBoxSpacePlaningPrecision.SelectedIndex == 2)
            {
                LAMSettings.Precision = 9;
            }

            // Forms and Shell overwrite the same LAMSettings values the urban tab writes.
            // Whichever tab is saved last decides them.
            LAMSettings.Forms = checkBoxSpacePlaningForms.Checked;
            LAMSettings.Shell = checkBoxSpacePlaningShell.Checked;
            LAMSettings.Topology = checkBoxSpacePlaningTopology.Checked;
            LAMSettings.Stairs = checkBoxSpacePlaningStairs.Checked;
            LAMSettings.Spaces = checkBoxSpacePlaningSpaces.Checked;

            // With no selected mapping, Mapping is stored as an empty string rather than null.
            if (comboBoxSpacePlaningMapping.SelectedItem == null)
            {
                LAMSettings.Mapping = string.Empty;
            }
            else
            {
                LAMSettings.Mapping = comboBoxSpacePlaningMapping.SelectedItem.ToString();
            }

            // Records that the space planning tab's settings were the ones saved.
            LAMSettings.ModelType = AnalyticalModelType.SpacePlaning;
            return true;
        }

        /// <summary>
        /// Освобождение ресурсов диалогового окна.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are only released on an explicit dispose, not when the finalizer
            // calls this.
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }

            // The base Form call is always made so the window handle and child controls are
            // released in both cases.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Компонент диалогового окна.
        /// </summary>
        private void InitializeComponent()
        {
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageUrbanPlaning = new System.Windows.Forms.TabPage();
            this.panel5 = new System.Windows.Forms.Panel();
            this.panel6 = new System.Windows.Forms.Panel();
            this.buttonUrbanPlaningCancel = new System.Windows.Forms.Button();
            this.buttonUrbanPlaningStart = new System.Windows.Forms.Button();
            this.panel7 = new System.Windows.Forms.Panel();
            this.checkBoxUrbanPlaningForms = new System.Windows.Forms.CheckBox();
            this.checkBoxUrbanPlaningShell = new System.Windows.Forms.CheckBox();
            this.comboBoxUrbanPlaningPrecision = new System.Windows.Forms.ComboBox();
            this.textBoxUrbanPlaningStep = new System.Windows.Forms.TextBox();
            this.panel8 = new System.Windows.Forms.Panel();
            this.labelUrbanPlaningForms = new System.Windows.Forms.Label();
            this.labelUrbanPlaningShell = new System.Windows.Forms.Label();
            this.labelUrbanPlaningPrecision = new System.Windows.Forms.Label();
            this.labelUrbanPlaningStep = new System.Windows.Forms.Label();
            this.tabPageSpacePlaning = new System.Windows.Forms.TabPage();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel4 = new System.Windows.Forms.Panel();
            this.buttonSpacePlaningCancel = new System.Windows.Forms.Button();
            this.buttonSpacePlaningStart = new System.Windows.Forms.Button();
            this.panel3 = new System.Windows.Forms.Panel();
            this.checkBoxSpacePlaningStairs = new System.Windows.Forms.CheckBox();
            this.checkBoxSpacePlaningSpaces = new System.Windows.Forms.CheckBox();
            this.checkBoxSpacePlaningTopology = new System.Windows.Forms.CheckBox();
            this.checkBoxSpacePlaningForms = new System.Windows.Forms.CheckBox();
            this.checkBoxSpacePlaningShell = new System.Windows.Forms.CheckBox();
            this.comboBoxSpacePlaningMapping = new System.Windows.Forms.ComboBox();
            this.comboBoxSpacePlaningPrecision = new System.Windows.Forms.ComboBox();
            this.textBoxSpacePlaningStep = new System.Windows.Forms.TextBox();
            this.panel2 = new System.Windows.Forms.Panel();
            this.labelSpacePlaningStairs = new System.Windows.Forms.Label();
            this.labelSpacePlaningSpaces = new System.Windows.Forms.Label();
            this.labelSpacePlaningMapping = new System.Windows.Forms.Label();
            this.labelSpacePlaningTopology = new System.Windows.Forms.Label();
            this.labelSpacePlaningForms = new System.Windows.Forms.Label();
            this.labelSpacePlaningShell = new System.Windows.Forms.Label();
            this.labelSpacePlaningPrecision = new System.Windows.Forms.Label();
            this.labelSpacePlaningStep = new System.Windows.Forms.Label();
            this.tabControl.SuspendLayout();
            this.tabPageUrbanPlaning.SuspendLayout();
            this.panel5.SuspendLayout();
            this.panel6.SuspendLayout();
            this.panel7.SuspendLayout();
            this.panel8.SuspendLayout();
            this.tabPageSpacePlaning.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel4.SuspendLayout();
            this.panel3.SuspendLayout();
            this.panel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPageUrbanPlaning);
            this.tabControl.Controls.Add(this.tabPageSpacePlaning);
            this.tabControl.Location = new System.Drawing.Point(12, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(615, 304);
            this.tabControl.TabIndex = 1;
            // 
            // tabPageUrbanPlaning
            // 
            this.tabPageUrbanPlaning.Controls.Add(this.panel5);
            this.tabPageUrbanPlaning.Location = new System.Drawing.Point(4, 22);
            this.tabPageUrbanPlaning.Name = "tabPageUrbanPlaning";
            this.tabPageUrbanPlaning.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageUrbanPlaning.Size = new System.Drawing.Size(607, 278);
            this.tabPageUrbanPlaning.TabIndex = 0;
            this.tabPageUrbanPlaning.Text = "Градостроительная модель";
            this.tabPageUrbanPlaning.UseVisualStyleBackColor = true;
            // 
            // panel5
            // 
            this.panel5.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel5.Controls.Add(this.panel6);
            this.panel5.Controls.Add(this.panel7);
            this.panel5.Controls.Add(this.panel8);
            this.panel5.Location = new System.Drawing.Point(6, 6);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(595, 266);
            this.panel5.TabIndex = 2;
            // 
            // panel6
            // 
            this.panel6.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel6.Controls.Add(this.buttonUrbanPlaningCancel);
            this.panel6.Controls.Add(this.buttonUrbanPlaningStart);
            this.panel6.Location = new System.Drawing.Point(3, 233);
            this.panel6.Name = "panel6";
            this.panel6.Size = new System.Drawing.Size(588, 30);
            this.panel6.TabIndex = 2;
            // 
            // buttonUrbanPlaningCancel
            // 
            this.buttonUrbanPlaningCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonUrbanPlaningCancel.Location = new System.Drawing.Point(510, 3);
            this.buttonUrbanPlaningCancel.Name = "buttonUrbanPlaningCancel";
            this.buttonUrbanPlaningCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonUrbanPlaningCancel.TabIndex = 0;
            this.buttonUrbanPlaningCancel.Text = "Отмена";
            this.buttonUrbanPlaningCancel.UseVisualStyleBackColor = true;
            this.buttonUrbanPlaningCancel.Click += new System.EventHandler(this.ButtonUrbanPlaningCancel_Click);
            // 
            // buttonUrbanPlaningStart
            // 
            this.buttonUrbanPlaningStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonUrbanPlaningStart.Location = new System.Drawing.Point(429, 3);
            this.buttonUrbanPlaningStart.Name = "buttonUrbanPlaningStart";
            this.buttonUrbanPlaningStart.Size = new System.Drawing.Size(75, 23);
            this.buttonUrbanPlaningStart.TabIndex = 0;
            this.buttonUrbanPlaningStart.Text = "Старт";
            this.buttonUrbanPlaningStart.UseVisualStyleBackColor = true;
            this.buttonUrbanPlaningStart.Click += new System.EventHandler(this.ButtonUrbanPlaningStart_Click);
            // 
            // panel7
            // 
            this.panel7.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel7.Controls.Add(this.checkBoxUrbanPlaningForms);
            this.panel7.Controls.Add(this.checkBoxUrbanPlaningShell);
            this.panel7.Controls.Add(this.comboBoxUrbanPlaningPrecision);
            this.panel7.Controls.Add(this.textBoxUrbanPlaningStep);
            this.panel7.Location = new System.Drawing.Point(161, 3);
            this.panel7.Name = "panel7";
            this.panel7.Size = new System.Drawing.Size(430, 224);
            this.panel7.TabIndex = 1;
            // 
            // checkBoxUrbanPlaningForms
            // 
            this.checkBoxUrbanPlaningForms.AutoSize = true;
            this.checkBoxUrbanPlaningForms.Checked = true;
            this.checkBoxUrbanPlaningForms.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUrbanPlaningForms.Location = new System.Drawing.Point(3, 57);
            this.checkBoxUrbanPlaningForms.Name = "checkBoxUrbanPlaningForms";
            this.checkBoxUrbanPlaningForms.Size = new System.Drawing.Size(15, 14);
            this.checkBoxUrbanPlaningForms.TabIndex = 2;
            this.checkBoxUrbanPlaningForms.UseVisualStyleBackColor = true;
            // 
            // checkBoxUrbanPlaningShell
            // 
            this.checkBoxUrbanPlaningShell.AutoSize = true;
            this.checkBoxUrbanPlaningShell.Checked = true;
            this.checkBoxUrbanPlaningShell.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxUrbanPlaningShell.Location = new System.Drawing.Point(3, 84);
            this.checkBoxUrbanPlaningShell.Name = "checkBoxUrbanPlaningShell";
            this.checkBoxUrbanPlaningShell.Size = new System.Drawing.Size(15, 14);
            this.checkBoxUrbanPlaningShell.TabIndex = 2;
            this.checkBoxUrbanPlaningShell.UseVisualStyleBackColor = true;
            // 
            // comboBoxUrbanPlaningPrecision
            // 
            this.comboBoxUrbanPlaningPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxUrbanPlaningPrecision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxUrbanPlaningPrecision.Items.AddRange(new object[] {
            "1",
            "2",
            "3"});
            this.comboBoxUrbanPlaningPrecision.Location = new System.Drawing.Point(3, 29);
            this.comboBoxUrbanPlaningPrecision.Name = "comboBoxUrbanPlaningPrecision";
            this.comboBoxUrbanPlaningPrecision.Size = new System.Drawing.Size(424, 21);
            this.comboBoxUrbanPlaningPrecision.TabIndex = 1;
            // 
            // textBoxUrbanPlaningStep
            // 
            this.textBoxUrbanPlaningStep.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxUrbanPlaningStep.Location = new System.Drawing.Point(3, 3);
            this.textBoxUrbanPlaningStep.Name = "textBoxUrbanPlaningStep";
            this.textBoxUrbanPlaningStep.Size = new System.Drawing.Size(424, 20);
            this.textBoxUrbanPlaningStep.TabIndex = 0;
            this.textBoxUrbanPlaningStep.Text = "1.0";
            this.textBoxUrbanPlaningStep.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPress);
            // 
            // panel8
            // 
            this.panel8.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panel8.Controls.Add(this.labelUrbanPlaningForms);
            this.panel8.Controls.Add(this.labelUrbanPlaningShell);
            this.panel8.Controls.Add(this.labelUrbanPlaningPrecision);
            this.panel8.Controls.Add(this.labelUrbanPlaningStep);
            this.panel8.Location = new System.Drawing.Point(3, 3);
            this.panel8.Name = "panel8";
            this.panel8.Size = new System.Drawing.Size(152, 224);
            this.panel8.TabIndex = 0;
            // 
            // labelUrbanPlaningForms
            // 
            this.labelUrbanPlaningForms.AutoSize = true;
            this.labelUrbanPlaningForms.Location = new System.Drawing.Point(3, 57);
            this.labelUrbanPlaningForms.Name = "labelUrbanPlaningForms";
            this.labelUrbanPlaningForms.Size = new System.Drawing.Size(49, 13);
            this.labelUrbanPlaningForms.TabIndex = 0;
            this.labelUrbanPlaningForms.Text = "Формы:";
            // 
            // labelUrbanPlaningShell
            // 
            this.labelUrbanPlaningShell.AutoSize = true;
            this.labelUrbanPlaningShell.Location = new System.Drawing.Point(3, 84);
            this.labelUrbanPlaningShell.Name = "labelUrbanPlaningShell";
            this.labelUrbanPlaningShell.Size = new System.Drawing.Size(59, 13);
            this.labelUrbanPlaningShell.TabIndex = 0;
            this.labelUrbanPlaningShell.Text = "Оболочка:";
            // 
            // labelUrbanPlaningPrecision
            // 
            this.labelUrbanPlaningPrecision.AutoSize = true;
            this.labelUrbanPlaningPrecision.Location = new System.Drawing.Point(3, 30);
            this.labelUrbanPlaningPrecision.Name = "labelUrbanPlaningPrecision";
            this.labelUrbanPlaningPrecision.Size = new System.Drawing.Size(57, 13);
            this.labelUrbanPlaningPrecision.TabIndex = 0;
            this.labelUrbanPlaningPrecision.Text = "Точность:";
            // 
            // labelUrbanPlaningStep
            // 
            this.labelUrbanPlaningStep.AutoSize = true;
            this.labelUrbanPlaningStep.Location = new System.Drawing.Point(3, 3);
            this.labelUrbanPlaningStep.Name = "labelUrbanPlaningStep";
            this.labelUrbanPlaningStep.Size = new System.Drawing.Size(62, 13);
            this.labelUrbanPlaningStep.TabIndex = 0;
            this.labelUrbanPlaningStep.Text = "Шаг сетки:";
            // 
            // tabPageSpacePlaning
            // 
            this.tabPageSpacePlaning.Controls.Add(this.panel1);
            this.tabPageSpacePlaning.Location = new System.Drawing.Point(4, 22);
            this.tabPageSpacePlaning.Name = "tabPageSpacePlaning";
            this.tabPageSpacePlaning.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageSpacePlaning.Size = new System.Drawing.Size(607, 278);
            this.tabPageSpacePlaning.TabIndex = 1;
            this.tabPageSpacePlaning.Text = "Объемно планировочная модель ";
            this.tabPageSpacePlaning.UseVisualStyleBackColor = true;
            // 
            // panel1
            // 
            this.panel1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel1.Controls.Add(this.panel4);
            this.panel1.Controls.Add(this.panel3);
            this.panel1.Controls.Add(this.panel2);
            this.panel1.Location = new System.Drawing.Point(6, 6);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(595, 266);
            this.panel1.TabIndex = 1;
            // 
            // panel4
            // 
            this.panel4.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel4.Controls.Add(this.buttonSpacePlaningCancel);
            this.panel4.Controls.Add(this.buttonSpacePlaningStart);
            this.panel4.Location = new System.Drawing.Point(3, 233);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(588, 30);
            this.panel4.TabIndex = 2;
            // 
            // buttonSpacePlaningCancel
            // 
            this.buttonSpacePlaningCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSpacePlaningCancel.Location = new System.Drawing.Point(510, 3);
            this.buttonSpacePlaningCancel.Name = "buttonSpacePlaningCancel";
            this.buttonSpacePlaningCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonSpacePlaningCancel.TabIndex = 0;
            this.buttonSpacePlaningCancel.Text = "Отмена";
            this.buttonSpacePlaningCancel.UseVisualStyleBackColor = true;
            this.buttonSpacePlaningCancel.Click += new System.EventHandler(this.ButtonSpacePlaningCancel_Click);
            // 
            // buttonSpacePlaningStart
            // 
            this.buttonSpacePlaningStart.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonSpacePlaningStart.Location = new System.Drawing.Point(429, 3);
            this.buttonSpacePlaningStart.Name = "buttonSpacePlaningStart";
            this.buttonSpacePlaningStart.Size = new System.Drawing.Size(75, 23);
            this.buttonSpacePlaningStart.TabIndex = 0;
            this.buttonSpacePlaningStart.Text = "Старт";
            this.buttonSpacePlaningStart.UseVisualStyleBackColor = true;
            this.buttonSpacePlaningStart.Click += new System.EventHandler(this.ButtonSpacePlaningStart_Click);
            // 
            // panel3
            // 
            this.panel3.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.panel3.Controls.Add(this.checkBoxSpacePlaningStairs);
            this.panel3.Controls.Add(this.checkBoxSpacePlaningSpaces);
            this.panel3.Controls.Add(this.checkBoxSpacePlaningTopology);
            this.panel3.Controls.Add(this.checkBoxSpacePlaningForms);
            this.panel3.Controls.Add(this.checkBoxSpacePlaningShell);
            this.panel3.Controls.Add(this.comboBoxSpacePlaningMapping);
            this.panel3.Controls.Add(this.comboBoxSpacePlaningPrecision);
            this.panel3.Controls.Add(this.textBoxSpacePlaningStep);
            this.panel3.Location = new System.Drawing.Point(161, 3);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(430, 224);
            this.panel3.TabIndex = 1;
            // 
            // checkBoxSpacePlaningStairs
            // 
            this.checkBoxSpacePlaningStairs.AutoSize = true;
            this.checkBoxSpacePlaningStairs.Checked = true;
            this.checkBoxSpacePlaningStairs.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSpacePlaningStairs.Location = new System.Drawing.Point(3, 165);
            this.checkBoxSpacePlaningStairs.Name = "checkBoxSpacePlaningStairs";
            this.checkBoxSpacePlaningStairs.Size = new System.Drawing.Size(15, 14);
            this.checkBoxSpacePlaningStairs.TabIndex = 2;
            this.checkBoxSpacePlaningStairs.UseVisualStyleBackColor = true;
            // 
            // checkBoxSpacePlaningSpaces
            // 
            this.checkBoxSpacePlaningSpaces.AutoSize = true;
            this.checkBoxSpacePlaningSpaces.Checked = true;
            this.checkBoxSpacePlaningSpaces.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSpacePlaningSpaces.Location = new System.Drawing.Point(3, 111);
            this.checkBoxSpacePlaningSpaces.Name = "checkBoxSpacePlaningSpaces";
            this.checkBoxSpacePlaningSpaces.Size = new System.Drawing.Size(15, 14);
            this.checkBoxSpacePlaningSpaces.TabIndex = 2;
            this.checkBoxSpacePlaningSpaces.UseVisualStyleBackColor = true;
            // 
            // checkBoxSpacePlaningTopology
            // 
            this.checkBoxSpacePlaningTopology.AutoSize = true;
            this.checkBoxSpacePlaningTopology.Checked = true;
            this.checkBoxSpacePlaningTopology.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSpacePlaningTopology.Location = new System.Drawing.Point(3, 138);
            this.checkBoxSpacePlaningTopology.Name = "checkBoxSpacePlaningTopology";
            this.checkBoxSpacePlaningTopology.Size = new System.Drawing.Size(15, 14);
            this.checkBoxSpacePlaningTopology.TabIndex = 2;
            this.checkBoxSpacePlaningTopology.UseVisualStyleBackColor = true;
            // 
            // checkBoxSpacePlaningForms
            // 
            this.checkBoxSpacePlaningForms.AutoSize = true;
            this.checkBoxSpacePlaningForms.Checked = true;
            this.checkBoxSpacePlaningForms.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSpacePlaningForms.Location = new System.Drawing.Point(3, 57);
            this.checkBoxSpacePlaningForms.Name = "checkBoxSpacePlaningForms";
            this.checkBoxSpacePlaningForms.Size = new System.Drawing.Size(15, 14);
            this.checkBoxSpacePlaningForms.TabIndex = 2;
            this.checkBoxSpacePlaningForms.UseVisualStyleBackColor = true;
            // 
            // checkBoxSpacePlaningShell
            // 
            this.checkBoxSpacePlaningShell.AutoSize = true;
            this.checkBoxSpacePlaningShell.Checked = true;
            this.checkBoxSpacePlaningShell.CheckState = System.Windows.Forms.CheckState.Checked;
            this.checkBoxSpacePlaningShell.Location = new System.Drawing.Point(3, 84);
            this.checkBoxSpacePlaningShell.Name = "checkBoxSpacePlaningShell";
            this.checkBoxSpacePlaningShell.Size = new System.Drawing.Size(15, 14);
            this.checkBoxSpacePlaningShell.TabIndex = 2;
            this.checkBoxSpacePlaningShell.UseVisualStyleBackColor = true;
            // 
            // comboBoxSpacePlaningMapping
            // 
            this.comboBoxSpacePlaningMapping.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSpacePlaningMapping.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSpacePlaningMapping.Location = new System.Drawing.Point(3, 189);
            this.comboBoxSpacePlaningMapping.Name = "comboBoxSpacePlaningMapping";
            this.comboBoxSpacePlaningMapping.Size = new System.Drawing.Size(424, 21);
            this.comboBoxSpacePlaningMapping.TabIndex = 1;
            // 
            // comboBoxSpacePlaningPrecision
            // 
            this.comboBoxSpacePlaningPrecision.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxSpacePlaningPrecision.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxSpacePlaningPrecision.Items.AddRange(new object[] {
            "1",
            "2",
            "3"});
            this.comboBoxSpacePlaningPrecision.Location = new System.Drawing.Point(3, 29);
            this.comboBoxSpacePlaningPrecision.Name = "comboBoxSpacePlaningPrecision";
            this.comboBoxSpacePlaningPrecision.Size = new System.Drawing.Size(424, 21);
            this.comboBoxSpacePlaningPrecision.TabIndex = 1;
            // 
            // textBoxSpacePlaningStep
            // 
            this.textBoxSpacePlaningStep.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxSpacePlaningStep.Location = new System.Drawing.Point(3, 3);
            this.textBoxSpacePlaningStep.Name = "textBoxSpacePlaningStep";
            this.textBoxSpacePlaningStep.Size = new System.Drawing.Size(424, 20);
            this.textBoxSpacePlaningStep.TabIndex = 0;
            this.textBoxSpacePlaningStep.Text = "1.0";
            this.textBoxSpacePlaningStep.KeyPress += new System.Windows.Forms.KeyPressEventHandler(this.TextBox_KeyPress);
            // 
            // panel2
            // 
            this.panel2.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.panel2.Controls.Add(this.labelSpacePlaningStairs);
            this.panel2.Controls.Add(this.labelSpacePlaningSpaces);
            this.panel2.Controls.Add(this.labelSpacePlaningMapping);
            this.panel2.Controls.Add(this.labelSpacePlaningTopology);
            this.panel2.Controls.Add(this.labelSpacePlaningForms);
            this.panel2.Controls.Add(this.labelSpacePlaningShell);
            this.panel2.Controls.Add(this.labelSpacePlaningPrecision);
            this.panel2.Controls.Add(this.labelSpacePlaningStep);
            this.panel2.Location = new System.Drawing.Point(3, 3);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(152, 224);
            this.panel2.TabIndex = 0;
            // 
            // labelSpacePlaningStairs
            // 
            this.labelSpacePlaningStairs.AutoSize = true;
            this.labelSpacePlaningStairs.Location = new System.Drawing.Point(3, 165);
            this.labelSpacePlaningStairs.Name = "labelSpacePlaningStairs";
            this.labelSpacePlaningStairs.Size = new System.Drawing.Size(61, 13);
            this.labelSpacePlaningStairs.TabIndex = 0;
            this.labelSpacePlaningStairs.Text = "Лестницы:";
            // 
            // labelSpacePlaningSpaces
            // 
            this.labelSpacePlaningSpaces.AutoSize = true;
            this.labelSpacePlaningSpaces.Location = new System.Drawing.Point(3, 111);
            this.labelSpacePlaningSpaces.Name = "labelSpacePlaningSpaces";
            this.labelSpacePlaningSpaces.Size = new System.Drawing.Size(71, 13);
            this.labelSpacePlaningSpaces.TabIndex = 0;
            this.labelSpacePlaningSpaces.Text = "Помещения:";
            // 
            // labelSpacePlaningMapping
            // 
            this.labelSpacePlaningMapping.AutoSize = true;
            this.labelSpacePlaningMapping.Location = new System.Drawing.Point(3, 192);
            this.labelSpacePlaningMapping.Name = "labelSpacePlaningMapping";
            this.labelSpacePlaningMapping.Size = new System.Drawing.Size(54, 13);
            this.labelSpacePlaningMapping.TabIndex = 0;
            this.labelSpacePlaningMapping.Text = "Маппинг:";
            // 
            // labelSpacePlaningTopology
            // 
            this.labelSpacePlaningTopology.AutoSize = true;
            this.labelSpacePlaningTopology.Location = new System.Drawing.Point(3, 138);
            this.labelSpacePlaningTopology.Name = "labelSpacePlaningTopology";
            this.labelSpacePlaningTopology.Size = new System.Drawing.Size(64, 13);
            this.labelSpacePlaningTopology.TabIndex = 0;
            this.labelSpacePlaningTopology.Text = "Топология:";
            // 
            // labelSpacePlaningForms
            // 
            this.labelSpacePlaningForms.AutoSize = true;
            this.labelSpacePlaningForms.Location = new System.Drawing.Point(3, 57);
            this.labelSpacePlaningForms.Name = "labelSpacePlaningForms";
            this.labelSpacePlaningForms.Size = new System.Drawing.Size(49, 13);
            this.labelSpacePlaningForms.TabIndex = 0;
            this.labelSpacePlaningForms.Text = "Формы:";
            // 
            // labelSpacePlaningShell
            // 
            this.labelSpacePlaningShell.AutoSize = true;
            this.labelSpacePlaningShell.Location = new System.Drawing.Point(3, 84);
            this.labelSpacePlaningShell.Name = "labelSpacePlaningShell";
            this.labelSpacePlaningShell.Size = new System.Drawing.Size(59, 13);
            this.labelSpacePlaningShell.TabIndex = 0;
            this.labelSpacePlaningShell.Text = "Оболочка:";
            // 
            // labelSpacePlaningPrecision
            // 
            this.labelSpacePlaningPrecision.AutoSize = true;
            this.labelSpacePlaningPrecision.Location = new System.Drawing.Point(3, 30);
            this.labelSpacePlaningPrecision.Name = "labelSpacePlaningPrecision";
            this.labelSpacePlaningPrecision.Size = new System.Drawing.Size(57, 13);
            this.labelSpacePlaningPrecision.TabIndex = 0;
            this.labelSpacePlaningPrecision.Text = "Точность:";
            // 
            // labelSpacePlaningStep
            // 
            this.labelSpacePlaningStep.AutoSize = true;
            this.labelSpacePlaningStep.Location = new System.Drawing.Point(3, 3);
            this.labelSpacePlaningStep.Name = "labelSpacePlaningStep";
            this.labelSpacePlaningStep.Size = new System.Drawing.Size(62, 13);
            this.labelSpacePlaningStep.TabIndex = 0;
            this.labelSpacePlaningStep.Text = "Шаг сетки:";
            // 
            // CreateModelDialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(639, 328);
            this.Controls.Add(this.tabControl);
            this.MinimumSize = new System.Drawing.Size(464, 300);
            this.Name = "CreateModelDialog";
            this.Text = "ЛЮКСПЛАН:Светотехническая модель - Создание модели";
            this.tabControl.ResumeLayout(false);
            this.tabPageUrbanPlaning.ResumeLayout(false);
            this.panel5.ResumeLayout(false);
            this.panel6.ResumeLayout(false);
            this.panel7.ResumeLayout(false);
            this.panel7.PerformLayout();
            this.panel8.ResumeLayout(false);
            this.panel8.PerformLayout();
            this.tabPageSpacePlaning.ResumeLayout(false);
            this.panel1.ResumeLayout(false);
            this.panel4.ResumeLayout(false);
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Старт" в модели градостроительного планирования.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы.</param>
        private void ButtonUrbanPlaningStart_Click(object sender, EventArgs e)
        {
            // When the step text cannot be parsed, the handler returns and the dialog stays open
            // with no message and LAMSettings unchanged.
            if (!SaveUrbanPlaning())
                return;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Отмена" в модели градостроительного планирования.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы.</param>
        private void ButtonUrbanPlaningCancel_Click(object sender, EventArgs e)
        {
            // Closes with Cancel without calling a save method, so LAMSettings keeps the values it
            // had when the dialog opened.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Старт" в модели пространственного планирования.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы.</param>
        private void ButtonSpacePlaningStart_Click(object sender, EventArgs e)
        {
            // As on the urban tab, the dialog closes with OK only when SaveSpacePlaning has
            // written the settings.
            if (!SaveSpacePlaning())
                return;
            this.DialogResult = DialogResult.OK;
            this.Close();
        }

        /// <summary>
        /// Обработчик нажатия на кнопку "Отмена" в модели пространственного планирования.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы.</param>
        private void ButtonSpacePlaningCancel_Click(object sender, EventArgs e)
        {
            // Leaves LAMSettings as it was, the same as the urban tab's Cancel button.
            this.DialogResult = DialogResult.Cancel;
            this.Close();
        }

        /// <summary>
        /// Обработчик нажатия на клавишу в поле ввода, ограничитель на ввод только вещественных чисел.
        /// </summary>
        /// <param name="sender">Отправитель.</param>
        /// <param name="e">Аргументы.</param>
        private void TextBox_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Control characters such as Backspace and Ctrl+V pass through. Any other character is
            // rejected unless it is a digit or '.', which also rules out '-', ',' and 'e'.
            if (!char.IsControl(e.KeyChar))
            {
                if (!char.IsDigit(e.KeyChar))
                {
                    if (e.KeyChar.ToString() != ".")
                    {
                        e.Handled = true;
                    }
                }
            }

            // Rejects a second '.' when the text already contains one. For example, after typing
            // "1.5", another '.' is ignored.
            if (e.KeyChar.ToString() == "." && ((System.Windows.Forms.TextBox)sender).Text.IndexOf('.') > -1)
            {
                e.Handled = true;
            }

            // Rejects '.' as the first character of an empty box, so typing cannot start with a
            // bare decimal point.
            if (e.KeyChar.ToString() == "." && ((System.Windows.Forms.TextBox)sender).Text.Length == 0)
            {
                e.Handled = true;
            }
        }
    }
}
