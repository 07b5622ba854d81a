// Parser of the VeltaZa query language (Lucene-style search syntax).
// Written anew for the generated parser that the first commit holds only in pieces (gh_eval_agx: rule
// bodies without ATN, constructor or names). Rule order and rule indices follow those pieces:
//   0 mainQ  1 clauseDefault  2 clauseOr  3 clauseAnd  4 clauseNot  5 clauseBasic  6 atom  7 field
//   8 value  9 anything  10 two_sided_range_term  11 range_term  12 range_value  13 multi_value
//   14 normal  15 truncated  16 quoted_truncated  17 quoted  18 modifier  19 term_modifier  20 boost
//   21 fuzzy  22 not_  23 and_  24 or_  25 date  26 sep
// Whitespace is on the hidden channel, so every `sep` below is optional.
// Generate: antlr-ng (npm, 1.0.10) -Dlanguage=CSharp -l false -v false --exact-output-dir -o . gh_eval_agv.g4 gh_eval_agx.g4
// (no listener, no visitor: nothing calls them; the side files *.interp and *.tokens it writes are not kept)
parser grammar gh_eval_agx;

options { tokenVocab = gh_eval_agv; }

mainQ : sep? body=clauseDefault sep? EOF ;

clauseDefault : clauseOr ( sep? clauseOr )* ;

clauseOr : clauseAnd ( or_ clauseAnd )* ;

clauseAnd : clauseNot ( and_ clauseNot )* ;

clauseNot : clauseBasic ( not_ clauseBasic )* ;

clauseBasic
    : sep? modifier? LPAREN clauseDefault sep? RPAREN term_modifier?
    | sep? atom
    ;

atom
    : modifier? field multi_value term_modifier?
    | modifier? field? value term_modifier?
    ;

field : TERM_NORMAL COLON sep? ;

value
    : range_term
    | normal
    | truncated
    | quoted
    | quoted_truncated
    | QMARK
    | anything
    | STAR
    ;

anything : STAR COLON STAR ;

two_sided_range_term
    : start_type=( LBRACK | LCURLY ) sep? a=range_value sep? ( TO? sep? b=range_value sep? )? end_type=( RBRACK | RCURLY )
    ;

range_term : two_sided_range_term ;

range_value
    : truncated
    | quoted
    | quoted_truncated
    | date
    | normal
    | STAR
    ;

multi_value : LPAREN clauseDefault sep? RPAREN ;

normal : TERM_NORMAL | NUMBER ;

truncated : TERM_TRUNCATED ;

quoted_truncated : PHRASE_ANYTHING ;

quoted : PHRASE ;

modifier : PLUS | MINUS ;

term_modifier : boost fuzzy? | fuzzy boost? ;

boost : CARAT NUMBER? ;

fuzzy : TILDE NUMBER? ;

not_ : sep? AND sep? NOT | sep? NOT ;

and_ : sep? AND ;

or_ : sep? OR ;

date : DATE_TOKEN ;

sep : WS+ ;
