using System;
using System.Data.Entity.Core.Objects.DataClasses;

using System.Runtime.Serialization;

namespace Galoap
{
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "PartOfSpeechQuestion")]
    public class PartOfSpeechQuestion : PhraseQuestion
    {
        #region Methods
        public PartOfSpeechQuestion()
        {
            // As in ImageTagQuestion, the visible text is fixed here because it is not stored.
            Text = new ArbitrarianQuestionText("Indica la parte del discorso di ogni parola della frase.");
        }
        #endregion
    }
}
