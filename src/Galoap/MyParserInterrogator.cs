/*
 * Queries a remote parsing service over HTTP for one phrase and turns the tab-separated reply into
 * Ontology triples. TanlRequest fetches a given number of parses, and ProcessTable reads each one
 * into (piece 1, "is", piece 3) triples for type 0 or (piece 1, "relate", piece 6) triples for
 * type 1. CreateSemanticTree links type 1 triples into a Tree, starting from triples whose Object
 * is "0". Every public request makes a fresh HTTP call, and nothing is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Web;
using System.Text;
using System.Text.RegularExpressions;

namespace Galoap
{
    public class MyParserInterrogator : ParserInterrogator
    {
        public override string site { get; set; }
        public override string phrase { get; set; }

        public MyParserInterrogator(string phrase)
        {
            site = "http://paleo.di.unipi.it/parse";
            this.phrase = phrase;
        }

        /// <summary>
        /// Leaves the phrase empty; set it before calling any request method.
        /// </summary>
        public MyParserInterrogator()
        {
            site = "http://paleo.di.unipi.it/parse";
            phrase = "";
        }

        public override Ontology[] PartOfSpeechRequest()
        {
            return TanlRequest(0, 0)[0];
        }

        public override Tree SemanticTreeRequest()
        {
            return CreateSemanticTree(TanlRequest(0, 1)[0], "0", null, 0)[0];
        }

        public override Ontology[] SemanticOntologyTreeRequest()
        {
            return TanlRequest(0, 1)[0];
        }

        /// <summary>
        /// Requests index+1 parses and returns the one at the 0-based index.
        /// </summary>
        public override Ontology[] SemanticOntologyTreeRequest(int index)
        {
            return TanlRequest(index, 1)[index];
        }

        public override Tree SemanticTreeRequest(int index)
        {
            return CreateSemanticTree(TanlRequest(index, 1)[index], "0", null, 0)[0];
        }

        /// <summary>
        /// num must be at least 1. For num = 3, TanlRequest(2, 1) returns three rows, and each row
        /// becomes the first root tree of its parse.
        /// </summary>
        public override Tree[] SemanticTreesRequest(int num)
        {
            Ontology[][] list = TanlRequest(num - 1, 1);
            Tree[] resp = new Tree[num];
            for (int i = 0; i < num; i++)
            {
                resp[i] = CreateSemanticTree(list[i], "0", null, 0)[0];
            }
            return resp;
        }

        public override Ontology[][] SemanticOntologyTreesRequest(int num)
        {
            return TanlRequest(num - 1, 1);
        }

        /// <summary>
        /// Sends one GET with the phrase URL-encoded and n=i, then parses each of the i+1 parses
        /// of the response into its own row.
        /// </summary>
        private Ontology[][] TanlRequest(int i, int type)
        {
            string htmlAddress = site + "?q=" + HttpUtility.UrlEncode(phrase) + "&n=" + i;
            StringBuilder table = new StringBuilder();
            byte[] buf = new byte[8192];
            HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(htmlAddress);
            HttpWebResponse response = (HttpWebResponse)request.GetResponse();
            Stream respStream = response.GetResponseStream();
            // One decoder for the whole reply keeps a UTF-8 character split between two reads.
            Decoder decoder = Encoding.UTF8.GetDecoder();
            char[] chars = new char[buf.Length];
            int count = 0;
            do
            {
                // Read returns 0 only at end of stream, which ends the loop.
                count = respStream.Read(buf, 0, buf.Length);
                if (count != 0)
                {
                    table.Append(chars, 0, decoder.GetChars(buf, 0, count, chars, 0));
                }
            } while (count > 0);
            response.Close();
            // Sized i+1 so callers can index [i]; SemanticTreesRequest passes num-1 to get num
            // rows. The parses follow one another, each ended by a blank line.
            Ontology[][] resp = new Ontology[i + 1][];
            // Trim removes trailing blank lines so they do not produce an empty extra parse. If
            // the reply holds fewer than i+1 parses, parses[j] throws IndexOutOfRangeException.
            string[] parses = Regex.Split(table.ToString().Trim(), @"\n\s*\n");
            for (int j = 0; j < resp.Length; j++)
            {
                resp[j] = ProcessTable(parses[j], type);
            }
            return resp;
        }

        private Ontology[] ProcessTable(string table, int type)
        {
            List<Ontology> resp = new List<Ontology>();

            // Only tabs split the table, and pieces are counted modulo 9, so each record spans
            // nine pieces. For the record at pieces 9 to 17, piece 10 is the subject and piece 12
            // (type 0) or piece 15 (type 1) is the object.
            string[] tmp = Regex.Split(table, "\t");
            string[] t = new string[3];
            int count;
            if (type == 0)
            {
                t[1] = "is";
                count = 3;
            }
            else if (type == 1)
            {
                t[1] = "relate";
                count = 6;
            }
            else
            {
                // Any type other than 0 or 1 yields null instead of an array.
                return null;
            }
            // t is reused across records. Position 1 comes before position 3 or 6 within a record,
            // so each Ontology pairs a subject and an object from the same record.
            for (int i = 0; i < tmp.Length; i++)
            {
                if (i % 9 == 1)
                {
                    t[0] = tmp[i];
                    continue;
                }
                if (i % 9 == count)
                {
                    t[2] = tmp[i];
                    resp.Add(new Ontology(t[0], t[1], t[2]));
                    continue;
                }
            }
            return resp.ToArray();
        }

        /// <summary>
        /// Returns only the first root; when no triple has Object "0", the [0] throws
        /// IndexOutOfRangeException.
        /// </summary>
        public override Tree CreateSemanticTree(Ontology[] l)
        {
            return CreateSemanticTree(l, "0", null, 0)[0];
        }

        /// <summary>
        /// i is each triple's 1-based position in l and is passed to Tree, and count numbers
        /// siblings from 0 in list order. The children of each new node are then the triples whose
        /// Object equals that node's Index, so the roots under "0" get level 1.
        /// </summary>
        private Tree[] CreateSemanticTree(Ontology[] l, string index, Tree parent, int level)
        {
            int i = 1;
            int count = 0;
            List<Tree> children = new List<Tree>();
            level++; // new level of genealogy
            foreach (var o in l)
            {
                if (o.Object == index)
                {
                    children.Add(new Tree(o, i, parent, level, count));
                    count++;
                }
                i++;
            }
            // All children are collected before recursing, so sibling counts are already fixed.
            // Recursion stops at nodes that no triple points to.
            foreach (var c in children)
            {
                c.Child = CreateSemanticTree(l, c.Index.ToString(), c, level);
            }
            return children.ToArray();
        }
    }
}
