/*
 * Sends Italian sentences through ParserInterrogator to the parser service that the ParserService
 * fixture starts once for the class. It checks the part-of-speech ontologies that come back and
 * the dependency trees built from head indices. CreateSemanticTree hangs each word under the word
 * its head number names. The Tree methods then gather sub-phrases per branch and walk nodes
 * deepest-first, skipping visited ones.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using Xunit;

namespace Galoap.Tests
{
    /// <summary>
    /// ParserInterrogator against the parser stand-in, and the semantic trees built from its
    /// answers.
    /// </summary>
    public class ParserTests : IClassFixture<ParserService>
    {
        private const string Sentence = "per fare un albero ci vuole un fiore, ma anche no.";

        private static byte[] Serialize(List<Ontology> l)
        {
            MemoryStream stream = new MemoryStream();
            new DataContractSerializer(typeof(List<Ontology>)).WriteObject(stream, l);
            return stream.ToArray();
        }

        [Fact]
        public void PartOfSpeechOfTheSentenceTwiceAndReadBack()
        {
            byte[] s = Serialize(ParserInterrogator.PartOfSpeechRequest(Sentence));
            byte[] l = Serialize(ParserInterrogator.PartOfSpeechRequest(Sentence));
            // Two requests for one sentence must serialize to identical bytes; comparing the
            // Base64 strings compares the whole arrays.
            Assert.Equal(Convert.ToBase64String(l), Convert.ToBase64String(s));

            List<Ontology> read = (List<Ontology>)new DataContractSerializer(typeof(List<Ontology>)).ReadObject(new MemoryStream(s));
            // Every token, punctuation included, comes back in sentence order as <word,is,tag>;
            // the comma gives the token <,,is,F>.
            Assert.Equal("<per,is,E><fare,is,V><un,is,R><albero,is,S><ci,is,P><vuole,is,V><un,is,R><fiore,is,S><,,is,F><ma,is,C><anche,is,C><no,is,B><.,is,F>",
                string.Concat(read.Select(o => o.ToString())));

            // Accented letters come back whole.
            Assert.Equal("<La,is,R><città,is,S><è,is,V><bella,is,S>", string.Concat(ParserInterrogator.PartOfSpeechRequest("La città è bella").Select(o => o.ToString())));
        }

        [Fact]
        public void SemanticTreeFollowsTheHeads()
        {
            Tree root = ParserInterrogator.SemanticTreeRequest("Vedo una ragazza con gli occhiali.");

            // vedo <- ragazza <- una; vedo <- occhiali <- gli <- con; vedo <- "."
            Assert.Equal("<Vedo,relate,0>", root.ToString());
            Assert.Equal(new[] { "ragazza", "occhiali", "." }, root.Child.Select(t => t.Ontology.Subject));
            Assert.Equal(new[] { "una" }, root.Child[0].Child.Select(t => t.Ontology.Subject));
            Assert.Equal("con", root.Child[1].Child[0].Child[0].Ontology.Subject);
            // Words are numbered from 1 in sentence order: Vedo 1, una 2, ragazza 3, con 4, gli 5,
            // occhiali 6, the full stop 7; SetSubPhrases returns every index under the node,
            // sorted.
            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7 }, root.SetSubPhrases());
            // There is one sub-phrase per child of the root, holding the root plus that whole
            // branch in sentence order: vedo, occhiali, gli, con are 1, 6, 5, 4 and come out as 1,
            // 4, 5, 6.
            Assert.Equal(new[] { new[] { 1, 2, 3 }, new[] { 1, 4, 5, 6 }, new[] { 1, 7 } }, root.SubPhrases);
            // con, index 4, hangs below gli and occhiali, four levels down and deeper than any
            // other word.
            Assert.Equal(4, root.GetDeepestChild().Index);
        }

        /// <summary>
        /// Heads: 1 is the root; 2 and 5 hang on 1, 3 and 4 on 2, 6 on 5.
        /// </summary>
        private static Tree HandMadeTree()
        {
            string[] heads = { "0", "1", "2", "2", "1", "5" };
            return ParserInterrogator.CreateSemanticTree(heads.Select((h, i) => new Ontology("w" + (i + 1), "relate", h)).ToList());
        }

        [Fact]
        public void CreateSemanticTreeAndSubPhrasesOnSeveralLevels()
        {
            Tree root = HandMadeTree();

            Assert.Null(root.Parent);
            Assert.Equal(new[] { 2, 5 }, root.Child.Select(t => t.Index));
            Assert.Equal(new[] { 3, 4 }, root.Child[0].Child.Select(t => t.Index));
            Assert.Equal(new[] { 1, 2, 3 }, new[] { root.Level, root.Child[0].Level, root.Child[0].Child[1].Level });
            // Child_index is the node's 0-based place among its siblings: w4 is the second child
            // of w2.
            Assert.Equal(1, root.Child[0].Child[1].Child_index);
            Assert.Same(root.Child[0], root.Child[0].Child[1].Parent);

            Assert.Equal(new[] { 1, 2, 3, 4, 5, 6 }, root.SetSubPhrases());
            // Both children of w2 fall into the one sub-phrase 1, 2, 3, 4, because sub-phrases are
            // cut per child of the node, not per leaf.
            Assert.Equal(new[] { new[] { 1, 2, 3, 4 }, new[] { 1, 5, 6 } }, root.SubPhrases);
            Assert.Equal(new[] { new[] { 2, 3 }, new[] { 2, 4 } }, root.Child[0].SubPhrases);
            // A leaf has no sub-phrases; its Phrases holds only its own index.
            Assert.Null(root.Child[1].Child[0].SubPhrases);
            Assert.Equal(new[] { 6 }, root.Child[1].Child[0].Phrases);
        }

        [Fact]
        public void DeepestChildSkipsVisitedNodes()
        {
            Tree root = HandMadeTree();

            // Nodes 3, 4 and 6 all sit at level 3; the first in child order wins.
            Assert.Equal(3, root.GetDeepestChild().Index);
            root.Child[0].Child[0].Visited = true;
            Assert.Equal(4, root.GetDeepestChild().Index);
            root.Child[0].Visited = true;
            // Marking node 2 visited hides its unvisited child 4 as well, so the search moves on
            // to 6 under node 5.
            Assert.Equal(6, root.GetDeepestChild().Index);
            Assert.True(root.HasChildToVisit());
            root.Child[1].Visited = true;
            Assert.False(root.HasChildToVisit());
            // Once every child of the root is visited, the root itself is not returned; the result
            // is null.
            Assert.Null(root.GetDeepestChild());

            // A node whose children are all visited is itself the deepest one left.
            root = HandMadeTree();
            root.Child[1].Child[0].Visited = true;
            Assert.Equal(3, root.GetDeepestChild().Index);
            root.Child[0].Child[0].Visited = root.Child[0].Child[1].Visited = true;
            // Nodes 2 and 5 are both level-2 nodes left with only visited children; node 2 comes
            // first.
            Assert.Equal(2, root.GetDeepestChild().Index);
        }

        [Fact]
        public void OntologyFromStringAndSerialization()
        {
            Ontology o = Ontology.FromString("<albero,is,S>");
            Assert.Equal(new[] { "albero", "is", "S" }, new[] { o.Subject, o.Predicate, o.Object });
            Assert.Equal("[\"albero\",\"S\"]", o.ToJSON());
            // Exactly three comma-separated parts are accepted; two or four throw.
            Assert.Throws<InvalidOperationException>(() => Ontology.FromString("<albero,is>"));
            Assert.Throws<InvalidOperationException>(() => Ontology.FromString("<un,albero,is,S>"));

            MemoryStream stream = new MemoryStream();
            new DataContractSerializer(typeof(Ontology)).WriteObject(stream, o);
            // The stream must be rewound after writing, or ReadObject would start reading at its
            // end.
            stream.Position = 0;
            Ontology back = (Ontology)new DataContractSerializer(typeof(Ontology)).ReadObject(stream);
            Assert.Equal(o.ToString(), back.ToString());
        }
    }
}
