/*
 * A parsed expression that evaluates to an object or to a boolean, date, number or text value,
 * singly or as arrays, and lists the variables and functions it uses.
 */
using System;
using System.Collections.Generic;

namespace Valderel.Core.Expressions.Engine
{
    public interface IExpression
    {
        object Evaluate();
        bool EvaluateBoolean();
        DateTime EvaluateDateTime();
        decimal EvaluateNumber();
        string EvaluateText();
        bool[] EvaluateBooleanArray();
        DateTime[] EvaluateDateTimeArray();
        decimal[] EvaluateNumberArray();
        string[] EvaluateTextArray();
        ICollection<string> Variables { get; }
        ICollection<string> Functions { get; }
        bool UseChildFunction { get; }
    }
}
