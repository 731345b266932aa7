/*
 * Turns a question into JSON text. The base GetJSON writes only comma-separated members (text,
 * answer, level, questionid and an idocument string array) with no enclosing braces. It loads the
 * question's Document collection first when it is empty. The two subclasses call it, wrap the
 * result in braces and append a "subclass" object holding their own members, which is the same
 * fragment shape ExtendJSON returns. The question must be set before GetJSON runs, because the
 * parameterless constructor leaves it null.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Web;

namespace Galoap
{
    public class JSONEncoder
    {
        public Question question { get; set; }

        public JSONEncoder()
        {
            question = null;
        }

        public JSONEncoder(Question q)
        {
            question = q;
        }

        public virtual string GetJSON()
        {
            StringBuilder json = new StringBuilder();
            json.Append("\"text\":\"" + Encode(question.Text) + "\",");
            json.Append("\"answer\":\"" + Encode(question.MyReply) + "\",");
            json.Append("\"level\":\"" + Encode(question.Level) + "\",");
            json.Append("\"questionid\":\"" + Encode(question.QuestionID) + "\",");
            json.Append("\"idocument\":[");
            // Load runs only when the collection is empty, so an already filled collection is not
            // reloaded.
            if (question.Document.Count == 0)
            {
                question.Document.Load();
            }
            foreach (var d in question.Document)
            {
                json.Append("\"" + Encode(d.ToString()) + "\",");
            }
            // Drops the comma after the last element, so "a","b", becomes "a","b"; the check keeps
            // the opening bracket when there are no elements.
            if (question.Document.Count > 0)
            {
                json.Remove(json.Length - 1, 1);
            }
            json.Append("]");
            return json.ToString();
        }

        public string ExtendJSON(string data)
        {
            return ",\"subclass\":{" + data + "}";
        }

        /// <summary>
        /// Convert.ToString maps null to an empty string, and JavaScriptStringEncode escapes
        /// quotes, backslashes and control characters so the value fits between the surrounding
        /// quotes.
        /// </summary>
        private static string Encode(object value)
        {
            return HttpUtility.JavaScriptStringEncode(System.Convert.ToString(value));
        }
    }

    public class ImageTagJSONEncoder : JSONEncoder
    {
        public ImageTagJSONEncoder(Question q)
        {
            question = q;
        }

        public override string GetJSON()
        {
            // The cast requires an ImageTagQuestion; help and taboo words are escaped the same way
            // as the base members.
            StringBuilder json = new StringBuilder("\"help\":\"" + HttpUtility.JavaScriptStringEncode(System.Convert.ToString(((ImageTagQuestion)question).Help)) + "\",");
            json.Append("\"taboo\":[");
            foreach (var t in ((ImageTagQuestion)question).Taboo)
            {
                json.Append("\"" + HttpUtility.JavaScriptStringEncode(t.ToString()) + "\",");
            }
            if (((ImageTagQuestion)question).Taboo.Count > 0)
            {
                json.Remove(json.Length - 1, 1);
            }
            json.Append("]");
            return "{" + base.GetJSON() + ",\"subclass\":{" + json.ToString() + "}}";
        }
    }

    public class PhratrisJSONEncoder : JSONEncoder
    {
        public string PartOfSpeechJSON { get; set; }

        /// <summary>
        /// The part-of-speech list is joined once here, so later changes to PartOfSpeech are not
        /// reflected. Its items are written without quotes or escaping, so each must already be
        /// JSON text.
        /// </summary>
        public PhratrisJSONEncoder(Question q)
        {
            question = q;
            StringBuilder sb = new StringBuilder();
            foreach (var p in ((PhratrisQuestion)q).PartOfSpeech)
            {
                sb.Append(p.ToString() + ",");
            }
            if (((PhratrisQuestion)q).PartOfSpeech.Length > 0)
            {
                sb.Remove(sb.Length - 1, 1);
            }
            PartOfSpeechJSON = sb.ToString();
        }

        public override string GetJSON()
        {
            StringBuilder json = new StringBuilder("\"partofspeech\":[" + PartOfSpeechJSON + "],");
            // The loop runs over Tree's length but reads TreeString, so TreeString needs at least
            // as many entries; two trees give "tree_0":[...],"tree_1":[...].
            for (int i = 0; i < ((PhratrisQuestion)question).Tree.Length; i++)
            {
                json.Append("\"tree_" + i + "\":[" + ((PhratrisQuestion)question).TreeString[i] + "],");
            }
            if (((PhratrisQuestion)question).Tree.Length > 0)
            {
                json.Remove(json.Length - 1, 1);
            }
            return "{" + base.GetJSON() + ",\"subclass\":{" + json.ToString() + "}}";
        }
    }
}
