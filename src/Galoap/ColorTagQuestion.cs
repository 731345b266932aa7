using System;
using System.Data.Entity.Core.Objects.DataClasses;

using System.Runtime.Serialization;

namespace Galoap
{
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "ColorTagQuestion")]
    public class ColorTagQuestion : Question
    {
        #region Attribute

        private ColorCategory _questionColor;

        #endregion

        #region Properties

        /// <summary>
        /// The colours a reply may name, with their codes.
        /// </summary>
        internal ColorCategory QuestionColor
        {
            get { return _questionColor; }
        }

        #endregion

        #region Methods
        public ColorTagQuestion()
        {
            // As in ImageTagQuestion, the visible text is fixed here because it is not stored.
            Text = new ArbitrarianQuestionText("Inserisci il colore dell'immagine.");
            _questionColor = new ColorCategory();
        }

        /// <summary>
        /// A reply passes when it names a colour of the table, in any case.
        /// </summary>
        public override bool Validate(string reply)
        {
            return QuestionColor.IsDefinedInCategory(reply);
        }
        #endregion
    }
}
