namespace Galoap
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [Serializable()]
    [DataContract(IsReference=true)]
    [EdmEntityTypeAttribute(NamespaceName="GaloapModel", Name="Game")]
    public class Game : EntityObject
    {
        #region Factory Method
    
        /// <summary>
        /// Create a new Game object.
        /// </summary>
        /// <param name="gameID">Initial value of the GameID property.</param>
        /// <param name="title">Initial value of the Title property.</param>
        public static Game CreateGame(long gameID, string title)
        {
            // Only the key and the required title are set. Description, Logo and JSLibrary start
            // as null.
            Game game = new Game();
            game.GameID = gameID;
            game.Title = title;
            return game;
        }

        #endregion

        #region Primitive Properties

        [EdmScalarPropertyAttribute(IsNullable = false, EntityKeyProperty = true)]
        [DataMemberAttribute]
        public long GameID
        {
            get
            {
                return _GameID;
            }
            set
            {
                // Changing and Changed bracket the assignment so change tracking records the old
                // value before it is replaced.
                this.ReportPropertyChanging("GameID");
                this._GameID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("GameID");
            }
        }
        private long _GameID;

        [EdmScalarPropertyAttribute(EntityKeyProperty = false, IsNullable = false)]
        [DataMemberAttribute]
        public string Title
        {
            get
            {
                return _Title;
            }
            set
            {
                this.ReportPropertyChanging("Title");
                // Passing false makes a null title throw instead of being stored, matching the
                // non-nullable column.
                this._Title = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Title");
            }
        }
        private string _Title;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Description
        {
            get
            {
                return _Description;
            }
            set
            {
                this.ReportPropertyChanging("Description");
                this._Description = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Description");
            }
        }
        private string _Description;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string Logo
        {
            get
            {
                return _Logo;
            }
            set
            {
                this.ReportPropertyChanging("Logo");
                this._Logo = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Logo");
            }
        }
        private string _Logo;
    
        [EdmScalarPropertyAttribute(EntityKeyProperty=false, IsNullable=true)]
        [DataMemberAttribute()]
        public string JSLibrary
        {
            get
            {
                return _JSLibrary;
            }
            set
            {
                this.ReportPropertyChanging("JSLibrary");
                this._JSLibrary = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("JSLibrary");
            }
        }
        private string _JSLibrary;

        #endregion
        #region Navigation Properties
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GaloapModel", "FK_GameSession_Game", "GameSession")]
        public EntityCollection<GameSession> GameSession
        {
            get
            {
                // Only rows already tracked or loaded appear here, so the methods below call Load
                // before reading.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<GameSession>("GaloapModel.FK_GameSession_Game", "GameSession");
            }
            set
            {
                // Assigning null is ignored and the existing collection stays in place.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<GameSession>("GaloapModel.FK_GameSession_Game", "GameSession", value);
                }
            }
        }
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GaloapModel", "FK_Question_Game", "Question")]
        public EntityCollection<Question> Question
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Question>("GaloapModel.FK_Question_Game", "Question");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Question>("GaloapModel.FK_Question_Game", "Question", value);
                }
            }
        }
    
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        [EdmRelationshipNavigationPropertyAttribute("GaloapModel", "FK_UserGame_Game", "UserGame")]
        public EntityCollection<UserGame> UserGame
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<UserGame>("GaloapModel.FK_UserGame_Game", "UserGame");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<UserGame>("GaloapModel.FK_UserGame_Game", "UserGame", value);
                }
            }
        }

        /// <summary>
        /// Obtains the first Document that is not used on Questions
        /// </summary>
        /// <typeparam name="T"> The type of Document </typeparam>
        /// <returns> The unused Document </returns>
        public virtual Document GetUnusedDocument<T>() where T : Document
        {
            // Used documents are collected into a list before the document query is enumerated, so
            // the per-question Load calls never run while that query is still streaming. Contains
            // relies on the shared context returning the same instance for the same row.
            var usedDocuments = GetDocuments();

            // Scans every document of type T in the context and returns the first one that none of
            // this game's questions use. It throws when there are none of type T or when all are
            // used.
            foreach(var document in GaloapDatabase.Database.Document.OfType<T>())
            {
                if (!usedDocuments.Contains(document))
                    return document;
            }

            throw new System.InvalidOperationException("No more unused documents on Database.");
        }

        /// <summary>
        /// Obtains all games on Database
        /// </summary>
        /// <returns> List of Game object </returns>
        public static IQueryable<Game> GetAllGames()
        {
            // The query is deferred and only runs when enumerated, which lets callers compose
            // further filters into the same SQL.
            IQueryable<Game> games = from game in GaloapDatabase.Database.Game
                                     select game;
            return games;
        }

        /// <summary>
        /// Gets the game with the specific ID
        /// </summary>
        /// <param name="gameID"> The id of the game </param>
        /// <returns> Game object </returns>
        public static Game GetGame(int gameID)
        {
            IQueryable<Game> game = from g in GaloapDatabase.Database.Game
                                 where g.GameID == gameID
                                 select g;                           

            // First throws InvalidOperationException when no game has this ID.
            return game.First();
        }

        /// <summary>
        /// Gets the game 
        /// </summary>
        /// <param name="gamename"> The name of the game </param>
        /// <returns> Game object </returns>
        public static Game GetGame(string gamename)
        {
            IQueryable<Game> game = from j in GetAllGames()
                                    where j.Title.Equals(gamename)
                                    select j;

            return game.First();
        }

        /// <summary>
        /// Obtains all games played by user
        /// </summary>
        /// <param name="user"> User object </param>
        /// <returns>  List of Game </returns>
        public static List<Game> GetUserGames(User user)
        {
            // Distinct gives each game once. A user with three sessions of A and one of B gets [A,
            // B].
            var userGameSessions = (from game in GaloapDatabase.Database.Game
                                    join GameSession in GaloapDatabase.Database.GameSession.Include("User").Include("Game") on game.GameID equals GameSession.Game.GameID
                                    select new { game, GameSession }).Where(h => h.GameSession.User.UserID == user.UserID).Select(h => h.game).Distinct().ToList(); ;
            return userGameSessions;
        }

        /// <summary>
        /// Obtains the game of every game session of the user, a game once per session
        /// </summary>
        /// <param name="user"> User object </param>
        /// <returns> List of Game </returns>
        public static List<Game> GetAllUserGames(User user)
        {
            // There is no Distinct, so the same user gets [A, A, A, B], one entry per session.
            var userGameSessions = (from game in GaloapDatabase.Database.Game
                                    join GameSession in GaloapDatabase.Database.GameSession.Include("Game") on game.GameID equals GameSession.Game.GameID
                                    select new { game, GameSession }).Where(h => h.GameSession.User.UserID == user.UserID).Select(h => h.game).ToList();
            return userGameSessions;
        }

        /// <summary>
        /// Obtains the games played on date
        /// </summary>
        /// <param name="date"> The date </param>
        /// <returns> List of Game </returns>
        public static List<Game> GetPlayedGamesByDate(DateTime date)
        {
            var dateGameSessions = (from game in GaloapDatabase.Database.Game
                                    join GameSession in GaloapDatabase.Database.GameSession.Include("Game") on game.GameID equals GameSession.Game.GameID
                                    select new { game, GameSession }).Where(h => h.GameSession.Date.Year == date.Year && h.GameSession.Date.Month == date.Month && h.GameSession.Date.Day == date.Day).Select(h => h.game).Distinct().ToList();

            return dateGameSessions;
        }

        /// <summary>
        /// Obtains the game most frequently played
        /// </summary>
        /// <returns> Game Object </returns>
        public static Game GetMostFrequentlyPlayedGame()
        {
            // Inner join, so games with no sessions never compete. Example: A has 5 sessions and B
            // has 3, so A's group of 5 comes first. Ties resolve to whichever group the database
            // returns first. First throws when there are no sessions at all.
            var mostPlayedGroup = (from game in GaloapDatabase.Database.Game
                             join GameSession in GaloapDatabase.Database.GameSession.Include("Game") on game.GameID equals
                                GameSession.Game.GameID
                             select new { game, GameSession }).
                             GroupBy(h => h.game.GameID, h => h.game).
                             OrderByDescending(gameGroup => gameGroup.Count()).
                             First();
           
            // Every element of the group is the same game, so the first one stands for the group.
            return mostPlayedGroup.First();
        }

        /// <summary>
        /// Obtains the Games of the game sessions with the most Answers
        /// </summary>
        /// <returns> List of Game </returns>
        public static List<Game> GetGameWithMaxNumberOfAnswers()
        {
            // Sessions are grouped by answer count with the highest count first. Sessions with 4,
            // 4 and 2 answers give the games of the two 4-answer sessions. A game repeats once per
            // session in that group, and First throws when there are no sessions.
            var answersGroup = GaloapDatabase.Database.GameSession.Include("Answer").
                               GroupBy(GameSession => GameSession.Answer.Count()).
                               OrderByDescending(GameSessionGroup => GameSessionGroup.Key).
                               First();

            return answersGroup.Select(GameSession => GameSession.Game).ToList();
        }

        /// <summary>
        /// Obtains all the users that played this game
        /// </summary>
        /// <returns> List of User</returns>
        public List<User> GetUsersThatPlayedThisGame()
        {
            this.UserGame.Load();
            return this.UserGame.Select(userGame => userGame.User).ToList();
        }

        /// <summary>
        /// Obtains all the game sessions with the highest score for this game
        /// </summary>
        public List<GameSession> GetGameSessionsWithHighestScore()
        {
            this.GameSession.Load();
            // Grouping runs in memory after Load. Every session tied at the top score is kept, and
            // an empty collection makes First throw.
            var gameSessions = this.GameSession.
                               GroupBy(GameSession => GameSession.Score).
                                OrderByDescending(GameSessionGroup => GameSessionGroup.Key).
                                First();
            return gameSessions.ToList();
        }

        /// <summary>
        /// Obtains the documents from this game
        /// </summary>
        /// <returns> List of Document </returns>
        public List<Document> GetDocuments()
        {
            // This issues one query for the questions and then one per question. A document shared
            // by several questions appears once for each of them.
            this.Question.Load();
            List<Document> documents = new List<Document>();

            foreach (Question q in this.Question)
            {
                q.Document.Load();
                documents.AddRange(q.Document);
            }
            return documents;
        }

        /// <summary>
        /// Adds a game to DataBase
        /// </summary>
        public void AddGameToDB()
        {
            // SaveChanges commits every pending change in the shared context, not only this game.
            GaloapDatabase.Database.AddToGame(this);
            GaloapDatabase.Database.SaveChanges();
        }

        /// <summary>
        /// Saves changes on Database
        /// </summary>
        public void Save()
        {
            // Commits all pending changes in the shared context, whichever entity made them.
            GaloapDatabase.Database.SaveChanges();       
        }
        #endregion
    }

}
