/*
 * A console program that runs the Parser on the file dualstat.xml to build a Workflow, then waits
 * for a key press.
 */
using System;
using Galoap.Workflow.Model;
using Galoap.Workflow.ParseScxml;

namespace Galoap.Workflow.Test
{
    class ParserTestMain
    {

       public static void Main()
        {
            Galoap.Workflow.ParseScxml.Parser p = new Parser();

            Galoap.Workflow.Model.Workflow prova = p.parse("dualstat.xml");

            Console.ReadKey();

        }

    }
}
