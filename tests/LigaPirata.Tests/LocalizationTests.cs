using Lanvedex;
using UnityEngine;
using Xunit;

namespace LigaPirata.Tests
{
    public class LocalizationTests : FreshState
    {
        [Fact]
        public void Dictionary_lines_give_texts_by_key()
        {
            var localization = new Localization();
            SystemLanguage changedTo = SystemLanguage.Unknown;
            localization.onChangeLanguage += language => changedTo = language;

            localization.SetLanguage(SystemLanguage.Russian, "title ~ Liga Piratov\ntwo_lines ~ first\\nsecond\nwins ~ Wins: {0} of {1}\nno separator here\n");

            Assert.Equal(SystemLanguage.Russian, changedTo);
            Assert.Equal("Liga Piratov", localization.Get("title"));
            Assert.Equal("first\nsecond", localization.Get("two_lines"));
            Assert.Equal("Wins: 3 of 5", localization.Get("wins", 3, 5));
            Assert.Equal("missing_key", localization.Get("missing_key"));
            Assert.Equal("no separator here", localization.Get("no separator here"));
        }
    }
}
