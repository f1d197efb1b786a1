/*
 * Checks that the configuration tables load and resolve every key the game reads, in each language
 * and number culture. Each test calls ConfigManager.Reset before reading, so the tables reflect
 * the language hook and culture set at that moment.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class TablesTests : TestWorld
    {
        [Fact]
        public void EveryTemplateKeyTheCodeReadsResolves()
        {
            ConfigManager.Reset();
            // Every string key the code reads must resolve to a record.
            foreach (string key in "@1004 @1005 @1006 @1009 @1010 @1011 @1012 @1013 @1014 @1016 @1017 @1018 @1019 @1020".Split(' '))
                Assert.NotNull(StringTemplate.Tem(key));
            foreach (string key in new[] { "notify:nextday", "notify:thirdday", "notify:fourthday" })
                Assert.NotNull(MessageTemplate.Tem(key).text);
            foreach (string key in "click 2001 selection Shop goldD goldS target brick brick_smash bossStart bossEnd luckyStart luckyEnd boss01S".Split(' '))
                Assert.NotNull(SoundTemplate.Tem(key));
            // TestWorld clears the init flag, so Init must run before PlayerModel is read.
            GameArchives.Init();
            Assert.NotNull(SkinTemplate.Tem(GameArchives.PlayerModel));
            // Skins 1001 through 1010, ten ids, must each name a sound key that exists.
            for (int id = 1001; id <= 1010; id++)
                Assert.NotNull(SoundTemplate.Tem(SkinTemplate.Tem(id).Sound));
            Assert.NotEmpty(ExpTemplate.Lis());
            Assert.NotEmpty(MapTemplate.Lis());

            GameSetting setting = GameSetting.Instance;
            // The fog colour list holds one entry per map.
            Assert.Equal(2, setting.MapCount);
            Assert.Equal(setting.MapCount, setting.FogColor.Count);
            Assert.Equal(0.9f, setting.FogColor[1].r);
            // Each energy entry's HitBoss value, in list order.
            Assert.Equal(new[] { 1, 2, 3 }, setting.FocoEnergiaInfos.ConvertAll(f => f.HitBoss));
            Assert.Equal(60f, setting.CameraMoveSpeed);
        }

        [Fact]
        public void ChineseLanguageLoadsTheChineseStrings()
        {
            try
            {
                // The hook takes effect only after the Reset that follows it.
                ConfigManager.onLanguageConvert = l => "chinese";
                ConfigManager.Reset();
                Assert.Equal("金币不足！", StringTemplate.Tem("@1019").text);
                Assert.Equal("新的目标在等你，快回来射击吧！", MessageTemplate.Tem("notify:nextday").text.text);
                ConfigManager.onLanguageConvert = l => "english";
                ConfigManager.Reset();
                Assert.Equal("Not enough gold!", StringTemplate.Tem("@1019").text);
            }
            finally
            {
                // Runs even when an assertion fails, so later tests see the default tables.
                ConfigManager.onLanguageConvert = null;
                ConfigManager.Reset();
            }
        }

        [Fact]
        public void SoundDecimalsReadAlikeWhereTheDecimalSeparatorIsAComma()
        {
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            try
            {
                // French culture writes decimals with a comma, so "0.5" must still parse as one
                // half.
                System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("fr-FR");
                ConfigManager.Reset();
                // The fields are split on "%^%"; the third is read as Delay and the fourth as
                // volume.
                SoundTemplate.SetSerializeCsv("fade%^%Sound/fade%^%0.5%^%0.25%^%False");
                Assert.Equal(0.5f, SoundTemplate.Tem("fade").Delay);
                Assert.Equal(0.25f, SoundTemplate.Tem("fade").volume);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
                ConfigManager.Reset();
            }
        }

        [Fact]
        public void LookupsJoinKeysAndFilterBySegment()
        {
            Assert.Equal(new[] { "1" }, MapTemplate.Lis(1).ConvertAll(t => t.key));
            Assert.Null(MapTemplate.Tem(99));
            // The two-part lookup joins its parts with a colon and returns the same record.
            Assert.Same(MessageTemplate.Tem("notify:thirdday"), MessageTemplate.Tem("notify", "thirdday"));
            // Lists the records whose key begins with "notify"; three are expected.
            Assert.Equal(3, MessageTemplate.Lis("notify").Count);
        }
    }
}
