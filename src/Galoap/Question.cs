/*
 * Abstract Entity Framework entity for a game question. It has a change-tracked key and level,
 * relationship-managed links to its answers, game and documents, and an unmapped question text.
 * ToJSON emits comma-separated fields without outer braces, so subclasses can append ExtendJSON's
 * subclass object and wrap the result. Validate, Initialize and GetMostFrequentValidAnswerCount
 * are hooks that subclasses override. Each answer query calls Answer.Load before filtering. The
 * static helpers, Save and AddQuestionToDB work through the shared GaloapDatabase.Database
 * context.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.ComponentModel;
using System.Data.Entity.Core.Objects.DataClasses;

using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Galoap
{
    [Serializable]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "Question")]
    [KnownType(typeof(PhraseQuestion))]
    [KnownType(typeof(ImageTagQuestion))]
    [KnownType(typeof(ColorTagQuestion))]
    [DataContract(IsReference = true)]
    public abstract class Question : EntityObject
    {
        #region Attribute

        /// <summary>
        /// Backing fields; writing them directly skips the change reports that the property setters
        /// raise.
        /// </summary>
        private long _QuestionID;
        private Nullable<int> _Level;
        private QuestionText _text;
        #endregion

        #region Properties

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public long QuestionID
        {
            get { return _QuestionID; }
            set
            {
                // Changing and Changed bracket the assignment so the object context records the
                // edit of this key.
                ReportPropertyChanging("QuestionID");
                _QuestionID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("QuestionID");
            }
        }

        /// <summary>
        /// Nullable level. GetQuestionsFromGameSession selects questions whose level equals the
        /// session's level.
        /// </summary>
        [EdmScalarProperty]
        [DataMember]
        public Nullable<int> Level
        {
            get { return _Level; }
            set
            {
                ReportPropertyChanging("Level");
                _Level = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Level");
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("GaloapModel", "FK_Answer_Question", "Answer")]
        public EntityCollection<Answer> Answer
        {
            get
            {
                // Returns the collection managed by the FK_Answer_Question relationship; the query
                // methods below call Load on it before reading.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Answer>("GaloapModel.FK_Answer_Question", "Answer");
            }
            set
            {
                // A null assignment is ignored, so the existing collection stays in place.
                if (value != null)
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Answer>("GaloapModel.FK_Answer_Question", "Answer", value);
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("GaloapModel", "FK_Question_Game", "Game")]
        public Game Game
        {
            get
            {
                // Reads the related game through the FK_Question_Game reference; Value stays null
                // until the reference is set or loaded.
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Game>("GaloapModel.FK_Question_Game", "Game").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Game>("GaloapModel.FK_Question_Game", "Game").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<Game> GameReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Game>("GaloapModel.FK_Question_Game", "Game");
            }
            set
            {
                // A null assignment is ignored, leaving the current reference.
                if (value != null)
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Game>("GaloapModel.FK_Question_Game", "Game", value);
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("GaloapModel", "QuestionDocument", "Document")]
        public EntityCollection<Document> Document
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedCollection<Document>("GaloapModel.QuestionDocument", "Document");
            }
            set
            {
                // A null assignment is ignored, leaving the current document collection.
                if (value != null)
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedCollection<Document>("GaloapModel.QuestionDocument", "Document", value);
            }
        }

        /// <summary>
        /// Not mapped to the database. ToJSON and the prefix and suffix setters dereference it, so
        /// it must be assigned first, as ImageTagQuestion's constructor does.
        /// </summary>
        public QuestionText Text
        {
            set { _text = value; }
            get { return _text; }
        }

        #endregion

        #region Methods

        public virtual String ToJSON()
        {
            StringBuilder str = new StringBuilder();

            // A null Level renders as an empty string; level and ID are both emitted as JSON
            // strings.
            str.Append("\"text\":\"" + Text.GetQuestionText() + "\",");
            str.Append("\"level\":\"" + Level + "\",");
            str.Append("\"questionid\":\"" + this.QuestionID + "\",");

            str.Append("\"idocument\":[");
            // Loads documents only when none are in memory, so a question that already holds added
            // documents skips the query.
            if (Document.Count == 0)
                Document.Load();

            foreach (Document d in Document)
            {
                str.Append("\"" + d.ToString() + "\",");
            }

            // Removes the comma after the last document; an empty list stays [].
            if (Document.Count > 0)
                str.Remove(str.Length - 1, 1);

            str.Append("]");

            return str.ToString();
        }

        public String ExtendJSON(String data)
        {
            // Example: data "a":1 gives ,"subclass":{"a":1}. The leading comma expects base ToJSON
            // output to come before it.
            return ",\"subclass\":{" + data + "}";
        }

        public virtual bool Validate(String reply)
        {
            // The default accepts any reply, including null or empty.
            return true;
        }

        public virtual void SetQuestionPrefix(String prefix)
        {
            Text.Prefix = prefix;
        }

        public virtual void SetQuestionSuffix(String suffix)
        {
            Text.Suffix = suffix;
        }

        public virtual void Initialize()
        {
        }

        public virtual int GetMostFrequentValidAnswerCount()
        {
            // Counts over all answers; subclasses can override this to skip answers they treat as
            // invalid.
            return GetMostFrequentAnswerCount<Answer>();
        }

        public static Question GetQuestionByID(int questionID)
        {
            // First throws InvalidOperationException when no question has the ID.
            return GaloapDatabase.Database.Question.Where(q => q.QuestionID == questionID).First();
        }

        public static List<Question> GetQuestionsFromGameSession(GameSession s)
        {
            // Loads the game, then its questions, before filtering in memory by level.
            s.GameReference.Load();
            s.Game.Question.Load();

            return (from q in s.Game.Question
                    where q.Level == s.Level
                    select q).ToList();
        }

        public static Question GetRandomQuestionFromGameSession(GameSession s)
        {
            List<Question> list = GetQuestionsFromGameSession(s);
            Random r = new Random();
            // Next(Count) picks an index from 0 to Count-1. With no questions, Next(0) returns 0
            // and ElementAt throws ArgumentOutOfRangeException.
            return list.ElementAt(r.Next(list.Count));
        }

        public List<T> GetDistinctAnswersOrderedByFrequency<T>() where T : Answer
        {
            Answer.Load();
            // Ordered by counter, highest first, before Distinct is applied.
            return Answer.OfType<T>().OrderByDescending(answer => answer.Counter).Distinct().ToList();
        }

        public List<T> GetAnswersOrderedByFrequency<T>() where T : Answer
        {
            Answer.Load();
            return Answer.OfType<T>().OrderByDescending(answer => answer.Counter).ToList();
        }

        public List<T> GetMostFrequentAnswer<T>() where T : Answer
        {
            Answer.Load();
            // Groups by counter value and takes the group with the highest counter. Example:
            // counters 15, 6, 6 give the answer with 15.
            return Answer.OfType<T>().GroupBy(answer => answer.Counter).OrderByDescending(ansGroup => ansGroup.Key).First().ToList();
        }

        public int GetMostFrequentAnswerCount<T>() where T : Answer
        {
            // Every member of the returned group shares the top counter, so the first one gives
            // the count. With no answers of type T, First throws InvalidOperationException.
            return GetMostFrequentAnswer<T>().First<T>().Counter;
        }

        public List<T> GetAnswersWithCountGreaterThan<T>(int n) where T : Answer
        {
            Answer.Load();
            // Keeps counters strictly greater than n and sorts them ascending, unlike the
            // frequency lists above.
            return Answer.OfType<T>().Where(answer => answer.Counter > n).OrderBy(answer => answer.Counter).ToList();
        }

        public List<T> GetAnswersWithCountSmallerThan<T>(Question qi, int n) where T : Answer
        {
            qi.Answer.Load();
            // Queries the answers of qi rather than this question; the overload below passes this.
            return qi.Answer.OfType<T>().Where(answer => answer.Counter < n).OrderBy(answer => answer.Counter).ToList();
        }

        public List<T> GetAnswersWithCountSmallerThan<T>(int n) where T : Answer
        {
            return GetAnswersWithCountSmallerThan<T>(this, n);
        }

        public List<T> GetAnswersWithCountEqualTo<T>(int n) where T : Answer
        {
            Answer.Load();
            // Every result has the same counter, so the ordering does not change the list.
            return Answer.OfType<T>().Where(answer => answer.Counter == n).OrderBy(answer => answer.Counter).ToList();
        }

        public Double GetAnwserFrequencyDistance<T>(Answer answer) where T : Answer
        {
            List<T> answers = GetDistinctAnswersOrderedByFrequency<T>();
            // Gives the answer's rank as a percentage step. With 4 answers delta is 25, so a match
            // in third place returns 50 and no match returns 100. With no answers delta is
            // infinity, but the loop never runs and the result is 0.
            Double delta = 100.0 / answers.Count;
            Double result;

            result = 0;
            foreach (T a in answers)
            {
                // Matches by CompareData rather than by object reference.
                if (a.CompareData(answer))
                    return result;

                result += delta;
            }

            return result;
        }

        public void Add(Answer answer)
        {
            // Loads the existing answers before adding the new one to the collection.
            Answer.Load();
            Answer.Add(answer);
        }

        public void AddQuestionToDB()
        {
            // Adds this question and commits at once; any other pending changes in the shared
            // context are saved as well.
            GaloapDatabase.Database.AddToQuestion(this);
            GaloapDatabase.Database.SaveChanges();
        }

        public void Save()
        {
            // Commits every pending change in the shared context, not only this question's.
            GaloapDatabase.Database.SaveChanges();
        }

        #endregion
    }
}
