/*
 * Base entity holding only the key DocumentID; subclasses add the content and override ToString to
 * give what is shown.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;

using System.Runtime.Serialization;

namespace Galoap
{
    /// <summary>
    /// Abstract base entity for the content a question shows; ToString gives what is shown.
    /// </summary>
    [Serializable]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "Document")]
    [KnownType(typeof(ImageDocument))]
    [KnownType(typeof(PhraseDocument))]
    [DataContract(IsReference = true)]
    public abstract class Document : EntityObject
    {
        #region Attribute

        private long _DocumentID;

        #endregion

        #region Properties

        [EdmScalarProperty(EntityKeyProperty = true, IsNullable = false)]
        [DataMember]
        public long DocumentID
        {
            get { return _DocumentID; }
            set
            {
                // Changing and Changed must bracket the store so the context records the old and
                // new value; without them the edit is not saved.
                ReportPropertyChanging("DocumentID");
                _DocumentID = StructuralObject.SetValidValue(value);
                ReportPropertyChanged("DocumentID");
            }
        }

        #endregion
    }
}
