/*
 * Checks that Localizer.Init loads the texts beside the test assembly and that LOC returns the
 * stored text for known keys and the key itself for an unknown one.
 */
using Xunit;

namespace LightingModel.Tests
{
    public class LocalizationTests
    {
        [Fact]
        public void LangTextBesideTheAssemblyGivesTheTextsOfItsKeys()
        {
            Assert.True(Localizer.Init());

            Assert.Equal("АЛЬФА:Светотехническая модель - Редактирование текста", Localizer.LOC("lm_texteditdialog_title"));
            Assert.Equal("OK", Localizer.LOC("lm_texteditdialog_button_ok"));
            Assert.Equal("Отмена", Localizer.LOC("lm_texteditdialog_button_cancel"));
            Assert.Equal("Светотехническая модель", Localizer.LOC("lm_analytical_model_prefix"));
            Assert.Equal("no_such_key", Localizer.LOC("no_such_key"));
        }
    }
}
