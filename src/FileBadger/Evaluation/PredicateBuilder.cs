using System;
using System.Text.RegularExpressions;
using Caching;

namespace FileBadger.Evaluation
{
    //
    // Summary:
    //     Logic used to evaluate the terms on either side of an Identity Tool
    //     condition.
    internal abstract class FilterOperand : ExpressionBase
    {
        //
        // Summary:
        //     Evaluates the operand against a record.
        //
        // Parameters:
        //   record:
        //     The record to evaluate.
        //
        // Returns:
        //     The value of the operand.
        internal abstract string Evaluate(FilterRecord record);
        //
        // Summary:
        //     Appends the text of this operand to an expression.
        //
        // Parameters:
        //   text:
        //     The expression text so far.
        //
        // Returns:
        //     The expression text with this operand appended.
        internal abstract string AppendExpression(string text);
    }

    //
    // Summary:
    //     Operand that returns the value of a record property.
    internal class PropertyOperand : FilterOperand
    {
        //
        // Summary:
        //     The property you want to view.
        private string propertyName = Localization.Strings.bsj();

        //
        // Summary:
        //     Builds a property operand.
        //
        // Parameters:
        //   name:
        //     A string representing the property you want to view.
        internal PropertyOperand(string name)
        {
            this.propertyName = name;
        }


        //
        // Summary:
        //     Returns the value of the requested property.
        //
        // Parameters:
        //   record:
        //     The record to evaluate.
        //
        // Returns:
        //     The value of the property.
        internal override string Evaluate(FilterRecord record)
        {
            return record.GetStringValue(this.propertyName);
        }

        //
        // Summary:
        //     The property you want to view.
        //
        // Returns:
        //     The property you want to view.
        public string GetPropertyName()
        {
            return this.propertyName;
        }

        //
        // Summary:
        //     Appends the property name to an expression.
        //
        // Parameters:
        //   text:
        //     The expression text so far.
        //
        // Returns:
        //     The expression text with the property name appended.
        internal override string AppendExpression(string text)
        {
            return text + Localization.Strings.bhd() + this.propertyName;
        }
    }

    //
    // Summary:
    //     Returns the value provided within the double-quotes of the Identity Tool string.
    internal class LiteralOperand : FilterOperand
    {
        //
        // Summary:
        //     The Identity Tool expression condition value.
        internal string LiteralValue = Localization.Strings.bee();

        //
        // Summary:
        //     Builds a literal operand.
        //
        // Parameters:
        //   value:
        //     The condition value within double-quotes.
        internal LiteralOperand(string value)
        {
            this.LiteralValue = value;
        }

        //
        // Summary:
        //     Returns the literal value.
        //
        // Parameters:
        //   record:
        //     The record to evaluate.
        //
        // Returns:
        //     The literal value.
        internal override string Evaluate(FilterRecord record)
        {
            return this.LiteralValue;
        }

        //
        // Summary:
        //     Appends the literal value, wrapped in quotes, to an expression.
        //
        // Parameters:
        //   text:
        //     The expression text so far.
        //
        // Returns:
        //     The expression text with the value appended.
        internal override string AppendExpression(string text)
        {
            return text + Localization.Strings.dam() + this.LiteralValue + Localization.Strings.biz();
        }
    }

    //
    // Summary:
    //     Holds a regular expression given on the right side of a match condition.
    internal class RegexOperand : FilterOperand
    {
        //
        // Summary:
        //     The compiled regular expression.
        internal Regex Pattern;

        /// <summary>
        /// Kept alongside the compiled Regex so the condition can be written back out as text.
        /// </summary>
        internal string PatternText = String.Empty;

        //
        // Summary:
        //     Builds a regular expression operand.
        //
        // Parameters:
        //   text:
        //     The pattern text.
        //
        //   rx:
        //     The compiled pattern.
        internal RegexOperand(string text, Regex rx)
        {
            this.PatternText = text;
            this.Pattern = rx;
        }

        //
        // Summary:
        //     A regular expression operand has no value of its own.
        //
        // Parameters:
        //   record:
        //     The record to evaluate.
        internal override string Evaluate(FilterRecord record)
        {
            throw new NotSupportedException();
        }

        //
        // Summary:
        //     Appends the pattern text, wrapped in quotes, to an expression.
        //
        // Parameters:
        //   text:
        //     The expression text so far.
        //
        // Returns:
        //     The expression text with the pattern appended.
        internal override string AppendExpression(string text)
        {
            return text + Localization.Strings.dam() + this.PatternText + Localization.Strings.biz();
        }
    }
}
