/*
 * The constructor stores four image-tag sessions, three ranking rows and one level-2 question with
 * two answers, all through the shared context and one final save. The tests then check the Game,
 * User and GameSession look-ups against that history. Scores: s1 has 30 and s4 has 10 on the first
 * day, s2 has 50 on the second, and s3 has 50 on the third. Only s3 is a Beta session, at level 2,
 * and only it holds answers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Galoap.Tests
{
    /// <summary>
    /// Game, player and session statistics on a small history: anna plays Alfa twice and Beta
    /// once, bruno plays Alfa once.
    /// </summary>
    public class StatisticsTests
    {
        private User anna, bruno;
        private Game alfa, beta;
        private GameSession s1, s2, s3, s4;

        /// <summary>
        /// Queues the session in the shared context without saving; the save at the end of the
        /// constructor stores all of them together.
        /// </summary>
        private GameSession Play(User user, Game game, int score, int level, DateTime date)
        {
            GameSession s = new ImageTagGameSession { User = user, Game = game, Score = score, Level = level, Date = date };
            GaloapDatabase.Database.AddToGameSession(s);
            return s;
        }

        public StatisticsTests()
        {
            Store.Reset();
            anna = new User { NickName = "anna", Email = "anna@mail.example", Password = "x" };
            bruno = new User { NickName = "bruno", Email = "bruno@mail.example", Password = "x" };
            alfa = new Game { Title = "Alfa" };
            beta = new Game { Title = "Beta" };
            s1 = Play(anna, alfa, 30, 1, new DateTime(2010, 1, 1, 10, 0, 0));
            s4 = Play(bruno, alfa, 10, 1, new DateTime(2010, 1, 1, 12, 0, 0));
            s2 = Play(anna, alfa, 50, 1, new DateTime(2010, 1, 2, 10, 0, 0));
            s3 = Play(anna, beta, 50, 2, new DateTime(2010, 1, 3, 10, 0, 0));
            GaloapDatabase.Database.AddToUserGame(new UserGame { User = anna, Game = alfa, ranking = 0.8 });
            GaloapDatabase.Database.AddToUserGame(new UserGame { User = bruno, Game = alfa, ranking = 0.3 });
            GaloapDatabase.Database.AddToUserGame(new UserGame { User = anna, Game = beta, ranking = 0.5 });
            ImageTagQuestion question = new ImageTagQuestion { Game = beta, Level = 2 };
            foreach (string tag in new[] { "mare", "sole" })
            {
                StringAnswer answer = new StringAnswer { Data = tag, Counter = 1 };
                question.Answer.Add(answer);
                // Each answer belongs both to the one Beta question and to s3.
                s3.Answer.Add(answer);
            }
            GaloapDatabase.Database.SaveChanges();
        }

        [Fact]
        public void GameStatistics()
        {
            Game gamma = Game.CreateGame(0, "Gamma");
            gamma.AddGameToDB();
            gamma.Description = "nuovo";
            // Save stores the changed description, as the fresh context below reads it back.
            gamma.Save();
            using (GaloapEntities store = new GaloapEntities())
                Assert.Equal("nuovo", store.Game.Single(g => g.Title == "Gamma").Description);

            Assert.Equal(3, Game.GetAllGames().Count());
            Assert.Same(beta, Game.GetGame((int)beta.GameID));
            Assert.Same(beta, Game.GetGame("Beta"));
            // An unknown id throws rather than returning null.
            Assert.Throws<InvalidOperationException>(() => Game.GetGame(99));
            Assert.Equal(new[] { alfa, beta }, Game.GetUserGames(anna).OrderBy(g => g.GameID));
            // GetUserGames lists each game once, while GetAllUserGames lists one per session: Alfa
            // twice, Beta once.
            Assert.Equal(new[] { alfa, alfa, beta }, Game.GetAllUserGames(anna).OrderBy(g => g.GameID));
            // Matching is by day: sessions at 10:00 and 12:00 count for a 23:00 query, and the two
            // Alfa sessions give one entry.
            Assert.Equal(new[] { alfa }, Game.GetPlayedGamesByDate(new DateTime(2010, 1, 1, 23, 0, 0)));
            Assert.Same(alfa, Game.GetMostFrequentlyPlayedGame());
            // Beta holds the only two answers, and Alfa has none.
            Assert.Equal(new[] { beta }, Game.GetGameWithMaxNumberOfAnswers());
            Assert.Equal(new[] { anna, bruno }, alfa.GetUsersThatPlayedThisGame().OrderBy(u => u.UserID));
            // s2 scores 50, against 30 for s1 and 10 for s4.
            Assert.Equal(new[] { s2 }, alfa.GetGameSessionsWithHighestScore());
        }

        [Fact]
        public void PlayerStatistics()
        {
            // Rows come back highest ranking first.
            Assert.Equal(new[] { 0.8, 0.3 }, User.GetRanking(alfa).Select(ug => ug.ranking));
            Assert.Same(anna, User.GetUserWithHighestRanking(alfa));
            Assert.Same(bruno, User.GetUserWithLowestRanking(alfa));
            Assert.Equal(0.5, anna.GetRankingForGame(beta));
            Assert.Same(alfa, User.GetMostPlayedGame(anna));
            Assert.Same(alfa, anna.GetMostPlayedGame());
            Assert.Same(alfa, anna.GetMostFrequentlyPlayedGame());
            // This counts sessions, three, not the two distinct games.
            Assert.Equal(3, User.GetGamesPlayedCount(anna));
            Assert.Equal(1, bruno.GetGamesPlayedCount());
            // 30 from s1 plus 50 from s2.
            Assert.Equal(80, anna.GetTotalScoreForGame(alfa));
            Assert.Same(s3, anna.GetLastGameSession());
            // Newest first: s3 from the third day, then s2.
            Assert.Equal(new[] { s3, s2 }, anna.GetLastKGameSessions(2));
            Assert.Same(beta, anna.GetLastGame());
            Assert.Equal(50, anna.GetLastScore());
            Assert.Equal(2, anna.GetLastLevel());
            Assert.Equal(3, anna.GetGameSessionsCount());
            // A midnight date matches every session later that day: both players on the first day,
            // only the Beta session's player on the third.
            Assert.Equal(new[] { anna, bruno }, User.GetActiveUsersByDate(new DateTime(2010, 1, 1)).OrderBy(u => u.UserID));
            Assert.Equal(new[] { anna }, User.GetActiveUsersByDate(new DateTime(2010, 1, 3)));
        }

        [Fact]
        public void SessionStatistics()
        {
            Assert.Same(s3, GameSession.GetLastGameSession());
            Assert.Same(s3, GameSession.GetLastGameSession(anna));
            Assert.Same(s2, GameSession.GetLastGameSession(alfa));
            Assert.Same(s2, GameSession.GetLastGameSession(anna, alfa));
            Assert.Same(s4, GameSession.GetLastGameSession(bruno, alfa));
            // A player and game pair with no session throws InvalidOperationException instead of
            // returning null.
            Assert.Throws<InvalidOperationException>(() => GameSession.GetLastGameSession(bruno, beta));

            DateTime firstDay = new DateTime(2010, 1, 1);
            Assert.Same(s1, GameSession.GetGameSessionWithHighestScore(firstDay));
            Assert.Same(s4, GameSession.GetGameSessionWithLowestScore(firstDay));
            // s2 and s3 tie at 50, so both are returned.
            Assert.Equal(new[] { s2, s3 }, GameSession.GetUserGameSessionsWithHighestScore(anna).OrderBy(s => s.GameSessionID));
            Assert.Equal(new[] { s1 }, GameSession.GetUserGameSessionsWithLowestScore(anna));
            // The first day has two sessions, and each other day has one; only the day part of the
            // result is compared.
            Assert.Equal(firstDay, GameSession.GetDayWithMaxGameSessions().Date);
            Assert.Equal(new[] { s2 }, GameSession.GetGameSessionsByDate(new DateTime(2010, 1, 2)));
            Assert.Equal(4, GameSession.GetAllGameSessions().Count);

            List<Question> asked = s3.GetQuestions();
            // Only one question exists, but s3 holds two answers to it, so it is listed once per
            // answer.
            Assert.Equal(2, asked.Count);
            Assert.All(asked, q => Assert.Equal(2, q.Level));
            Assert.Equal(2, s3.GetQuestions(2).Count);
            // The level filter keeps only questions of that level, and none is level 1.
            Assert.Empty(s3.GetQuestions(1));
        }
    }
}
