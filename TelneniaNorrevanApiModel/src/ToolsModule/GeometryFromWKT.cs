/*
 * Turns a WKT string into a ShortCellGeom in one pass. Parse picks the geometry kind from the
 * leading word, then reads tokens from a WktTokenizer and groups the number texts by parenthesis.
 * The tokenizer keeps one read position, and both Peek and Next advance it. Parse peeks to learn
 * each token's type and passes that type to Next.
 */
using System.Collections.Generic;
using Telnenia.Norrevan.Api.Model.GeometryModule.Entities;

namespace Telnenia.Norrevan.Api.Model.ToolsModule
{
    /// <summary>
    /// Reads the WKT that PostGIS returns into a ShortCellGeom: POINT, LINESTRING (as POLYLINE),
    /// POLYGON, and MULTI* forms with every ring or part in order. Numbers are kept as written.
    /// </summary>
    public static class GeometryFromWKT
    {
        public static ShortCellGeom Parse(string wkt)
        {
            var tokens = new WktTokenizer(wkt);
            var geom = new ShortCellGeom();
            string tag = tokens.Next(TokenType.Word).ToUpper();
            // Dropping MULTI maps MULTIPOLYGON to POLYGON and so on. Any tag other than the point
            // and line forms, GEOMETRYCOLLECTION included, becomes a polygon.
            switch (tag.Replace("MULTI", ""))
            {
                case "POINT":
                    geom.geomtype = ShortCellGeom.POINT;
                    break;
                case "LINESTRING":
                    geom.geomtype = ShortCellGeom.POLYLINE;
                    break;
                default:
                    geom.geomtype = ShortCellGeom.POLYGON;
                    break;
            }
            geom.coordinates = new List<List<string>>();
            // A word after the tag, such as EMPTY, leaves the coordinate list empty.
            if (tokens.Peek() == TokenType.Word)
                return geom; // EMPTY

            // Each innermost parenthesis group holds one ring or part; a point list without inner
            // parentheses, as in MULTIPOINT(1 2,3 4), is one part.
            List<string> current = null;
            while (tokens.Peek() != TokenType.Eof)
            {
                TokenType type = tokens.Peek();
                string value = tokens.Next(type);
                // For POLYGON((0 0,1 0,1 1,0 0)), the second '(' starts a fresh list and the first
                // ')' stores its eight numbers. The outer ')' finds current null and adds nothing,
                // and commas are symbols that are skipped.
                if (value == "(")
                {
                    current = new List<string>();
                }
                else if (value == ")")
                {
                    if (current != null && current.Count > 0)
                        geom.coordinates.Add(current);
                    current = null;
                }
                else if (type == TokenType.Number)
                {
                    current.Add(value);
                }
            }
            return geom;
        }
    }

    internal class WktTokenizer
    {
        private readonly string _text;
        private int _position;

        public WktTokenizer(string text)
        {
            _text = text;
        }

        private TokenType TypeAt(int i)
        {
            if (i >= _text.Length)
                return TokenType.Eof;
            char c = _text[i];
            if (c == '\n' || c == '\r')
                return TokenType.Eol;
            if (char.IsWhiteSpace(c))
                return TokenType.Whitespace;
            if (char.IsLetter(c))
                return TokenType.Word;
            // Sign and dot count as number characters, so -12.5 is one token.
            if (char.IsDigit(c) || c == '-' || c == '+' || c == '.')
                return TokenType.Number;
            return TokenType.Symbol;
        }

        /// <summary>
        /// The type of the next token, skipping whitespace and line ends.
        /// </summary>
        public TokenType Peek()
        {
            // Peek moves the read position past blanks and line ends.
            while (TypeAt(_position) == TokenType.Whitespace || TypeAt(_position) == TokenType.Eol)
                _position++;
            return TypeAt(_position);
        }

        public string Next(TokenType type)
        {
            Peek();
            // Symbols are one character each, so (( gives two tokens.
            if (type == TokenType.Symbol)
                return _text[_position++].ToString();
            int start = _position;
            // Inside a number, e and E are accepted even though they classify as letters, so
            // 1.5E-3 stays one token.
            while (_position < _text.Length && (TypeAt(_position) == type
                || (type == TokenType.Number && "eE".IndexOf(_text[_position]) >= 0)))
                _position++;
            return _text.Substring(start, _position - start);
        }
    }
}
