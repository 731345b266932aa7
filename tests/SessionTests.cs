/*
 * Each test starts from an empty store holding one registered player and one game, then exercises
 * GameSession. GetGameSession makes or resumes a session of the requested type, and
 * TerminateSession closes one. AddGameSessionToDB and CreateGameSession store sessions that share
 * a single ranking row per player and game, and UpdateUserRanking adjusts that row's ranking from
 * an answer.
 */
using System.Linq;
using Xunit;

namespace Galoap.Tests
{
    /// <summary>
    /// A session's life: made, resumed, terminated, stored with its player's ranking row.
    /// </summary>
    public class SessionTests
    {
        private User player;
        private Game game;

        public SessionTests()
        {
            Store.Reset();
            player = new User { NickName = "anna", Email = "anna@mail.example", Password = "x" };
            User.Register(player);
            game = Game.CreateGame(0, "Alfa");
            game.AddGameToDB();
        }

        [Fact]
        public void GetGameSessionMakesResumesAndRenews()
        {
            GameSession first = GameSession.GetGameSession<PhraseGameSession>(player, game);
            Assert.IsType<PhraseGameSession>(first);
            Assert.NotEqual(0, first.GameSessionID);
            Assert.Equal(new object[] { 1, 0, false }, new object[] { first.Level, first.Score, first.Terminated });

            // An unterminated session for the same player and game is handed back as the same
            // object, not a new one.
            Assert.Same(first, GameSession.GetGameSession<PhraseGameSession>(player, game));

            GameSession.TerminateSession(first);
            GameSession next = GameSession.GetGameSession<PhraseGameSession>(player, game);
            Assert.NotSame(first, next);
            // The terminated first session stays stored beside the new open one.
            using (GaloapEntities store = new GaloapEntities())
                Assert.Equal(new[] { true, false }, store.GameSession.OrderBy(s => s.GameSessionID).Select(s => s.Terminated));
        }

        [Fact]
        public void AddGameSessionToDBAddsTheRankingRowOnce()
        {
            for (int i = 0; i < 2; i++)
                new ImageTagGameSession { Game = game, User = player, Level = 1 }.AddGameSessionToDB();
            GameSession made = GameSession.CreateGameSession(player, game);

            Assert.IsType<ImageTagGameSession>(made);
            using (GaloapEntities store = new GaloapEntities())
            {
                Assert.Equal(3, store.GameSession.Count());
                // Three sessions for one player and game still leave one ranking row, starting at
                // 0.0.
                Assert.Equal(0.0, store.UserGame.Single().ranking);
            }
        }

        /// <summary>
        /// Builds a fresh question with one answer of the given Truth, attaches the answer to the
        /// session and saves, which also stores any row waiting in the shared context.
        /// </summary>
        private Answer AnswerOf(GameSession session, bool truth)
        {
            Question question = new ImageTagQuestion { Game = game, Level = 1 };
            StringAnswer answer = new StringAnswer { Data = "albero", Counter = 1, Truth = truth };
            question.Answer.Add(answer);
            session.Add(answer);
            GaloapDatabase.Database.SaveChanges();
            return answer;
        }

        [Fact]
        public void UpdateUserRankingRaisesAKnownTrueAnswerAndCutsAKnownFalseOne()
        {
            GameSession session = GameSession.CreateGameSession(player, game);
            // This row is added without a save; the save inside AnswerOf stores it along with the
            // answer.
            GaloapDatabase.Database.AddToUserGame(new UserGame { User = player, Game = game, ranking = 0.8 });

            session.UpdateUserRanking(AnswerOf(session, true), true);

            // A true known answer lifts 0.8 to 0.84; comparing to 6 digits absorbs floating-point
            // error.
            using (GaloapEntities store = new GaloapEntities())
                Assert.Equal(0.84, store.UserGame.Single().ranking, 6);
            // UpdateUserRanking does not attach the answer to the session a second time.
            Assert.Single(session.Answer);

            // A known answer given false takes 25% off.
            session.UpdateUserRanking(AnswerOf(session, false), true);
            // 0.84 less 25% gives 0.63.
            using (GaloapEntities store = new GaloapEntities())
                Assert.Equal(0.63, store.UserGame.Single().ranking, 6);
        }

        [Fact]
        public void UpdateUserRankingMakesTheFirstRankingRow()
        {
            GameSession session = GameSession.CreateGameSession(player, game);

            session.UpdateUserRanking(AnswerOf(session, false), false);

            using (GaloapEntities store = new GaloapEntities())
            {
                UserGame row = store.UserGame.Single();
                // The new row is keyed by this player's and this game's ids.
                Assert.Equal(new[] { player.UserID, game.GameID }, new[] { row.UserID, row.GameID });
                Assert.Equal(0.0, row.ranking);
            }
        }
    }
}
