/*
 * Describes one question by its TypeQuestion, internal Nom, displayed Libelle and an optional
 * MaxLength. GetReponseType tells callers which CLR type an answer should have. Answers themselves
 * are stored as text in ReponseQuestionICA.ValeurReponse.
 */
using System;
using Demat.Business.BusinessObject.Interface;

namespace Demat.Business.BusinessObject.Implementation
{
    public class Question : IQuestion
    {
        public TypeQuestion Type
        {
            get;
            set;
        }

        public string Nom
        {
            get;
            set;
        }

        public string Libelle
        {
            get;
            set;
        }

        /// <summary>
        /// Null means no length limit is set; nothing in this class enforces the limit.
        /// </summary>
        public Nullable<int> MaxLength
        {
            get;
            set;
        }

        /// <summary>
        /// Maps the question type to the answer's CLR type. Booleen gives bool, Date gives DateTime
        /// and Entier gives int. Texte, Commentaire and Photo all give string, so a photo answer is
        /// also handled as a string. Any other value, including an int cast outside the enum, falls
        /// to default and returns null, so callers must handle a null type.
        /// </summary>
        public Type GetReponseType()
        {
            switch (Type)
            {
                case TypeQuestion.Booleen:
                    {
                        return typeof(Boolean);
                    }
                case TypeQuestion.Date:
                    {
                        return typeof(DateTime);
                    }
                case TypeQuestion.Entier:
                    {
                        return typeof(int);
                    }
                case TypeQuestion.Texte:
                case TypeQuestion.Commentaire:
                case TypeQuestion.Photo:
                    {
                        return typeof(String);
                    }
               default:
                    { 
                        return null; 
                    }
            }
        }
    }
}
