/*
 * Defines a lexer state whose action, run when the automaton reaches it, cuts the text between the
 * pending token start and the automaton's position into a new token and tags it with a kind chosen
 * by the state's action code. The constructors all chain into the four-argument one, defaulting
 * the flag to false, the action code to gh_eval_ad4.a and the dictionary to null. The run object
 * passed in must be a gh_eval_ad6, whose text, token start and current token the helpers read and
 * update.
 */
using System.Collections.Generic;

internal class gh_eval_ad5 : gh_eval_adz<int, gh_eval_ad4>
{
    public gh_eval_ad5(int A_0, bool A_1, gh_eval_ad4 A_2, IDictionary<int, int> A_3)
    {
        b = A_0;
        eval_d = A_1;
        c = A_2;
        // eval_a is true only when the action code is the default gh_eval_ad4.a.
        eval_a = c == gh_eval_ad4.a;
        an = A_3;
    }

    public gh_eval_ad5(int A_0, bool A_1, gh_eval_ad4 A_2) : this(A_0, A_1, A_2, null)
    {
    }

    public gh_eval_ad5(int A_0, bool A_1) : this(A_0, A_1, gh_eval_ad4.a, null)
    {
    }

    public gh_eval_ad5(int A_0, bool A_1, IDictionary<int, int> A_2) : this(A_0, A_1, gh_eval_ad4.a, A_2)
    {
    }

    public gh_eval_ad5(int A_0) : this(A_0, false, gh_eval_ad4.a, null)
    {
    }

    public gh_eval_ad5(int A_0, IDictionary<int, int> A_1) : this(A_0, false, gh_eval_ad4.a, A_1)
    {
    }

    private void TakeWord(gh_eval_ad0<int, gh_eval_ad4> dfa)
    {
        int position = dfa.eval_h;
        gh_eval_ad6 lexical = (gh_eval_ad6)dfa;
        lexical.eval_c.eval_d = lexical.eval_a;
        // Example: text "abc def", start 0, position 3 gives Word "abc" and moves the start to 3,
        // so the next token begins at the character that stopped the word.
        lexical.eval_c.Word = lexical.eval_b.Substring(lexical.eval_a, position - lexical.eval_a);
        lexical.eval_a = position;
    }

    private void TakeSingleChar(gh_eval_ad0<int, gh_eval_ad4> dfa)
    {
        int position = dfa.eval_h;
        gh_eval_ad6 lexical = (gh_eval_ad6)dfa;
        // Unlike TakeWord, the character at the position is part of the token, except at the end
        // of the text where none exists; e.g. text "a+b", start 1, position 1 gives "+" and start
        // 2.
        if (position == lexical.eval_b.Length)
        {
            lexical.eval_c.eval_d = lexical.eval_a;
            lexical.eval_c.Word = lexical.eval_b.Substring(lexical.eval_a, position - lexical.eval_a);
        }
        else
        {
            lexical.eval_c.eval_d = lexical.eval_a;
            lexical.eval_c.Word = lexical.eval_b.Substring(lexical.eval_a, position - lexical.eval_a + 1);
        }

        lexical.eval_a = position + 1;
    }

    public override void eval_gt(int A_0, gh_eval_ad0<int, gh_eval_ad4> A_1)
    {
        gh_eval_ad6 lexical = (gh_eval_ad6)A_1;
        switch (c)
        {
            case gh_eval_ad4.eval_b:
                lexical.eval_c = new gh_eval_adt();
                TakeWord(A_1);
                lexical.eval_c.eval_b = gh_eval_ads.eval_b;
                break;
            // This action code creates no token and leaves the pending start unchanged.
            case gh_eval_ad4.eval_c:
                break;
            case gh_eval_ad4.eval_d:
                lexical.eval_c = new gh_eval_adt();
                TakeWord(A_1);
                lexical.eval_c.eval_b = gh_eval_ads.g;
                break;
            case gh_eval_ad4.eval_e:
                lexical.eval_c = new gh_eval_adt();
                TakeWord(A_1);
                lexical.eval_c.eval_b = gh_eval_ads.eval_e;
                break;
            case gh_eval_ad4.eval_f:
                lexical.eval_c = new gh_eval_adt();
                TakeWord(A_1);
                lexical.eval_c.eval_b = gh_eval_ads.eval_c;
                break;
            case gh_eval_ad4.g:
                lexical.eval_c = new gh_eval_adt();
                TakeSingleChar(A_1);
                lexical.eval_c.eval_b = gh_eval_ads.eval_f;
                break;
        }
    }
}
