/*
 * Holds the numeric expression trees that filter conditions are built from. Constant and Variable
 * are the leaves: Variable reads a number from the record by name. Arithmetic and UnaryOperation
 * combine their children's values. Comparison sits at the top and joins two expressions with one
 * relational operator. Evaluation starts at Comparison.Matches and recurses down both sides
 * against the same FilterRecord. Format walks the same shape to rebuild display text, and Accept
 * walks it for a visitor.
 */
using System;

namespace Caching
{
    using Localization;

    internal abstract class Expression : ExpressionBase
    {
        /// <summary>
        /// Returns this node's value for one record; interior nodes get it by evaluating their
        /// children on that same record.
        /// </summary>
        internal abstract double Evaluate(FilterRecord record);

        /// <summary>
        /// Returns display text with the caller's prefix placed before this node's own text.
        /// </summary>
        internal abstract string Format(string prefix);
    }
}

namespace FileBadger.Evaluation
{
    using Caching;
    using Localization;

    /// <summary>
    /// Top node of a parsed condition, with exactly one relational operator between two arithmetic
    /// expressions.
    /// </summary>
    internal class Comparison : ConditionBase
    {
        internal Expression left;
        internal Expression right;
        /// <summary>
        /// Matches handles Equal, NotEqual, LessThan and GreaterThan; any other kind gives false.
        /// </summary>
        internal NumericTokenKind op;

        /// <summary>
        /// Only ParseException becomes an Error result. Any other exception from Matches propagates.
        /// </summary>
        internal override FilterResult Execute(FilterRecord record)
        {
            FilterResult.ResultCode result = FilterResult.ResultCode.NoMatch;

            try
            {
                result = Matches(record) ? FilterResult.ResultCode.Match : FilterResult.ResultCode.NoMatch;
            }
            catch (ParseException)
            {
                result = FilterResult.ResultCode.Error;
            }

            return new FilterResult(result);
        }

        internal override bool Matches(FilterRecord record)
        {
            bool result = false;

            // Each case evaluates both sides itself. If a side is NaN (for example 0/0), every
            // case is false except NotEqual, which is true.
            switch (op)
            {
                case NumericTokenKind.Equal:
                    result = this.left.Evaluate(record) == this.right.Evaluate(record);
                    break;
                case NumericTokenKind.NotEqual:
                    result = this.left.Evaluate(record) != this.right.Evaluate(record);
                    break;
                case NumericTokenKind.LessThan:
                    result = this.left.Evaluate(record) < this.right.Evaluate(record);
                    break;
                case NumericTokenKind.GreaterThan:
                    result = this.left.Evaluate(record) > this.right.Evaluate(record);
                    break;
            }
            return result;
        }


        internal Comparison(Expression leftExpr, NumericTokenKind typ, Expression rightExpr)
        {
            this.left = leftExpr;
            this.op = typ;
            this.right = rightExpr;
        }

        internal override string Format(string prefix)
        {
            // The left side gets the caller's prefix and the right side Strings.bee(). The
            // operator text comes from Token.KindName, which is the same text Tokenize matches.
            return this.left.Format(prefix) + Strings.bhd() + Token.KindName(op) + Strings.bhd() + this.right.Format(Strings.bee());
        }

		internal override void Accept(FilterVisitor visitor)
		{
			// Preorder walk: the visitor sees this node first, then the whole left subtree, then
			// the right one.
			base.Accept(visitor);
			this.left.Accept(visitor);
			this.right.Accept(visitor);
		}
	}

    internal class Variable : Expression
    {
        /// <summary>
        /// This initial value is replaced by every constructor call.
        /// </summary>
        private string variableName = Strings.bsj();

        internal Variable(string name)
        {
            this.variableName = name;
        }

        /// <summary>
        /// The name includes the leading '$' kept by Tokenize, and GetNumericValue receives it as is.
        /// </summary>
        internal override double Evaluate(FilterRecord record)
        {
            return record.GetNumericValue(this.variableName);
        }

        internal string GetVariableName()
        {
            return this.variableName;
        }

        internal override string Format(string prefix)
        {
            return prefix + Strings.bhd() + this.variableName;
        }
    }

    internal class Constant : Expression
    {
        private double value;

        internal Constant(double value)
        {
            this.value = value;
        }

        internal override double Evaluate(FilterRecord record)
        {
            return this.value;
        }

        internal override string Format(string prefix)
        {
            // The invariant culture keeps the decimal separator the same one that ParseOperand's
            // invariant double.Parse accepts.
            return prefix + Strings.bhd() + this.value.ToString(System.Globalization.CultureInfo.InvariantCulture);
        }

    }

    internal class Arithmetic : Expression
    {
        private Expression left;
        private Expression right;
        private NumericTokenKind op;

        internal Arithmetic(Expression leftExpr, NumericTokenKind typ, Expression rightExpr)
        {
            this.left = leftExpr;
            this.op = typ;
            this.right = rightExpr;
        }

        internal override double Evaluate(FilterRecord record)
        {
            // Stays 0 for any operator other than the four handled below.
            double result = 0;

            switch (op)
            {
                case NumericTokenKind.Plus:
                    result = this.left.Evaluate(record) + this.right.Evaluate(record);
                    break;
                case NumericTokenKind.Minus:
                    result = this.left.Evaluate(record) - this.right.Evaluate(record);
                    break;
                case NumericTokenKind.Multiply:
                    result = this.left.Evaluate(record) * this.right.Evaluate(record);
                    break;
                case NumericTokenKind.Divide:
                    // Double division does not throw: x/0 gives positive or negative Infinity, and
                    // 0/0 gives NaN.
                    result = this.left.Evaluate(record) / this.right.Evaluate(record);
                    break;
            }

            return result;
        }

        internal override string Format(string prefix)
        {
            // Each Arithmetic node wraps itself in Strings.daf() and Strings.dag(), so nested
            // nodes show the grouping the parser chose.
            return prefix + Strings.daf() + this.left.Format(Strings.bee()) + Strings.bhd() + Token.KindName(op) + Strings.bhd() + this.right.Format(Strings.bee()) + Strings.dag();
        }

        internal override void Accept(FilterVisitor visitor)
        {
            // Same preorder walk as Comparison.Accept: this node, then left, then right.
            base.Accept(visitor);
            this.left.Accept(visitor);
            this.right.Accept(visitor);
        }
    }

    internal class UnaryOperation : Expression
    {
        private Expression operand;
        private NumericTokenKind op;

    internal UnaryOperation(Expression inner, NumericTokenKind typ)
        {
            // Rejecting other kinds at construction lets Evaluate treat anything that is not Minus
            // as Plus.
            if (typ != NumericTokenKind.Minus && typ != NumericTokenKind.Plus)
            {
                throw new EvaluationException(Strings.dah());
            }

            this.operand = inner;
            this.op = typ;
        }

        internal override double Evaluate(FilterRecord record)
        {
            double d = this.operand.Evaluate(record);
            // For Plus the operand's value passes through unchanged.
            if (this.op == NumericTokenKind.Minus)
            {
                d = -d;
            }
            return d;
        }

        internal override string Format(string prefix)
        {
            return prefix + Strings.bhd() + Token.KindName(op) + Strings.bhd() + operand.Format(Strings.bee());
        }
    }
}
