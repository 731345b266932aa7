/*
 * A console program that checks whether two identical part-of-speech requests serialize to the
 * same text. It writes each result with DataContractSerializer, encodes it as Base64, then
 * compares the two strings and prints the result. It then decodes the first string back into a
 * list and writes out its triples. It needs the parser service to be reachable.
 */
using System;
using System.IO;
using System.Web;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace Galoap.Questions
{
    class ParserTest
    {
        static void Main(string[] args)
        {


            List<Ontology> s = ParserInterrogator.PartOfSpeechRequest("per fare un albero ci vuole un fiore, ma anche no.");

            List<Ontology> l = ParserInterrogator.PartOfSpeechRequest("per fare un albero ci vuole un fiore, ma anche no.");

            String prova1 = s.ToString();

            String prova2 = l.ToString();


            // Serialize

            System.IO.MemoryStream tempStream = new System.IO.MemoryStream();

            DataContractSerializer serializer = new DataContractSerializer(typeof(List<Ontology>));

            serializer.WriteObject(tempStream, s);
            byte[] buffer = tempStream.ToArray();
            tempStream.Close();
            string stat = Convert.ToBase64String(buffer);


            tempStream = new System.IO.MemoryStream();

            serializer = new DataContractSerializer(typeof(List<Ontology>));

            serializer.WriteObject(tempStream, l);
            buffer = tempStream.ToArray();
            tempStream.Close();
            string stat2 = Convert.ToBase64String(buffer);

            // Prints True only when both replies produced identical serialized bytes.
            Console.WriteLine(stat2.Equals(stat));
            Console.ReadKey();


            // Reverses the steps: Base64 back to bytes, then ReadObject with a serializer for the
            // same List<Ontology> type.
            byte[] tempBuffer = Convert.FromBase64String(stat);
            System.IO.MemoryStream tempStream2 = new System.IO.MemoryStream(tempBuffer, 0, tempBuffer.Length);

            serializer = new DataContractSerializer(typeof(List<Ontology>));
            object obj = serializer.ReadObject(tempStream2);
            tempStream2.Close();

            foreach (Ontology o in (List<Ontology>)obj)
                Console.Write(o.ToString());

            Console.ReadKey();

        }



    }
}
