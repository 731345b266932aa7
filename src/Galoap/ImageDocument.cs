/*
 * Entity Framework entity for an image document: a Document subtype that adds a required URL
 * string. A static factory sets the key and the URL, every URL change is reported to the change
 * tracker, and the URL also serves as the object's text form.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Core.Objects;
using System.Xml.Serialization;
using System.Runtime.Serialization;

namespace Galoap
{
    /// <summary>
    /// Der Entität "ImageDocument" im Namespace "GaloapModel" wurde von einer Vorlage angegeben. Auf die vorliegende Datei wird möglicherweise von Codegenerierungstools zugegriffen.
    /// Nicht genaues Ändern dieser Datei kann zu unerwartetem Verhalten der Anwendung führen.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName="GaloapModel", Name="ImageDocument")]

    public class ImageDocument : Document
    {
        #region Factory-Methode
    
        /// <summary>
        /// Erstellen Sie eine neue ImageDocument-Objekt.
        /// </summary>
        /// <param name="documentID">Ausgangsstrukturwert für die Eigenschaft "DocumentID".</param>
        /// <param name="uRL">Ausgangsstrukturwert für die Eigenschaft "URL".</param>
        public static ImageDocument CreateImageDocument(global::System.Int64 documentID, global::System.String uRL)
        {
            // The factory assigns through the public setters, so each value goes through the same
            // change reporting and null check as later edits.
            ImageDocument imageDocument = new ImageDocument();
            imageDocument.DocumentID = documentID;
            imageDocument.URL = uRL;
            return imageDocument;
        }

        #endregion

        #region Einfache Eigenschaften

        private global::System.String _URL;
        [EdmScalarPropertyAttribute(IsNullable=false)]
        [DataMember()]
        public global::System.String URL
        {
            get
            {
                return _URL;
            }
            set
            {
                ReportPropertyChanging("URL");
                // SetValidValue with false rejects null, matching IsNullable=false on the mapping;
                // the Changing and Changed calls bracket the write so the tracker sees both the
                // old and the new value.
                _URL = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("URL");
            }
        }

        #endregion

        #region Methoden

        public override string ToString()
        {
            // Returns the URL itself, so the document displays as its address.
            return URL;
        }
        #endregion
    }
}
