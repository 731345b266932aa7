/*
 * Holds a subject, predicate and object as strings and converts them to and from text. ToString
 * writes the "<s,p,o>" form that FromString parses back, and the constructor with
 * SerializationInfo reads back the values GetObjectData stores.
 */
using System;
using System.Text.RegularExpressions;
using System.Runtime.Serialization;
using System.Web;

namespace Galoap {
    [Serializable]
    public class Ontology : ISerializable { 
        private String subject, 
                       predicate, 
                       objec; 

        public String Subject { get => subject; 
                                set => subject = value; } 
        
        public String Predicate { get => predicate;
                                  set => predicate = value; } 

        public String Object { get => objec;
                               set => objec = value; } 
        
        public Ontology(string _subject, 
                        string _predicate, 
                        string _object) {
            Predicate = _predicate; 
            Subject = _subject; 
            Object = _object; 
        } 

        public override string ToString()
        { 
            return "<" + Subject + "," + Predicate + "," + Object + ">"; 
        } 

        public string ToJSON() { 
            // Emits only Subject and Object, each escaped for a JavaScript string, so "a","p","b"
            // gives ["a","b"].
            return "[\"" + HttpUtility.JavaScriptStringEncode(Subject) + "\",\"" + HttpUtility.JavaScriptStringEncode(Object) + "\"]"; 
        } 
        
        public static Ontology FromString(string s) { 
            // Splits on every comma, so a part containing a comma gives more than three elements
            // and throws; "<a,b,c>" splits to "<a","b","c>", and the Substring calls strip the
            // brackets to a, b, c.
            string[] elements = Regex.Split(s, ","); 
            if (elements.Length == 3) 
                return new Ontology(elements[0].Substring(1, elements[0].Length - 1), 
                                    elements[1], elements[2].Substring(0, elements[2].Length - 1)); 
            else 
                throw new InvalidOperationException(); 
        } 


        #region Serialization 

        /// <summary>
        /// The key names read here must match those written by GetObjectData.
        /// </summary>
        public Ontology(SerializationInfo info, StreamingContext ctxt) { 
            Subject = (String)info.GetValue("Subject", typeof(String)); 
            Predicate = (String)info.GetValue("Predicate", typeof(String)); 
            Object = (String)info.GetValue("Object", typeof(String)); 
        } 
        
        public void GetObjectData(SerializationInfo info, StreamingContext ctxt) { 
            info.AddValue("Subject", Subject); 
            info.AddValue("Predicate", Predicate); 
            info.AddValue("Object", Object); 
        } 

        #endregion 

    } 
}
