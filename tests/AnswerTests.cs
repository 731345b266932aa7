/*
 * Tests the frequency queries of a question over seeded StringAnswer counts, the look-ups of
 * questions by ID and by session level, and the Base64 round trip of StringAnswer. The constructor
 * builds one game with a session and a level-1 question holding four answers, then saves them by
 * adding only the session. xUnit makes a fresh instance for each test, so the seed is rebuilt
 * every time.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Galoap.Tests
{
    /// <summary>
    /// Answer statistics of a question, the question look-ups, and StringAnswer's serialization.
    /// </summary>
    public class AnswerTests
    {
        private Game game;
        private GameSession session;
        private ImageTagQuestion question;

        public AnswerTests()
        {
            Store.Reset();
            User player = new User { NickName = "anna", Email = "anna@mail.example", Password = "x" };
            game = new Game { Title = "Alfa" };
            session = new ImageTagGameSession { User = player, Game = game, Level = 1, Date = new DateTime(2010, 1, 1) };
            question = new ImageTagQuestion { Game = game, Level = 1 };
            // Counts 15, 6, 6 and 3; sole precedes sabbia, and the expected order among the tied
            // answers rests on this order.
            foreach (var pair in new[] { ("mare", 15), ("sole", 6), ("sabbia", 6), ("onda", 3) })
                question.Answer.Add(new StringAnswer { Data = pair.Item1, Counter = pair.Item2 });
            // Adding the session also adds the unattached user, game, question and answers
            // reachable from it, so the question gets a stored ID.
            GaloapDatabase.Database.AddToGameSession(session);
            GaloapDatabase.Database.SaveChanges();
        }

        private static IEnumerable<string> Data(IEnumerable<StringAnswer> answers)
        {
            return answers.Select(a => a.Data);
        }

        [Fact]
        public void AnswersByFrequency()
        {
            Assert.Equal(new[] { "mare", "sole", "sabbia", "onda" }, Data(question.GetAnswersOrderedByFrequency<StringAnswer>()));
            Assert.Equal(new[] { "mare", "sole", "sabbia", "onda" }, Data(question.GetDistinctAnswersOrderedByFrequency<StringAnswer>()));
            Assert.Equal(new[] { "mare" }, Data(question.GetMostFrequentAnswer<StringAnswer>()));
            Assert.Equal(15, question.GetMostFrequentAnswerCount<StringAnswer>());
            // Expected ascending by count: the two answers with 6, then the one with 15; the one
            // with 3 is left out.
            Assert.Equal(new[] { "sole", "sabbia", "mare" }, Data(question.GetAnswersWithCountGreaterThan<StringAnswer>(5)));
            // Strict bound: the answers with exactly 6 are excluded.
            Assert.Equal(new[] { "onda" }, Data(question.GetAnswersWithCountSmallerThan<StringAnswer>(6)));
            Assert.Equal(new[] { "sole", "sabbia" }, Data(question.GetAnswersWithCountEqualTo<StringAnswer>(6)));
            Assert.Equal(6, question.GetMostFrequentValidAnswerCount());

            Assert.Equal(0.0, question.GetAnwserFrequencyDistance<StringAnswer>(new StringAnswer { Data = "mare" }));
            Assert.Equal(75.0, question.GetAnwserFrequencyDistance<StringAnswer>(new StringAnswer { Data = "onda" }));
            Assert.Equal(100.0, question.GetAnwserFrequencyDistance<StringAnswer>(new StringAnswer { Data = "vento" }));
        }

        [Fact]
        public void QuestionLookUps()
        {
            Question other = new ImageTagQuestion { Game = game, Level = 2 };
            other.AddQuestionToDB();

            Assert.Same(question, Question.GetQuestionByID((int)question.QuestionID));
            Assert.Throws<InvalidOperationException>(() => Question.GetQuestionByID(99));
            // Only the question of the session's level is picked.
            for (int i = 0; i < 5; i++)
                Assert.Same(question, Question.GetRandomQuestionFromGameSession(session));
            session.Level = 3;
            // The test expects ArgumentOutOfRangeException when no question matches the session's
            // level.
            Assert.Throws<ArgumentOutOfRangeException>(() => Question.GetRandomQuestionFromGameSession(session));
        }

        [Fact]
        public void SerializeAndDeserializeRoundTrip()
        {
            StringAnswer answer = new StringAnswer();
            answer.Serialize(new List<string> { "mare", "sole" });

            Assert.Equal(new List<string> { "mare", "sole" }, answer.Deserialize());
            // Decoding and re-encoding returns the same string only if Data is canonical Base64.
            Assert.Equal(Convert.ToBase64String(Convert.FromBase64String(answer.Data)), answer.Data);
        }
    }
}
