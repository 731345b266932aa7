/*
 * Entity Framework entity that links a user to a game with a ranking value, keyed by the pair of
 * user and game IDs. The scalar setters report changing and changed events around each assignment
 * so the object context tracks edits. The Game and User properties read and write the related
 * entities through the relationship manager. The Reference properties expose the underlying
 * EntityReference objects used to load or initialize those links. CreateUserGame fills the three
 * scalars and leaves the navigation properties unset.
 */
using System;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Xml.Serialization;

namespace Galoap
{
    [Serializable]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "UserGame")]
    [System.Runtime.Serialization.DataContractAttribute(IsReference = true)]
    public class UserGame : EntityObject
    {
        #region Attributi

        /// <summary>
        /// Backing fields for the mapped scalars; writing them directly bypasses change reporting.
        /// </summary>
        private long _UserID;
        private long _GameID;
        private double _ranking;

        #endregion Attributi

        #region Metodo

        /// <summary>
        /// Create a new UserGame object.
        /// </summary>
        /// <param name="userID">Initial value of the UserID explicitName property.</param>
        /// <param name="gameID">Initial value of the GameID explicitName property.</param>
        /// <param name="ranking">Initial value of the ranking explicitName property.</param>
        public static UserGame CreateUserGame(global::System.Int64 userID, global::System.Int64 gameID, global::System.Double ranking)
        {
            // Assigns through the properties, so change reporting runs for each value; the User
            // and Game references remain unset.
            UserGame userGame = new UserGame();
            userGame.UserID = userID;
            userGame.GameID = gameID;
            userGame.ranking = ranking;
            return userGame;
        }

        #endregion Metodo

        #region Proprieta

        /// <summary>
        /// Together with GameID forms the entity key; both are non-nullable.
        /// </summary>
        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [System.Runtime.Serialization.DataMemberAttribute]
        public long UserID
        {
            get { return _UserID; }
            set
            {
                // Changing and Changed must bracket the assignment so the context records the old
                // and new values.
                ReportPropertyChanging("UserID");
                _UserID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("UserID");
            }
        }

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [System.Runtime.Serialization.DataMemberAttribute]
        public long GameID
        {
            get { return _GameID; }
            set
            {
                // Same reporting pattern as UserID, for the second half of the key.
                ReportPropertyChanging("GameID");
                _GameID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("GameID");
            }
        }

        /// <summary>
        /// The property name as written, ranking, is the name used in the change reports; the value
        /// is not range-checked here.
        /// </summary>
        [EdmScalarProperty(IsNullable = false)]
        [System.Runtime.Serialization.DataMemberAttribute]
        public double ranking
        {
            get { return _ranking; }
            set
            {
                ReportPropertyChanging("ranking");
                _ranking = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("ranking");
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [System.Runtime.Serialization.DataMemberAttribute]
        [EdmRelationshipNavigationProperty("GaloapModel", "FK_UserGame_Game", "Game")]
        public Game Game
        {
            get
            {
                // Reads the related game through the FK_UserGame_Game reference; Value is null
                // until the reference is set or loaded through GameReference.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Game>("GaloapModel.FK_UserGame_Game", "Game").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Game>("GaloapModel.FK_UserGame_Game", "Game").Value = value;
            }
        }

        [Browsable(false)]
        [System.Runtime.Serialization.DataMemberAttribute]
        public EntityReference<Game> GameReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Game>("GaloapModel.FK_UserGame_Game", "Game");
            }
            set
            {
                // A null assignment is ignored, so an existing reference is not replaced.
                if (value != null)
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Game>("GaloapModel.FK_UserGame_Game", "Game", value);
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [System.Runtime.Serialization.DataMemberAttribute]
        [EdmRelationshipNavigationProperty("GaloapModel", "FK_UserGame_User", "User")]
        public User User
        {
            get
            {
                // Reads the related user through the FK_UserGame_User reference; Value is null
                // until the reference is set or loaded through UserReference.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("GaloapModel.FK_UserGame_User", "User").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("GaloapModel.FK_UserGame_User", "User").Value = value;
            }
        }

        [Browsable(false)]
        [System.Runtime.Serialization.DataMemberAttribute]
        public EntityReference<User> UserReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<User>("GaloapModel.FK_UserGame_User", "User");
            }
            set
            {
                // A null assignment is ignored, leaving the current user reference in place.
                if (value != null)
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<User>("GaloapModel.FK_UserGame_User", "User", value);
            }
        }

        #endregion Proprieta
    }
}
