/*
 * A console program that prints one line, creates an empty Workflow named prova1 and waits for a
 * key press.
 */
using System;
using Galoap.Workflow.Model;

namespace Galoap.Workflow.Test
{
    class Test
    {
        public static void Main()
        {
            Console.WriteLine("Prova");                        
            Galoap.Workflow.Model.Workflow wf = new Galoap.Workflow.Model.Workflow("prova1");

            Console.ReadKey();                    

        }

    }
}
