/*
 * Seeds the database with sample users, games, sessions, user-game rankings and image and phrase
 * documents, then runs an interactive console quiz against that data. Main calls Fill first, so
 * the later lookups of the "einstein" user and the "Phratris" game can find the rows Fill has just
 * saved. The loop waits for a key and asks the user's last session for a phrase question. It keeps
 * prompting until a reply validates, then stores the answer and prints the points gained and the
 * running total. Passwords are stored as lowercase hex MD5 strings built by md5.
 */
using System;
using System.Linq;		
using System.Text;
using System.Security.Cryptography;
using System.Data.Entity.Core.Objects;


namespace Galoap.Storage.Test
{
    public class PhraseFill
    {

        /// <summary>
        /// Entry point. It seeds the data, picks one user, game and session, and then runs the
        /// question loop until the process is stopped or an uncaught exception ends it.
        /// </summary>
        static void Main(string[] args)
        {
            // Fill adds new rows on every run and does not check for existing ones.
            Fill();
            User user = User.GetUserByNickname("einstein");
            // First throws InvalidOperationException when no game has this title. This call sits
            // outside the try block, so a missing game ends the program instead of being reported
            // by the loop's handler.
            Game game = Game.GetAllGames().Where(j => j.Title.Equals("Phratris")).First();
            // In Fill, gs4 is the only session pairing this user with the Phratris game.
            GameSession gs = GameSession.GetLastGameSession(user, game);
            Console.WriteLine("----x----x----x---- starting user " + user.NickName + " ----x----x----x----");
            // Nothing inside the loop breaks out of it.
            while(true)
            {
                try
                {
                    // Blocks until a key is pressed, so each new question is fetched only on
                    // demand.
                    Console.ReadKey();
                    Question q = gs.GetQuestion<PhratrisQuestion, PhraseDocument>(1, true);
                    Console.WriteLine("\n" + q.ToJSON());
                    Boolean correct = false;
                    String risposta;
                    // The answer is recorded only after Validate returns true. An invalid reply
                    // prompts again for the same question rather than fetching a new one.
                    do
                    {
                        Console.Write("\nInsert reply:");
                        risposta = Console.ReadLine();
                        correct = q.Validate(risposta);
                        Console.WriteLine("Validating.... " + correct);
                    } while (!correct);
                    // The answer is built from the validated reply and saved before the session
                    // scores it.
                    StringAnswer answer = Answer.CreateAnswer<StringAnswer>(q, gs, risposta);
                    GaloapDatabase.Database.SaveChanges();
                    float score =  gs.Scoring(answer);
                    // A score of zero or less takes the no-points branch.
                    if (score > 0)
                        Console.WriteLine("Bravo! hai fatto: " + score);
                    else
                        Console.WriteLine("Ci spiace ma non hai ottenuto punti :-(");
                    // Shows gs.Score as it stands after Scoring has run for this answer.
                    Console.WriteLine("Adesso hai " + gs.Score + " punti.");
                }
                catch (InvalidOperationException ioe)
                {
                    // Only InvalidOperationException is caught. Its message is printed and the
                    // loop waits for the next key, while any other exception ends the program.
                    Console.WriteLine(ioe.Message); 
                }
            }
        }


        /// <summary>
        /// Builds the whole sample data set and queues each entity with its AddTo method. Nothing
        /// is written until the single SaveChanges at the end.
        /// </summary>
        public static void Fill()
        {
            

            // The password field receives the md5 output, a 32-character hex string, not the plain
            // text.
            User u1 = new User { Name = "Albert", LastName = "Einstein", NickName = "einstein", Email = "einstein@mail.example", Password = md5("pass") };
            GaloapDatabase.Database.AddToUser(u1);

            User u2 = new User { Name = "Pippo", LastName = "Pippolino", NickName = "Pippo", Email = "pippo@mail.example", Password = md5("xxx") };
            GaloapDatabase.Database.AddToUser(u2);

            User u3 = new User { Name = "Richard", LastName = "Stallaman", NickName = "stallaman", Email = "stallaman@mail.example", Password = md5("abcdefgh") };
            GaloapDatabase.Database.AddToUser(u3);

            User u4 = new User { Name = "Laura", LastName = "Bianchi", NickName = "laura", Email = "laura.bianchi@mail.example", Password = md5("123456789") };
            GaloapDatabase.Database.AddToUser(u4);

            User u5 = new User { Name = "Marco", LastName = "Rossi", NickName = "marco", Email = "marco.rossi@mail.example", Password = md5("123456") };
            GaloapDatabase.Database.AddToUser(u5);

            Game g1 = new Game { Title = "Tontolone", Description = "Gioco di abilità e di concentrazione" };
            GaloapDatabase.Database.AddToGame(g1);

            Game g2 = new Game { Title = "FarmVille", Description = "Costruisci la tua fattoria.. alleva i tuo animali.." };
            GaloapDatabase.Database.AddToGame(g2);

            Game g3 = new Game { Title = "Tetris", Description = "Fai cascare i mattoncini in modo da eliminare la riga" };
            GaloapDatabase.Database.AddToGame(g3);

            // ColorTag, TagImage and Phratris get an empty description.
            Game g4 = new Game { Title = "ColorTag", Description = "" };
            GaloapDatabase.Database.AddToGame(g4);

            Game g5 = new Game { Title = "TagImage", Description = "" };
            GaloapDatabase.Database.AddToGame(g5);

            Game g6 = new Game { Title = "Phratris", Description = "" };
            GaloapDatabase.Database.AddToGame(g6);

            // All four sessions are ImageTagGameSession instances, including gs4 for the Phratris
            // game. Each starts at level 1 and is not terminated.
            GameSession gs1 = new ImageTagGameSession() { 
                Game = g4,
                User = u1,
                Score = 1000,
                Level = 1,
                Terminated = false,
                Date = new DateTime(2010,1,1)
            };
            GaloapDatabase.Database.AddToGameSession(gs1);
            
            GameSession gs2 = new ImageTagGameSession()
            {
                Game = g5,
                User = u1,
                Score = 0,
                Level = 1,
                Terminated = false,
                Date = new DateTime(2000,10,10)
            };
            GaloapDatabase.Database.AddToGameSession(gs2);

            GameSession gs3 = new ImageTagGameSession()
            {
                Game = g5,
                User = u3,
                Score = 0,
                Level = 1,
                Terminated = false,
                Date = new DateTime(2000, 10, 10)
            };
            GaloapDatabase.Database.AddToGameSession(gs3);

            // This is the session Main's GetLastGameSession lookup is expected to find for
            // "einstein" and "Phratris".
            GameSession gs4 = new ImageTagGameSession() { 
                Game = g6,
                User = u1,
                Score = 0,
                Level = 1,
                Terminated = false,
                Date = new DateTime(2000,10,10)
            };
            GaloapDatabase.Database.AddToGameSession(gs4);



            // Ranking values here all lie between 0 and 1. The user laura (u4) has two entries,
            // for g3 and g1.
            UserGame ug1 = new UserGame { User = u1, Game = g1, ranking = 0.9 };
            GaloapDatabase.Database.AddToUserGame(ug1);

            UserGame ug2 = new UserGame { User = u2, Game = g2, ranking = 0.23 };
            GaloapDatabase.Database.AddToUserGame(ug2);

            UserGame ug3 = new UserGame { User = u3, Game = g1, ranking = 0.5 };
            GaloapDatabase.Database.AddToUserGame(ug3);

            UserGame ug4 = new UserGame { User = u4, Game = g3, ranking = 0.67 };
            GaloapDatabase.Database.AddToUserGame(ug4);

            UserGame ug5 = new UserGame { User = u4, Game = g1, ranking = 0.86 };
            GaloapDatabase.Database.AddToUserGame(ug5);

            UserGame ug6 = new UserGame { User = u5, Game = g5, ranking = 0.86 };
            GaloapDatabase.Database.AddToUserGame(ug6);


            // Image documents carry only a URL, and nothing in this file fetches or checks it.
            Document d1 = new ImageDocument { URL = "http://www.photos.example/images/pettirosso_01.jpg" };
            GaloapDatabase.Database.AddToDocument(d1);

            Document d2 = new ImageDocument { URL = "http://www.flowers.example/uploads/2009/04/girasole.jpg" };
            GaloapDatabase.Database.AddToDocument(d2);

            Document d3 = new ImageDocument { URL = "http://www.wallpapers.example/uploads/2009/10/Raccolta-sfondi-2009.jpg" };
            GaloapDatabase.Database.AddToDocument(d3);

            Document d4 = new ImageDocument { URL = "http://www.backgrounds.example/sfondi/sfondi_auto/sfondi_auto0270.jpg" };
            GaloapDatabase.Database.AddToDocument(d4);

            Document d5 = new ImageDocument { URL = "http://www.desktop.example/uploads/2009/03/sfondo_desktop_alta_risoluzione1.jpg" };
            GaloapDatabase.Database.AddToDocument(d5);

            Document d6 = new ImageDocument { URL = "http://blog.example/s400/sfondo8.jpg" };
            GaloapDatabase.Database.AddToDocument(d6);



            // Main requests questions with PhraseDocument as the document type, and these six are
            // the only phrase documents Fill adds. p6 begins with the full text of p1.
            Document p1 = new PhraseDocument { Phrase = "Per fare un albero ci vuole un fiore." };
            Document p2 = new PhraseDocument { Phrase = "Se piove apro un ombrello." };
            Document p3 = new PhraseDocument { Phrase = "Vedo una ragazza con gli occhiali." };
            Document p4 = new PhraseDocument { Phrase = "Ho distrutto una casa con il camino." };
            Document p5 = new PhraseDocument { Phrase = "Ho visitato un museo con una guida." };
            Document p6 = new PhraseDocument { Phrase = "Per fare un albero ci vuole un fiore, ma anche no." };
            GaloapDatabase.Database.AddToDocument(p1);
            GaloapDatabase.Database.AddToDocument(p2);
            GaloapDatabase.Database.AddToDocument(p3);
            GaloapDatabase.Database.AddToDocument(p4);
            GaloapDatabase.Database.AddToDocument(p5);
            GaloapDatabase.Database.AddToDocument(p6);


            // Writes every entity queued above in one call. Relations set through navigation
            // properties, such as Game and User on sessions, are resolved at this point.
            GaloapDatabase.Database.SaveChanges();
            Console.WriteLine("Fill completed");
        }


        /// <summary>
        /// Create an MD5 hash with a given input
        /// </summary>
        /// <param name="input">The string you want to try</param>
        /// <returns>The hash of the string given in input</returns>
        public static string md5(string input) 
        {
            MD5CryptoServiceProvider cryptoHandler = new MD5CryptoServiceProvider();
            //compute hash from the bytes of text
            byte[] hash = System.Text.Encoding.UTF8.GetBytes(input);
            // ComputeHash returns the 16-byte MD5 digest, which replaces the input bytes held in
            // the same variable.
            hash = cryptoHandler.ComputeHash(hash);
            
            //get hash result after compute it
            StringBuilder builder = new StringBuilder();
            foreach (var c in hash)
            {
                // "x2" formats each byte as exactly two hex digits with a leading zero, so 0x0A
                // becomes "0a" and the 16-byte digest becomes 32 characters.
                builder.Append(c.ToString("x2").ToLower());
            }
            return builder.ToString();
             }

    }
}
