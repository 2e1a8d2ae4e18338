namespace Caching
{
    /// <summary>
    /// Operators and operands of the text form of an expression.
    /// </summary>
    internal enum TokenKind { Equal, NotEqual, Variable, Value, Contains, StartsWith, EndsWith, Matches }

    /// <summary>
    /// Tokens of the numeric form of an expression.
    /// </summary>
    internal enum NumericTokenKind { Plus, Minus, Multiply, Divide, OpenParen, CloseParen, Equal, NotEqual, LessThan, GreaterThan, Number, Attribute }

    /// <summary>
    /// A node of a parsed expression; a visitor sees every node once.
    /// </summary>
    internal abstract class ExpressionBase
    {
        internal virtual void Accept(FilterVisitor visitor)
        {
            visitor.Validate(this);
        }
    }

    internal abstract class FilterVisitor
    {
        internal abstract void Validate(ExpressionBase expression);
    }

    /// <summary>
    /// The values of the variables an expression is tested against.
    /// </summary>
    internal abstract class FilterRecord
    {
        internal abstract double GetNumericValue(string name);

        internal abstract string GetStringValue(string name);
    }

    internal class FilterResult
    {
        /// <summary>
        /// A condition that does not hold on a folder fails it, so Fail is NoMatch.
        /// </summary>
        internal enum ResultCode { Match, NoMatch, Error, Fail = NoMatch }

        internal readonly ResultCode Code;

        internal FilterResult(ResultCode code)
        {
            Code = code;
        }
    }

    /// <summary>
    /// The root of a parsed expression: one comparison, text or numeric.
    /// </summary>
    internal abstract class ConditionBase : ExpressionBase
    {
        internal abstract FilterResult Execute(FilterRecord record);

        internal abstract bool Matches(FilterRecord record);

        internal abstract string Format(string prefix);

        internal FilterResult Evaluate(FilterRecord record)
        {
            return Execute(record);
        }
    }
}
