using System;
using HiSystems.Interpreter;
using Boolean = HiSystems.Interpreter.Boolean;
using DateTime = System.DateTime;

namespace Valderel.Core.Expressions.Functions
{
    /// <summary>
    /// Formula function that returns false for Saturdays, Sundays, a fixed list of day/month
    /// holidays and three dates counted from the computed Easter Sunday, and true otherwise.
    /// </summary>
    internal class IsWorkingDayFunction : Function
    {
        private string _name;

        public override string Name { get { return _name; } }

        #region Constructor

        public IsWorkingDayFunction(string name)
        {
            _name = name;
        }

        #endregion

        #region Function Implementation

        public override Literal Execute(IConstruct[] arguments)
        {
            EnsureArgumentCountIsBetween(arguments, 1, 1);

            // Exactly one date argument; only the date's day, month, year and day of week are
            // compared against the fixed holidays.
            var date = (System.DateTime)GetTransformedArgument<HiSystems.Interpreter.DateTime>(arguments, 0);

            if (date.DayOfWeek == DayOfWeek.Saturday ||
                date.DayOfWeek == DayOfWeek.Sunday ||
                (date.Day == 1 && date.Month == 1) || //CAP IANVARIE
                (date.Day == 1 && date.Month == 5) || //CAP MAI
                (date.Day == 8 && date.Month == 5) || //TRIUMF
                (date.Day == 14 && date.Month == 7) || //FRANTA
                (date.Day == 15 && date.Month == 8) || //CAP AUGUST
                (date.Day == 1 && date.Month == 11) || //Signurile Sfintilor
                (date.Day == 11 && date.Month == 11) || //ARMISTITIU
                (date.Day == 25 && date.Month == 12) //CRACIUN
                )
            {
                return new Boolean(false);
            }
            else
            {
                //CALCULEZ PASTELE PENTRU CAZUL VORBIT
                //determine the Golden number
                int n = date.Year % 19;

                //determine the century 
                int c = (int)(date.Year / 100);

                //determine the epact
                int h = (int)(c - (int)(c / 4) - (int)((8 * c + 13) / 25) + 19 * n + 15) % 30;

                //adjust for the 19th year cycle so we don't have 
                //an epact of 30, which is out of range
                int i = (int)(h - (int)(h / 28) * (1 - (int)(h / 28) * (int)(29 / (h + 1)) * (int)((21 - n) / 11)));

                //find the next Sunday 
                int j = (int)((date.Year + (int)(date.Year / 4) + i + 2 - c + (int)(c / 4)) % 7);

                // p can be from -6 to 27
                int p = i - j;

                // find the Easter month
                // 3 = March, 4 = April
                int e = (int)(3 + (int)((p + 40) / 44));

                // find the Easter day         
                int d = (int)(p + 28 - 31 * ((int)(e / 4)));

                // The algorithm yields Easter Sunday in month e (3 or 4) and day d; AddDays(1)
                // makes paste the following Monday, and the other two dates are counted from that
                // Monday.
                DateTime paste = new System.DateTime(date.Year, e, d).AddDays(1);
                DateTime rusaliiStart = paste.AddDays(38);
                DateTime rusaliiEnd = paste.AddDays(49);

                // Only the date part of the argument is compared, so any time of day still
                // matches these three dates.
                if (date.Date == paste ||
                    date.Date == rusaliiStart ||
                    date.Date == rusaliiEnd)
                {
                    return new Boolean(false);
                }
                else
                {
                    return new Boolean(true);
                }
            }
        }

        #endregion
    }
}
