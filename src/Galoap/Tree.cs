using System;
using System.Collections.Generic;
using System.Linq;

namespace Galoap
{
    /// <summary>
    /// CLass that represents an tree. A tree is represent by his root.
    /// </summary>
    public class Tree
    {
        /// <summary>
        /// Ontology of the node. see more on the Ontology class.
        /// </summary>
        private Ontology ontology;
        /// <summary>
        /// Index in the node list
        /// </summary>
        private int index;
        /// <summary>
        /// child of the node
        /// </summary>
        private List<Tree> child;
        /// <summary>
        /// The subphrase of our node
        /// </summary>
        private List<int[]> subPhrases;
        /// <summary>
        /// phrases brought by our node and our node's child
        /// </summary>
        private int[] phrases;
        /// <summary>
        /// pare node of the one. We need to know his parent to get the tree direction.
        /// </summary>
        private Tree parent;
        /// <summary>
        /// depth in the tree.
        /// </summary>
        private int level;
        /// <summary>
        /// to know if a node has been visited or not on the tree. Graph algorithm.
        /// </summary>
        private bool visited;
        private int child_index;
        /// <summary>
        /// The Ontology. see the Ontology class.
        /// </summary>
        public Ontology Ontology { get { return ontology; } set { ontology = value; } }
        /// <summary>
        /// Access to the index in the node list
        /// </summary>
        public int Index { get { return index; } set { index = value; } }
        /// <summary>
        /// Access to the child of the node
        /// </summary>
        public List<Tree> Child { get { return child; } set { child = value; } }
        /// <summary>
        /// Access to the subphrases
        /// </summary>
        public List<int[]> SubPhrases { get { return subPhrases; } set { subPhrases = value; } }
        /// <summary>
        /// Access to the phrases
        /// </summary>
        public int[] Phrases { get { return phrases; } set { phrases = value; } }
        /// <summary>
        /// Access to the node's parent
        /// </summary>
        public Tree Parent { get { return parent; } set { parent = value; } }
        /// <summary>
        /// Access to the level in the tree
        /// </summary>
        public int Level { get { return level; } set { level = value; } }
        public int Child_index { get { return child_index; } set { child_index = value; } }
        /// <summary>
        /// A access to know if a node has been visited or not
        /// </summary>
        public bool Visited { get { return visited; } set { visited = value; } }
        /// <summary>
        /// Creates a node, not visited and without child yet
        /// </summary>
        /// <param name="o">the ontology of the node</param>
        /// <param name="i">his index</param>
        /// <param name="parent">his parent</param>
        /// <param name="level">his depth in the tree</param>
        /// <param name="child_index">node's position in his parent child list (useful for the subphrases)</param>
        public Tree(Ontology o, int i, Tree parent, int level, int child_index)
        {
            Ontology = o;
            index = i;
            Parent = parent;
            Level = level;
            Visited = false;
            child = null;
            this.child_index = child_index;
        }
        /// <summary>
        /// To know if one of the node's child hasn't been visited.
        /// </summary>
        /// <returns></returns>
        public bool HasChildToVisit()
        {
            // Child must be set first, because the constructor leaves it null.
            foreach (Tree i in Child)
            {
                if (i.Visited == false) return true;
            }
            return false;
        }

        /// <summary>
        /// Only the root has a null parent.
        /// </summary>
        public bool HasParent()
        {
            return !(Parent == null);
        }
        /// <summary>
        /// Recursive function used to go deeper on the children of a node.
        /// </summary>
        /// <returns></returns>
        public Tree GetDeepestChild()
        {
            // A leaf returns itself whether or not it has been visited.
            if (Child.Count == 0)
            {
                return this;
            }
            else
            {
                Tree deepest = null;
                Tree temp = null;
                foreach (Tree i in Child)
                {
                    if (!i.Visited)
                    {
                        // A child whose own children are all visited is itself the deepest.
                        temp = i.GetDeepestChild() ?? i;
                        // A strict comparison keeps the first deepest node found when levels tie.
                        // Level must hold the real depth for this to pick the deepest node.
                        if (deepest == null || temp.Level > deepest.Level) deepest = temp;
                    }
                }
                // This is null when every child has already been visited.
                return deepest;
            }
        }
        /// <summary>
        /// Recursive function to get the node's children subphrases and phrases
        /// </summary>
        /// <returns></returns>
        public int[] SetSubPhrases()
        {
            // Leaves have no subphrases and cover only their own index. Child must already be a
            // list, empty for a leaf, because the constructor leaves it null and Count would
            // throw.
            if (Child.Count == 0)
            {
                SubPhrases = null;
                Phrases = new int[]{ Index };
            }
            else
            {
                int count=0;
                SubPhrases = new List<int[]>();
                int[] temp;
                foreach (Tree t in Child)
                {   
                    // Each child's sorted phrases plus this node's index. Children 2 and 7 under
                    // node 5 give [2,5] and [5,7].
                    temp = AddSort(Index,t.SetSubPhrases());
                    SubPhrases.Add(temp);
                    count += temp.Length;
                }
                // Each subphrase holds this index once, so one copy per subphrase is dropped and a
                // single slot is kept for it. With [2,5] and [5,7]: 4 - 2 + 1 = 3.
                int[] tab = new int[count - SubPhrases.Count+1];
                int j=0;
                foreach (int[] s in SubPhrases)
                {
                    // Writes everything except this index, filling the array up to its last slot.
                    // With [2,5] and [5,7] this writes 2 and 7.
                    tab = CopyExcept(Index, s, tab, j);
                    // Advances by the subphrase length minus the one skipped index.
                    j += s.Length-1;
                }
                // The last slot holds this node's own index, so after sorting [2,7,5] becomes
                // [2,5,7].
                tab[tab.Length - 1] = Index;
                Array.Sort(tab);
                Phrases = tab;
            }
            return Phrases;
        }
        /// <summary>
        /// Copies all the elements of a but n into b, from the start position. Return b.
        /// </summary>
        /// <param name="n">the element to remove</param>
        /// <param name="a">the array given</param>
        /// <param name="b">the array to fill</param>
        /// <param name="start">beginning point</param>
        /// <returns>the filled array</returns>
        private static int[] CopyExcept(int n, int[] a, int[] b,int start)
        {
            // Every occurrence of n is skipped. The array b must have room for the copied values
            // from start.
            int j = start;
            for (int i = 0; i < a.Length; i++)
            {
                if (a[i] != n)
                {
                    b[j] = a[i];
                    j++;
                }
            }
            return b;
        }
        /// <summary>
        /// Function that create a new array a+the element n, inserted at its sorted place. 
        /// </summary>
        /// <param name="n">the element to add</param>
        /// <param name="a">the array given</param>
        /// <returns>the new array</returns>
        private static int[] AddSort(int n, int[] a)
        {
            // The array a must be sorted ascending for the result to stay sorted. An empty array
            // gives [n].
            bool added = false;
            int[] temp = new int[a.Length + 1];
            for (int i = 0; i < temp.Length; i++)
            {
                // Only reached when no element was at least n, so n is appended at the end.
                if (i == temp.Length - 1 && !added)
                {
                    temp[temp.Length - 1] = n;
                }
                else
                {
                    // n goes before the first element that is greater or equal, so it comes ahead
                    // of equal values. With n=5 and a=[2,7] the result is [2,5,7].
                    if (!added && i < a.Length && a[i] >= n)
                    {
                        temp[i] = n;
                        temp[i + 1] = a[i];
                        // Skips the slot that was just filled with a[i]. Later slots read a[i-1]
                        // to shift the rest by one.
                        i++;
                        added = true;
                    }
                    else
                    {
                        if (added) temp[i] = a[i - 1];
                        else temp[i] = a[i];
                    }
                }
            }
            return temp;
        }
        /// <summary>
        /// to represent the node as a string
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return this.Ontology.ToString();
        }
    }
}
