/*
 * Persists and drives one player's play of one game as an Entity Framework entity, with concrete
 * sessions as ImageTagGameSession and PhraseGameSession. A session is opened or resumed through
 * GetGameSession or CreateGameSession, then serves questions the player has not answered through
 * GetQuestion. Each answer feeds Scoring and UpdateUserRanking, and TerminateSession closes the
 * session. Almost every method loads its related collections before querying them and then calls
 * SaveChanges on the shared GaloapDatabase.Database context, so changes made elsewhere on that
 * context are saved along with them. The static queries read the GameSession set directly, and
 * most of them end in First, which throws InvalidOperationException when nothing matches.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Linq;
using System.Runtime.Serialization;
using System.Web;
using System.Xml.Serialization;

namespace Galoap
{
    [Serializable]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "GameSession")]
    [DataContract(IsReference = true)]
    [KnownType(typeof(ImageTagGameSession))]
    [KnownType(typeof(PhraseGameSession))]
    public abstract partial class GameSession : EntityObject
    {
        /// <summary>
        /// Backing fields for the mapped scalar properties below; they should be written only
        /// through those setters so the change tracker is told about each change.
        /// </summary>
        private long _GameSessionID;
        private int _Level;
        private int _Score;
        private bool _Terminated;
        private DateTime _Date;

        /// <summary>
        /// return me a not used question
        /// </summary>
        /// <returns></returns>
        public virtual Question GetQuestion()
        {
            /* Return a question not yet asked */
            GameReference.Load();
            // Both the Game reference and its Question collection must be loaded first, or Except
            // would compare against an empty or partial set.
            Game.Question.Load();
            // Except drops every question already answered in this session, ordering by a fresh
            // Guid shuffles the rest, and First throws when every question of the game has been
            // asked.
            return Game.Question.Except(this.GetQuestions())
                .OrderBy(d => Guid.NewGuid())
                .First();
        }

        /// <summary>
        /// Returns a question of type T at the given level, built around a document of type K when
        /// unused is true.
        /// </summary>
        public virtual T GetQuestion<T, K>(int level, bool unused) where T : Question, new() where K : Document
        {
            if (unused)
            {
                // The Game and its questions are loaded so the new question can be linked to a
                // game whose question set is current.
                GameReference.Load();
                Game.Question.Load();

                /* Create a new and unasked question for a random document from scratch */
                K doc = (K)this.Game.GetUnusedDocument<K>();

                // The question is created in memory, tied to this session's game and level, and
                // gets its document before it is added to the context.
                T q = new T()
                {
                    Game = this.Game,
                    Level = level
                };

                q.Document.Add(doc);
                // Adding before Initialize puts the question in the context, so whatever
                // Initialize builds on it is saved together with it later; this method never calls
                // SaveChanges itself.
                GaloapDatabase.Database.AddToQuestion(q);

                q.Initialize();

                return q;
            }
            else
            {
                // With unused false, the choice is left to GetQuestion<T, K>(level).
                return GetQuestion<T, K>(level);
            }
        }

        /* Implements the scoring function */
        public virtual int Scoring(Answer answer)
        {
            // Loads this session's answers so the lookup below finds the stored counterpart of the
            // given answer; First throws if none matches its question and data.
            Answer.Load();

            /* First select the number of times the answered value for the question has been provided (stored as Counter property) and then divide that count by the max number of counts 10, we conclude with the points associated to that answer */
            float points = 10f * (Answer.Where(a => answer.Question.Equals(a.Question) && a.CompareData(answer)).First().Counter + 1) / (answer.Question.GetMostFrequentValidAnswerCount() + 1) + 0.49f ;
            
            // Points are computed as float then truncated; for example Counter 4 and a most
            // frequent count of 9 give 10 * 5 / 10 + 0.49 = 5.49, so 5 is added to Score and
            // returned.
            Score += (int)points;
            // Saves immediately, so the new Score persists even if the caller never saves.
            GaloapDatabase.Database.SaveChanges();
            
            return (int)points;
        }

        /// <summary>
        /// Returns the questions answered in this session whose Level is at most the given level.
        /// </summary>
        public List<Question> GetQuestions(int level)
        {
            Answer.Load();
            // Each answer's question reference is loaded one by one because the Select below reads
            // answer.Question, which would otherwise be null.
            foreach (Answer a in Answer)
                a.QuestionReference.Load();

            // The list holds one entry per answer, so a question answered twice appears twice.
            return Answer.Select(answer =>
                            new { answer = answer, question = answer.Question })
                            .Where(a => a.question.Level <= level)
                            .Select(a => a.question)
                            .ToList<Question>();
        }
        
        /// <summary>
        /// Same as the level overload without the filter; GetQuestion and UpdateUserRanking use it
        /// to see which questions the session has already used.
        /// </summary>
        public List<Question> GetQuestions()
        {
            Answer.Load();
            foreach(Answer a in Answer)
                a.QuestionReference.Load();

            return Answer.Select(answer => 
                            new { answer = answer, question = answer.Question} )
                            .Select(a => a.question)
                            .ToList<Question>();
        }
        
        public void Add(Answer answer)
        {
            // Loading first means the collection also holds the answers already stored, not just
            // the newly added one.
            Answer.Load();
            Answer.Add(answer);
        }

        /// <summary>
        /// Stamps the current time, registers this session, makes sure a UserGame row links the
        /// player to the game, and saves everything in one SaveChanges.
        /// </summary>
        public void AddGameSessionToDB()
        {
            Date = System.DateTime.Now;
            GaloapDatabase.Database.AddToGameSession(this);

            // User references are loaded so the UserID comparison below can read userGame.User.
            Game.UserGame.Load();
            foreach (UserGame ug in Game.UserGame)
                ug.UserReference.Load();

            int existingUserGame =
                                Game.UserGame.Where(userGame => userGame.User.UserID == User.UserID).Count();

            // A link is created only when none exists, so a player gets one UserGame per game
            // however many sessions they start.
            if (existingUserGame == 0)
            {
                UserGame newUserGame = new UserGame();
                newUserGame.User = User;
                newUserGame.Game = Game; 
                GaloapDatabase.Database.AddToUserGame(newUserGame);
            }    

            GaloapDatabase.Database.SaveChanges();
        }

        public void Save()
        {
            GaloapDatabase.Database.SaveChanges();
        }
        
        /// <summary>
        /// Adjusts the player's ranking for this game from the answer: a known correct answer
        /// multiplies it by 1.05, a known wrong one cuts a quarter, anything else multiplies by
        /// 1.025, and both growth cases are capped at 1.0.
        /// </summary>
        public virtual void UpdateUserRanking(Answer givenAnswer, bool isknown)
        {
            double ranking;
            User.UserGame.Load();
            try
            {
                // Any exception here is read as the player having no ranking yet for this game and
                // is handled by the catch below.
                ranking = User.GetRankingForGame(Game);

                // se o rating for 0 mas ele tiver consumido alguma sessao, devo atualiza-lo para nao 
                // parecer que ele nem sequer consumiu (que nao tem preferencias) :)
                if (ranking == 0 && (this.GetQuestions().Count > 0))
                {
                    // Example of the bump: a ranking of 0 with one answered question becomes 0.6,
                    // and a known correct answer then raises it to 0.63.
                    ranking = 0.6;
                }
            }
            catch (Exception e)
            {
                // The new UserGame starts at 0.0, and because every later step only multiplies, a
                // ranking that starts at 0 stays 0 in this call.
                ranking = 0.0;
                // Ainda nao consumiu este jogo... entao cria uma entrada no user-game no INIT_RATING
                // sera confirmado abaixo
                UserGame newUserGame = new UserGame()
                {
                      Game = this.Game,
                      User = this.User,
                      ranking = ranking
                };

                GaloapDatabase.Database.AddToUserGame(newUserGame);
            }

            // A known correct answer with ranking already at 1.0 fails this test and goes to the
            // last branch, where the cap keeps it at 1.0.
            if (givenAnswer.Truth && isknown == true && ranking < 1.0)
            {
                ranking = ranking * 1.05f; // 5% de aumento com a acertada
                if (ranking > 1.0) ranking = 1.0;
            }
            else if (givenAnswer.Truth == false && isknown == true)
            {
                ranking -= ranking * 0.25;
            }
            else
            {
                ranking = ranking * 1.025; // 2.5% extra de ganho simples para nao zerar... :)
                if (ranking > 1.0) ranking = 1.0;
            }

            Console.WriteLine("current user ranking: " + ranking);

            try
            {
                // Finds the player's UserGame for the game of the answered question; First throws
                // if there is none, and the catch only prints the message.
                IEnumerable<UserGame> userGames = User.UserGame.Where(d => d.Game.GameID == givenAnswer.Question.Game.GameID);
                userGames.First().ranking = ranking;
            }
            catch( Exception e )
            {
                Console.WriteLine(e.Message);
            }

            // Runs even when the update above failed, so a newly added UserGame is still saved.
            GaloapDatabase.Database.SaveChanges();
        }
        
        /// <summary>
        /// Gets all users results from the session and classify them
        /// </summary>
        /// <returns></returns>
        protected int UpdateUserScores()
        {
            // Recomputes the session score from all stored answers with the same formula as
            // Scoring and keeps it only when it is higher than the stored Score.
            Answer.Load();

            int points = 0;

            foreach (Answer answer in Answer)
            {
                // For example, answers scoring 5.49 and 10.49 add 5 and 10, so points reaches 15.
                points += (int)(10f * (Answer.Where(a => answer.Question.Equals(a.Question) && a.CompareData(answer)).First().Counter + 1) / (answer.Question.GetMostFrequentValidAnswerCount() + 1) + 0.49f);
                
            }

            // Score never goes down here; a lower recomputed total leaves Score and the database
            // untouched.
            if (points > Score)
            { 
                Score = points; 
                GaloapDatabase.Database.SaveChanges();

                return points;
            }
            else
                return Score;
        }
        
        /// <summary>
        /// Resumes the player's latest session for the game, or starts a new one of type T at level
        /// 1 with score 0 when that session is terminated or none exists.
        /// </summary>
        public static GameSession GetGameSession<T>(User u, Game g) where T: GameSession, new()
        {
            GameSession gs;
            try
            {
                // GetLastGameSession throws InvalidOperationException when the player has no
                // session for this game, which sends control to the catch below.
                gs = GetLastGameSession(u, g);

                if (gs.Terminated)
                {
                    // The new session is linked to g and u but not passed to AddToGameSession
                    // here.
                    gs = new T
                    {
                       Terminated = false,
                       Game = g,
                       User = u,
                       Level = 1,
                       Score = 0,
                       Date = DateTime.Now
                     
                    };
                    
                    GaloapDatabase.Database.SaveChanges();
                }
                else
                {
                    // A resumed session first has its score brought up to date with its stored
                    // answers.
                    gs.UpdateUserScores();
                }
            }
            catch (InvalidOperationException)
            {
                gs = new T
                {

                    Terminated = false,
                    Game = g,
                    User = u,
                    Level = 1,
                    Score = 0,
                    Date = DateTime.Now

                };
                
                GaloapDatabase.Database.SaveChanges();
            }
            return gs;
        }

        /// <summary>
        /// Entity key; like every scalar setter here, it reports the change before and after
        /// storing the value so the change tracker records it.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public long GameSessionID
        {
            get
            {
                return _GameSessionID;
            }
            set
            {
                ReportPropertyChanging("GameSessionID");
                _GameSessionID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GameSessionID");
            }
        }

        /// <summary>
        /// Level as set by the session factories, which start every session at 1.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public int Level
        {
            get
            {
                return _Level;
            }
            set
            {
                ReportPropertyChanging("Level");
                _Level = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Level");
            }
        }

        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public int Score
        {
            get
            {
                return _Score;
            }
            set
            {
                ReportPropertyChanging("Score");
                _Score = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Score");
            }
        }

        /// <summary>
        /// Set by TerminateSession; GetGameSession starts a new session instead of resuming one
        /// once this is true.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public bool Terminated
        {
            get
            {
                return _Terminated;
            }
            set
            {
                ReportPropertyChanging("Terminated");
                _Terminated = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Terminated");
            }
        }

        /// <summary>
        /// Creation time, set from DateTime.Now by the factories; the GetLastGameSession queries
        /// order by it and the day queries match on its calendar parts.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public DateTime Date
        {
            get
            {
                return _Date;
            }
            set
            {
                ReportPropertyChanging("Date");
                _Date = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Date");
            }
        }

        /// <summary>
        /// Reads and writes the related Game through the relationship manager; the value may be
        /// null until GameReference.Load has run.
        /// </summary>
        [EdmRelationshipNavigationProperty("GaloapModel", "FK_GameSession_Game", "Game")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public Game Game
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Game>("GaloapModel.FK_GameSession_Game", "Game").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Game>("GaloapModel.FK_GameSession_Game", "Game").Value = value;
            }
        }

        /// <summary>
        /// The setter ignores null, so an existing reference is never cleared through it.
        /// </summary>
        [Browsable(false)]
        [DataMember]
        public EntityReference<Game> GameReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Game>("GaloapModel.FK_GameSession_Game", "Game");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Game>("GaloapModel.FK_GameSession_Game", "Game", value);
                }
            }
        }

        [EdmRelationshipNavigationProperty("GaloapModel", "FK_GameSession_User", "User")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public User User
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("GaloapModel.FK_GameSession_User", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("GaloapModel.FK_GameSession_User", "User").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<User> UserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("GaloapModel.FK_GameSession_User", "User");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("GaloapModel.FK_GameSession_User", "User", value);
                }
            }
        }

        /// <summary>
        /// Answers of this session; most methods call Load on it before reading, because it may
        /// hold nothing until loaded.
        /// </summary>
        [EdmRelationshipNavigationProperty("GaloapModel", "GameSessionAnswer", "Answer")]
        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        public EntityCollection<Answer> Answer
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Answer>("GaloapModel.GameSessionAnswer", "Answer");
            }
            set
            {
                if (value != null)
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Answer>("GaloapModel.GameSessionAnswer", "Answer", value);
                }
            }
        }

        /// <summary>
        /// Newest session overall by Date; First throws InvalidOperationException when there are
        /// none.
        /// </summary>
        public static GameSession GetLastGameSession()
        {
            return GaloapDatabase.Database.GameSession.OrderByDescending(GameSession => GameSession.Date).First();
        }

        /// <summary>
        /// Include loads the User with each session so callers can read it without another load.
        /// </summary>
        public static GameSession GetLastGameSession(User user)
        {
            return GaloapDatabase.Database.GameSession.Include("User").Where(GameSession => GameSession.User.UserID == user.UserID).OrderByDescending(GameSession => GameSession.Date).First();
        }

        public static GameSession GetLastGameSession(Game game)
        {   
            return GaloapDatabase.Database.GameSession.Include("Game").Where(GameSession => GameSession.Game.GameID == game.GameID)
                .OrderByDescending(GameSession => GameSession.Date).First();
        }

        /// <summary>
        /// Newest session for this player and game; GetGameSession relies on the exception it
        /// throws when there is none.
        /// </summary>
        public static GameSession GetLastGameSession(User user, Game game)
        {
            return GaloapDatabase.Database.GameSession.Include("User").Include("Game")
                .Where(GameSession => GameSession.User.UserID == user.UserID && GameSession.Game.GameID == game.GameID) /* WHERE..AND */
                .OrderByDescending(GameSession => GameSession.Date).First();
         }

        /// <summary>
        /// Gets GameSessions with Highest Score
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static GameSession GetGameSessionWithHighestScore(DateTime date)
        {
            // Only the calendar day of date is compared, so its time of day does not matter; among
            // equal top scores the one returned is not defined.
            GameSession gameSession = GaloapDatabase.Database.GameSession.Where(GameSession => GameSession.Date.Day == date.Day && GameSession.Date.Month == date.Month && GameSession.Date.Year == date.Year)
                .OrderByDescending(GameSession => GameSession.Score).First();
            
            return gameSession;
        }

        /// <summary>
        /// Gets GameSessions with Lowest Score
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static GameSession GetGameSessionWithLowestScore(DateTime date)
        {
            // Mirror of the highest-score query, ordered ascending.
            GameSession gameSession = GaloapDatabase.Database.GameSession.Where(GameSession => GameSession.Date.Day == date.Day && GameSession.Date.Month == date.Month && GameSession.Date.Year == date.Year)
                .OrderBy(GameSession => GameSession.Score).First();

            return gameSession;
        }

        /// <summary>
        /// Gets GameSessions with Highest Score by User
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public static List<GameSession> GetUserGameSessionsWithHighestScore(User user)
        {
            // Grouping by Score and taking the top group returns every session that shares the
            // player's best score, not just one.
            var gameSessions = GaloapDatabase.Database.GameSession.Include("User").Where(GameSession => GameSession.User.UserID == user.UserID).GroupBy(GameSession => GameSession.Score)
                .OrderByDescending(scoreGroup => scoreGroup.Key).First();

            return gameSessions.ToList<GameSession>();
        }

        /// <summary>
        /// Gets GameSessions with Lowest Score by User
        /// </summary>
        /// <param name="user"></param>
        /// <returns></returns>
        public static List<GameSession> GetUserGameSessionsWithLowestScore(User user)
        {
            // All sessions sharing the player's lowest score; First throws when the player has no
            // sessions.
            var gameSessions = GaloapDatabase.Database.GameSession.Include("User").Where(GameSession => GameSession.User.UserID == user.UserID).GroupBy(GameSession => GameSession.Score)
                .OrderBy(scoreGroup => scoreGroup.Key).First();

            return gameSessions.ToList<GameSession>();
        }
        
        /// <summary>
        /// Gets DateTime of the day when more GamaSessions have been established
        /// </summary>
        /// <param></param>
        /// <returns></returns>
        public static DateTime GetDayWithMaxGameSessions()
        {
            // Groups sessions by year, month and day and takes the largest group.
            var g = GaloapDatabase.Database.GameSession.GroupBy(GameSession => new { year = GameSession.Date.Year, month = GameSession.Date.Month, day = GameSession.Date.Day })
                .OrderByDescending(dateGroup => dateGroup.Count()).First();

            // The returned value is the full Date, time of day included, of one session from the
            // busiest day.
            return g.First().Date;
        }
        
        /// <summary>
        /// Gets all GameSessions from a date
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        public static List<GameSession> GetGameSessionsByDate(DateTime date)
        {
            // Matches all sessions on the same calendar day as date.
            var gameSessions = GaloapDatabase.Database.GameSession.Where(GameSession => GameSession.Date.Year == date.Year && GameSession.Date.Month == date.Month && GameSession.Date.Day == date.Day);

            return gameSessions.ToList<GameSession>();
        }
        
        public static List<GameSession> GetAllGameSessions()
        {
            return GaloapDatabase.Database.GameSession.Select(GameSession => GameSession).ToList<GameSession>();
        }
        
        /// <summary>
        /// Marks the session finished and saves it at once; its answers and score are left as they
        /// are.
        /// </summary>
        public static void TerminateSession(GameSession gs)
        {
            
            gs.Terminated = true;
            GaloapDatabase.Database.SaveChanges();
        }
        
        /// <summary>
        /// Creates a new ImageTagGameSession and stores it
        /// </summary>
        /// <param name="player"></param>
        /// <param name="game"></param>
        /// <returns></returns>
        public static GameSession CreateGameSession(User player, Game game)
        {
            
            // Always builds an ImageTagGameSession, whichever game is passed, starting at level 1
            // with score 0.
            GameSession gs = new ImageTagGameSession() 
            { 
                Game = game, 
                User = player,
                Score = 0,
                Level = 1,
                Terminated = false,
                Date = System.DateTime.Now
            };
            
            
            // The session is added and saved before it is returned, so its key is assigned when
            // the caller receives it.
            GaloapDatabase.Database.AddToGameSession(gs);
            GaloapDatabase.Database.SaveChanges();
            return gs;

        }
        
    }
}
