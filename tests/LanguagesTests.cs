using System.Globalization;
using System.Reflection;
using System.Resources;
using Xunit;

namespace Petralex.Tests
{
    /// <summary>
    /// The language switch retexts the window, the dialogs and the tray from these resource sets
    /// in the culture of the chosen button (Program.en … Program.zh).
    /// </summary>
    public sealed class LanguagesTests
    {
        [Theory]
        [InlineData("Petralex.MainWindowLocal", "mwTabNameProfiles", "Профили", "Profiles", "Perfiles", "Perfis", "プロファイル", "프로필", "配置文件")]
        [InlineData("Petralex.DialogBoxLocal", "btn1Text", "Да", "Yes", "Sí", "Sim", "はい", "예", "是")]
        [InlineData("Petralex.cmPetralexLocal", "strExit", "Выход", "Exit", "Salir", "Sair", "終了", "종료", "退出")]
        public void EachLanguageReadsItsOwnText(string baseName, string key, string ru, string en, string es, string pt, string ja, string ko, string zh)
        {
            var resources = new ResourceManager(baseName, Assembly.Load("Petralex"));
            string[] names = { "ru", "en", "es", "pt", "ja", "ko", "zh" };
            string[] texts = { ru, en, es, pt, ja, ko, zh };

            for (int i = 0; i < names.Length; i++)
            {
                Assert.Equal(texts[i], resources.GetString(key, new CultureInfo(names[i])));
            }
        }
    }
}
