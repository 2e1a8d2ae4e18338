using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using FileBadger.Evaluation;
using FileBadger;

namespace Caching
{
    //
    // Summary:
    //     Static helper class to convert an Identity Tool expression into an
    //     evaluatable condition.
    internal static class FilterParser
    {
        //
        // Summary:
        //     Quote character that encloses a value within an expression.
        internal const char QuoteChar = '"';

        //
        // Summary:
        //     Takes an Identity Tool expression and generates an evaluatable condition.
        //
        // Parameters:
        //   expression:
        //     The Identity Tool expression.
        //
        //   ignoreCase:
        //     A Boolean representing whether comparisons ignore case.
        //
        // Returns:
        //     An evaluatable condition.
        internal static FilterCondition ParseFilter(string expression, bool ignoreCase)
        {
            // Null, empty or whitespace input returns null instead of a condition.
            FilterCondition condition = null;

            if (!string.IsNullOrWhiteSpace(expression))
            {
                List<FilterToken> list = new List<FilterToken>();

                Tokenize(expression, list);
                condition = BuildCondition(list, ignoreCase);

                // BuildCondition clears the list on success, so any token left over means an
                // error.
                if (list.Count > 0)
                {
                    ThrowError(Localization.Strings.bpl(), list);
                }
            }

            return condition;
        }

        //
        // Summary:
        //     Evaluates a list of Identity Tool tokens to generate an evaluatable condition.
        //     If at any time this method fails, it throws an exception.
        //
        // Parameters:
        //   tokens:
        //     The list of tokens.
        //
        //   ignoreCase:
        //     A Boolean representing whether comparisons ignore case.
        //
        // Returns:
        //     An evaluatable condition.
        private static FilterCondition BuildCondition(List<FilterToken> tokens, bool ignoreCase)
        {
            FilterCondition condition = null;

            if (tokens.Count > 0)
            {
                // Test Identity Tool expression syntax.
                int operatorCount = 0;   //The number of predicate operators.
                FilterToken operatorToken = null; // The predicate operator token.
                int tokenIndex = 0; // The zero-based index of the predicate operator.

                // Scans every token, so a second operator is caught even after the first is found.
                for (int i = 0; i < tokens.Count; i++)
                {
                    FilterToken token = tokens[i];
                    if (token.Kind == TokenKind.Equal ||
                        token.Kind == TokenKind.NotEqual ||
                        token.Kind == TokenKind.Contains ||
                        token.Kind == TokenKind.StartsWith ||
                        token.Kind == TokenKind.EndsWith ||
                        token.Kind == TokenKind.Matches)
                    {
                        operatorCount++;
                        operatorToken = token;
                        tokenIndex = i;
                    }
                }

                if (operatorCount == 0)
                    ThrowError(Localization.Strings.bpo(), tokens);

                if (operatorCount > 1)
                    ThrowError(Localization.Strings.bpp(), tokens);

                // Identity Tool expression is starting to look better...
                List<FilterToken> value1List = tokens.GetRange(0, tokenIndex); // Token data before the expression operator.
                List<FilterToken> value2List = tokens.GetRange(tokenIndex + 1, tokens.Count - tokenIndex - 1); // Token data after the expression operator.

                FilterOperand leftOperand = BuildOperand(value1List);
                FilterOperand rightOperand = BuildOperand(value2List);

                if (leftOperand == null)
                    ThrowError(Localization.Strings.bpr() + operatorToken.ToString(), tokens);

                if (rightOperand == null)
                    ThrowError(Localization.Strings.bps() + operatorToken.ToString(), tokens);

                // Matches needs a quoted right side. It is compiled here, with the case option, so
                // a bad pattern fails at parse time, not during evaluation.
                if (operatorToken.Kind == TokenKind.Matches)
                {
                    LiteralOperand regExRightSide;
                    if ((regExRightSide = (rightOperand as LiteralOperand)) != null)
                    {
                        Regex rx = null;
                        try
                        {
                            rx = new Regex(regExRightSide.LiteralValue, ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
                        }
                        catch (Exception)
                        {
                            ThrowError(Localization.Strings.csg() + regExRightSide.LiteralValue, tokens);
                        }
                        rightOperand = new RegexOperand(regExRightSide.LiteralValue, rx);
                    }
                    else
                    {
                        ThrowError(Localization.Strings.csh() + operatorToken.ToString(), tokens);
                    }
                }

                condition = new FilterCondition(leftOperand, operatorToken.Kind, rightOperand, ignoreCase);

                tokens.Clear();
            }

            return condition;
        }

        //
        // Summary:
        //     Evaluates a group of Identity Tool tokens to generate an operand.
        //
        // Parameters:
        //   tokens:
        //     The list of tokens.
        //
        // Returns:
        //     An evaluatable operand.
        private static FilterOperand BuildOperand(List<FilterToken> tokens)
        {
            FilterOperand operand = null;

            if (tokens.Count == 1)
            {
                if (tokens[0].Kind == TokenKind.Variable)
                {
                    operand = new PropertyOperand(tokens[0].Argument);
                }
                else if (tokens[0].Kind == TokenKind.Value)
                {
                    operand = new LiteralOperand(tokens[0].Argument);
                }
                else
                {
                    ThrowError(string.Format(Localization.Strings.bpy(), tokens[0]), tokens);
                }

            }
            else if (tokens.Count > 1)
                ThrowError(Localization.Strings.csi(), tokens);

            // Cleared so the token dump in error messages, and the caller's check, see no
            // leftovers.
            tokens.Clear();

            return operand;
        }

        //
        // Summary:
        //     Generates the Identity Tool expression back from a list of tokens.
        //
        // Parameters:
        //   tokens:
        //     A list of identity tool tokens.
        //
        // Returns:
        //     The Identity Tool expression.
        internal static string JoinTokens(List<FilterToken> tokens)
        {
            string text = Localization.Strings.bee();

            foreach (FilterToken token in tokens)
            {
                // Separator goes only between tokens, not before the first.
                if (text != Localization.Strings.bee())
                    text += Localization.Strings.bpz();
                text += token.ToString();
            }

            return text;
        }

        //
        // Summary:
        //     Throws an Identity Tool exception.
        //
        // Parameters:
        //   message:
        //     The error message.
        //
        //   tokens:
        //     Any remaining tokens.
        private static void ThrowError(string message, List<FilterToken> tokens)
        {
            // Always throws, so code after a call only runs when the check passed.
            string text = string.Format(Localization.Strings.bqa(), message);
            if (tokens != null && tokens.Count > 0)
            {
                text += string.Format(Localization.Strings.bqb(), JoinTokens(tokens));
            }

            throw new EvaluationException(text);
        }

        //
        // Summary:
        //     Determines whether the specified character may be part of a variable name.
        //
        // Parameters:
        //   ch:
        //     The character to test.
        //
        // Returns:
        //     True if the specified character is a letter, digit or one of the allowed
        //     extra characters; otherwise, false.
        private static bool IsNameChar(char ch)
        {
            return char.IsLetterOrDigit(ch) || Localization.Strings.boh().Contains(ch);
        }

        //
        // Summary:
        //     Analyzes an Identity Tool expression and parses the expression into a list of
        //     logical tokens.
        //
        // Parameters:
        //   text:
        //     The Identity Tool expression.
        //
        //   tokens:
        //     The list of tokens.
        private static void Tokenize(string text, List<FilterToken> tokens)
        {
            // Consumes one token from the front, then recurses on the rest. Any text that starts
            // no token throws.
            if (string.IsNullOrWhiteSpace(text)) return;

            string expression = text.Trim();
            if (expression[0] == '$')
            {
                if (expression.Length < 2)
                    ThrowError(Localization.Strings.bpm(), tokens);

                int i = 1;
                for (; i < expression.Length; i++)
                {
                    if (char.IsWhiteSpace(expression[i]) || !IsNameChar(expression[i]))
                        break;
                }

                // The variable keeps its leading $, and the name stops at the first non-name
                // character. For example, "$size=" gives "$size".
                string variable = expression.Substring(0, i);

                tokens.Add(new FilterToken(TokenKind.Variable, variable));

                // Recursive!
                Tokenize(expression.Substring(variable.Length), tokens);
                return; // Test only a valid variable...
            }

            if (expression[0] == '"')
            {
                // Position of the closing quote in the full string, or 0 when none exists. No
                // escaping is possible: a value cannot contain a quote.
                int charPosition = expression.Substring(1).IndexOf('"') + 1; // First quote was stripped.
                if (expression.Length < 2 || charPosition < 1)
                    ThrowError(Localization.Strings.csj(), tokens);

                String value = expression.Substring(1, charPosition - 1);

                tokens.Add(new FilterToken(TokenKind.Value, value));

                // Recursive!
                Tokenize(expression.Substring(charPosition + 1), tokens);
                return; // Test only a valid value...
            }

            // Equal and not-equal are matched with case. The word operators below are matched on
            // lowercased text.
            if (expression.StartsWith(Localization.Strings.bpe()))
            {
                tokens.Add(new FilterToken(TokenKind.Equal));
                // Recursive!
                Tokenize(expression.Substring(Localization.Strings.bpe().Length), tokens);
                return; // Test only equals...
            }

            if (expression.StartsWith(Localization.Strings.bpf()))
            {
                tokens.Add(new FilterToken(TokenKind.NotEqual));
                // Recursive!
                Tokenize(expression.Substring(Localization.Strings.bpf().Length), tokens);
                return; // Test only not equals...
            }

            if (expression.ToLower().StartsWith(Localization.Strings.cbc()))
            {
                tokens.Add(new FilterToken(TokenKind.Contains));
                Tokenize(expression.Substring(Localization.Strings.cbc().Length), tokens);
                return; // Test only contains...
            }

            if (expression.ToLower().StartsWith(Localization.Strings.csd()))
            {
                tokens.Add(new FilterToken(TokenKind.StartsWith));
                Tokenize(expression.Substring(Localization.Strings.csd().Length), tokens);
                return; // Test only starts with...
            }

            if (expression.ToLower().StartsWith(Localization.Strings.cse()))
            {
                tokens.Add(new FilterToken(TokenKind.EndsWith));
                Tokenize(expression.Substring(Localization.Strings.cse().Length), tokens);
                return; // Test only ends with...
            }

            if (expression.ToLower().StartsWith(Localization.Strings.csf()))
            {
                tokens.Add(new FilterToken(TokenKind.Matches));
                Tokenize(expression.Substring(Localization.Strings.csf().Length), tokens);
                return; // Test only matches...
            }

            // Since nothing has worked after this point!
            throw new EvaluationException(string.Format(Localization.Strings.csk(), expression));
        }
    }
}
