/*
 * Seeds the database with sample users, games, sessions, rankings, image documents, questions and
 * answers, then runs an interactive console round of the image-tagging game. Fill builds every
 * entity in memory and registers it with the shared GaloapDatabase context through the AddTo
 * methods. One SaveChanges call then writes them all. Main runs Fill first, then looks up the
 * seeded user and game. It takes that user's latest session through the question, validation,
 * answer and scoring steps. The md5 helper produces the stored password values.
 */
using System;
using System.Linq;
using System.Text;
using System.Security.Cryptography;

namespace Galoap.UnitTest.Storage
{
    public class DatabaseFill
    {
        static void Main(string[] args)
        {
            // Ciclo di fruizione a cui giocatore "einstein" sta giocando
            Fill();
            // Finds the user created as user1 in Fill, by its nickname.
            User em = User.GetUserByNickname("einstein");
            // First throws InvalidOperationException when no game has this title, and because this
            // runs outside the try block below, Main stops.
            Game gm = Game.GetAllGames().Where(j => j.Title.Equals("TagImage")).First();
            // Fill seeds only one session that pairs this user with this game, session4.
            GameSession lastplay = GameSession.GetLastGameSession(em, gm);

            Console.WriteLine("----x----x----x---- starting user "+em.NickName+" ----x----x----x----");
            int cc=0;
            do
            {
                try
                {
                    // Each round waits for a key press before it fetches a question.
                    Console.ReadKey();

                    // Any InvalidOperationException thrown from here through the scoring step is
                    // caught below, its message is printed and the next round begins.
                    ImageTagQuestion q = lastplay.GetQuestion<ImageTagQuestion, ImageDocument>(1);

                    Console.WriteLine("\n" + q.ToJSON());

                    // Opens the question's first document in a browser process, passing the
                    // document's string form as the argument.
                    System.Diagnostics.Process.Start("IExplore.exe", q.Document.First().ToString());

                    bool checkAnswer = false;
                    String input;

                    // Repeats the prompt until Validate accepts the input, so only an accepted tag
                    // reaches CreateAnswer.
                    do
                    {
                        Console.Write("\nInsert tag:");
                        input = Console.ReadLine();
                        checkAnswer = q.Validate(input);
                        Console.WriteLine("Validating.... " + checkAnswer);
                    }
                    while (!checkAnswer);

                    // CreateAnswer ties the accepted input to the question and to lastplay, the
                    // session whose Score is printed below.
                    StringAnswer answer = Answer.CreateAnswer<StringAnswer>(q, lastplay, input);

                    // The answer is written to the database before Scoring runs on it.
                    GaloapDatabase.Database.SaveChanges();

                    float value = lastplay.Scoring(answer);

                    // A positive value prints the points gained and any other value prints the
                    // no-points message; the session total is printed in both cases.
                    if (value > 0)
                        Console.WriteLine("Bravo! hai fatto: " + value);
                    else
                        Console.WriteLine("Ci spiace ma non hai ottenuto punti :-(");

                        Console.WriteLine("Adesso hai " + lastplay.Score + " punti.");
                }
                catch (InvalidOperationException exc)
                {
                    Console.WriteLine(exc.Message);
                }
                
            }
            while (cc<2);

            Console.ReadKey();
        }


        /// <summary>
        /// Builds the whole seed graph in memory; objects are only linked and registered until the
        /// final SaveChanges.
        /// </summary>
        public static void Fill()
        {                                    

            User user1 = new User
            {
                Name = "Albert",
                LastName = "Einstein",
                NickName = "einstein",
                Email = "enstein@eth.ch",
                Password = md5("pass")
            };
            // AddToUser, like the other AddTo calls, registers the object with the shared context;
            // nothing is written yet.
            GaloapDatabase.Database.AddToUser(user1);

            User user2 = new User
            {
                Name = "Pippo",
                LastName = "Pippolino",
                NickName = "Pippo",
                Email = "pippo@mail.com",
                Password = md5("xxx")
            };
            GaloapDatabase.Database.AddToUser(user2);

            User user3 = new User
            {
                Name = "Richard",
                LastName = "Stallman",
                NickName = "stallman",
                Email = "stallaman@mit.com",
                Password = md5("abcdefgh")
            };
            GaloapDatabase.Database.AddToUser(user3);

            User user4 = new User
            {
                Name = "Laura",
                LastName = "Bianchi",
                NickName = "laura",
                Email = "laura@mail.example",
                Password = md5("123456789")
            };
            GaloapDatabase.Database.AddToUser(user4);

            User user5 = new User
            {
                Name = "Giovanni",
                LastName = "Rossi",
                NickName = "gianni",
                Email = "giovanni.rossi@mail.example",
                Password = md5("123456")
            };
            GaloapDatabase.Database.AddToUser(user5);

            User user6 = new User
            {
                Name = "Drogato",
                LastName = "Spaccio",
                NickName = "spaccio",
                Email = "spaccio.drog@mail.example",
                Password = md5("coca")
            };
            GaloapDatabase.Database.AddToUser(user6);

            Game game1 = new Game 
            { 
                Title = "Tontolone",
                Description = "Gioco di abilità e di concentrazione" 
            };
            GaloapDatabase.Database.AddToGame(game1);
            Game game2 = new Game 
            { 
                Title = "FarmVille", 
                Description = "Costruisci la tua fattoria.. alleva i tuo animali.." 
            };
            GaloapDatabase.Database.AddToGame(game2);
            Game game3 = new Game 
            { 
                Title = "Tetris",
                Description = "Fai cascare i mattoncini in modo da eliminare la riga" 
            };
            GaloapDatabase.Database.AddToGame(game3);
            Game game4 = new Game
            {
                Title = "ColorTag",
                Description = ""
            };
            GaloapDatabase.Database.AddToGame(game4);
            Game game5 = new Game
            {
                Title = "TagImage",
                Description = ""
            };
            GaloapDatabase.Database.AddToGame(game5);

            GameSession session1 = new ImageTagGameSession()
            {
                Game = game4,
                User = user1,
                Score = 1000,
                Level = 1,
                Terminated = false,
                Date = new DateTime(2010, 1, 1)
            };
            GaloapDatabase.Database.AddToGameSession(session1);

            GameSession session2 = new ImageTagGameSession()
            {
                Game = game5,
                User = user5,
                Score = 0,
                Level = 1,
                Terminated = false,
                Date = new DateTime(2010, 1, 1)
            };
            GaloapDatabase.Database.AddToGameSession(session2);

            GameSession session3 = new ImageTagGameSession()
            {
                Game = game5,
                User = user6,
                Score = 0,
                Level = 1,
                Terminated = false,
                Date = new DateTime(2010, 1, 1)
            };
            GaloapDatabase.Database.AddToGameSession(session3);

            // This is the session that pairs user1 with game5, the one Main looks up later, while
            // session1 pairs user1 with game4.
            GameSession session4 = new ImageTagGameSession()
            {
                Game = game5,
                User = user1,
                Score = 0,
                Level = 1,
                Terminated = false,
                Date = new DateTime(2000, 10, 10)
            };
            GaloapDatabase.Database.AddToGameSession(session4);

            GameSession session5 = new ImageTagGameSession()
            {
                Game = game5,
                User = user3,
                Score = 0,
                Level = 1,
                Terminated = false,
                Date = new DateTime(2000, 10, 10)
            };
            GaloapDatabase.Database.AddToGameSession(session5);
                        

            // Each UserGame pairs a user with a game and a ranking value; user4 appears twice,
            // once with game3 and once with game1.
            UserGame usergame1 = new UserGame
            {
                User = user1,
                Game = game1,
                ranking = 0.9
            };
            GaloapDatabase.Database.AddToUserGame(usergame1);
                       

            UserGame usergame2 = new UserGame
            {
                User = user2,
                Game = game2,
                ranking = 0.23
            };
            GaloapDatabase.Database.AddToUserGame(usergame2);            

            UserGame usergame3 = new UserGame
            {
                User = user3,
                Game = game1,
                ranking = 0.5
            };
            GaloapDatabase.Database.AddToUserGame(usergame3);            

            UserGame usergame4 = new UserGame
            {
                User = user4,
                Game = game3,
                ranking = 0.67
            };
            GaloapDatabase.Database.AddToUserGame(usergame4);            

            UserGame usergame5 = new UserGame
            {
                User = user4,
                Game = game1,
                ranking = 0.86
            };
            GaloapDatabase.Database.AddToUserGame(usergame5);

            UserGame usergame6 = new UserGame
            {
                User = user5,
                Game = game5,
                ranking = 0.86
            };
            GaloapDatabase.Database.AddToUserGame(usergame6);

            // Add Document to database
            Document document1 = new ImageDocument { URL = "http://www.photos.example/images/pettirosso_01.jpg" };
            // Seven ImageDocument rows are created, each holding only a URL.
            GaloapDatabase.Database.AddToDocument(document1);

            Document document2 = new ImageDocument { URL = "http://www.sitissimo.com/wp-content/uploads/2009/04/girasole.jpg" };
            GaloapDatabase.Database.AddToDocument(document2);

            Document document3 = new ImageDocument { URL = "http://www.informaticapratica.com/wp-content/uploads/2009/10/Raccolta-sfondi-2009.jpg" };
            GaloapDatabase.Database.AddToDocument(document3);

            Document document4 = new ImageDocument { URL = "http://www.ovviamentegratis.it/svago_gratis/sfondi/sfondi_pc_gratis/" +
                                                           "sfondi_auto/sfondi_auto_gratis_grandi/original-files/sfondi_auto0270.jpg" };
            GaloapDatabase.Database.AddToDocument(document4);

            Document document5 = new ImageDocument { URL = "http://www.tr3ndy.com/wp-content/uploads/2009/03/sfondo_desktop_alta_risoluzione1.jpg" };
            GaloapDatabase.Database.AddToDocument(document5);

            Document document6 = new ImageDocument { URL = "http://4.bp.blogspot.com/_N102nRDEQSc/SmOQwch5BEI/AAAAAAAADiI/pA-4fi-uEpM/s400/sfondo8.jpg" };
            GaloapDatabase.Database.AddToDocument(document6);

            Document document7 = new ImageDocument { URL = "http://digilander.libero.it/rd_soft/Gestione_Sfondi_by_RD-Soft/Sfondo_NASA_800x600.jpg" };
            GaloapDatabase.Database.AddToDocument(document7);

            // Add Question to database
            Question question1 = new ImageTagQuestion 
            { 
                Game = game5,
                Level = 1     
            };
            // question1 and question2 both reference document1, so one document serves two
            // questions of different types.
            question1.Document.Add(document1);
            GaloapDatabase.Database.AddToQuestion(question1);

            // question2 is a ColorTagQuestion for game4, while question1 is an ImageTagQuestion
            // for game5.
            Question question2 = new ColorTagQuestion
            {
                Game = game4,
                Level = 1
            };
            question2.Document.Add(document1);
            GaloapDatabase.Database.AddToQuestion(question2);

            Question question3 = new ColorTagQuestion
            {
                Game = game4,
                Level = 1
            };
            // question3 is never passed to AddToQuestion; it is linked only through answer1's
            // Question reference.
            question3.Document.Add(document2);


            // Add Answer to database
            Answer answer1 = new StringAnswer( ) { 
                Question = question3,
                Counter = 6,
                Data = "#ffff00",
                Truth = false
            };
            // answer1's Data is one of the codes in the MyColors table, which fits question3's
            // color-tag type.
            GaloapDatabase.Database.AddToAnswer(answer1);
            Answer answer2 = new StringAnswer()
            {
                Question = question1,
                Counter = 15,
                Data = "pettirosso",
                Truth = false
            };
            // answer2 and answer3 both attach to question1 with different Counter values, and both
            // are registered only after both are built.
            Answer answer3 = new StringAnswer()
            {
                Question = question1,
                Counter = 10,
                Data = "uccellino",
                Truth = false
            };
            GaloapDatabase.Database.AddToAnswer(answer2);
            GaloapDatabase.Database.AddToAnswer(answer3);
          
            // One SaveChanges call writes every registered object together.
            GaloapDatabase.Database.SaveChanges();

            Console.WriteLine("Fill completed");

        }

        /// <summary>
        /// Returns the MD5 digest of the UTF-8 bytes of input as lowercase hexadecimal, two
        /// characters per byte, so the result is always 32 characters long.
        /// </summary>
        public static string md5(string input)
        {
            MD5CryptoServiceProvider md5Hasher = new MD5CryptoServiceProvider();

            byte[] hashedBytes;
            UTF8Encoding encoder = new UTF8Encoding();

            hashedBytes = md5Hasher.ComputeHash(encoder.GetBytes(input));

            StringBuilder sb = new StringBuilder();
            foreach (byte hashedByte in hashedBytes)
                sb.Append(hashedByte.ToString("x2").ToLower());

            return sb.ToString();
        }
    }
}
