/*
 * Entity Framework answer entity whose value is a required string, Data. Besides holding plain
 * text, Serialize can store any binary-serializable object in Data as Base64 through Initialize,
 * and Deserialize reverses that, so a round trip runs Serialize, save, load, Deserialize.
 * CompareData treats two answers as matching only when both are StringAnswer and their Data
 * strings are equal under ordinal comparison.
 */
using System;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Data.Entity.Core.Objects;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

namespace Galoap
{
    /// <summary>
    /// Der Entität "StringAnswer" im Namespace "GaloapModel" wurde von einer Vorlage angegeben. Auf die vorliegende Datei wird möglicherweise von Codegenerierungstools zugegriffen.
    /// Nicht genaues Ändern dieser Datei kann zu unerwartetem Verhalten der Anwendung führen.
    /// </summary>
    [Serializable()]
    [DataContract(IsReference = true)]
    [EdmEntityTypeAttribute(NamespaceName="GaloapModel", Name="StringAnswer")]

    public class StringAnswer : Answer
    {
        #region Factory-Methode
    
        /// <summary>
        /// Erstellen Sie eine neue StringAnswer-Objekt.
        /// </summary>
        /// <param name="answerID">Ausgangsstrukturwert für die Eigenschaft "AnswerID".</param>
        /// <param name="counter">Ausgangsstrukturwert für die Eigenschaft "Counter".</param>
        /// <param name="truth">Ausgangsstrukturwert für die Eigenschaft "Truth".</param>
        /// <param name="data">Ausgangsstrukturwert für die Eigenschaft "Data".</param>
        public static StringAnswer CreateStringAnswer(global::System.Int64 answerID, global::System.Int32 counter, global::System.Boolean truth, global::System.String data)
        {
            // Each field is set through its setter, so passing null for data fails here, as it
            // would on any later assignment.
            StringAnswer stringAnswer = new StringAnswer();
            stringAnswer.AnswerID = answerID;
            stringAnswer.Counter = counter;
            stringAnswer.Truth = truth;
            stringAnswer.Data = data;
            return stringAnswer;
        }

        #endregion

        #region Einfache Eigenschaften

        private global::System.String _Data;
        [DataMember()]
        [EdmScalarPropertyAttribute(IsNullable=false)]
        public global::System.String Data
        {
            get
            {
                return _Data;
            }
            set
            {
                ReportPropertyChanging("Data");
                // SetValidValue with false throws on null, keeping the mapping's IsNullable=false
                // rule; the surrounding calls notify the change tracker before and after the
                // write.
                _Data = StructuralObject.SetValidValue(value, false);
                ReportPropertyChanged("Data");
            }
        }
        #region Methoden

        public override string ToString()
        {
            return Data;
        }

        public override bool CompareData(Answer a)
        {
            // Any other Answer subtype yields false, and the is test is also false for a null
            // argument, so null is never dereferenced here.
            if(a is StringAnswer)
                return Data.Equals(((StringAnswer)a).Data);
            return false;
        }

        protected override void  Initialize(string data)
        {
            // Overrides the base hook so a raw string becomes the stored Data; Serialize relies on
            // it to store its Base64 text.
            Data = data;
        }

        public override void Serialize(object o)
        {
            MemoryStream mems = new MemoryStream();
            BinaryFormatter bf = new BinaryFormatter();
            bf.Serialize(mems, o);
            byte[] buf = mems.GetBuffer();
            mems.Close();
            // The bytes are stored as Base64 so the binary payload fits in the string property and
            // can be restored by Deserialize.
            Initialize(Convert.ToBase64String(buf));
        }

        public override object Deserialize()
        {
            // FromBase64String throws a FormatException if Data is not valid Base64, for example a
            // plain text answer that was set by Initialize rather than by Serialize.
            byte[] buf = Convert.FromBase64String(Data);
            MemoryStream mems = new MemoryStream(buf, 0, buf.Length);
            BinaryFormatter bf = new BinaryFormatter();
            // Reads one object graph from the start of the buffer; the caller must cast the result
            // to the type that was passed to Serialize.
            object o = bf.Deserialize(mems);            
            mems.Close();
            return o;
        }
        #endregion

        #endregion    
    }
}
