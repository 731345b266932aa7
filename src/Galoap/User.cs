/*
 * Defines the User entity for the Entity Framework model and the static and instance queries that
 * register, authenticate and look up users and report on their play history. Each scalar setter
 * brackets the assignment with change notifications so the object context tracks edits. The static
 * methods all read and write through the single shared GaloapDatabase.Database context, so a user
 * added by Register is persisted only by its SaveChanges call. The instance reports first Load the
 * GameSession collection, and where needed each session's GameReference, before querying in
 * memory, because navigation values are not filled in until loaded.
 */
namespace Galoap
{
    using System;
    using System.Collections.Generic;
    using System.Data.Entity.Core.Objects.DataClasses;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Xml.Serialization;

    [EdmEntityTypeAttribute(NamespaceName="GaloapModel", Name="User")]
    [Serializable()]
    [DataContractAttribute(IsReference=true)]
    public class User : EntityObject
    {
        /// <summary>
        /// Fills only the four non-nullable scalars; Name, LastName, BirthDate, Sex, Nationality
        /// and AD stay null until set.
        /// </summary>
        public static User CreateUser(long userID, string nickName, string email, string password)
        {
            return new User { UserID = userID, NickName = nickName, Email = email, Password = password };
        }

        /// <summary>
        /// Entity key of the user; changing it on an attached object goes through the same
        /// changing/changed notifications as any other scalar.
        /// </summary>
        [EdmScalarPropertyAttribute(EntityKeyProperty=true, IsNullable=false)]
        [DataMemberAttribute()]
        public long UserID
        {
            get
            {
                return this._UserID;
            }
            set
            {
                // The changing/changed pair must surround the assignment so the context records
                // the original and the new value for the next save.
                this.ReportPropertyChanging("UserID");
                this._UserID = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("UserID");
            }
        }
        private long _UserID;

        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public string Name
        {
            get
            {
                return this._Name;
            }
            set
            {
                this.ReportPropertyChanging("Name");
                // Passing true to SetValidValue accepts null, matching the nullable column.
                this._Name = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Name");
            }
        }
        private string _Name;

        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public string LastName
        {
            get
            {
                return this._LastName;
            }
            set
            {
                this.ReportPropertyChanging("LastName");
                this._LastName = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("LastName");
            }
        }
        private string _LastName;

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string NickName
        {
            get
            {
                return this._NickName;
            }
            set
            {
                this.ReportPropertyChanging("NickName");
                // Passing false makes SetValidValue reject null, so NickName, Email and Password
                // can never hold null once set through the property.
                this._NickName = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("NickName");
            }
        }
        private string _NickName;

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string Email
        {
            get
            {
                return this._Email;
            }
            set
            {
                this.ReportPropertyChanging("Email");
                this._Email = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Email");
            }
        }
        private string _Email;

        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMemberAttribute()]
        public string Password
        {
            get
            {
                return this._Password;
            }
            set
            {
                this.ReportPropertyChanging("Password");
                this._Password = StructuralObject.SetValidValue(value, false);
                this.ReportPropertyChanged("Password");
            }
        }
        private string _Password;

        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public Nullable<System.DateTime> BirthDate
        {
            get
            {
                return this._BirthDate;
            }
            set
            {
                this.ReportPropertyChanging("BirthDate");
                this._BirthDate = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("BirthDate");
            }
        }
        private Nullable<System.DateTime> _BirthDate;

        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public Nullable<bool> Sex
        {
            get
            {
                return this._Sex;
            }
            set
            {
                this.ReportPropertyChanging("Sex");
                this._Sex = StructuralObject.SetValidValue(value);
                this.ReportPropertyChanged("Sex");
            }
        }
        private Nullable<bool> _Sex;

        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public string Nationality
        {
            get
            {
                return this._Nationality;
            }
            set
            {
                this.ReportPropertyChanging("Nationality");
                this._Nationality = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("Nationality");
            }
        }
        private string _Nationality;

        [EdmScalarPropertyAttribute()]
        [DataMemberAttribute()]
        public string AD
        {
            get
            {
                return this._AD;
            }
            set
            {
                this.ReportPropertyChanging("AD");
                this._AD = StructuralObject.SetValidValue(value, true);
                this.ReportPropertyChanged("AD");
            }
        }
        private string _AD;

        [EdmRelationshipNavigationPropertyAttribute("GaloapModel", "FK_GameSession_User", "GameSession")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<GameSession> GameSession
        {
            get
            {
                // The collection comes from the relationship manager rather than a field, so it
                // holds only related sessions already attached until Load is called.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<GameSession>("GaloapModel.FK_GameSession_User", "GameSession");
            }
            set
            {
                // Assigning null is ignored; a non-null collection is handed to the relationship
                // manager to initialize the relationship.
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<GameSession>("GaloapModel.FK_GameSession_User", "GameSession", value);
                }
            }
        }

        [EdmRelationshipNavigationPropertyAttribute("GaloapModel", "FK_UserGame_User", "UserGame")]
        [XmlIgnoreAttribute()]
        [SoapIgnoreAttribute()]
        [DataMemberAttribute()]
        public EntityCollection<UserGame> UserGame
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<UserGame>("GaloapModel.FK_UserGame_User", "UserGame");
            }
            set
            {
                if ((value != null))
                {
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<UserGame>("GaloapModel.FK_UserGame_User", "UserGame", value);
                }
            }
        }

        public static void Register(User user)
        {
            // Both counts run against the whole User set before anything is added, so the checks
            // see only rows already in the database.
            int nicknameCount = GaloapDatabase.Database.User.Count(u => u.NickName.Equals(user.NickName));
            int emailCount = GaloapDatabase.Database.User.Count(u => u.Email.Equals(user.Email));
            // Only when neither the nickname nor the email is taken does the user get hashed,
            // added and saved in one step.
            if (nicknameCount == 0 && emailCount == 0)
            {
                // Stored as the lowercase hex MD5 digest, as the fill programs store passwords.
                user.Password = UnitTest.Storage.DatabaseFill.md5(user.Password);
                GaloapDatabase.Database.AddToUser(user);
                GaloapDatabase.Database.SaveChanges();
            }
            else
            {
                // If both the nickname and the email are taken, the message names the nickname,
                // because the nickname count is tested first.
                throw new System.ArgumentException("User with this " + (nicknameCount != 0 ? "nickname" : "email") + " already exists.");
            }
        }

        public static User Login(string nickname, string password)
        {
            // An unknown nickname never reaches the password check; GetUserByNickname throws
            // ArgumentException first.
            User user = User.GetUserByNickname(nickname);

            // The supplied password is hashed the same way Register hashed it, so the two digests
            // match only for the same plain text; Equals is case-sensitive.
            if (user.Password.Equals(UnitTest.Storage.DatabaseFill.md5(password)))
                return user;

            throw new System.ArgumentException("Password is incorrect.");
        }

        public static List<User> GetAllUsers()
        {
            // Materializes every row of the User set into a new list.
            return (from user in GaloapDatabase.Database.User select user).ToList();
        }

        public static User GetUserByID(int userID)
        {
            User user;
            try
            {
                // First throws InvalidOperationException when no row matches; the catch turns that
                // into ArgumentException, for example id 42 gives "42 :User ID not found.".
                user = (from u in GaloapDatabase.Database.User where u.UserID == userID select u).First();
            }
            catch (InvalidOperationException)
            {
                throw new ArgumentException(userID + " :User ID not found.");
            }
            return user;
        }

        public static User GetUserByNickname(string nickname)
        {
            User user;
            try
            {
                // Equals here is translated into the store query, and the first match is returned
                // if more than one row has this nickname.
                user = (from u in GaloapDatabase.Database.User where u.NickName.Equals(nickname) select u).First();
            }
            catch (InvalidOperationException)
            {
                throw new ArgumentException(nickname + " :Nickname not found.");
            }
            return user;
        }

        public static User GetUserByEmail(string email)
        {
            User user;
            try
            {
                user = (from u in GaloapDatabase.Database.User where u.Email.Equals(email) select u).First();
            }
            catch (InvalidOperationException)
            {
                throw new ArgumentException(email + " :Email not found.");
            }
            return user;
        }

        public static int GetGamesPlayedCount(User user)
        {
            // The static and instance forms give the same count, both delegating to
            // Game.GetAllUserGames.
            return Game.GetAllUserGames(user).Count();
        }

        public int GetGamesPlayedCount()
        {
            return Game.GetAllUserGames(this).Count();
        }

        public static Game GetMostPlayedGame(User user)
        {
            List<Game> list = Game.GetAllUserGames(user);
            // Groups the user's games by GameID, puts the largest group first and returns that
            // group's first Game; for games with IDs 3, 5, 3 the group for 3 has two entries and
            // wins. An empty list makes the inner First throw InvalidOperationException.
            return (from gameGroup in
                (from game in list
                 group game by game.GameID into gameGroup
                 orderby gameGroup.Count() descending
                 select gameGroup
                 ).First()
                    select gameGroup
                    ).First();
        }

        public static User GetUserWithHighestRanking(Game game)
        {
            //uporaba EntityCollection<T>
            game.UserGame.Load();
            // Sorting by ranking descending puts the best entry first; a game with no UserGame
            // rows makes First throw InvalidOperationException.
            UserGame userGame = (from usergame in game.UserGame orderby usergame.ranking descending select usergame).First();
            // The User of a UserGame row is not filled in by loading the collection, so its
            // reference is loaded before the user is returned.
            userGame.UserReference.Load();
            return userGame.User;
        }

        public static List<UserGame> GetRanking(Game game)
        {
            //uporaba EntityCollection<T>
            game.UserGame.Load();
            // Returns every UserGame row of the game, highest ranking first, or an empty list when
            // there are none.
            return (from usergame in game.UserGame orderby usergame.ranking descending select usergame).ToList();
        }

        public static User GetUserWithLowestRanking(Game game)
        {
            //uporaba EntityCollection<T>
            game.UserGame.Load();
            // Ascending order, so the lowest ranking comes first.
            UserGame userGame = (from usergame in game.UserGame orderby usergame.ranking select usergame).First();
            userGame.UserReference.Load();
            return userGame.User;
        }

        public Game GetMostPlayedGame()
        {
            return User.GetMostPlayedGame(this);
        }

        public GameSession GetLastGameSession()
        {
            this.GameSession.Load();
            // Keeps only sessions whose User has this user's ID, then orders newest first; with no
            // sessions First throws InvalidOperationException.
            GameSession gamesession = (from GameSession in
                                       (from GameSession in this.GameSession
                                        where GameSession.User.UserID == this.UserID
                                        select GameSession)
                                        orderby GameSession.Date descending
                                        select GameSession).First();
            return gamesession;
        }

        /// <summary>
        /// Returns k last game sessions sorted by date descending.
        /// </summary>
        /// <param name="k">Number of last game sessions</param>
        /// <returns>List of game sessions</returns>
        public List<GameSession> GetLastKGameSessions(int k)
        {
            this.GameSession.Load();
            // Take(k) returns all sessions when k exceeds their number and an empty list when k is
            // zero or negative.
            List<GameSession> gameSessions = (from gameSession in this.GameSession
                                              orderby gameSession.Date descending
                                              select gameSession).Take(k).ToList();
            return gameSessions;
        }

        public Game GetLastGame()
        {
            this.GameSession.Load();
            // GetLastGameSession loads the collection again itself, so the result is the newest
            // session by Date.
            GameSession gamesession = this.GetLastGameSession();
            return gamesession.Game;
        }

        public int GetLastScore()
        {
            this.GameSession.Load();
            GameSession gamesession = this.GetLastGameSession();
            return gamesession.Score;
        }

        public int GetLastLevel()
        {
            this.GameSession.Load();
            GameSession gamesession = this.GetLastGameSession();
            return gamesession.Level;
        }

        public int GetGameSessionsCount()
        {
            this.GameSession.Load();
            // Loading first makes Count reflect the user's sessions in the database, not only
            // those already attached.
            return this.GameSession.Count;
        }

        public double GetRankingForGame(Game game)
        {
            game.UserGame.Load();
            // First throws InvalidOperationException when this user has no UserGame row for the
            // game.
            return (from userGame in game.UserGame where userGame.User.UserID == UserID select userGame).First().ranking;
        }

        public Game GetMostFrequentlyPlayedGame()
        {
            this.GameSession.Load();
            // Each session's Game must be loaded before grouping, since the grouping key reads
            // Game.GameID.
            foreach (GameSession gamesession in this.GameSession)
                gamesession.GameReference.Load();
            // Groups sessions by game, puts the largest group first and returns the Game of that
            // group's first session; sessions on games 3, 5, 3 return game 3.
            GameSession gamesession1 = (from GameSessionGroup in
                                            (from GameSession in this.GameSession
                                             group GameSession by GameSession.Game.GameID into GameSessionGroup
                                             orderby GameSessionGroup.Count() descending
                                             select GameSessionGroup).First()
                                        select GameSessionGroup).First();
            return gamesession1.Game;
        }

        public int GetTotalScoreForGame(Game game)
        {
            int totalScore = 0;
            List<GameSession> gameSessionsOnGame;
            this.GameSession.Load();
            // Loads each session's Game so the GameID comparison below can read it.
            foreach (GameSession gamesession in this.GameSession)
                gamesession.GameReference.Load();
            gameSessionsOnGame = this.GameSession.Where(gamesession => gamesession.Game.GameID == game.GameID).ToList();
            // Sums the scores of the matching sessions, for example 10 and 25 give 35; with no
            // sessions on the game the result stays 0.
            foreach (GameSession gamesession in gameSessionsOnGame)
            {
                totalScore += gamesession.Score;
            }
            return totalScore;
        }

        public static List<User> GetActiveUsersByDate(DateTime date)
        {
            // Include("User") loads each session's User in the same query, and the join pairs
            // every session with its user.
            var usergame =
                from user in GaloapDatabase.Database.User
                join GameSession in GaloapDatabase.Database.GameSession.Include("User") on user.UserID equals GameSession.User.UserID
                where
                    GameSession.Date.Year == date.Year &&
                     GameSession.Date.Month == date.Month &&
                     GameSession.Date.Day == date.Day
                select new
                {
                    user,
                    GameSession
                };

            // Distinct collapses a user with several sessions that day into one entry, so three
            // sessions on the date still yield the user once.
            return (from x in usergame
                    select x.user).Distinct().ToList<User>();
        }
    }
}
