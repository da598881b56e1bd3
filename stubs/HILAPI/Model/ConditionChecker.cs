// Stands in for the host's stimulus model (ASAM HILAPI / HILAPI.torneTec): the syntax check of a
// watcher condition such as `x > 3 && (y == 1 || !z)`.
//
// Grammar (lowest precedence first):
//   or      := and { "||" and }
//   and     := compare { "&&" compare }
//   compare := sum [ ("<" | "<=" | ">" | ">=" | "==" | "!=") sum ]
//   sum     := product { ("+" | "-") product }
//   product := unary { ("*" | "/") unary }
//   unary   := ("!" | "-" | "+") unary | operand
//   operand := number | name | "\"quoted name\"" | "(" or ")"
// A name is letters, digits, '_' and '.', not starting with a digit.

using System;
using System.Collections.Generic;

namespace HILAPI.torneTec.Model
{
    internal static class ConditionChecker
    {
        /// <summary>True if the condition is well-formed; message says what is wrong, or that it is valid.</summary>
        public static bool Check(string condition, out string message)
        {
            if (condition == null || condition.Trim().Length == 0)
            {
                message = "The condition is empty.";
                return false;
            }
            try
            {
                Parser parser = new Parser(Tokenize(condition));
                parser.ParseCondition();
                message = "The condition is valid.";
                return true;
            }
            catch (SyntaxError error)
            {
                message = error.Message;
                return false;
            }
        }

        private class SyntaxError : Exception
        {
            public SyntaxError(string message) : base(message) { }
        }

        private enum Kind { Operand, Operator, Open, Close, End }

        private class Token
        {
            public Kind Kind;
            public string Text;
            /// <summary>1-based character position.</summary>
            public int Position;
        }

        private static readonly string[] TwoCharOperators = { "&&", "||", "==", "!=", "<=", ">=" };
        private const string OneCharOperators = "<>+-*/!";

        private static List<Token> Tokenize(string text)
        {
            List<Token> tokens = new List<Token>();
            int i = 0;
            while (i < text.Length)
            {
                char c = text[i];
                int start = i;
                if (char.IsWhiteSpace(c))
                {
                    i++;
                    continue;
                }
                if (char.IsDigit(c) || (c == '.' && i + 1 < text.Length && char.IsDigit(text[i + 1])))
                {
                    while (i < text.Length && (char.IsDigit(text[i]) || text[i] == '.'))
                        i++;
                    if (i < text.Length && (text[i] == 'e' || text[i] == 'E'))
                    {
                        i++;
                        if (i < text.Length && (text[i] == '+' || text[i] == '-'))
                            i++;
                        if (i >= text.Length || !char.IsDigit(text[i]))
                            throw new SyntaxError("Incomplete number at position " + (start + 1) + ".");
                        while (i < text.Length && char.IsDigit(text[i]))
                            i++;
                    }
                    string number = text.Substring(start, i - start);
                    if (number.IndexOf('.') != number.LastIndexOf('.'))
                        throw new SyntaxError("Malformed number '" + number + "' at position " + (start + 1) + ".");
                    tokens.Add(new Token { Kind = Kind.Operand, Text = number, Position = start + 1 });
                }
                else if (char.IsLetter(c) || c == '_')
                {
                    while (i < text.Length && (char.IsLetterOrDigit(text[i]) || text[i] == '_' || text[i] == '.'))
                        i++;
                    tokens.Add(new Token { Kind = Kind.Operand, Text = text.Substring(start, i - start), Position = start + 1 });
                }
                else if (c == '"')
                {
                    int close = text.IndexOf('"', i + 1);
                    if (close < 0)
                        throw new SyntaxError("The quoted name at position " + (start + 1) + " has no closing quote.");
                    if (close == i + 1)
                        throw new SyntaxError("Empty quoted name at position " + (start + 1) + ".");
                    i = close + 1;
                    tokens.Add(new Token { Kind = Kind.Operand, Text = text.Substring(start, i - start), Position = start + 1 });
                }
                else if (c == '(' || c == ')')
                {
                    i++;
                    tokens.Add(new Token { Kind = c == '(' ? Kind.Open : Kind.Close, Text = c.ToString(), Position = start + 1 });
                }
                else if (i + 1 < text.Length && Array.IndexOf(TwoCharOperators, text.Substring(i, 2)) >= 0)
                {
                    i += 2;
                    tokens.Add(new Token { Kind = Kind.Operator, Text = text.Substring(start, 2), Position = start + 1 });
                }
                else if (OneCharOperators.IndexOf(c) >= 0)
                {
                    i++;
                    tokens.Add(new Token { Kind = Kind.Operator, Text = c.ToString(), Position = start + 1 });
                }
                else if (c == '=' || c == '&' || c == '|')
                {
                    throw new SyntaxError("'" + c + "' at position " + (start + 1) + " is not an operator; write '" + c + c + "'.");
                }
                else
                {
                    throw new SyntaxError("Unexpected character '" + c + "' at position " + (start + 1) + ".");
                }
            }
            tokens.Add(new Token { Kind = Kind.End, Text = "", Position = text.Length + 1 });
            return tokens;
        }

        private class Parser
        {
            private readonly List<Token> tokens;
            private int next;

            public Parser(List<Token> tokens)
            {
                this.tokens = tokens;
            }

            private Token Current { get { return tokens[next]; } }

            public void ParseCondition()
            {
                ParseOr();
                if (Current.Kind == Kind.Close)
                    throw new SyntaxError("The ')' at position " + Current.Position + " has no matching '('.");
                if (Current.Kind == Kind.Operator)
                    throw new SyntaxError("Unexpected operator '" + Current.Text + "' at position " + Current.Position + "."
                        + (Current.Text == "!" ? "" : " Comparisons cannot be chained."));
                if (Current.Kind != Kind.End)
                    throw new SyntaxError("An operator is missing before '" + Current.Text + "' at position " + Current.Position + ".");
            }

            private void ParseOr()
            {
                ParseAnd();
                while (Accept("||"))
                    ParseAnd();
            }

            private void ParseAnd()
            {
                ParseCompare();
                while (Accept("&&"))
                    ParseCompare();
            }

            private void ParseCompare()
            {
                ParseSum();
                if (Accept("<") || Accept("<=") || Accept(">") || Accept(">=") || Accept("==") || Accept("!="))
                    ParseSum();
            }

            private void ParseSum()
            {
                ParseProduct();
                while (Accept("+") || Accept("-"))
                    ParseProduct();
            }

            private void ParseProduct()
            {
                ParseUnary();
                while (Accept("*") || Accept("/"))
                    ParseUnary();
            }

            private void ParseUnary()
            {
                if (Accept("!") || Accept("-") || Accept("+"))
                    ParseUnary();
                else
                    ParseOperand();
            }

            private void ParseOperand()
            {
                Token token = Current;
                if (token.Kind == Kind.Operand)
                {
                    next++;
                }
                else if (token.Kind == Kind.Open)
                {
                    next++;
                    ParseOr();
                    if (Current.Kind == Kind.End)
                        throw new SyntaxError("The '(' at position " + token.Position + " has no matching ')'.");
                    if (Current.Kind != Kind.Close)
                        throw new SyntaxError("')' expected at position " + Current.Position + " instead of '" + Current.Text + "'.");
                    next++;
                }
                else if (token.Kind == Kind.End)
                {
                    throw new SyntaxError("The condition ends where an operand is expected.");
                }
                else
                {
                    throw new SyntaxError("An operand is expected at position " + token.Position + " instead of '" + token.Text + "'.");
                }
            }

            private bool Accept(string op)
            {
                if (Current.Kind != Kind.Operator || Current.Text != op)
                    return false;
                next++;
                return true;
            }
        }
    }
}
