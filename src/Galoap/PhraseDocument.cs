/*
 * Entity for a phrase shown by a question: it adds a required Phrase to Document and shows it
 * through ToString.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

using System.Runtime.Serialization;

namespace Galoap
{
    /// <summary>
    /// A phrase of the Phratris game.
    /// </summary>
    [Serializable]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "PhraseDocument")]
    [DataContract(IsReference = true)]
    public class PhraseDocument : Document
    {
        #region Attribute

        private string _Phrase;

        #endregion

        #region Properties

        [EdmScalarProperty(IsNullable = false)]
        [DataMember]
        public string Phrase
        {
            get { return _Phrase; }
            set
            {
                ReportPropertyChanging("Phrase");
                // The false flag marks the phrase as not nullable, so setting null throws a
                // ConstraintException instead of storing it.
                _Phrase = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Phrase");
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns null until Phrase is set.
        /// </summary>
        public override string ToString()
        {
            return Phrase;
        }

        #endregion
    }
}
