// Lexer of the VeltaZa query language (Lucene-style search syntax).
// Written anew for the generated lexer that the first commit lacks (gh_eval_agv, used by ParsedQuery):
// the token numbers are the ones the parser copies (gh_eval_agx) and the consumers in 041 rely on,
// and they follow from the order of the rules below (fragments get no number):
//   1 '('  2 ')'  3 '['  4 ']'  5 ':'  6 '+'  7 '-'/'!'  8 '*'  9 '?'  10 '{'  11 '}'  12 '^'  13 '~' (phrase/fuzzy modifier)
//   14 '"'  15 '\''  16 TO  17 AND  18 OR  19 NOT  20 whitespace (hidden channel)  21 number  22 date
//   23 word  24 wildcard term (matched as a regex)  25 quoted phrase  26 quoted phrase with wildcards (term)
// Generate: antlr-ng (npm, 1.0.10) -Dlanguage=CSharp -l false -v false --exact-output-dir -o . gh_eval_agv.g4 gh_eval_agx.g4
// (no listener, no visitor: nothing calls them; the side files *.interp and *.tokens it writes are not kept)
lexer grammar gh_eval_agv;

LPAREN : '(' ;
RPAREN : ')' ;
LBRACK : '[' ;
RBRACK : ']' ;
COLON : ':' ;
PLUS : '+' ;
MINUS : '-' | '!' ;
STAR : '*' ;
QMARK : '?'+ ;
LCURLY : '{' ;
RCURLY : '}' ;
CARAT : '^' NUMBER? ;
TILDE : '~' NUMBER? ;
DQUOTE : '"' ;
SQUOTE : '\'' ;
TO : 'TO' ;
AND : [aA] [nN] [dD] | AMPER AMPER? ;
OR : [oO] [rR] | VBAR VBAR? ;
NOT : [nN] [oO] [tT] ;
WS : ( ' ' | '\t' | '\r' | '\n' | '\u3000' ) -> channel(HIDDEN) ;
NUMBER : INT+ ( '.' INT+ )? ;
DATE_TOKEN : INT INT? ( '/' | '-' | '.' ) INT INT? ( '/' | '-' | '.' ) INT INT ( INT INT )? ;
TERM_NORMAL : TERM_START_CHAR TERM_CHAR* ;
TERM_TRUNCATED
    : ( '*' | '?' ) ( TERM_CHAR+ ( '?' | '*' ) )+ TERM_CHAR*
    | TERM_START_CHAR ( TERM_CHAR* ( '?' | '*' ) )+ TERM_CHAR*
    | ( '*' | '?' ) TERM_CHAR+
    ;
PHRASE : '"' ( ESC_CHAR | ~( '"' | '\\' | '?' | '*' ) )+ '"' ;
PHRASE_ANYTHING : '"' ( ESC_CHAR | ~( '"' | '\\' ) )+ '"' ;

fragment VBAR : '|' ;
fragment AMPER : '&' ;
fragment INT : '0' .. '9' ;
fragment ESC_CHAR : '\\' . ;
fragment TERM_START_CHAR
    : ~( ' ' | '\t' | '\n' | '\r' | '\u3000' | '\'' | '"' | '(' | ')' | '[' | ']' | '{' | '}'
       | '+' | '-' | '!' | ':' | '~' | '^' | '?' | '*' | '\\' )
    | ESC_CHAR
    ;
fragment TERM_CHAR : TERM_START_CHAR | '-' | '+' ;
