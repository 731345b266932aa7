/*
 * Phrase question entity: a Question subtype that registers two further subtypes for data-contract
 * serialization and adds no JSON fields of its own.
 */
using System;
using System.Text;
using System.Data.Entity.Core.Objects.DataClasses;

using System.Runtime.Serialization;

namespace Galoap
{
    [Serializable]
    [KnownType(typeof(PartOfSpeechQuestion))]
    [KnownType(typeof(PhratrisQuestion))]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "PhraseQuestion")]
    [DataContract(IsReference = true)]
    public class PhraseQuestion : Question
    {
        #region Methods
        /// <summary>
        /// Create a new PhraseQuestion object.
        /// </summary>
        /// <param name="questionID">Initial value of the QuestionID explicitName property.</param>
        public static PhraseQuestion CreatePhraseQuestion(global::System.Int64 questionID)
        {
            // The factory sets only the key; every other field keeps its default.
            PhraseQuestion phraseQuestion = new PhraseQuestion();
            phraseQuestion.QuestionID = questionID;
            return phraseQuestion;
        }

        public override String ToJSON()
        {
            // Returns exactly the base fields, with no ExtendJSON subclass object and no enclosing
            // braces.
            StringBuilder str = new StringBuilder(base.ToJSON());

            return str.ToString();
        }
        #endregion
    }
}
