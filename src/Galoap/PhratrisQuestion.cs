using System;
using System.Data.Entity.Core.Objects.DataClasses;

using System.Runtime.Serialization;

namespace Galoap
{
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "PhratrisQuestion")]
    public class PhratrisQuestion : PhraseQuestion
    {
        #region Methods
        public PhratrisQuestion()
        {
            // As in ImageTagQuestion, the visible text is fixed here because it is not stored.
            Text = new ArbitrarianQuestionText("Dividi la frase nelle sue parti.");
        }
        #endregion
    }
}
