using System;
using System.Linq;
using System.Text.RegularExpressions;
using Caching;

namespace FileBadger.Evaluation
{
    //
    // Summary:
    //     Logic that evaluates an Identity Tool condition.
    internal class FilterCondition : ConditionBase
    {
        //
        // Summary:
        //     The left-hand operand.
        internal FilterOperand Left;
        //
        // Summary:
        //     The right-hand operand.
        internal FilterOperand Right;
        //
        // Summary:
        //     The Identity Tool token defining the operator.
        internal TokenKind Operator;
        //
        // Summary:
        //     If set to True, all string comparisons are case-insensitive.
        private bool ignoreCase = true;

        //
        // Summary:
        //     Constructs an Identity Tool condition.
        //
        // Parameters:
        //   left:
        //     Left hand operand.
        //
        //   op:
        //     Identity Tool operator.
        //
        //   right:
        //     The right hand operand.
        //
        //   ignoreCase:
        //     True to indicate case-insensitive matching.
        internal FilterCondition(FilterOperand left, TokenKind op, FilterOperand right, bool ignoreCase)
        {
            this.Left = left;
            this.Operator = op;
            this.Right = right;
            this.ignoreCase = ignoreCase;
        }

        //
        // Summary:
        //     Evaluates the condition against a record.
        //
        // Returns:
        //     The result of the evaluation.
        internal override FilterResult Execute(FilterRecord record)
        {
            FilterResult.ResultCode returnVal = FilterResult.ResultCode.NoMatch;
            try
            {
                returnVal = (Matches(record) ? FilterResult.ResultCode.Match : FilterResult.ResultCode.NoMatch);
            }
            catch (ParseException)
            {
                returnVal = FilterResult.ResultCode.Error;
            }

            return new FilterResult(returnVal);
        }

        //
        // Summary:
        //     Evaluates to True if the condition holds for the record.
        //
        // Returns:
        //     True if the condition holds; otherwise false.
        internal override Boolean Matches(FilterRecord record)
        {
            Boolean booleanValue = false;
            switch (this.Operator)
            {
                case TokenKind.Equal:
                    {
                        // Equal and not-equal use String.Compare with the case flag. Contains,
                        // StartsWith and EndsWith lowercase both sides when ignoring case.
                        booleanValue = String.Compare(this.Left.Evaluate(record), this.Right.Evaluate(record), this.ignoreCase) == 0;
                        break;
                    }
                case TokenKind.NotEqual:
                    {
                        booleanValue = String.Compare(this.Left.Evaluate(record), this.Right.Evaluate(record), this.ignoreCase) != 0;
                        break;
                    }
                case TokenKind.Contains:
                    {
                        booleanValue = this.ignoreCase ? this.Left.Evaluate(record).ToLower().Contains(this.Right.Evaluate(record).ToLower()) : this.Left.Evaluate(record).Contains(this.Right.Evaluate(record));
                        break;
                    }
                case TokenKind.StartsWith:
                    {
                        booleanValue = this.ignoreCase ? this.Left.Evaluate(record).ToLower().StartsWith(this.Right.Evaluate(record).ToLower()) : this.Left.Evaluate(record).StartsWith(this.Right.Evaluate(record));
                        break;
                    }
                case TokenKind.EndsWith:
                    {
                        booleanValue = this.ignoreCase ? this.Left.Evaluate(record).ToLower().EndsWith(this.Right.Evaluate(record).ToLower()) : this.Left.Evaluate(record).EndsWith(this.Right.Evaluate(record));
                        break;
                    }
                case TokenKind.Matches:
                    {
                        var regexMatch = this.Right as RegexOperand;
                        if (regexMatch != null)
                        {
                            // The case option was baked in when the pattern was compiled, so
                            // ignoreCase is not applied here.
                            booleanValue = regexMatch.Pattern.IsMatch(this.Left.Evaluate(record));
                        }
                        else
                        {
                            throw new EvaluationException(Localization.Strings.dan());
                        }

                        break;
                    }
            }

            return booleanValue;
        }

        //
        // Summary:
        //     Builds the text form of this condition.
        //
        // Parameters:
        //   text:
        //     The expression text so far.
        //
        // Returns:
        //     The text of the condition.
        internal override string Format(string text)
        {
            // The text so far goes before the left operand only; the right one starts empty.
            return this.Left.AppendExpression(text) +
                Localization.Strings.bhd() + FilterToken.KindToText(this.Operator) +
                Localization.Strings.bhd() + this.Right.AppendExpression(Localization.Strings.bee());
        }

        //
        // Summary:
        //     Passes the visitor to this condition and both of its operands.
        //
        // Parameters:
        //   visitor:
        //     The visitor.
        internal override void Accept(FilterVisitor visitor)
        {
            base.Accept(visitor);

            this.Left.Accept(visitor);
            this.Right.Accept(visitor);
        }
    }
}
