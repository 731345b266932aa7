/*
 * Keeps a fixed table of color names and their codes, which the static constructor builds once. It
 * looks up a name or a code in either direction, tests membership and compares two values against
 * the table. The separate name and code lists are rebuilt from the table on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Galoap
{
    static class MyColors
    {
        /// <summary>
        /// Each entry is a two-element array, with the name at index 0 and the code at index 1, and
        /// every lookup below depends on that layout.
        /// </summary>
        static List<String[]> Colors;

        static MyColors()
        {
            

            List<String[]> l = new List<String[]>();

            l.Add(new String[] {"giallo","#ffff00"});
            l.Add(new String[] {"rosso","#ff0000"});
            l.Add(new String[] {"verde","#40ff00"});
            l.Add(new String[] {"nero","#000000"});
            l.Add(new String[] {"grigio","#808080"});
            l.Add(new String[] {"blu","#2000c0"});
            l.Add(new String[] {"bianco","#ffffff"});
            l.Add(new String[] {"viola","#a000c0"});
            l.Add(new String[] {"arancio","#ff8000"});
            l.Add(new String[] {"azzurro","#00a0ff"});

            Colors = l;
            
        }

        /// <summary>
        /// Codes are compared exactly, so a code written in capitals such as "#FFFF00" gives the
        /// empty string.
        /// </summary>
        public static string ReturnColorName(String esadecimal)
        {
            
            foreach (String[] l in Colors)
                if (l[1].Equals(esadecimal))
                    return l[0];
            return "";
        }

        /// <summary>
        /// Only the stored name is lowercased, so the argument must already be lowercase to match.
        /// </summary>
        public static String ReturnColorCode(String name)
        {


            foreach (String[] l in Colors)
                if (l[0].ToLower().Equals(name))
                    return l[1];
            return "";
        }

        /// <summary>
        /// Returns the shared list itself, so any change a caller makes alters the table for every
        /// later lookup.
        /// </summary>
        public static List<String[]> GetColorsTable()
        {
            return Colors;
        }

        public static List<String> GetColorCodeTable()
        {

            List<String> l = new List<String>();

            foreach (String[] cs in Colors)
                l.Add(cs[1]);

            return l;
        }

        public static List<String> GetColorNameTable()
        {

            List<String> l = new List<String>();

            foreach (String[] cs in Colors)
                l.Add(cs[0]);

            return l;
        }

        public static bool CompareColorsCode(String exadecimal1, String exadecimal2)
        {

            if (exadecimal1.Equals(exadecimal2) && GetColorCodeTable().Contains(exadecimal1))
                return true;
            else

            return false;

        }

        /// <summary>
        /// The two names are compared without regard to case, but colorname1 must also appear in
        /// the table with its exact spelling.
        /// </summary>
        public static bool CompareColorsName(String colorname1, String colorname2)
        {

            if (colorname1.ToLower().Equals(colorname2.ToLower()) && GetColorNameTable().Contains(colorname1))
                return true;
            else
                return false;

        }

        /// <summary>
        /// Lowercases the input and passes each table name as the first argument, so membership
        /// ignores case: for "Rosso", CompareColorsName("rosso", "rosso") returns true.
        /// </summary>
        public static bool ExistsColorName(String name)
        {
            foreach (String colorname in GetColorNameTable())
                if (CompareColorsName(colorname, name.ToLower()))
                    return true;
            return false;
        }

        /// <summary>
        /// Unlike ExistsColorName, this matches codes case-sensitively.
        /// </summary>
        public static bool ExistsColorCode(String exadecimal)
        {
            foreach (String excolorname in GetColorCodeTable())
                if (CompareColorsCode(excolorname, exadecimal))
                    return true;
            return false;
        }

    }
}
