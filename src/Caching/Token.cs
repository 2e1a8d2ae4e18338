/*
 * Turns filter text into Comparison or Expression trees in two stages. Tokenize splits the text
 * into a flat Token list. ParseComparison then finds the single relational operator and gives each
 * side to ParseArithmetic. ParseArithmetic and ParseOperand build the tree with operator
 * precedence, removing tokens from the front of the list as they consume them. That list is the
 * state shared by the whole parse: a parse succeeds only when every token is consumed. Parse
 * errors are raised as EvaluationException, mostly through ThrowError, which lists the tokens not
 * yet consumed.
 */
namespace Caching
{
    using Localization;
    using FileBadger.Evaluation;
    using System.Collections.Generic;

    /// <summary>
    /// A token kind plus optional text. Tokenize sets Value only for Attribute and Number tokens.
    /// </summary>
    internal class Token
    {
        internal NumericTokenKind Kind;

        internal string Value;

        internal Token(NumericTokenKind typ)
        {
            Kind = typ;
        }
        internal Token(NumericTokenKind typ, string val)
        {
            Kind = typ;
            Value = val;
        }

        /// <summary>
        /// The operator texts returned here are the same strings Tokenize matches, so Format output
        /// uses the spelling the tokenizer reads. Kinds not listed give Strings.bee().
        /// </summary>
        internal static string KindName(NumericTokenKind typ)
        {
            string s = Strings.bee();

            switch (typ)
            {
                case NumericTokenKind.Plus:
                    s = Strings.boz();
                    break;
                case NumericTokenKind.Minus:
                    s = Strings.beg();
                    break;
                case NumericTokenKind.Multiply:
                    s = Strings.bpa();
                    break;
                case NumericTokenKind.Divide:
                    s = Strings.bpb();
                    break;
                case NumericTokenKind.CloseParen:
                    s = Strings.bpc();
                    break;
                case NumericTokenKind.OpenParen:
                    s = Strings.bpd();
                    break;
                case NumericTokenKind.Equal:
                    s = Strings.bpe();
                    break;
                case NumericTokenKind.NotEqual:
                    s = Strings.bpf();
                    break;
                case NumericTokenKind.LessThan:
                    s = Strings.bpg();
                    break;
                case NumericTokenKind.GreaterThan:
                    s = Strings.bph();
                    break;
                case NumericTokenKind.Number:
                    s = Strings.bpi();
                    break;
                case NumericTokenKind.Attribute:
                    s = Strings.bpj();
                    break;
            }

            return s;
        }

        public override string ToString()
        {
            // Attribute and Number tokens show both kind and text through the Strings.bpk()
            // pattern; operators and parentheses show only their kind name.
            if (!string.IsNullOrEmpty(Value))
            {
                return string.Format(Strings.bpk(), KindName(Kind), Value);
            }
            return KindName(Kind);
        }
    }

    internal static class Parser
    {
        /// <summary>
        /// Returns null for null, empty or whitespace input; otherwise returns a Comparison or
        /// throws.
        /// </summary>
        internal static Comparison ParseTree(string input)
        {
            Comparison comparison = null;

            if (!string.IsNullOrWhiteSpace(input))
            {
                List<Token> tokens = new List<Token>();
                Tokenize(input, tokens);
                comparison = ParseComparison(tokens);
                // The whole input must be used; any tokens left over are reported with their text.
                if (tokens.Count > 0) { ThrowError(Strings.bpl(), tokens); }

            }


            return comparison;
        }

        internal static Expression ParseExpression(string input)
        {
            Expression expr = null;

            if (!string.IsNullOrWhiteSpace(input))
            {
                List<Token> tokens = new List<Token>();
                Tokenize(input, tokens);
                expr = ParseArithmetic(tokens);
                // A relational token is rejected here: ParseOperand refuses one in operand
                // position, and ParseArithmetic refuses one after an operand.
                if (tokens.Count > 0) { ThrowError(Strings.bpl(), tokens); }
            }


            return expr;
        }

        /// <summary>
        /// char.IsLetterOrDigit also accepts non-ASCII letters and digits.
        /// </summary>
        private static bool IsAttributeChar(char chr)
        {
            return (char.IsLetterOrDigit(chr) 
                || chr == '_' 
                || chr == '.' 
                || chr == '#');
        }

        /// <summary>
        /// There is no sign or exponent: a leading minus is tokenized as Minus, and ParseOperand
        /// turns it into negation.
        /// </summary>
        private static bool IsNumberChar(char chr)
        {
            return (char.IsDigit(chr) 
                || chr == '.');
        }

        /// <summary>
        /// Each call trims the text, takes one token from the front, appends it and recurses on the
        /// rest. The Trim at each step removes whitespace between tokens, and the recursion goes
        /// one level deep per token.
        /// </summary>
        private static void Tokenize(string input, List<Token> tokens)
        {
            if (string.IsNullOrWhiteSpace(input))
            {
                return;
            }

            //Trim out any white space.
            string str = input.Trim();

            //Attribute.
            if (str[0] == '$')
            {
                // A lone '$' names nothing. ThrowError never returns, so the loop below is not
                // reached.
                if (str.Length < 2)
                {
                    ThrowError(Strings.bpm(), tokens);
                }

                //Must skip the $.
                int i = 1;

                // Stops at the first character that cannot be part of a name. For example, "$a_1)"
                // yields Attribute "$a_1" and recursion on ")".
                for (; i < str.Length; ++i)
                {
                    if (char.IsWhiteSpace(str[i]))
                    {
                        break;
                    }
                    if (!IsAttributeChar(str[i]))
                    {
                        break;
                    }
                }

                string name = str.Substring(0, i);
                tokens.Add(new Token(NumericTokenKind.Attribute, name));

                // Recursing from name.Length works because the name was cut from the start of str.
                Tokenize(str.Substring(name.Length), tokens);
                return;
            }

            //Number
            if (IsNumberChar(str[0]))
            {
                int i = 0;

                // Takes the longest run of digits and dots. For example, "3.14)" yields Number
                // "3.14" and then ")".
                for (; i < str.Length; ++i)
                {
                    if (char.IsWhiteSpace(str[i]))
                    {
                        break;
                    }
                    if (!IsNumberChar(str[i]))
                    {
                        break;
                    }
                }

                string num = str.Substring(0, i);
                tokens.Add(new Token(NumericTokenKind.Number, num));

                Tokenize(str.Substring(num.Length), tokens);
                return;
            }

            if (str[0] == '(')
            {
                tokens.Add(new Token(NumericTokenKind.OpenParen));
                Tokenize(str.Substring(1), tokens);
                return;
            }

            if (str[0] == ')')
            {
                tokens.Add(new Token(NumericTokenKind.CloseParen));
                Tokenize(str.Substring(1), tokens);
                return;
            }

            // The operator checks run in this order, and the first text that starts str wins. If
            // one operator's text began another's, this order would decide which token is
            // produced.
            if (str.StartsWith(Strings.boz()))
            {
                tokens.Add(new Token(NumericTokenKind.Plus));
                Tokenize(str.Substring(Strings.boz().Length), tokens);
                return;
            }

            if (str.StartsWith(Strings.beg()))
            {
                tokens.Add(new Token(NumericTokenKind.Minus));
                Tokenize(str.Substring(Strings.beg().Length), tokens);
                return;
            }

            if (str.StartsWith(Strings.bpa()))
            {
                tokens.Add(new Token(NumericTokenKind.Multiply));
                Tokenize(str.Substring(Strings.bpa().Length), tokens);
                return;
            }

            if (str.StartsWith(Strings.bpb()))
            {
                tokens.Add(new Token(NumericTokenKind.Divide));
                Tokenize(str.Substring(Strings.bpb().Length), tokens);
                return;
            }

            if (str.StartsWith(Strings.bpe()))
            {
                tokens.Add(new Token(NumericTokenKind.Equal));
                Tokenize(str.Substring(Strings.bpe().Length), tokens);
                return;
            }

            if (str.StartsWith(Strings.bpf()))
            {
                tokens.Add(new Token(NumericTokenKind.NotEqual));
                Tokenize(str.Substring(Strings.bpf().Length), tokens);
                return;
            }

            if (str.StartsWith(Strings.bpg()))
            {
                tokens.Add(new Token(NumericTokenKind.LessThan));
                Tokenize(str.Substring(Strings.bpg().Length), tokens);
                return;
            }

            if (str.StartsWith(Strings.bph()))
            {
                tokens.Add(new Token(NumericTokenKind.GreaterThan));
                Tokenize(str.Substring(Strings.bph().Length), tokens);
                return;
            }

            // Text that no branch recognises ends tokenizing with the unmatched remainder in the
            // message.
            throw new EvaluationException(string.Format(Strings.bpn(), str));
        }

        /// <summary>
        /// Relational tokens are counted across the whole list, including inside parentheses, so a
        /// comparison can never be nested inside a parenthesized group.
        /// </summary>
        private static Comparison ParseComparison(List<Token> tokens)
        {
            Comparison comparison = null;

            if (tokens.Count > 0)
            {
                int comparisonCount = 0;
                Token comparisonToken = null;
                int comparisonIndex = 0;

                for (int i = 0; i < tokens.Count; ++i)
                {
                    Token tkn = tokens[i];
                    if (tkn.Kind == NumericTokenKind.Equal
                        || tkn.Kind == NumericTokenKind.NotEqual
                        || tkn.Kind == NumericTokenKind.GreaterThan
                        || tkn.Kind == NumericTokenKind.LessThan)
                    {
                        ++comparisonCount;
                        comparisonToken = tkn;
                        comparisonIndex = i;
                    }
                }

                if (comparisonCount == 0) 
                { 
                    ThrowError(Strings.bpo(), tokens); 
                }
                if (comparisonCount > 1)
                { 
                    ThrowError(Strings.bpp(), tokens); 
                }

                // GetRange copies, so the sub-parses consume their copies while tokens stays whole
                // for error messages. For example, [$a, +, 1, Equal, 2] gives index 3, left [$a,
                // +, 1] and right GetRange(4, 1) = [2].
                List<Token> left = tokens.GetRange(0, comparisonIndex);
                List<Token> right = tokens.GetRange(comparisonIndex + 1, tokens.Count - comparisonIndex - 1);

                // This catches a relational token at the very start or end of the list.
                if (left.Count == 0 || right.Count == 0)
                {
                    ThrowError(Strings.bpq() + comparisonToken.ToString(), tokens);
                }

                Expression leftExpr = ParseArithmetic(left);
                Expression rightExpr = ParseArithmetic(right);

                if (leftExpr == null)
                {
                    ThrowError(Strings.bpr() + comparisonToken.ToString(), tokens);
                }
                if (rightExpr == null)
                {
                    ThrowError(Strings.bps() + comparisonToken.ToString(), tokens);
                }

                comparison = new Comparison(leftExpr, comparisonToken.Kind, rightExpr);
                // Marks every token as consumed, which lets ParseTree's leftover check pass.
                tokens.Clear();
            } 

            return comparison;
        }

        private static bool IsArithmeticOperator(NumericTokenKind typ)
        {
            return typ == NumericTokenKind.Plus
                || typ == NumericTokenKind.Minus
                || typ == NumericTokenKind.Multiply
                || typ == NumericTokenKind.Divide;
        }

        /// <summary>
        /// '*' and '/' bind tighter than '+' and '-', and operators of one level group left to
        /// right: "2*3+4" gives (2*3)+4 = 10, and "8-2-1" gives (8-2)-1 = 5. sum holds the terms
        /// joined so far, sumOp the '+' or '-' that joins it to the term in expr.
        /// </summary>
        internal static Expression ParseArithmetic(List<Token> tokens)
        {
            Expression expr = ParseOperand(tokens);
            Expression sum = null;
            NumericTokenKind sumOp = NumericTokenKind.Plus;

            // Each pass consumes one operator and the operand after it; the loop ends when the
            // list is empty.
            while (expr != null && tokens.Count > 0)
            {
                NumericTokenKind typ = tokens[0].Kind;
                if (IsArithmeticOperator(typ))
                {
                    tokens.Remove(tokens[0]);
                    Expression rest = ParseOperand(tokens);
                    if (rest != null)
                    {
                        if (typ == NumericTokenKind.Multiply || typ == NumericTokenKind.Divide)
                        {
                            expr = new Arithmetic(expr, typ, rest);
                        }
                        else
                        {
                            // A '+' or '-' finishes the current term. For "2+3*4": expr=2; at '+',
                            // sum=2, sumOp=Plus, expr=3; at '*', expr=3*4; the return gives
                            // 2+(3*4) = 14.
                            sum = sum == null ? expr : new Arithmetic(sum, sumOp, expr);
                            sumOp = typ;
                            expr = rest;
                        }
                    }
                    else
                    { 
                        ThrowError(string.Format(Strings.bpt(), typ.ToString()), tokens); 
                    }
                }
                else
                { 
                    // An operand followed by something that is not an arithmetic operator, such as
                    // a stray close paren or two operands in a row.
                    ThrowError(Strings.bpu(), tokens); 
                }
            }

            // Folds the final pending term into the sum, if there is one.
            return sum == null ? expr : new Arithmetic(sum, sumOp, expr);
        }

        /// <summary>
        /// Reads one operand from the front of the list: a negation, a parenthesized group, an
        /// attribute or a number. Returns null only for an empty list; any other failure throws.
        /// </summary>
        private static Expression ParseOperand(List<Token> tokens)
        {
            Expression operand = null;

            if (tokens.Count == 0)
            {
                return operand;
            }

            // A leading minus negates the next operand alone. "-2+3" gives (-2)+3 = 1.
            if (tokens[0].Kind == NumericTokenKind.Minus)
            {
                // Recursion lets negations stack: "--2" becomes -(-(2)) = 2.
                tokens.Remove(tokens[0]);
                Expression rest = ParseOperand(tokens);
                if (rest == null) 
                { 
                    ThrowError(Strings.bpv(), tokens); 
                }
                operand = new UnaryOperation(rest, NumericTokenKind.Minus);
            }
            else if (tokens[0].Kind == NumericTokenKind.OpenParen)
            {
                int i = 1;
                // Counts nesting depth to find the ')' that matches the first '(', skipping inner
                // pairs as in "((1+2))*3".
                int parenCount = 1;

                for (; i < tokens.Count; ++i)
                {
                    if (tokens[i].Kind == NumericTokenKind.OpenParen)
                    {
                        parenCount++;
                    }
                    else if (tokens[i].Kind == NumericTokenKind.CloseParen)
                    {
                        parenCount--;
                        if (parenCount == 0)
                        {
                            // The contents exclude both parentheses. For "(2+3)*4", the contents
                            // are [2, +, 3], and RemoveRange(0, 5) leaves [*, 4].
                            List<Token> contained = tokens.GetRange(1, i - 1);
                            if (contained.Count == 0) 
                            { 
                                ThrowError(Strings.bpw(), tokens); 
                            }
                            operand = ParseArithmetic(contained);
                            tokens.RemoveRange(0, i + 1);
                            break;
                        }
                    }
                }

                // Still positive only when the loop ran out of tokens without finding the matching
                // ')'.
                if (parenCount > 0)
                { 
                    ThrowError(Strings.bpx(), tokens); 
                }
            }
            else if (tokens[0].Kind == NumericTokenKind.Attribute)
            {

				operand = new Variable(tokens[0].Value);
                tokens.Remove(tokens[0]);
            }
            else if (tokens[0].Kind == NumericTokenKind.Number)
            {
				// The dot is the decimal point whatever the culture. double.Parse throws
				// FormatException, not EvaluationException, for a token like "." or "1.2.3".
				operand = new Constant(double.Parse(tokens[0].Value, System.Globalization.CultureInfo.InvariantCulture));
                tokens.Remove(tokens[0]);
            }
            else
            {
                // A close paren, a relational token or a leading Plus in operand position is
                // rejected here; there is no unary plus.
                ThrowError(string.Format(Strings.bpy(), tokens[0]), tokens);
            }

            return operand;
        }

        /// <summary>
        /// Builds the token listing used in error messages. Each token's ToString text is appended,
        /// with Strings.bpz() added first once str no longer equals its starting Strings.bee()
        /// value.
        /// </summary>
        internal static string JoinTokens(List<Token> tokens)
        {
            string str = Strings.bee();

            foreach (Token tkn in tokens)
            {
                if (str != Strings.bee())
                {
                    str += Strings.bpz();
                }
                str += tkn.ToString();
            }

            return str;
        }

        /// <summary>
        /// Never returns normally, and callers rely on that; ParseComparison uses comparisonToken
        /// after the operator count checks. The tokens listed are the ones still unconsumed.
        /// </summary>
        static void ThrowError(string desc, List<Token> tokens)
        {
            string errMsg;
            errMsg = string.Format(Strings.bqa(), desc); 

            // The remaining tokens are appended only when some are left.
            if (tokens != null && tokens.Count > 0)
            {
                errMsg += string.Format(Strings.bqb(), JoinTokens(tokens));
            }
            throw new EvaluationException(errMsg);
        }
    }
}
