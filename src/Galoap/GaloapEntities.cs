/*
 * Defines the object context for GaloapModel over SQLite, with one cached ObjectSet and one AddTo
 * method per entity set. The assembly attributes declare the model's relationships, whose names
 * the entities' navigation properties pass to their RelationshipManager, and let the test assembly
 * reach internal members. The static constructor registers the SQLite provider before any context
 * opens; each new context then runs the embedded schema script and enables lazy loading. Entities
 * added through AddTo stay in memory until SaveChanges writes them.
 */
using System;
using System.Data.Common;
using System.Data.Entity.Core.Objects;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Core.Metadata.Edm;
using System.Data.SQLite.EF6;
using System.IO;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("Galoap.Tests")]
[assembly: EdmSchema]
[assembly: EdmRelationship("GaloapModel", "FK_GameSession_Game", "Game", RelationshipMultiplicity.ZeroOrOne, typeof(Galoap.Game), "GameSession", RelationshipMultiplicity.Many, typeof(Galoap.GameSession))]
[assembly: EdmRelationship("GaloapModel", "FK_Question_Game", "Game", RelationshipMultiplicity.ZeroOrOne, typeof(Galoap.Game), "Question", RelationshipMultiplicity.Many, typeof(Galoap.Question))]
[assembly: EdmRelationship("GaloapModel", "FK_UserGame_Game", "Game", RelationshipMultiplicity.One, typeof(Galoap.Game), "UserGame", RelationshipMultiplicity.Many, typeof(Galoap.UserGame), true)]
[assembly: EdmRelationship("GaloapModel", "FK_GameSession_User", "User", RelationshipMultiplicity.ZeroOrOne, typeof(Galoap.User), "GameSession", RelationshipMultiplicity.Many, typeof(Galoap.GameSession))]
[assembly: EdmRelationship("GaloapModel", "FK_UserGame_User", "User", RelationshipMultiplicity.One, typeof(Galoap.User), "UserGame", RelationshipMultiplicity.Many, typeof(Galoap.UserGame), true)]
[assembly: EdmRelationship("GaloapModel", "FK_Answer_Question", "Question", RelationshipMultiplicity.ZeroOrOne, typeof(Galoap.Question), "Answer", RelationshipMultiplicity.Many, typeof(Galoap.Answer))]
[assembly: EdmRelationship("GaloapModel", "GameSessionAnswer", "GameSession", RelationshipMultiplicity.Many, typeof(Galoap.GameSession), "Answer", RelationshipMultiplicity.Many, typeof(Galoap.Answer))]
[assembly: EdmRelationship("GaloapModel", "QuestionDocument", "Question", RelationshipMultiplicity.Many, typeof(Galoap.Question), "Document", RelationshipMultiplicity.Many, typeof(Galoap.Document))]

namespace Galoap
{
    /// <summary>
    /// The ObjectContext of GaloapModel, connected through the GaloapEntities connection string of
    /// the configuration file. The store's tables are made on open when they are missing.
    /// </summary>
    public class GaloapEntities : ObjectContext
    {
        #region Constructors

        /// <summary>
        /// A static constructor runs once, before the first instance is made, so the provider is
        /// registered before the base constructor resolves the provider the connection string
        /// names.
        /// </summary>
        static GaloapEntities()
        {
            // .NET reads no DbProviderFactories section, so the SQLite factory is registered here.
            DbProviderFactories.RegisterFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
        }

        /// <summary>
        /// The first argument names the connection string in the configuration; the second is the
        /// default container, so entity set names such as "Game" need no container prefix.
        /// </summary>
        public GaloapEntities()
            : base("name=GaloapEntities", "GaloapEntities")
        {
            // Lazy loading lets navigation collections such as Question.Answer fill themselves on
            // first access; Answer.CreateAnswer searches that collection for an equal reply.
            ContextOptions.LazyLoadingEnabled = true;

            // The script runs on every construction, so it must be safe to repeat; if the resource
            // is absent the stream is null and the StreamReader constructor throws
            // ArgumentNullException.
            using (StreamReader schema = new StreamReader(typeof(GaloapEntities).Assembly.GetManifestResourceStream("GaloapModel.sql")))
                ExecuteStoreCommand(schema.ReadToEnd());
        }

        #endregion

        #region ObjectSet Properties

        /// <summary>
        /// Each set is made on first use and kept for the life of this context.
        /// </summary>
        private ObjectSet<Game> _Game;
        private ObjectSet<GameSession> _GameSession;
        private ObjectSet<Question> _Question;
        private ObjectSet<Document> _Document;
        private ObjectSet<User> _User;
        private ObjectSet<UserGame> _UserGame;
        private ObjectSet<Answer> _Answer;

        public ObjectSet<Game> Game
        {
            get { return _Game ?? (_Game = CreateObjectSet<Game>("Game")); }
        }

        public ObjectSet<GameSession> GameSession
        {
            get { return _GameSession ?? (_GameSession = CreateObjectSet<GameSession>("GameSession")); }
        }

        public ObjectSet<Question> Question
        {
            get { return _Question ?? (_Question = CreateObjectSet<Question>("Question")); }
        }

        public ObjectSet<Document> Document
        {
            get { return _Document ?? (_Document = CreateObjectSet<Document>("Document")); }
        }

        public ObjectSet<User> User
        {
            get { return _User ?? (_User = CreateObjectSet<User>("User")); }
        }

        public ObjectSet<UserGame> UserGame
        {
            get { return _UserGame ?? (_UserGame = CreateObjectSet<UserGame>("UserGame")); }
        }

        public ObjectSet<Answer> Answer
        {
            get { return _Answer ?? (_Answer = CreateObjectSet<Answer>("Answer")); }
        }

        #endregion

        #region AddTo Methods

        /// <summary>
        /// AddObject marks the entity and any unattached entities reachable from it as Added;
        /// nothing reaches the store until SaveChanges.
        /// </summary>
        public void AddToGame(Game game)
        {
            AddObject("Game", game);
        }

        public void AddToGameSession(GameSession gameSession)
        {
            AddObject("GameSession", gameSession);
        }

        public void AddToQuestion(Question question)
        {
            AddObject("Question", question);
        }

        public void AddToDocument(Document document)
        {
            AddObject("Document", document);
        }

        public void AddToUser(User user)
        {
            AddObject("User", user);
        }

        public void AddToUserGame(UserGame userGame)
        {
            AddObject("UserGame", userGame);
        }

        public void AddToAnswer(Answer answer)
        {
            AddObject("Answer", answer);
        }

        #endregion
    }
}
