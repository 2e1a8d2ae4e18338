namespace Caching
{
    //
    // Summary:
    //     Represents a single token of a filter expression.
    internal class FilterToken
    {
        //
        // Summary:
        //     The kind of token.
        internal TokenKind Kind;
        //
        // Summary:
        //     The token argument, if any.
        internal string Argument;

        //
        // Summary:
        //     Builds a token without an argument.
        //
        // Parameters:
        //   kind:
        //     The kind of token.
        internal FilterToken(TokenKind kind)
        {
            this.Kind = kind;
        }

        //
        // Summary:
        //     Builds a token with an argument.
        //
        // Parameters:
        //   kind:
        //     The kind of token.
        //
        //   argument:
        //     The token argument.
        internal FilterToken(TokenKind kind, string argument)
        {
            this.Kind = kind;
            this.Argument = argument;
        }

        //
        // Summary:
        //     Returns a string representing the kind of token.
        //
        // Parameters:
        //   kind:
        //     The kind of token.
        //
        // Returns:
        //     A string representing the kind of token.
        internal static string KindToText(TokenKind kind)
        {
            string text = Localization.Strings.bee();
            switch (kind)
            {
                case TokenKind.Equal:
                    text = Localization.Strings.bpe();
                    break;
                case TokenKind.NotEqual:
                    text = Localization.Strings.bpf();
                    break;
                case TokenKind.Variable:
                    text = Localization.Strings.bpj();
                    break;
                case TokenKind.Value:
                    text = Localization.Strings.csc();
                    break;
                case TokenKind.Contains:
                    text = Localization.Strings.cbc();
                    break;
                case TokenKind.StartsWith:
                    text = Localization.Strings.csd();
                    break;
                case TokenKind.EndsWith:
                    text = Localization.Strings.cse();
                    break;
                case TokenKind.Matches:
                    text = Localization.Strings.csf();
                    break;
            }

            return text;
        }

        //
        // Summary:
        //     Returns a string summarizing this instance of the object.
        //
        // Returns:
        //     A string summarizing this instance of the object.
        public override string ToString()
        {
            // A null or empty argument prints just the kind, so an empty quoted value looks like
            // an argument-less token.
            if (!string.IsNullOrEmpty(Argument))
            {
                return string.Format(Localization.Strings.bpk(), KindToText(Kind), this.Argument);
            }

            return KindToText(Kind);
        }
    }
}
