using System;

namespace Galoap
{
    /// <summary>
    /// The visible text of a question, between an optional prefix and suffix.
    /// </summary>
    [Serializable]
    public abstract class QuestionText
    {
        #region Properties

        public String Prefix { get; set; }

        public String Suffix { get; set; }

        #endregion

        #region Methods

        public abstract String GetQuestionText();

        #endregion
    }

    /// <summary>
    /// A question text fixed when it is made.
    /// </summary>
    [Serializable]
    public class ArbitrarianQuestionText : QuestionText
    {
        #region Attribute

        private String _text;

        #endregion

        #region Methods

        public ArbitrarianQuestionText(String text)
        {
            _text = text;
        }

        public override String GetQuestionText()
        {
            return Prefix + _text + Suffix;
        }

        #endregion
    }
}
