/*
 * Sends a phrase to an external parser service over HTTP, cuts the tab-separated reply into
 * Ontology triples and can link those triples into a Tree. TanlRequest fetches and decodes the
 * reply. ProcessTable then takes two columns from each nine-field row, chosen by request type:
 * type 0 gives "is" triples for part-of-speech results and type 1 gives "relate" triples.
 * CreateSemanticTree nests the triples by matching each one's Object against a parent's Index.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Web;
using System.Net;
using System.Collections.Generic;
using System.Configuration;

namespace Galoap
{
    public static class ParserInterrogator
    {
        public static List<Ontology> PartOfSpeechRequest(string phrase)
        {
            return TanlRequest(phrase,0,0);

        }

        public static Tree SemanticTreeRequest(string phrase)
        { 
            List<Tree> l = CreateSemanticTree(TanlRequest(phrase,0,1),"0",null,0);            
            // Only the first root is returned; if no triple has Object "0", indexing the empty
            // list throws ArgumentOutOfRangeException.
            return l[0];
        }
      
        public static List<Ontology> SemanticOntologyTreeRequest(string phrase)
        {            
            return TanlRequest(phrase, 0,1);

        }

        public static List<Ontology> SemanticOntologyTreeRequest(string phrase, int index)
        {
            return TanlRequest(phrase, index,1);

        }

        public static Tree SemanticTreeRequest(string phrase, int index)
        {
            List<Tree>  l = CreateSemanticTree(TanlRequest(phrase, index, 1), "0", null,0);
            return l[0];
        }
        
        /// <summary>
        /// Synchronous HTTP GET to the parser service that the ParserServiceAddress setting names; the
        /// phrase is URL-encoded into the query.
        /// </summary>
        private static List<Ontology> TanlRequest(string phrase,int i,int type)
        {
            phrase = ConfigurationManager.AppSettings["ParserServiceAddress"] + "?q=" + HttpUtility.UrlEncode(phrase);

            StringBuilder sb = new StringBuilder();
            byte[] buf = new byte[8192];
            
            HttpWebRequest request = (HttpWebRequest)
                WebRequest.Create(phrase);

            HttpWebResponse response = (HttpWebResponse)
                request.GetResponse();

            Stream resStream = response.GetResponseStream();

            // One decoder for the whole reply keeps a UTF-8 character split between two reads.
            Decoder decoder = System.Text.Encoding.UTF8.GetDecoder();
            char[] chars = new char[buf.Length];
            int count = 0;

            do
            {     
                // Read returns 0 only when the stream has ended, and that ends the loop.
                count = resStream.Read(buf, 0, buf.Length);
                if (count != 0)
                {                    
                    sb.Append(chars, 0, decoder.GetChars(buf, 0, count, chars, 0));
                }
            }
            while (count > 0); // any more data to read?
            response.Close();

            return ProcessTable(sb.ToString(),type);
            
        
            
        }

        private static List<Ontology> ProcessTable(string table,int type)
        {
            List<Ontology> l = new List<Ontology>();

            // Only tabs split the text, so the fields are numbered across the whole reply and
            // every nine consecutive fields form one row.
            string[] fields = Regex.Split(table, "\t");

            string[] temp = new string[3];
            // Column used as the third part of the triple: 3 for type 0 and 6 for type 1. Any
            // other type returns null before the loop.
            int last = -1;
            if(type ==0)
            {
                temp[1]= "is";                
                last= 3;
            }
            else if(type == 1)
            {
                temp[1] = "relate";                
                last=6;
            }
            else return null;

            // For type 0, fields 1 and 3 give (fields[1], "is", fields[3]), and fields 10 and 12
            // then give the next triple.
            for (int i = 0; i < fields.Length; i++)
            {
                if (i % 9 == 1)
                    temp[0] = fields[i];
                else                
                    if(i% 9 == last)
                    {
                        temp[2] = fields[i];
                        l.Add(new Ontology(temp[0], temp[1], temp[2]));
                    }
            }

            return l;
        }


        public static Tree CreateSemanticTree(List<Ontology> l)
        {
            return CreateSemanticTree(l, "0", null,0)[0];
        }



        private static List<Tree> CreateSemanticTree(List<Ontology> l, String index, Tree parent,int level)
        {
            // The 1-based position of the current triple in l, which is passed to each new Tree.
            int cont = 1;
            int sibling = 0;
            List<Tree> child= new List<Tree>();
            // Incremented before the loop, so roots get level 1 and each deeper step adds one.
            level++;
            foreach (Ontology onto in l)
            {                
                if (onto.Object == index)
                {                    
                    child.Add(new Tree(onto,cont,parent,level,sibling));
                    sibling++;
                }
                cont++;
            }
            // Each recursive call scans the whole list again, so the work grows with the number of
            // triples times the number of nodes.
            foreach (Tree t in child)
                t.Child = CreateSemanticTree(l, t.Index.ToString(),t,level);
            return child;
        }
    }
}
