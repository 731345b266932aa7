using System;
using System.ComponentModel;
using System.Linq;
using System.Data.Entity.Core.Objects.DataClasses;

using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Galoap
{
    /// <summary>
    /// Abstract base entity for a reply to a question. One answer stands for every equal reply:
    /// Counter tells how many times it was given, and the sessions that gave it reach it through
    /// GameSessionAnswer.
    /// </summary>
    [Serializable]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "Answer")]
    [KnownType(typeof(StringAnswer))]
    [DataContract(IsReference = true)]
    public abstract class Answer : EntityObject
    {
        #region Attribute

        private long _AnswerID;
        private int _Counter;
        private bool _Truth;

        #endregion

        #region Properties

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public long AnswerID
        {
            get { return _AnswerID; }
            set
            {
                ReportPropertyChanging("AnswerID");
                _AnswerID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("AnswerID");
            }
        }

        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public int Counter
        {
            get { return _Counter; }
            set
            {
                ReportPropertyChanging("Counter");
                _Counter = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Counter");
            }
        }

        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public bool Truth
        {
            get { return _Truth; }
            set
            {
                ReportPropertyChanging("Truth");
                _Truth = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("Truth");
            }
        }

        [XmlIgnore]
        [SoapIgnore]
        [DataMember]
        [EdmRelationshipNavigationProperty("GaloapModel", "FK_Answer_Question", "Question")]
        public Question Question
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Question>("GaloapModel.FK_Answer_Question", "Question").Value;
            }
            set
            {
                ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Question>("GaloapModel.FK_Answer_Question", "Question").Value = value;
            }
        }

        [Browsable(false)]
        [DataMember]
        public EntityReference<Question> QuestionReference
        {
            get
            {
                return ((IEntityWithRelationships)this).RelationshipManager.GetRelatedReference<Question>("GaloapModel.FK_Answer_Question", "Question");
            }
            set
            {
                if (value != null)
                    ((IEntityWithRelationships)this).RelationshipManager.InitializeRelatedReference<Question>("GaloapModel.FK_Answer_Question", "Question", value);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// True when the other answer holds the same reply.
        /// </summary>
        public abstract bool CompareData(Answer a);

        protected abstract void Initialize(string data);

        public abstract void Serialize(object o);

        public abstract object Deserialize();

        /// <summary>
        /// Records a reply of the session to the question. An answer of the question with the
        /// same data grows its Counter by one; else a new T holding the reply joins the question
        /// with Counter 1. Either way the answer is linked to the session and returned; nothing is
        /// saved.
        /// </summary>
        public static T CreateAnswer<T>(Question question, GameSession session, string reply) where T : Answer, new()
        {
            T answer = new T();
            answer.Initialize(reply);

            // Lazy loading fills the collection of a stored question; a new one has only what was
            // added in memory.
            T known = question.Answer.OfType<T>().FirstOrDefault(a => a.CompareData(answer));
            if (known != null)
            {
                known.Counter++;
                answer = known;
            }
            else
            {
                answer.Counter = 1;
                question.Answer.Add(answer);
            }

            if (!session.Answer.Contains(answer))
                session.Answer.Add(answer);

            return answer;
        }

        /// <summary>
        /// The reply names a colour of the table, in any case; the answer holds its code, so the
        /// same colour given by name meets the stored code.
        /// </summary>
        internal static T CreateAnswer<T>(Question question, GameSession session, string reply, ColorCategory colors) where T : Answer, new()
        {
            return CreateAnswer<T>(question, session, colors.GetColorCode(reply.ToLower()));
        }

        #endregion
    }
}
