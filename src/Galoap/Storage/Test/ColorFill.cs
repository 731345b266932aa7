/*
 * Console test program that seeds the database and then plays the color-tag game interactively for
 * one seeded user. Main first calls Fill, which builds users, games, sessions, user–game rankings,
 * image documents, questions and answers in the shared GaloapDatabase context, then commits them
 * with one SaveChanges. Main then looks the user, game and latest session back up by the nickname
 * and title Fill wrote. Each loop round waits for a key and fetches a question from the session.
 * It then shows the question's JSON, starts a process on its first document, prompts until
 * Validate accepts a reply, stores the answer and prints the score.
 */
using System;
using System.Linq;
using System.Text;

using static Galoap.GaloapDatabase;
using System.Diagnostics;

namespace Galoap.Storage.Test
{
    class ColorFill
    {
        static void Main(string[] args)
        {

            Fill();

            // Looked up by the nickname Fill stored; this user owns the color-tag session.
            User jMelnemex = User.GetUserByNickname("einstein");
            // First throws InvalidOperationException if no game has this title. The throw happens
            // outside the loop's try, so it ends the program.
            Game jTagColor = (from j in Game.GetAllGames() where j.Title.Equals("ColorTag") select j).First();
            // Expected to return the session Fill created for this user and game.
            var jColorTagGameSession = GameSession.GetLastGameSession(jMelnemex, jTagColor);
            Console.WriteLine("----x----x----x---- starting user " + jMelnemex.NickName + " ----x----x----x----");

            while (true)
            {
                try
                {


                    // Waits for a key press before each question.
                    Console.ReadKey();
                    Question colorTagQuestion = jColorTagGameSession.GetQuestion();

                    Console.WriteLine("\n" + colorTagQuestion.ToJSON());
                    // Passes the first document's string to an external process for display. First
                    // throws InvalidOperationException if the question has no document, and the
                    // catch below handles it.
                    Process.Start("IExplore.exe", colorTagQuestion.Document.First().ToString());

                    bool isValid = false;
                    string response;
                    // Repeats until Validate accepts the reply; a question with the base Validate
                    // accepts the first reply.
                    do
                    {

                        Console.Write("\nInsert color:");
                        response = Console.ReadLine();
                        isValid = colorTagQuestion.Validate(response);
                        Console.WriteLine("Validating.... " + isValid);

                    }
                    while (!isValid);

                    // The cast expects each question from this session to be a ColorTagQuestion.
                    // An InvalidCastException is not among the exceptions caught below.
                    var answer = Answer.CreateAnswer<StringAnswer>(colorTagQuestion, jColorTagGameSession, response, ((ColorTagQuestion)colorTagQuestion).QuestionColor);

                    // The new answer is committed before Scoring is called.
                    GaloapDatabase.Database.SaveChanges();
                    float scoring = jColorTagGameSession.Scoring(answer);

                    // A positive score prints a congratulation; zero or less prints an apology.
                    if (scoring > 0)
                        Console.WriteLine("Bravo! hai fatto: " + scoring);
                    else
                        Console.WriteLine("Ci spiace ma non hai ottenuto punti :-(");

                    Console.WriteLine("Adesso hai " + jColorTagGameSession.Score + " punti.");
                }
                catch (System.InvalidOperationException e)
                {
                    Console.WriteLine(e.Message);
                }
            }


        }


        /// <summary>
        /// Metodo di test che inserisce nel database i dati con cui effettuare questo test
        /// </summary>
        static public void Fill()
        {
            // Each password is stored as the md5 hex string of its plain value.
            User jMelnemex = new User();
            jMelnemex.Name = "Albert";
            jMelnemex.LastName = "Einstein";
            jMelnemex.NickName = "einstein";
            jMelnemex.Email = "enstein@eth.ch";
            jMelnemex.Password = md5("pass");
            Database.AddToUser(jMelnemex);

            User jPippo = new User();
            jPippo.Name = "Pippo";
            jPippo.LastName = "Pippolino";
            jPippo.NickName = "Pippo";
            jPippo.Email = "pippo@mail.com";
            jPippo.Password = md5("xxx");
            Database.AddToUser(jPippo);

            User jStallman = new User();
            jStallman.Name = "Richard";
            jStallman.LastName = "Stallaman";
            jStallman.NickName = "stallaman";
            jStallman.Email = "stallaman@mit.com";
            jStallman.Password = md5("abcdefgh");
            Database.AddToUser(jStallman);

            User jLinda = new User();
            jLinda.Name = "Giulia";
            jLinda.LastName = "Neri";
            jLinda.NickName = "giulia";
            jLinda.Email = "giulia@mail.example";
            jLinda.Password = md5("123456789");
            Database.AddToUser(jLinda);

            User jMax = new User();
            jMax.Name = "Marco";
            jMax.LastName = "Rossi";
            jMax.NickName = "marco";
            jMax.Email = "marco.rossi@mail.example";
            jMax.Password = md5("123456");
            Database.AddToUser(jMax);

            // Three of these games get no sessions or questions; they appear only in the user–game
            // rankings.
            Game gioco1 = new Game();
            gioco1.Title = "Tontolone";
            gioco1.Description = "Gioco di abilità e di concentrazione";
            GaloapDatabase.Database.AddToGame(gioco1);

            Game gioco2 = new Game();
            gioco2.Title = "FarmVille";
            gioco2.Description = "Costruisci la tua fattoria.. alleva i tuo animali..";
            GaloapDatabase.Database.AddToGame(gioco2);

            Game gioco3 = new Game();
            gioco3.Title = "Tetris";
            gioco3.Description = "Fai cascare i mattoncini in modo da eliminare la riga";
            GaloapDatabase.Database.AddToGame(gioco3);

            Game jColorTag = new Game();
            jColorTag.Title = "ColorTag";
            jColorTag.Description = "";
            GaloapDatabase.Database.AddToGame(jColorTag);

            Game jTagImage = new Game();
            jTagImage.Title = "TagImage";
            jTagImage.Description = "";
            GaloapDatabase.Database.AddToGame(jTagImage);

            // The color-tag session starts at score 1000 and level 1. It is created as an
            // ImageTagGameSession, the same type as the two image-tag sessions below.
            var jColorTagGameSession = new ImageTagGameSession();
            jColorTagGameSession.Game = jColorTag;
            jColorTagGameSession.User = jMelnemex;
            jColorTagGameSession.Score = 1000;
            // Level 1 matches every seeded question, so GetQuestionsFromGameSession can find them.
            jColorTagGameSession.Level = 1;
            jColorTagGameSession.Terminated = false;
            jColorTagGameSession.Date = new DateTime(2010, 1, 1);
            GaloapDatabase.Database.AddToGameSession(jColorTagGameSession);

            var jImageTagGameSession = new ImageTagGameSession();
            jImageTagGameSession.Game = jTagImage;
            jImageTagGameSession.User = jMelnemex;
            jImageTagGameSession.Score = 0;
            jImageTagGameSession.Level = 1;
            jImageTagGameSession.Terminated = false;
            jImageTagGameSession.Date = new DateTime(2000, 10, 10);
            GaloapDatabase.Database.AddToGameSession(jImageTagGameSession);

            var jImageTagGameSession2 = new ImageTagGameSession();
            jImageTagGameSession2.Game = jTagImage;
            jImageTagGameSession2.User = jStallman;
            jImageTagGameSession2.Score = 0;
            jImageTagGameSession2.Level = 1;
            jImageTagGameSession2.Terminated = false;
            jImageTagGameSession2.Date = new DateTime(2000, 10, 10);
            GaloapDatabase.Database.AddToGameSession(jImageTagGameSession2);


            // Rankings in this data lie between 0 and 1; user and game are set through the
            // navigation properties.
            UserGame ug1 = new UserGame();
            ug1.User = jMelnemex;
            ug1.Game = gioco1;
            ug1.ranking = 0.9;
            GaloapDatabase.Database.AddToUserGame(ug1);

            UserGame ug2 = new UserGame();
            ug2.User = jPippo;
            ug2.Game = gioco2;
            ug2.ranking = 0.23;
            GaloapDatabase.Database.AddToUserGame(ug2);

            UserGame ug3 = new UserGame();
            ug3.User = jStallman;
            ug3.Game = gioco1;
            ug3.ranking = 0.5;
            GaloapDatabase.Database.AddToUserGame(ug3);

            UserGame ug4 = new UserGame();
            ug4.User = jLinda;
            ug4.Game = gioco3;
            ug4.ranking = 0.67;
            GaloapDatabase.Database.AddToUserGame(ug4);

            UserGame ug5 = new UserGame();
            ug5.User = jLinda;
            ug5.Game = gioco1;
            ug5.ranking = 0.86;
            GaloapDatabase.Database.AddToUserGame(ug5);

            UserGame ug6 = new UserGame();
            ug6.User = jMax;
            ug6.Game = jTagImage;
            ug6.ranking = 0.86;
            GaloapDatabase.Database.AddToUserGame(ug6);

            // Documents 1 and 3 are each shared by an image-tag question and a color-tag question;
            // documents 4 and 6 get no question.
            ImageDocument docu1 = new ImageDocument();
            docu1.URL = "http://images.example/pettirosso_01.jpg";
            GaloapDatabase.Database.AddToDocument(docu1);

            ImageDocument docu3 = new ImageDocument();
            docu3.URL = "http://images.example/girasole.jpg";
            GaloapDatabase.Database.AddToDocument(docu3);

            ImageDocument docu4 = new ImageDocument();
            docu4.URL = "http://images.example/Raccolta-sfondi-2009.jpg";
            GaloapDatabase.Database.AddToDocument(docu4);

            ImageDocument docu5 = new ImageDocument();
            docu5.URL = "http://images.example/sfondi_auto0270.jpg";
            GaloapDatabase.Database.AddToDocument(docu5);

            ImageDocument docu7 = new ImageDocument();
            docu7.URL = "http://images.example/sfondo_desktop_alta_risoluzione1.jpg";
            GaloapDatabase.Database.AddToDocument(docu7);

            ImageDocument docu6 = new ImageDocument();
            docu6.URL = "http://images.example/sfondo8.jpg";
            GaloapDatabase.Database.AddToDocument(docu6);



            // Questions 1 to 4 belong to the image-tag game and 5 to 6 to the color-tag game, all
            // at level 1.
            Question q1 = new ImageTagQuestion();
            q1.Game = jTagImage;
            q1.Document.Add(docu1);
            q1.Level = 1;
            GaloapDatabase.Database.AddToQuestion(q1);

            Question q2 = new ImageTagQuestion();
            q2.Game = jTagImage;
            q2.Document.Add(docu3);
            q2.Level = 1;
            GaloapDatabase.Database.AddToQuestion(q2);

            Question q3 = new ImageTagQuestion();
            q3.Game = jTagImage;
            q3.Document.Add(docu5);
            q3.Level = 1;
            GaloapDatabase.Database.AddToQuestion(q3);

            Question q4 = new ImageTagQuestion();
            q4.Game = jTagImage;
            q4.Document.Add(docu7);
            q4.Level = 1;
            GaloapDatabase.Database.AddToQuestion(q4);

            Question q5 = new ColorTagQuestion();
            q5.Game = jColorTag;
            q5.Document.Add(docu1);
            q5.Level = 1;
            GaloapDatabase.Database.AddToQuestion(q5);

            // This question is never passed to AddToQuestion; it reaches the context only through
            // a12's Question reference.
            Question q6 = new ColorTagQuestion();
            q6.Game = jColorTag;
            q6.Document.Add(docu3);
            q6.Level = 1;

            // A color answer stored as a hex string with counter 6.
            Answer a12 = new StringAnswer();
            a12.Question = q6;
            ((StringAnswer)a12).Data = "#ffff00";
            a12.Counter = (6);
            a12.Truth = false;
            GaloapDatabase.Database.AddToAnswer(a12);

            // The counters drive ImageTagQuestion's taboo rule: a3, a4 and a5 at 15 are taboo,
            // while a7 at 14 is not. Both of q1's answers are therefore taboo, so q1 has no valid
            // answer left. For q3, only a2 stays valid, giving a most-frequent valid count of 10.
            Answer a1 = new StringAnswer();
            a1.Question = q2;
            ((StringAnswer)a1).Data = ("girasole");
            a1.Counter = (6);
            a1.Truth = false;

            Answer a2 = new StringAnswer();
            a2.Question = q3;
            ((StringAnswer)a2).Data = ("automobile");
            a2.Counter = (10);
            a2.Truth = false;

            Answer a3 = new StringAnswer();
            a3.Question = q3;
            ((StringAnswer)a3).Data = ("auto");
            a3.Counter = (15);
            a3.Truth = false;

            Answer a4 = new StringAnswer();
            a4.Question = q1;
            ((StringAnswer)a4).Data = ("pettirosso");
            a4.Counter = (15);
            a4.Truth = false;

            Answer a5 = new StringAnswer();
            a5.Question = q1;
            ((StringAnswer)a5).Data = ("uccellino");
            a5.Counter = (15);
            a5.Truth = false;

            Answer a22 = new StringAnswer();
            a22.Question = q2;
            ((StringAnswer)a22).Data = ("fiore");
            a22.Counter = (5);
            a22.Truth = false;

            Answer a7 = new StringAnswer();
            a7.Question = q4;
            ((StringAnswer)a7).Data = ("palle");
            a7.Counter =(14);
            a7.Truth = false;

            // These answers are added together after all are built; a12 was added earlier, right
            // after its creation.
            GaloapDatabase.Database.AddToAnswer(a1);
            GaloapDatabase.Database.AddToAnswer(a2);
            GaloapDatabase.Database.AddToAnswer(a3);
            GaloapDatabase.Database.AddToAnswer(a4);
            GaloapDatabase.Database.AddToAnswer(a5);
            GaloapDatabase.Database.AddToAnswer(a22);
            GaloapDatabase.Database.AddToAnswer(a7);

            

            // One SaveChanges commits all the added users, games, sessions, rankings, documents,
            // questions and answers together.
            GaloapDatabase.Database.SaveChanges();
            Console.WriteLine("Fill completed");
        }


        /// <summary>
        /// Genera un md5 di una stringa
        /// </summary>
        /// <param name="input">stringa da convertire</param>
        /// <returns>hash della stringa</returns>
        static public string md5(string input)
        {

            // Computes the MD5 of the UTF-8 bytes and writes two lowercase hex digits per byte, so
            // the 16-byte hash becomes a 32-character string.
            System.Security.Cryptography.MD5CryptoServiceProvider x =
                    new System.Security.Cryptography.MD5CryptoServiceProvider();
            byte[] bs = System.Text.Encoding.UTF8.GetBytes(input);
            bs = x.ComputeHash(bs);
            System.Text.StringBuilder s = new System.Text.StringBuilder();
            foreach (byte b in bs)
            {
                s.Append(b.ToString("x2").ToLower());
            }
            return s.ToString();
        }
    }
}
