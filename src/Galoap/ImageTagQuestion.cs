/*
 * Defines an image-tagging question that rejects numeric replies and any reply already given often
 * enough to be taboo. Taboo reloads the question's answers and keeps those with a counter of at
 * least 15. ToJSON, Validate and GetMostFrequentValidAnswerCount each read Taboo, so each of their
 * calls queries the answers again. ToJSON places the help text and the taboo list under the
 * subclass object that ExtendJSON appends to the base fields.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data.Entity.Core.Objects.DataClasses;
using System.Web;

using System.Runtime.Serialization;

namespace Galoap
{
    [Serializable]
    [DataContract(IsReference = true)]
    [EdmEntityType(NamespaceName = "GaloapModel", Name = "ImageTagQuestion")]
    public class ImageTagQuestion : Question
    {
        #region Attribute

        /// <summary>
        /// Help text that ToJSON emits; the constructor sets a default.
        /// </summary>
        private string _help;

        #endregion

        #region Properties

        public string Help
        {
            set { _help = value; }
            get { return _help; }
        }

        public List<StringAnswer> Taboo
        {
            get
            {
                // An answer becomes taboo at counter 15: an answer at 15 is listed and one at 14
                // is not. An InvalidOperationException from loading or querying yields an empty
                // list instead of failing.
                try
                {
                    Answer.Load();
                    return GetAnswersOrderedByFrequency<StringAnswer>().Where(q => q.Counter >= 15).ToList();
                }
                catch (System.InvalidOperationException)
                {
                    return new List<StringAnswer>();
                }
            }
        }
        #endregion

        #region Methods
        public ImageTagQuestion()
        {
            Text = new ArbitrarianQuestionText("Inserisci un tag all'immagine.");
            Help = "Per tag si intende un termine associato a un contenuto digitale, utile per facilitarne l'indicizzazione nei motori di ricerca.";
        }

        public override string ToJSON()
        {
            // Builds the subclass body. With taboo answers a and b it becomes
            // "help":"...","taboo":["a","b"].
            StringBuilder str = new StringBuilder("\"help\":\"" + Help + "\",");

            str.Append("\"taboo\":[");
            foreach (StringAnswer a in this.Taboo)
                str.Append("\"" + HttpUtility.JavaScriptStringEncode(a.ToString()) + "\",");

            // Drops the comma after the last taboo entry; with no entries the list stays [].
            if (this.Taboo.Count > 0)
                str.Remove(str.Length - 1, 1);

            str.Append("]");


            // The base fields and ExtendJSON's ,"subclass":{...} are wrapped in one outer object.
            return "{" + base.ToJSON() + ExtendJSON(str.ToString()) + "}";
        }

        public override bool Validate(string reply)
        {
            try
            {
                // A reply that converts to an Int32, such as "42", is rejected, and so is null,
                // which Convert turns into 0. Text that fails to parse or overflows goes to the
                // catch and the taboo check.
                Convert.ToInt32(reply);
                return false;
            }
            catch (Exception)
            {
                foreach (StringAnswer n in this.Taboo)
                    if (n.Data.Equals(reply))
                        return false;

                return true;
            }
        }

        public override int GetMostFrequentValidAnswerCount()
        {
            // Takes the highest counter among the non-taboo answers. First throws
            // InvalidOperationException when there are no answers or every answer is taboo.
            return GetAnswersOrderedByFrequency<StringAnswer>().Except(Taboo).First().Counter;
        }

        public static ImageTagQuestion CreateImageTagQuestion(long questionID)
        {
            return new ImageTagQuestion() { QuestionID = questionID };
        }
        #endregion
    }
}
