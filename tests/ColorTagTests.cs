/*
 * Tests the ColorTag game seeded by ColorFill, its question text, validation and answers, and the
 * colour tables of MyColors and ColorCategory. The play tests reset the store, seed it, then fetch
 * a player's last session of the game and reply through the overload of CreateAnswer that maps a
 * colour name to its code. The table test shows that the code lookups take lower-case names, while
 * validation and GetAttribute ignore case.
 */
using System;
using System.Linq;
using Galoap.Storage.Test;
using Xunit;

namespace Galoap.Tests
{
    /// <summary>
    /// The ColorTag program (ColorFill), its question and the colour tables.
    /// </summary>
    public class ColorTagTests
    {
        private static GameSession ColorTagSession(string nickname)
        {
            // First throws when no game has that title, so ColorFill must have run.
            Game tagColor = (from j in Game.GetAllGames() where j.Title.Equals("ColorTag") select j).First();
            return GameSession.GetLastGameSession(User.GetUserByNickname(nickname), tagColor);
        }

        [Fact]
        public void PlayerNamesTheColourOfEachImage()
        {
            Store.Reset();
            ColorFill.Fill();
            GameSession session = ColorTagSession("einstein");

            // The seeded game holds two image questions; once both are asked, the request at the
            // end throws.
            for (int round = 0; round < 2; round++)
            {
                Question question = session.GetQuestion();
                string image = question.Document.First().ToString();
                Assert.StartsWith("\"text\":\"Inserisci il colore dell'immagine.\",\"level\":\"1\"", question.ToJSON());
                Assert.Contains("\"idocument\":[\"" + image + "\"]", question.ToJSON());
                Assert.False(question.Validate("verdastro"));
                Assert.True(question.Validate("Giallo"));

                // The overload lowercases the reply before looking it up, so the mixed-case name
                // still gives the stored code.
                StringAnswer answer = Answer.CreateAnswer<StringAnswer>(question, session, "Giallo", ((ColorTagQuestion)question).QuestionColor);
                GaloapDatabase.Database.SaveChanges();

                Assert.Equal("#ffff00", answer.Data);
                // The sunflower's seeded "#ffff00" was given 6 times; the robin had no answer.
                Assert.Equal(image.EndsWith("girasole.jpg") ? 7 : 1, answer.Counter);
                Assert.Equal(10, session.Scoring(answer));
            }

            Assert.Equal(1020, session.Score);
            Assert.Throws<InvalidOperationException>(() => session.GetQuestion());
        }

        [Fact]
        public void TwoPlayersShareTheAnswerForTheSameColour()
        {
            Store.Reset();
            ColorFill.Fill();
            GameSession first = ColorTagSession("einstein");
            GameSession second = GameSession.CreateGameSession(User.GetUserByNickname("Pippo"), first.Game);
            // Single throws unless exactly one question shows that image.
            Question pettirosso = first.Game.Question.Single(q => q.Document.First().ToString().EndsWith("pettirosso_01.jpg"));
            ColorCategory colors = ((ColorTagQuestion)pettirosso).QuestionColor;

            StringAnswer one = Answer.CreateAnswer<StringAnswer>(pettirosso, first, "rosso", colors);
            // The upper-case reply maps to the same code, so CompareData finds the first answer:
            // the same object comes back with Counter 2.
            StringAnswer other = Answer.CreateAnswer<StringAnswer>(pettirosso, second, "ROSSO", colors);
            GaloapDatabase.Database.SaveChanges();

            Assert.Same(one, other);
            Assert.Equal(2, one.Counter);
            // A new context reads from the store, showing that both sessions were saved linked to
            // the one answer.
            using (GaloapEntities store = new GaloapEntities())
                Assert.Equal(2, store.GameSession.Count(s => s.Answer.Any(a => a.AnswerID == one.AnswerID)));
        }

        [Fact]
        public void ColourLookupsByNameAndCode()
        {
            Assert.Equal("#ffff00", MyColors.ReturnColorCode("giallo"));
            // Name lookups here match only lower-case names and return an empty string when
            // nothing matches.
            Assert.Equal("", MyColors.ReturnColorCode("Giallo"));
            Assert.Equal("", MyColors.ReturnColorCode("rosa"));
            Assert.Equal("viola", MyColors.ReturnColorName("#a000c0"));
            Assert.Equal("", MyColors.ReturnColorName("#A000C0"));
            Assert.True(MyColors.ExistsColorName("Rosso"));
            Assert.False(MyColors.ExistsColorName("rosa"));
            Assert.True(MyColors.ExistsColorCode("#00a0ff"));
            Assert.False(MyColors.ExistsColorCode("#00A0FF"));
            Assert.True(MyColors.CompareColorsName("blu", "BLU"));
            Assert.False(MyColors.CompareColorsName("BLU", "blu"));

            ColorCategory colors = new ColorCategory();
            // The two tables line up by index: mapping every name through ColorCategory gives the
            // code table in the same order.
            Assert.Equal(MyColors.GetColorCodeTable(), MyColors.GetColorNameTable().Select(colors.GetColorCode));
            Assert.Equal("", colors.GetColorCode("Verde"));
            Assert.True(colors.IsDefinedInCategory("VERDE"));
            Assert.False(colors.IsDefinedInCategory("verdastro"));

            ColorTagQuestion question = new ColorTagQuestion();
            Assert.True(question.Validate("aZZurro"));
            Assert.False(question.Validate(""));
            Assert.False(question.Validate("#ffff00"));
        }

        [Fact]
        public void GetAttributeRefusesABadIndexOrAnUnknownName()
        {
            Category colors = new ColorCategory();
            Assert.Equal("azzurro", colors.GetAttribute(9));
            // Index 9 is the last one; past the end throws InvalidOperationException, while a
            // negative index throws IndexOutOfRangeException.
            Assert.Throws<InvalidOperationException>(() => colors.GetAttribute(10));
            Assert.Throws<IndexOutOfRangeException>(() => colors.GetAttribute(-1));
            // Lookup by name ignores case and returns the name in lower case.
            Assert.Equal("rosso", colors.GetAttribute("ROSSO"));
            Assert.Throws<InvalidOperationException>(() => colors.GetAttribute("rosa"));
        }
    }
}
