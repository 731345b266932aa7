/*
 * Each test rebuilds the store with PhraseFill, which seeds phrase documents, and takes the seeded
 * player's last Phratris session. One test plays level-1 questions until the unused phrases run
 * out, checking JSON, scoring and the final exception. The other checks how Game.GetDocuments and
 * GetUnusedDocument treat documents already tied to questions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galoap.Storage.Test;
using Xunit;

namespace Galoap.Tests
{
    /// <summary>
    /// The Phratris program (PhraseFill) and the documents a game uses.
    /// </summary>
    public class PhratrisTests
    {
        private GameSession session;

        public PhratrisTests()
        {
            Store.Reset();
            PhraseFill.Fill();
            User user = User.GetUserByNickname("einstein");
            Game game = Game.GetAllGames().Where(j => j.Title.Equals("Phratris")).First();
            session = GameSession.GetLastGameSession(user, game);
        }

        [Fact]
        public void PlayerGetsEachPhraseOnceThenNoMore()
        {
            List<string> phrases = new List<string>();
            for (int round = 1; round <= 6; round++)
            {
                // With true each call hands out a phrase not used yet, which is why six rounds
                // give six distinct phrases and a seventh call throws.
                Question q = session.GetQuestion<PhratrisQuestion, PhraseDocument>(1, true);
                string phrase = q.Document.Single().ToString();
                // questionid still reads 0 here, before the answer is created and saved below.
                Assert.Equal("\"text\":\"Dividi la frase nelle sue parti.\",\"level\":\"1\",\"questionid\":\"0\",\"idocument\":[\"" + phrase + "\"]", q.ToJSON());
                Assert.True(q.Validate("per fare | un albero"));

                StringAnswer answer = Answer.CreateAnswer<StringAnswer>(q, session, "per fare | un albero");
                GaloapDatabase.Database.SaveChanges();

                Assert.Equal(10, session.Scoring(answer));
                // Each round adds 10, so after round 3 the score is 30.
                Assert.Equal(10 * round, session.Score);
                phrases.Add(phrase);
            }

            Assert.Equal(6, phrases.Distinct().Count());
            InvalidOperationException none = Assert.Throws<InvalidOperationException>(() => session.GetQuestion<PhratrisQuestion, PhraseDocument>(1, true));
            Assert.Equal("No more unused documents on Database.", none.Message);
        }

        [Fact]
        public void GetDocumentsListsADocumentOncePerQuestion()
        {
            Game game = session.Game;
            // Right after the fill no question has a document, so the list starts empty.
            Assert.Empty(game.GetDocuments());

            PhraseDocument shared = (PhraseDocument)game.GetUnusedDocument<PhraseDocument>();
            new PhratrisQuestion { Game = game, Level = 1 }.Document.Add(shared);
            new PartOfSpeechQuestion { Game = game, Level = 1 }.Document.Add(shared);
            GaloapDatabase.Database.SaveChanges();

            // One document tied to two questions is listed twice, once per question.
            Assert.Equal(new Document[] { shared, shared }, game.GetDocuments());
            // Once tied to a question, the shared phrase counts as used, so a different one comes
            // back.
            Assert.NotSame(shared, game.GetUnusedDocument<PhraseDocument>());
            // Documents of another type are never handed out for this one.
            Assert.IsType<ImageDocument>(game.GetUnusedDocument<ImageDocument>());
        }
    }
}
