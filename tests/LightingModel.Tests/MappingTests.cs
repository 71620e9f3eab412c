/*
 * Tests the mapping dictionaries. MappingDialog edits named dictionaries that MappingManager
 * stores in a document, and CreateModelDialog offers those names. The static Dictionary class
 * parses room-name-to-code text and loads the colour scales. Dialog tests click tool strip items
 * on the mapping dialog with the first respondent and answer the name prompt it opens with the
 * second. Dictionary keeps static state, so a failed read or parse is checked to leave the last
 * good content in use.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Xunit;
using ZenveRix;
using ZenveRix.LightingModel;
using ZenveRix.LightingModel.Dialogs;
using ZenveRix.LightingModel.Mapping;

namespace LightingModel.Tests
{
    public class MappingTests
    {
        /// <summary>
        /// Finds the tool strip item by its name and raises its click as a user would.
        /// </summary>
        private static void Click(Form form, string item) =>
            Dialogs.Control<ToolStrip>(form, "toolStrip").Items[item].PerformClick();

        // Mono's timer does not tick again inside its own handler: a step that opens a dialog runs after it.
        private static void Later(Form form, Action step) => form.BeginInvoke(step);

        private static TabPage Tab(Form form) => Dialogs.Control<TabControl>(form, "tabControl").SelectedTab;

        /// <summary>
        /// Stores each name with the text name + ";1", e.g. "А" → "А;1". It runs inside a
        /// transaction because SetDictionaries refuses to store outside one.
        /// </summary>
        private static Document WithDictionaries(params string[] names)
        {
            var document = new Document();
            var transaction = new Transaction(document, "seed");
            transaction.Start();
            Assert.True(MappingManager.SetDictionaries(document, names.ToDictionary(n => n, n => n + ";1")));
            transaction.Commit();
            return document;
        }

        [Fact]
        public void SavedDictionaries_AreOfferedWhenCreatingAModel()
        {
            var document = new Document();
            Dialogs.Answer(() => new MappingDialog(document).ShowDialog(),
                form =>
                {
                    // Create adds a dictionary with the default new name, whose text is then
                    // replaced. Copy duplicates it, and Rename turns the copy into "Офис" through
                    // the second respondent.
                    Click(form, "toolStripButtonCreate");
                    Tab(form).Controls[0].Text = "Кухня;K";
                    Click(form, "toolStripButtonCopy");
                    Later(form, () =>
                    {
                        Click(form, "toolStripButtonRename");
                        // The default new name is already taken, so this Create gets the name with
                        // " 2".
                        Click(form, "toolStripButtonCreate");
                        Dialogs.Click(form, "buttonSave");
                    });
                },
                form =>
                {
                    Dialogs.Control<TextBox>(form, "textBoxName").Text = "Офис";
                    Dialogs.Click(form, "buttonOK");
                });

            LAMSettings.Init();
            string[] offered;
            using (var dialog = new CreateModelDialog(document))
                offered = Dialogs.Control<ComboBox>(dialog, "comboBoxSpacePlaningMapping").Items.Cast<string>().ToArray();
            string created = Constants.MappingDialog_NewDictDefaultName;
            // The built-in default dictionary comes first, then the saved ones in the order the
            // test created them.
            Assert.Equal(new[] { Constants.MappingDialog_DefaultDictName, created, "Офис", created + " 2" }, offered);
            // The renamed copy keeps the text of the dictionary it was copied from.
            Assert.Equal("Кухня;K", MappingManager.GetDictionary(document, "Офис"));
        }

        [Fact]
        public void Cancel_WritesNothing_AndRenameRefusesATakenName()
        {
            var document = WithDictionaries("А", "Б");
            bool refused = false;
            Dialogs.Answer(() => new MappingDialog(document).ShowDialog(),
                form =>
                {
                    Later(form, () =>
                    {
                        Click(form, "toolStripButtonRename");
                        Click(form, "toolStripButtonRemove");
                        Click(form, "toolStripButtonCreate");
                        Dialogs.Click(form, "buttonCancel");
                    });
                },
                form =>
                {
                    // "А" is already a dictionary name, so OK must keep the prompt open and show
                    // its message.
                    Dialogs.Control<TextBox>(form, "textBoxName").Text = "А";
                    Dialogs.Click(form, "buttonOK");
                    // Read before Cancel, because Cancel changes the prompt's DialogResult.
                    refused = form.DialogResult == DialogResult.None && Dialogs.Control<Label>(form, "labelMessage").Visible;
                    Dialogs.Click(form, "buttonCancel");
                });

            // The rename, remove and create done before Cancel must not reach the document; the
            // next assertions check that the store still holds only "А" and "Б".
            Assert.True(refused);
            // Outside a transaction nothing can be stored, and the store says so
            Assert.False(MappingManager.SetDictionaries(document, new Dictionary<string, string> { { "В", "В;1" } }));
            Assert.Equal(new[] { "А", "Б" }, MappingManager.GetDictionaries(document).Keys);
        }

        [Fact]
        public void DefaultDictionary_GivesCodesOfRoomNames()
        {
            // Reads the default dictionary shipped in the Mapping folder beside the test assembly.
            Assert.True(Dictionary.Read(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Mapping", "default.txt")));
            Assert.Equal("KITCHEN", Dictionary.GetCode("Кухня"));
            // A name the dictionary lacks gives an empty code, not null.
            Assert.Equal(string.Empty, Dictionary.GetCode("Бассейн"));
        }

        [Fact]
        public void Parse_SkipsBlankLines_AndAFailureKeepsTheDictionaryInUse()
        {
            // Leading and blank lines and spaces around the separator are accepted; "Кухня ; K"
            // later yields "K" for "Кухня", so the name and code are trimmed.
            string text = "\nКухня ; K\r\n\r\nХолл;H\n";
            Assert.True(Dictionary.Parse(text));
            Assert.Equal("H", Dictionary.GetCode("Холл"));

            string notADictionary = Path.GetTempFileName();
            File.WriteAllText(notADictionary, "просто текст");
            Assert.False(Dictionary.Read(notADictionary));
            Assert.False(Dictionary.Read(notADictionary + ".missing"));
            // Each must fail: null, empty, a line with no code, three fields, an empty name, an
            // empty code.
            foreach (string bad in new[] { null, "", "Кухня;K\nХолл", "Кухня;K;1", ";K", "Кухня;" })
                Assert.False(Dictionary.Parse(bad));

            // After the failed reads and parses, Content and the codes are still those of the last
            // successful Parse.
            Assert.Equal(text, Dictionary.Content);
            Assert.Equal("K", Dictionary.GetCode("Кухня"));
        }

        [Fact]
        public void Scales_AreAscendingBandsFromZero_AndTheMapScaleSetsItsColours()
        {
            // Each scale is keyed by the lower bound of a band; keys start at 0, ascend, and each
            // value's second item fits in a byte.
            foreach (var scale in new[] { Dictionary.LoadDiffuseScale(), Dictionary.LoadDirectScale(), Dictionary.LoadMapScale() })
            {
                Assert.Equal(0d, scale.Keys.First());
                Assert.Equal(scale.Keys.OrderBy(k => k), scale.Keys);
                Assert.All(scale.Values, v => Assert.InRange(v.Item2, 0, 255));
            }
            Assert.Equal(new byte[] { 0, 255, 0 }, new[] { Dictionary.ColorValid.Red, Dictionary.ColorValid.Green, Dictionary.ColorValid.Blue });
            Assert.Equal(new byte[] { 255, 0, 0 }, new[] { Dictionary.ColorInvalid.Red, Dictionary.ColorInvalid.Green, Dictionary.ColorInvalid.Blue });
        }
    }
}
