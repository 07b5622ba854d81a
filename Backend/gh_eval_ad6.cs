/// <summary>
/// Tokenizes a string with a character-code automaton shared by all instances: one start state
/// branches into word, whitespace, number and CJK ideograph paths, each looping on its own
/// characters and linking to an accepting end state whose gh_eval_ad5 action cuts the token, while
/// the remaining link goes to a catch-all state that takes a single character. The static table is
/// built once, under a lock, the first time eval_d runs. Each instance holds the text in eval_b,
/// the pending token start in eval_a and the last cut token in eval_c.
/// </summary>
internal class gh_eval_ad6 : gh_eval_ad0<int, gh_eval_ad4>
{
    public int eval_a;

    public string eval_b;

    public gh_eval_adt eval_c;

    /// <summary>
    /// Created in the static constructor, so they exist before any Init method links states to
    /// them.
    /// </summary>
    private static gh_eval_adz<int, gh_eval_ad4> startState;

    private static gh_eval_adz<int, gh_eval_ad4> otherState;

    private static void InitEnglishStates()
    {
        gh_eval_adz<int, gh_eval_ad4> wordState = gh_eval_ad0<int, gh_eval_ad4>.eval_a(new gh_eval_ad5(1));
        gh_eval_adz<int, gh_eval_ad4> wordEndState = gh_eval_ad0<int, gh_eval_ad4>.eval_a(new gh_eval_ad5(2, true, gh_eval_ad4.eval_b));
        // 95 is '_', 97-122 'a'-'z', 65-90 'A'-'Z', 65345-65370 and 65313-65338 the fullwidth
        // letters; digits (48-57, fullwidth 65296-65305) are accepted only after the first
        // character, so "a1" stays in the word path while "1a" starts in the numeric one.
        startState.eval_b(95, wordState.eval_b());
        startState.eval_b(97, 122, wordState.eval_b());
        startState.eval_b(65, 90, wordState.eval_b());
        startState.eval_b(65345, 65370, wordState.eval_b());
        startState.eval_b(65313, 65338, wordState.eval_b());
        wordState.eval_b(95, wordState.eval_b());
        wordState.eval_b(97, 122, wordState.eval_b());
        wordState.eval_b(65, 90, wordState.eval_b());
        wordState.eval_b(48, 57, wordState.eval_b());
        wordState.eval_b(65345, 65370, wordState.eval_b());
        wordState.eval_b(65313, 65338, wordState.eval_b());
        wordState.eval_b(65296, 65305, wordState.eval_b());
        wordState.eval_b(wordEndState.eval_b());
    }

    private static void InitWhiteSpaceStates()
    {
        gh_eval_adz<int, gh_eval_ad4> spaceState = gh_eval_ad0<int, gh_eval_ad4>.eval_a(new gh_eval_ad5(3, false));
        gh_eval_adz<int, gh_eval_ad4> spaceEndState = gh_eval_ad0<int, gh_eval_ad4>.eval_a(new gh_eval_ad5(4, true, gh_eval_ad4.eval_d));
        // Space, tab, carriage return and line feed; a run such as "  \t" loops in one state and
        // becomes one token.
        startState.eval_b(new int[4] { 32, 9, 13, 10 }, spaceState.eval_b());
        spaceState.eval_b(new int[4] { 32, 9, 13, 10 }, spaceState.eval_b());
        spaceState.eval_b(spaceEndState.eval_b());
    }

    private static void InitNumericStates()
    {
        gh_eval_adz<int, gh_eval_ad4> integerState = gh_eval_ad0<int, gh_eval_ad4>.eval_a(new gh_eval_ad5(5, false));
        gh_eval_adz<int, gh_eval_ad4> fractionState = gh_eval_ad0<int, gh_eval_ad4>.eval_a(new gh_eval_ad5(6, false));
        gh_eval_adz<int, gh_eval_ad4> numericEndState = gh_eval_ad0<int, gh_eval_ad4>.eval_a(new gh_eval_ad5(7, true, gh_eval_ad4.eval_e));
        startState.eval_b(48, 57, integerState.eval_b());
        startState.eval_b(65296, 65305, integerState.eval_b());
        integerState.eval_b(48, 57, integerState.eval_b());
        integerState.eval_b(65296, 65305, integerState.eval_b());
        // 46 is '.', letting "12.5" move from the integer loop into the fraction loop.
        integerState.eval_b(46, fractionState.eval_b());
        integerState.eval_b(numericEndState.eval_b());
        fractionState.eval_b(48, 57, fractionState.eval_b());
        fractionState.eval_b(65296, 65305, fractionState.eval_b());
        fractionState.eval_b(numericEndState.eval_b());
    }

    private static void InitChineseStates()
    {
        gh_eval_adz<int, gh_eval_ad4> chineseState = gh_eval_ad0<int, gh_eval_ad4>.eval_a(new gh_eval_ad5(8, false));
        gh_eval_adz<int, gh_eval_ad4> chineseEndState = gh_eval_ad0<int, gh_eval_ad4>.eval_a(new gh_eval_ad5(9, true, gh_eval_ad4.eval_f));
        // 19968-40869 is U+4E00 to U+9FA5, the core CJK Unified Ideographs block.
        startState.eval_b(19968, 40869, chineseState.eval_b());
        chineseState.eval_b(19968, 40869, chineseState.eval_b());
        chineseState.eval_b(chineseEndState.eval_b());
    }

    private static void InitOtherStates()
    {
        startState.eval_b(otherState.eval_b());
    }

    private static void InitStates()
    {
        InitEnglishStates();
        InitWhiteSpaceStates();
        InitNumericStates();
        InitChineseStates();
        InitOtherStates();
    }

    public static void eval_d()
    {
        // The lock and shared flag keep concurrent first callers from adding the start state's
        // transitions twice.
        lock (gh_eval_ad0<int, gh_eval_ad4>.eval_c)
        {
            if (!gh_eval_ad0<int, gh_eval_ad4>.eval_b)
            {
                InitStates();
                gh_eval_ad0<int, gh_eval_ad4>.eval_b = true;
            }
        }
    }

    protected override void gu()
    {
        eval_d();
    }

    public gh_eval_ad6(string A_0)
    {
        eval_b = A_0;
    }

    public gh_eval_ady a(int A_0, int A_1)
    {
        return base.a(A_0, A_1);
    }

    /// <summary>
    /// Runs before any static member is used, so startState and otherState are ready when
    /// InitStates links to them.
    /// </summary>
    static gh_eval_ad6()
    {
        startState = gh_eval_ad0<int, gh_eval_ad4>.eval_a(new gh_eval_ad5(0));
        otherState = gh_eval_ad0<int, gh_eval_ad4>.eval_a(new gh_eval_ad5(255, true, gh_eval_ad4.g));
    }
}
