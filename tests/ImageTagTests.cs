/*
 * Each test rebuilds the store with Store.Reset and DatabaseFill.Fill, then takes the seeded
 * player's last TagImage session and its level-1 question. The tests check the question's JSON and
 * its Validate rules. They check how Answer.CreateAnswer merges a repeated tag into the existing
 * answer's Counter and how the Taboo list grows from those counters. They also check how
 * GameSession.Scoring turns counters into points that add to the stored session score.
 */
using System.Linq;
using Galoap.UnitTest.Storage;
using Xunit;

namespace Galoap.Tests
{
    /// <summary>
    /// The ImageTag program (DatabaseFill) and the rules it rests on.
    /// </summary>
    public class ImageTagTests
    {
        private GameSession session;
        private ImageTagQuestion question;

        public ImageTagTests()
        {
            // Reset must run before Fill, so every test sees the same seeded rows and none left by
            // an earlier test.
            Store.Reset();
            DatabaseFill.Fill();
            User em = User.GetUserByNickname("einstein");
            Game gm = Game.GetAllGames().Where(j => j.Title.Equals("TagImage")).First();
            session = GameSession.GetLastGameSession(em, gm);
            question = session.GetQuestion<ImageTagQuestion, ImageDocument>(1);
        }

        [Fact]
        public void PlayerTagsEinsteinsImageAndScores()
        {
            Assert.Equal("{\"text\":\"Inserisci un tag all'immagine.\",\"level\":\"1\",\"questionid\":\"" + question.QuestionID
                + "\",\"idocument\":[\"http://www.photos.example/images/pettirosso_01.jpg\"],\"subclass\":{\"help\":\"Per tag si intende un termine associato a un contenuto digitale, utile per facilitarne l'indicizzazione nei motori di ricerca.\",\"taboo\":[\"pettirosso\"]}}",
                question.ToJSON());
            Assert.False(question.Validate("pettirosso"));
            Assert.False(question.Validate("42"));
            Assert.True(question.Validate("uccellino"));

            // The seeded question already holds this tag, so creating it again raises that
            // answer's Counter to 11 instead of adding a new row.
            StringAnswer answer = Answer.CreateAnswer<StringAnswer>(question, session, "uccellino");
            GaloapDatabase.Database.SaveChanges();

            // Scoring runs after the save above, yet the fresh context below reads a score of 10,
            // so Scoring stores the session score itself.
            Assert.Equal(10, session.Scoring(answer));
            Assert.Equal(10, session.Score);
            using (GaloapEntities store = new GaloapEntities())
            {
                StringAnswer stored = store.Answer.OfType<StringAnswer>().Single(a => a.Data == "uccellino");
                Assert.Equal(11, stored.Counter);
                Assert.Equal(10, store.GameSession.Single(s => s.GameSessionID == session.GameSessionID).Score);
            }
            // The only TagImage question has been asked now; the next one is new, for girasole.jpg.
            ImageTagQuestion next = session.GetQuestion<ImageTagQuestion, ImageDocument>(1);
            Assert.NotSame(question, next);
            Assert.Equal("http://www.sitissimo.com/wp-content/uploads/2009/04/girasole.jpg", next.Document.Single().ToString());
        }

        [Fact]
        public void TabooStartsAtFifteenReports()
        {
            StringAnswer uccellino = question.Answer.OfType<StringAnswer>().Single(a => a.Data == "uccellino");
            // At 14 reports the tag is still playable; at 15 it joins the taboo list, so the
            // threshold is inclusive.
            uccellino.Counter = 14;
            Assert.Equal(new[] { "pettirosso" }, question.Taboo.Select(a => a.Data));
            uccellino.Counter = 15;
            Assert.Equal(2, question.Taboo.Count);
            // A tag holding double quotes shows that ToJSON escapes them inside the taboo array.
            uccellino.Data = "uccellino \"blu\"";
            Assert.EndsWith("\"taboo\":[\"pettirosso\",\"uccellino \\\"blu\\\"\"]}}", question.ToJSON());
            Assert.Empty(new ImageTagQuestion().Taboo);
        }

        [Fact]
        public void ValidateRefusesNumbersAndExactTaboo()
        {
            Assert.False(question.Validate("-7"));
            Assert.False(question.Validate("pettirosso"));
            // The taboo match is case-sensitive, and text is refused as a number only when all of
            // it is one, so "7 nani" passes.
            Assert.True(question.Validate("Pettirosso"));
            Assert.True(question.Validate("7 nani"));
        }

        [Fact]
        public void ScoringOfAKnownAndOfANewAnswer()
        {
            StringAnswer known = Answer.CreateAnswer<StringAnswer>(question, session, "uccellino");
            StringAnswer added = Answer.CreateAnswer<StringAnswer>(question, session, "ramo");
            GaloapDatabase.Database.SaveChanges();

            Assert.Equal(11, known.Counter);
            Assert.Equal(1, added.Counter);
            Assert.Contains(known, session.Answer);
            Assert.Contains(added, session.Answer);
            Assert.Same(question, added.Question);

            // 10 * (11 + 1) / (11 + 1), then 10 * (1 + 1) / (11 + 1) rounded: 10 and 2.
            Assert.Equal(10, session.Scoring(known));
            // The new tag's share is 20 / 12, about 1.67; the expected 2 shows the points are
            // rounded to nearest, not truncated.
            Assert.Equal(2, session.Scoring(added));
            Assert.Equal(12, session.Score);
        }
    }
}
