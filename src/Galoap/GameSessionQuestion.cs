using System.Linq;

namespace Galoap
{
    public abstract partial class GameSession
    {
        /// <summary>
        /// Returns a question of type T at the given level of the session's game that the session
        /// has not asked yet; when none is left, a new question for an unused document of type K.
        /// </summary>
        public virtual T GetQuestion<T, K>(int level) where T : Question, new() where K : Document
        {
            GameReference.Load();
            Game.Question.Load();
            return Game.Question.OfType<T>()
                .Where(q => q.Level == level)
                .Except(this.GetQuestions().OfType<T>())
                .FirstOrDefault() ?? GetQuestion<T, K>(level, true);
        }
    }
}
